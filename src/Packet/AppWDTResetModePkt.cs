/*
 * Frames the application watchdog reset mode command and logs each confirmed change. Both
 * directions carry a single payload byte followed by a data checksum. RunCommand takes the mode
 * from the reply and writes an Information event, 0 as Not Reset and 1 as Reset, each with its own
 * event ID.
 */
using System;
using System.IO.Ports;
using System.Diagnostics;

namespace LanroDex.Packet
{
    public class AppWDTResetModePkt : UARTCommand
    {
        private enum AppWDTResetModeID
        {
            NotReset = 0x32,
            Reset = 0x33,
        }

        public AppWDTResetModePkt(SerialPort serialPort, EventLog eventLog)
        {
            this.Packet = new PacketFormat
            {
                PacketDefaultLen = 0x08,
                Attn = 0x07,
                Addr = 0xFF,
                Cmd1 = 0x41,
                Cmd2 = 0x57,
                Cmd3 = 0x52
            };

            this.ReceivedPacket = new PacketFormat
            {
                PacketDefaultLen = 0x08,
                Attn = 0x06,
                Addr = 0xFF,
                Cmd1 = 0x41,
                Cmd2 = 0x57,
                Cmd3 = 0x52
            };

            this.SerialPort = serialPort;
            this.EventLog = eventLog;
        }

        public override void RunCommand(byte[] data)
        {
            WriteLog(data[0], DateTime.Now.ToString());
        }

        private void WriteLog(byte mode, string time)
        {
            string info = string.Empty;
            int eventID = 0;

            // Only 0 and 1 are handled, matching the ResetMode check in
            // PelveVia.SetAppWDTResetMode; any other byte leaves the message empty and the event
            // ID 0.
            switch (mode)
            {
                case 0:
                    info = string.Format("Event : App WDT Reset Mode - Not Reset. Time : {0}", time);
                    eventID = (int)AppWDTResetModeID.NotReset;
                    break;
                case 1:
                    info = string.Format("Event : App WDT Reset Mode - Reset. Time : {0}", time);
                    eventID = (int)AppWDTResetModeID.Reset;
                    break;
            }

            EventLog.WriteEntry(info, EventLogEntryType.Information, eventID);
        }
    }
}
