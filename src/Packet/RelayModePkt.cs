/*
 * Frames the main relay mode command and logs each confirmed change. Request and reply both carry
 * one payload byte followed by its data checksum, so a frame is nine bytes long. RunCommand reads
 * the mode in the reply and writes an Information event: 0 Connect, 1 Disconnect, 2 Bypass, each
 * with its own event ID.
 */
using System;
using System.IO.Ports;
using System.Diagnostics;

namespace LanroDex.Packet
{
    public class RelayModePkt : UARTCommand
    {
        private enum RelayModeID
        {
            Connect = 0x0A,
            Disconnect = 0x0B,
            ByPass = 0x0C,
        }

        public RelayModePkt(SerialPort serialPort, EventLog eventLog)
        {
            this.Packet = new PacketFormat
            {
                PacketDefaultLen = 0x08,
                Attn = 0x07,
                Addr = 0xFF,
                Cmd1 = 0x52,
                Cmd2 = 0x45,
                Cmd3 = 0x4C
            };

            this.ReceivedPacket = new PacketFormat
            {
                PacketDefaultLen = 0x08,
                Attn = 0x06,
                Addr = 0xFF,
                Cmd1 = 0x52,
                Cmd2 = 0x45,
                Cmd3 = 0x4C
            };

            this.SerialPort = serialPort;
            this.EventLog = eventLog;
        }

        public override void RunCommand(byte[] data)
        {
            // Called by RealMCU.SetRelayMode only after ReadPacket has validated both checksums,
            // so data holds exactly one byte.
            WriteLog(data[0], DateTime.Now.ToString());
        }

        private void WriteLog(byte mode, string time)
        {
            string info = string.Empty;
            int eventID = 0;

            // A mode outside 0..2 matches no case and is still logged, with an empty message and
            // event ID 0.
            switch (mode)
            {
                case 0:
                    info = string.Format("Event : MCU Relay Mode - Connect. Time : {0}", time);
                    eventID = (int)RelayModeID.Connect;
                    break;
                case 1:
                    info = string.Format("Event : MCU Relay Mode - Disconnect. Time : {0}", time);
                    eventID = (int)RelayModeID.Disconnect;
                    break;
                case 2:
                    info = string.Format("Event : MCU Relay Mode - By Pass. Time : {0}", time);
                    eventID = (int)RelayModeID.ByPass;
                    break;
            }

            EventLog.WriteEntry(info, EventLogEntryType.Information, eventID);
        }
    }
}
