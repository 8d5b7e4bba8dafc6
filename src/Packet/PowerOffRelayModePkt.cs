/*
 * Frames the power-off relay mode command and logs confirmed changes. Each frame carries one
 * payload byte and a data checksum. Unlike the other relay commands, valid modes start at 1:
 * RunCommand logs 1 as Disconnect and 2 as Bypass, with separate event IDs.
 */
using System;
using System.IO.Ports;
using System.Diagnostics;

namespace LanroDex.Packet
{
    public class PowerOffRelayModePkt : UARTCommand
    {
        private enum PowerOffRelayModeID
        {
            Disconnect = 0x5B,
            ByPass = 0x5C
        }

        public PowerOffRelayModePkt(SerialPort serialPort, EventLog eventLog)
        {
            this.Packet = new PacketFormat
            {
                PacketDefaultLen = 0x08,
                Attn = 0x07,
                Addr = 0xFF,
                Cmd1 = 0x50,
                Cmd2 = 0x52,
                Cmd3 = 0x4C
            };

            this.ReceivedPacket = new PacketFormat
            {
                PacketDefaultLen = 0x08,
                Attn = 0x06,
                Addr = 0xFF,
                Cmd1 = 0x50,
                Cmd2 = 0x52,
                Cmd3 = 0x4C
            };

            this.SerialPort = serialPort;
            this.EventLog = eventLog;
        }

        public override void RunCommand(byte[] data)
        {
            // Reads only the first payload byte of the validated reply.
            WriteLog(data[0], DateTime.Now.ToString());
        }

        private void WriteLog(byte mode, string time)
        {
            string info = string.Empty;
            int eventID = 0;

            // There is no case 0, matching PelveVia's 1..2 check for this mode; 0 or any value
            // above 2 produces an empty message with event ID 0.
            switch (mode)
            {
                case 1:
                    info = string.Format("Event : Power Off Relay Mode - Disconnect. Time : {0}", time);
                    eventID = (int)PowerOffRelayModeID.Disconnect;
                    break;
                case 2:
                    info = string.Format("Event : Power Off Relay Mode - Bypass. Time : {0}", time);
                    eventID = (int)PowerOffRelayModeID.ByPass;
                    break;
            }

            EventLog.WriteEntry(info, EventLogEntryType.Information, eventID);
        }
    }
}
