/*
 * Describes the frames for the application watchdog kick: a request with no payload that ends at
 * the header checksum (base length 7), and a reply checked as carrying a one-byte payload (base
 * length 8). It keeps the base no-op RunCommand, so a successful kick writes no event.
 */
using System.IO.Ports;
using System.Diagnostics;

namespace LanroDex.Packet
{
    public class AppWDTKick : UARTCommand
    {
        private enum AppWDTKickID
        {
            Kick = 0x46
        }

        public AppWDTKick(SerialPort serialPort, EventLog eventLog)
        {
            this.Packet = new PacketFormat
            {
                PacketDefaultLen = 0x07,
                Attn = 0x07,
                Addr = 0xFF,
                Cmd1 = 0x41,
                Cmd2 = 0x57,
                Cmd3 = 0x54
            };

            this.ReceivedPacket = new PacketFormat
            {
                PacketDefaultLen = 0x08,
                Attn = 0x06,
                Addr = 0xFF,
                Cmd1 = 0x41,
                Cmd2 = 0x57,
                Cmd3 = 0x54
            };

            this.SerialPort = serialPort;
            this.EventLog = eventLog;
        }
    }
}
