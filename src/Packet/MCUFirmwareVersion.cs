/*
 * Frames the firmware version query and logs its answer. The request carries no payload, so its
 * base length is 7 and it ends at the header checksum. The reply is read with a ten-byte payload
 * plus data checksum. RunCommand turns the whole payload into text and records it as one
 * Information event.
 */
using System;
using System.Text;
using System.IO.Ports;
using System.Diagnostics;

namespace LanroDex.Packet
{
    public class MCUFirmwareVersion : UARTCommand
    {
        private enum MCUFirmwareVersionID
        {
            fwVer = 0x50
        }

        public MCUFirmwareVersion(SerialPort serialPort, EventLog eventLog)
        {
            this.Packet = new PacketFormat
            {
                PacketDefaultLen = 0x07,
                Attn = 0x07,
                Addr = 0xFF,
                Cmd1 = 0x53,
                Cmd2 = 0x57,
                Cmd3 = 0x49
            };

            this.ReceivedPacket = new PacketFormat
            {
                PacketDefaultLen = 0x08,
                Attn = 0x06,
                Addr = 0xFF,
                Cmd1 = 0x53,
                Cmd2 = 0x57,
                Cmd3 = 0x49
            };

            this.SerialPort = serialPort;
            this.EventLog = eventLog;
        }

        public override void RunCommand(byte[] data)
        {
            // RealMCU.GetMCUFirmwareVersion returns the payload without calling this method, so a
            // version query writes no event by itself.
            WriteLog(DateTime.Now.ToString(), data);
        }

        private void WriteLog(string time, byte[] data)
        {
            // One ASCII character per byte, the same decoding PelveVia uses.
            string version = Encoding.ASCII.GetString(data);
            string info = string.Format("Event : MCU Firmware Version : {0}. Time : {1}", version, time);
            int eventID = (int)MCUFirmwareVersionID.fwVer;

            EventLog.WriteEntry(info, EventLogEntryType.Information, eventID);
        }
    }
}
