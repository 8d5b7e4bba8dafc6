/*
 * Frames the watchdog reset mode command and logs each confirmed setting. Request and reply each
 * carry one payload byte and its data checksum. RunCommand logs the mode in the reply as Not Reset
 * for 0 or Reset for 1, each under its own event ID.
 */
using System;
using System.IO.Ports;
using System.Diagnostics;

namespace LanroDex.Packet
{
    public class WDTResetModePkt : UARTCommand
    {
        private enum WDTResetModeID
        {
            NotReset = 0x1E,
            Reset = 0x1F,
        }

        public WDTResetModePkt(SerialPort serialPort, EventLog eventLog)
        {
            this.Packet = new PacketFormat
            {
                PacketDefaultLen = 0x08,
                Attn = 0x07,
                Addr = 0xFF,
                Cmd1 = 0x57,
                Cmd2 = 0x52,
                Cmd3 = 0x53
            };

            this.ReceivedPacket = new PacketFormat
            {
                PacketDefaultLen = 0x08,
                Attn = 0x06,
                Addr = 0xFF,
                Cmd1 = 0x57,
                Cmd2 = 0x52,
                Cmd3 = 0x53
            };

            this.SerialPort = serialPort;
            this.EventLog = eventLog;
        }

        public override void RunCommand(byte[] data)
        {
            // Called only with the payload of a reply whose checksums ReadPacket has verified.
            WriteLog(data[0], DateTime.Now.ToString());
        }

        private void WriteLog(byte mode, string time)
        {
            string info = string.Empty;
            int eventID = 0;

            // The two cases match the ResetMode check in PelveVia.SetWDTResetMode; other bytes
            // give an empty message and event ID 0.
            switch (mode)
            {
                case 0:
                    info = string.Format("Event : WDT Reset Mode - Not Reset. Time : {0}", time);
                    eventID = (int)WDTResetModeID.NotReset;
                    break;
                case 1: 
                    info = string.Format("Event : WDT Reset Mode - Reset. Time : {0}", time);
                    eventID = (int)WDTResetModeID.Reset;
                    break;
            }

            EventLog.WriteEntry(info, EventLogEntryType.Information, eventID);
        }
    }
}
