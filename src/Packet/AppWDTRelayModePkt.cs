/*
 * Frames the application watchdog relay mode command and logs its result. Requests and replies
 * both carry one payload byte with a data checksum, so RealMCU sends Len 1 and reads a 9-byte
 * reply. RunCommand reads the mode from that payload and writes one Information event whose
 * message and ID depend on it.
 */
using System;
using System.IO.Ports;
using System.Diagnostics;

namespace LanroDex.Packet
{
    public class AppWDTRelayModePkt : UARTCommand
    {
        private enum AppWDTRelayModeID
        {
            Connect = 0x3C,
            Disconnect = 0x3D,
            ByPass = 0x3E
        }

        public AppWDTRelayModePkt(SerialPort serialPort, EventLog eventLog)
        {
            this.Packet = new PacketFormat
            {
                PacketDefaultLen = 0x08,
                Attn = 0x07,
                Addr = 0xFF,
                Cmd1 = 0x41,
                Cmd2 = 0x57,
                Cmd3 = 0x4C
            };

            this.ReceivedPacket = new PacketFormat
            {
                PacketDefaultLen = 0x08,
                Attn = 0x06,
                Addr = 0xFF,
                Cmd1 = 0x41,
                Cmd2 = 0x57,
                Cmd3 = 0x4C
            };

            this.SerialPort = serialPort;
            this.EventLog = eventLog;
        }

        public override void RunCommand(byte[] data)
        {
            // Only the first payload byte is used; the timestamp is local time at logging,
            // formatted by the current culture.
            WriteLog(data[0], DateTime.Now.ToString());
        }

        private void WriteLog(byte mode, string time)
        {
            string info = string.Empty;
            int eventID = 0;

            // 0 maps to Connect, 1 to Disconnect and 2 to Bypass, the same 0..2 range PelveVia
            // checks before sending; other values give an empty message with event ID 0.
            switch (mode)
            {
                case 0:
                    info = string.Format("Event : App WDT Relay Mode - Connect. Time : {0}", time);
                    eventID = (int)AppWDTRelayModeID.Connect;
                    break;
                case 1:
                    info = string.Format("Event : App WDT Relay Mode - Disconnect. Time : {0}", time);
                    eventID = (int)AppWDTRelayModeID.Disconnect;
                    break;
                case 2:
                    info = string.Format("Event : App WDT Relay Mode - Bypass. Time : {0}", time);
                    eventID = (int)AppWDTRelayModeID.ByPass;
                    break;
            }

            EventLog.WriteEntry(info, EventLogEntryType.Information, eventID);
        }
    }
}
