/*
 * Frames the watchdog relay mode command and logs its outcome. Both request and reply carry one
 * payload byte plus a data checksum. After RealMCU.SetWDTRelayMode gets a validated reply,
 * RunCommand writes an Information event for the mode in it, using a distinct event ID for each of
 * Connect, Disconnect and Bypass.
 */
using System;
using System.IO.Ports;
using System.Diagnostics;

namespace LanroDex.Packet
{
    public class WDTRelayModePkt: UARTCommand
    {
        private enum WDTRelayModeID
        {
            Connect = 0x14,
            Disconnect = 0x15,
            ByPass = 0x16
        }

        public WDTRelayModePkt(SerialPort serialPort, EventLog eventLog)
        {
            this.Packet = new PacketFormat
            {
                PacketDefaultLen = 0x08,
                Attn = 0x07,
                Addr = 0xFF,
                Cmd1 = 0x57,
                Cmd2 = 0x52,
                Cmd3 = 0x4C
            };

            this.ReceivedPacket = new PacketFormat
            {
                PacketDefaultLen = 0x08,
                Attn = 0x06,
                Addr = 0xFF,
                Cmd1 = 0x57,
                Cmd2 = 0x52,
                Cmd3 = 0x4C
            };

            this.SerialPort = serialPort;
            this.EventLog = eventLog;
        }

        public override void RunCommand(byte[] data)
        {
            // Uses only the first payload byte; the time is local time in the current culture's
            // format.
            WriteLog(data[0], DateTime.Now.ToString());
        }

        private void WriteLog(byte mode, string time)
        {
            string info = string.Empty;
            int eventID = 0;

            // 0, 1 and 2 match the range PelveVia.SetWDTRelayMode accepts; any other byte still
            // writes an entry, with an empty message and event ID 0.
            switch (mode)
            {
                case 0:
                    info = string.Format("Event : WDT Relay Mode - Connect. Time : {0}", time);
                    eventID = (int)WDTRelayModeID.Connect;
                    break;
                case 1:
                    info = string.Format("Event : WDT Relay Mode - Disconnect. Time : {0}", time);
                    eventID = (int)WDTRelayModeID.Disconnect;
                    break;
                case 2:
                    info = string.Format("Event : WDT Relay Mode - By Pass. Time : {0}", time);
                    eventID = (int)WDTRelayModeID.ByPass;
                    break;
            }

            EventLog.WriteEntry(info, EventLogEntryType.Information, eventID);
        }
    }
}
