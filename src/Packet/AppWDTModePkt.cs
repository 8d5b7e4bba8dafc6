/*
 * Frames and logs the application watchdog mode command. The request base length of 8 leaves room
 * for a data checksum, and RealMCU adds one payload byte (mode) or two (mode plus timeout). After
 * a valid reply is read, RunCommand turns the reply payload into one Information entry in the
 * shared event log. It picks the message form by payload length and the event ID by mode.
 */
using System;
using System.IO.Ports;
using System.Diagnostics;

namespace LanroDex.Packet
{
    public class AppWDTModePkt : UARTCommand
    {
        private enum AppWDTModeID
        {
            Disable = 0x28,
            Enable = 0x29
        }

        public AppWDTModePkt(SerialPort serialPort, EventLog eventLog)
        {
            this.Packet = new PacketFormat
            {
                PacketDefaultLen = 0x08,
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

        public override void RunCommand(byte[] data)
        {
            // The first payload byte is the mode: 0 is logged as Disable, 1 as Enable.
            byte mode = data[0];
            DateTime localDate = DateTime.Now;

            // A two-byte reply carries the timeout in seconds, so {1, 10} logs Enable with Timeout
            // : 10 sec; a one-byte reply logs the mode alone.
            if (data.Length > 1)
            {
                byte timeout = data[1];
                WriteLog_timeout(mode, timeout, localDate.ToString());
                return;
            }

            WriteLog(mode, localDate.ToString());
        }

        private void WriteLog(byte mode, String localDate)
        {
            string info = string.Empty;
            int eventID = 0;

            // Mode values other than 0 and 1 match no case, so an entry with an empty message and
            // event ID 0 is written.
            switch (mode)
            {
                case 0:
                    info = string.Format("Event : APP WDT Mode - Disable. : Time : {0}", localDate);
                    eventID = (int)AppWDTModeID.Disable;
                    break;
                case 1:
                    info = string.Format("Event : APP WDT Mode - Enable. : Time : {0}", localDate);
                    eventID = (int)AppWDTModeID.Enable;
                    break;
            }

            EventLog.WriteEntry(info, EventLogEntryType.Information, eventID);
        }

        private void WriteLog_timeout(byte mode, byte timeout, String localDate)
        {
            string info = string.Empty;
            int eventID = 0;

            switch (mode)
            {
                case 0:
                    info = string.Format("Event : APP WDT Mode - Disable. Timeout : {0} sec, Time : {1}", timeout, localDate);
                    eventID = (int)AppWDTModeID.Disable;
                    break;
                case 1:
                    info = string.Format("Event : APP WDT Mode - Enable. Timeout : {0} sec, Time : {1}", timeout, localDate);
                    eventID = (int)AppWDTModeID.Enable;
                    break;
            }

            EventLog.WriteEntry(info, EventLogEntryType.Information, eventID);
        }
    }
}
