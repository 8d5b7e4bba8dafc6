/*
 * Checks PelveVia's own validation without hardware, using a FakeMCU whose getters all return the
 * same Reply and whose every call increments Calls. Getters adapts the seven mode getters to one
 * delegate, with GetAppWDTMode's timeout discarded, so each read rule runs over all of them. The
 * tests cover null and out-of-range replies, and range checks that stop a set before it reaches
 * the MCU. They also cover the app watchdog timeout window and the text given for a failed version
 * read.
 */
using System;
using Xunit;

namespace LanroDex.Tests
{
    /// <summary>
    /// PelveVia's own rules, through an IMCU that answers every getter with one fixed reply and
    /// counts the calls that reach it.
    /// </summary>
    public class PelveViaRuleTests
    {
        private class FakeMCU : IMCU
        {
            /// <summary>
            /// Shared by every getter. Null imitates a failed MCU read, as IMCU's getters return
            /// null on failure.
            /// </summary>
            public byte[] Reply;
            /// <summary>
            /// Incremented by every IMCU method through Get or Set. Tests that expect PelveVia to
            /// refuse a value check that it stays 0.
            /// </summary>
            public int Calls;

            private byte[] Get() { Calls++; return Reply; }
            /// <summary>
            /// Setters and the kick always report success, so any result of 1 in these tests comes
            /// from PelveVia itself.
            /// </summary>
            private int Set() { Calls++; return 0; }

            public byte[] GetRelayMode() => Get();
            public int SetRelayMode(int relayMode) => Set();
            public byte[] GetWDTResetMode() => Get();
            public int SetWDTResetMode(int WDTResetMode) => Set();
            public byte[] GetWDTRelayMode() => Get();
            public int SetWDTRelayMode(int WDTRelayMode) => Set();
            public byte[] GetAppWDTMode() => Get();
            public int SetAppWDTMode(int appWDTMode, int timeout) => Set();
            public byte[] GetAppWDTResetMode() => Get();
            public int SetAppWDTResetMode(int appWDTResetMode) => Set();
            public byte[] GetAppWDTRelayMode() => Get();
            public int SetAppWDTRelayMode(int appWDTRelayMode) => Set();
            public int SendAppWDTKick() => Set();
            public byte[] GetMCUFirmwareVersion() => Get();
            public byte[] GetPowerOffRelayMode() => Get();
            public int SetPowerOffRelayMode(int powerOffRelayMode) => Set();
        }

        /// <summary>
        /// Takes the PelveVia as a parameter, so one static array of adapters can serve each test's
        /// own instance.
        /// </summary>
        private delegate int Getter(PelveVia via, out int value);

        private static readonly Getter[] Getters =
        {
            (PelveVia v, out int m) => v.GetRelayMode(out m),
            (PelveVia v, out int m) => v.GetWDTResetMode(out m),
            (PelveVia v, out int m) => v.GetWDTRelayMode(out m),
            (PelveVia v, out int m) => v.GetAppWDTMode(out m, out _),
            (PelveVia v, out int m) => v.GetAppWDTResetMode(out m),
            (PelveVia v, out int m) => v.GetAppWDTRelayMode(out m),
            (PelveVia v, out int m) => v.GetPowerOffRelayMode(out m),
        };

        [Fact]
        public void NullReplyGivesMinusOneAndFailure()
        {
            PelveVia via = new PelveVia(new FakeMCU { Reply = null });
            foreach (Getter get in Getters)
            {
                // Each getter must turn a null reply into result 1 and mode -1.
                Assert.Equal(1, get(via, out int value));
                Assert.Equal(-1, value);
            }
        }

        [Fact]
        public void OutOfRangeReplyFailsAndKeepsTheRawValue()
        {
            // The first byte, 3, is out of range for every mode, yet each getter must still pass 3
            // out so the caller sees the raw value. The two-byte reply also serves GetAppWDTMode.
            PelveVia via = new PelveVia(new FakeMCU { Reply = new byte[] { 3, 0 } });
            foreach (Getter get in Getters)
            {
                Assert.Equal(1, get(via, out int value));
                Assert.Equal(3, value);
            }

            // Power-off relay mode alone rejects 0.
            via = new PelveVia(new FakeMCU { Reply = new byte[] { 0 } });
            Assert.Equal(1, via.GetPowerOffRelayMode(out int powerOff));
            Assert.Equal(0, powerOff);
            // The same single 0 byte is accepted as relay mode, which shows that the refusal above
            // is specific to power-off.
            Assert.Equal(0, via.GetRelayMode(out int relay));
        }

        [Fact]
        public void OutOfRangeArgumentFailsBeforeTheMCU()
        {
            FakeMCU mcu = new FakeMCU();
            PelveVia via = new PelveVia(mcu);

            Assert.Equal(1, via.SetRelayMode(3));
            Assert.Equal(1, via.SetRelayMode(-1));
            Assert.Equal(1, via.SetWDTResetMode(2));
            Assert.Equal(1, via.SetWDTRelayMode(3));
            Assert.Equal(1, via.SetAppWDTResetMode(2));
            Assert.Equal(1, via.SetAppWDTRelayMode(3));
            Assert.Equal(1, via.SetPowerOffRelayMode(0));
            Assert.Equal(1, via.SetPowerOffRelayMode(3));
            // None of the refused sets reached the fake, so PelveVia checks each range before
            // calling the MCU.
            Assert.Equal(0, mcu.Calls);
        }

        [Fact]
        public void AppWDTEnableNeedsTimeoutFiveToFifteenAndDisableIgnoresIt()
        {
            FakeMCU mcu = new FakeMCU();
            PelveVia via = new PelveVia(mcu);

            Assert.Equal(1, via.SetAppWDTMode((int)AppWDTMode.Enable, 4));
            Assert.Equal(1, via.SetAppWDTMode((int)AppWDTMode.Enable, 16));
            // Timeouts 4 and 16 were refused with no MCU call, one below and one above the 5 to 15
            // window.
            Assert.Equal(0, mcu.Calls);
            Assert.Equal(0, via.SetAppWDTMode((int)AppWDTMode.Enable, 5));
            Assert.Equal(0, via.SetAppWDTMode((int)AppWDTMode.Enable, 15));
            // Disable succeeds with timeout 99, so the window applies only to Enable. The three
            // accepted calls bring Calls to 3.
            Assert.Equal(0, via.SetAppWDTMode((int)AppWDTMode.Disable, 99));
            Assert.Equal(3, mcu.Calls);
        }

        [Fact]
        public void FailedFirmwareVersionReadGivesNullText()
        {
            PelveVia via = new PelveVia(new FakeMCU { Reply = null });
            Assert.Equal(1, via.GetMCUFirmwareVersion(out string version));
            // A failed version read gives the four-letter text "null", not a null reference.
            Assert.Equal("null", version);
        }
    }
}
