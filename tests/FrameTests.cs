/*
 * Pins the exact bytes that request packets are built into, including the header checksum and,
 * when data is present, a data checksum.
 */
using LanroDex.Packet;
using Xunit;

namespace LanroDex.Tests
{
    public class FrameTests
    {
        [Fact]
        public void ReadRequestCarriesHeaderAndDataChecksums()
        {
            byte[] frame = new RelayModePkt(null, null).CreatePacket(1, new byte[] { 0x3F });
            // The header bytes sum to 490, whose low byte is 0xEA, and 0xFF − 0xEA gives 0x15. The
            // data byte 0x3F gives 0xC0 the same way.
            Assert.Equal(new byte[] { 0x07, 0xFF, 0x52, 0x45, 0x4C, 0x01, 0x15, 0x3F, 0xC0 }, frame);
        }

        [Fact]
        public void NoDataRequestHasNoDataChecksum()
        {
            byte[] frame = new AppWDTKick(null, null).CreatePacket(0, null);
            Assert.Equal(new byte[] { 0x07, 0xFF, 0x41, 0x57, 0x54, 0x00, 0x0D }, frame);
        }
    }
}
