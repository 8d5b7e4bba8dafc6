/*
 * Shared framing for commands exchanged with the microcontroller over a serial port. A subclass
 * fills Packet and ReceivedPacket with header bytes and base lengths. CreatePacket builds a
 * request from Packet, SendPacket writes it, and ReadPacket reads a reply and checks it field by
 * field against ReceivedPacket. A frame is Attn, Addr, three command bytes, the payload length, a
 * header checksum, then the payload and its checksum when there is one.
 */
using System.IO.Ports;
using System.Diagnostics;

namespace LanroDex.Packet
{
    public abstract class UARTCommand
    {
        public PacketFormat Packet { get; set; }
        public PacketFormat ReceivedPacket { get; set; }

        /// <summary>
        /// PacketDefaultLen is the frame length without the payload: 8 when a data checksum follows
        /// the payload, 7 when the frame ends at the header checksum.
        /// </summary>
        public struct PacketFormat
        {
            public int PacketDefaultLen { get; set; }
            public byte Attn { get; set; }
            public byte Addr { get; set; }
            public byte Cmd1 { get; set; }
            public byte Cmd2 { get; set; }
            public byte Cmd3 { get; set; }
        }

        public SerialPort SerialPort { get; set; }
        public EventLog EventLog { get; set; }

        public bool SendPacket(byte[] sendPacket)
        {
            if (SerialPort == null) { return false; }
            if (SerialPort.IsOpen == false) { return false; }

            SerialPort.Write(sendPacket, 0, sendPacket.Length);
            return true;
        }

        public byte[] CreatePacket(byte Len, byte[] data)
        {
            int index = 0;
            byte[] sendPacket = new byte[Len + Packet.PacketDefaultLen];

            sendPacket[index++] = Packet.Attn;
            sendPacket[index++] = Packet.Addr;
            sendPacket[index++] = Packet.Cmd1;
            sendPacket[index++] = Packet.Cmd2;
            sendPacket[index++] = Packet.Cmd3;
            sendPacket[index++] = Len;

            // The header checksum covers the first PacketDefaultLen - 2 bytes: all six header
            // bytes for a base of 8, and Attn through Cmd3 for a base of 7, where Len is 0 and
            // would add nothing to the sum.
            byte[] calculateByte = new byte[Packet.PacketDefaultLen - 2];

            for (int i = 0; i < Packet.PacketDefaultLen - 2; i++)
            {
                calculateByte[i] = sendPacket[i];
            }

            sendPacket[index++] = this.CalculateIHCHK(calculateByte);

            if (data != null)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    sendPacket[index++] = data[i];
                }

                sendPacket[index++] = this.CalculateIDCHK(data);
            }

            return sendPacket;
        }

        private byte CalculateIDCHK(byte[] data)
        {
            byte value = 0;

            for (int i = 0; i < data.Length; i++)
            {
                value += data[i];
            }

            // Byte addition wraps modulo 256, so this is 0xFF minus the low byte of the sum; for
            // the payload {0x3F} it is 0xC0.
            return (byte)(0xFF - value);
        }

        private byte CalculateIHCHK(byte[] calculateByte)
        {
            byte value = 0;

            for (int i = 0; i < calculateByte.Length; i++)
            {
                value += calculateByte[i];
            }

            return (byte)(0xFF - value);
        }

        public bool ReadPacket(byte Len, out byte[] data)
        {
            data = null;

            if (SerialPort == null) { return false; }
            if (SerialPort.IsOpen == false) { return false; }

            byte[] received = new byte[Len + ReceivedPacket.PacketDefaultLen];
            int start, n;

            start = 0;
            // Read may return fewer bytes than asked, so this keeps reading until the whole
            // expected frame is in, blocking until then or until Read throws.
            for (n = 0; n != received.Length; n += SerialPort.Read(received, n, received.Length - n)) ;

            if (received[start++] != ReceivedPacket.Attn) { return false; }
            if (received[0] == 0x15) { return false; }
            if (received[start++] != ReceivedPacket.Addr) { return false; }
            if (received[start++] != ReceivedPacket.Cmd1) { return false; }
            if (received[start++] != ReceivedPacket.Cmd2) { return false; }
            if (received[start++] != ReceivedPacket.Cmd3) { return false; }
            if (received[start++] != Len) { return false; }


            byte[] calculateIHCHK = new byte[ReceivedPacket.PacketDefaultLen - 2];
            for (int i = 0; i < ReceivedPacket.PacketDefaultLen - 2; i++)
            {
                calculateIHCHK[i] = received[i];
            }

            if (received[start++] != CalculateIHCHK(calculateIHCHK)) { return false; }

            data = new byte[Len];
            for (int i = 0; i < Len; i++)
            {
                data[i] = received[start++];
            }

            if (Len != 0)
            {
                if (received[start++] != CalculateIDCHK(data)) { return false; }
            }


            return true;
        }

        /// <summary>
        /// Does nothing here; subclasses override it to log a validated reply payload.
        /// </summary>
        public virtual void RunCommand(byte[] data)
        {

        }
    }
}
