/*
 * Talks to the microcontroller over one serial port using the packet classes, implementing IMCU.
 * The constructor opens the port and prepares the event log, and every later method shares them.
 * Each method creates a fresh packet object, builds a frame with CreatePacket, writes it with
 * SendPacket and waits for the matching reply with ReadPacket. Get methods send the byte 0x3F as
 * their payload and return the reply payload, or null on any failure. Set methods send the
 * requested value and return 1 on failure; on success they let RunCommand write an event and
 * return 0.
 */
using LanroDex.Packet;
using System;
using System.Diagnostics;
using System.IO.Ports;

namespace LanroDex
{
    public class RealMCU : IMCU
    {
        /// <summary>
        /// Fixed to COM3 at 9600 baud, no parity, 8 data bits, one stop bit; no read timeout is set
        /// here, so ReadPacket can wait indefinitely for a reply.
        /// </summary>
        private readonly SerialPort _SerialPort = new SerialPort("COM3", 9600, Parity.None, 8, StopBits.One);
        /// <summary>
        /// Shared by every packet object this class creates; RunCommand writes its entries here.
        /// </summary>
        private readonly EventLog _EventLog = new EventLog();

        public RealMCU()
        {
            // The source has to exist before entries can be written under it, so it is registered
            // in its own log on first run.
            if (!EventLog.SourceExists("SelmeriaLanByPass")) { EventLog.CreateEventSource("SelmeriaLanByPass", "Selmeria Lan By Pass"); }
            _EventLog.Source = "SelmeriaLanByPass";
            _EventLog.Log = "Selmeria Lan By Pass";
            // Open throws if the port is missing or in use, so construction fails rather than
            // leaving a closed port; SendPacket and ReadPacket also refuse a closed port.
            _SerialPort.Open();
        }

        public byte[] GetRelayMode()
        {
            RelayModePkt relayModePkt = new RelayModePkt(_SerialPort, _EventLog);
            // The Get methods all send this one byte as the payload, where Set methods send the
            // new value; the reply carries a single mode byte.
            byte[] data = { 0x3F };

            byte[] sendPacket = relayModePkt.CreatePacket(1, data);
            if (!relayModePkt.SendPacket(sendPacket)) { return null; }
            // The reply must carry exactly one payload byte; a header, length or checksum mismatch
            // makes ReadPacket return false and this method null.
            if (!relayModePkt.ReadPacket(1, out byte[] receivedData)) { return null; }

            return receivedData;
        }

        public int SetRelayMode(int relayMode)
        {
            RelayModePkt relayModePkt = new RelayModePkt(_SerialPort, _EventLog);
            // The int is cast to a byte unchecked, so range checks belong to the caller; PelveVia
            // limits it to 0..2.
            byte[] data = { (byte)relayMode };

            byte[] sendPacket = relayModePkt.CreatePacket(1, data);
            if (!relayModePkt.SendPacket(sendPacket)) { return 1; }
            if (!relayModePkt.ReadPacket(1, out byte[] receivedData)) { return 1; }

            // Logging happens only after a validated reply, so a failed exchange leaves no event.
            relayModePkt.RunCommand(receivedData);
            return 0;
        }

        public byte[] GetWDTResetMode()
        {
            WDTResetModePkt WDTResetModePkt = new WDTResetModePkt(_SerialPort, _EventLog);
            byte[] data = { 0x3F };

            byte[] sendPacket = WDTResetModePkt.CreatePacket(1, data);
            if (!WDTResetModePkt.SendPacket(sendPacket)) { return null; }
            if (!WDTResetModePkt.ReadPacket(1, out byte[] receivedData)) { return null; }

            return receivedData;
        }

        public int SetWDTResetMode(int WDTResetMode)
        {
            WDTResetModePkt WDTResetModePkt = new WDTResetModePkt(_SerialPort, _EventLog);
            byte[] data = { (byte)WDTResetMode };

            byte[] sendPacket = WDTResetModePkt.CreatePacket(1, data);
            if (!WDTResetModePkt.SendPacket(sendPacket)) { return 1; }
            if (!WDTResetModePkt.ReadPacket(1, out byte[] receivedData)) { return 1; }

            WDTResetModePkt.RunCommand(receivedData);
            return 0;
        }

        public byte[] GetWDTRelayMode()
        {
            WDTRelayModePkt WDTRelayModePkt = new WDTRelayModePkt(_SerialPort, _EventLog);
            byte[] data = { 0x3F };

            byte[] sendPacket = WDTRelayModePkt.CreatePacket(1, data);
            if (!WDTRelayModePkt.SendPacket(sendPacket)) { return null; }
            if (!WDTRelayModePkt.ReadPacket(1, out byte[] receivedData)) { return null; }

            return receivedData;
        }

        public int SetWDTRelayMode(int WDTRelayMode)
        {
            WDTRelayModePkt WDTRelayModePkt = new WDTRelayModePkt(_SerialPort, _EventLog);
            byte[] data = { (byte)WDTRelayMode };

            byte[] sendPacket = WDTRelayModePkt.CreatePacket(1, data);
            if (!WDTRelayModePkt.SendPacket(sendPacket)) { return 1; }
            if (!WDTRelayModePkt.ReadPacket(1, out byte[] receivedData)) { return 1; }

            WDTRelayModePkt.RunCommand(receivedData);
            return 0;
        }

        public byte[] GetAppWDTMode()
        {
            AppWDTModePkt appWDTModePkt = new AppWDTModePkt(_SerialPort, _EventLog);
            byte[] data = { 0x3F };

            byte[] sendPacket = appWDTModePkt.CreatePacket(1, data);
            if (!appWDTModePkt.SendPacket(sendPacket)) { return null; }
            // This reply carries two bytes, mode and timeout, which PelveVia.GetAppWDTMode depends
            // on.
            if (!appWDTModePkt.ReadPacket(2, out byte[] receivedData)) { return null; }

            return receivedData;
        }

        public int SetAppWDTMode(int appWDTMode, int timeout)
        {
            AppWDTModePkt appWDTModePkt = new AppWDTModePkt(_SerialPort, _EventLog);
            byte[] data;
            byte[] sendPacket;
            byte len;

            // Disable sends only the mode and expects a one-byte reply; Enable also sends the
            // timeout and expects two bytes, and len carries that choice to ReadPacket.
            switch (appWDTMode)
            {
                case (int)AppWDTMode.Disable:
                    data = new byte[] { (byte)appWDTMode };
                    sendPacket = appWDTModePkt.CreatePacket(1, data);
                    len = 1;
                    break;
                case (int)AppWDTMode.Enable:
                    // The timeout goes out as one byte; PelveVia limits it to 5..15 only for
                    // Enable.
                    data = new byte[] { (byte)appWDTMode, (byte)timeout };
                    sendPacket = appWDTModePkt.CreatePacket(2, data);
                    len = 2;
                    break;
                default:
                    Console.WriteLine($"[ERROR] Mode must be 0:Disable/1:Enable\n");
                    return 1;
            }

            if (!appWDTModePkt.SendPacket(sendPacket)) { return 1; }
            // The reply length matches what was sent, so RunCommand sees one byte for Disable and
            // two, including the timeout, for Enable.
            if (!appWDTModePkt.ReadPacket(len, out byte[] receivedData)) { return 1; }

            appWDTModePkt.RunCommand(receivedData);
            return 0;
        }

        public byte[] GetAppWDTResetMode()
        {
            AppWDTResetModePkt appWDTResetModePkt = new AppWDTResetModePkt(_SerialPort, _EventLog);
            byte[] data = { 0x3F };

            byte[] sendPacket = appWDTResetModePkt.CreatePacket(1, data);
            if (!appWDTResetModePkt.SendPacket(sendPacket)) { return null; }
            if (!appWDTResetModePkt.ReadPacket(1, out byte[] receivedData)) { return null; }

            return receivedData;
        }

        public int SetAppWDTResetMode(int appWDTResetMode)
        {
            AppWDTResetModePkt appWDTResetModePkt = new AppWDTResetModePkt(_SerialPort, _EventLog);
            byte[] data = { (byte)appWDTResetMode };

            byte[] sendPacket = appWDTResetModePkt.CreatePacket(1, data);
            if (!appWDTResetModePkt.SendPacket(sendPacket)) { return 1; }
            if (!appWDTResetModePkt.ReadPacket(1, out byte[] receivedData)) { return 1; }

            appWDTResetModePkt.RunCommand(receivedData);
            return 0;
        }

        public byte[] GetAppWDTRelayMode()
        {
            AppWDTRelayModePkt AppWDTRelayModePkt = new AppWDTRelayModePkt(_SerialPort, _EventLog);
            byte[] data = { 0x3F };

            byte[] sendPacket = AppWDTRelayModePkt.CreatePacket(1, data);
            if (!AppWDTRelayModePkt.SendPacket(sendPacket)) { return null; }
            if (!AppWDTRelayModePkt.ReadPacket(1, out byte[] receivedData)) { return null; }

            return receivedData;
        }

        public int SetAppWDTRelayMode(int appWDTRelayMode)
        {
            AppWDTRelayModePkt AppWDTRelayModePkt = new AppWDTRelayModePkt(_SerialPort, _EventLog);
            byte[] data = { (byte)appWDTRelayMode };

            byte[] sendPacket = AppWDTRelayModePkt.CreatePacket(1, data);
            if (!AppWDTRelayModePkt.SendPacket(sendPacket)) { return 1; }
            if (!AppWDTRelayModePkt.ReadPacket(1, out byte[] receivedData)) { return 1; }

            AppWDTRelayModePkt.RunCommand(receivedData);
            return 0;
        }

        public byte[] GetMCUFirmwareVersion()
        {
            MCUFirmwareVersion MCUFirmwareVersionPkt = new MCUFirmwareVersion(_SerialPort, _EventLog);
            // The request has no payload: Len 0 with null data gives a 7-byte frame ending at the
            // header checksum.
            byte[] sendPacket = MCUFirmwareVersionPkt.CreatePacket(0, null);
            if (!MCUFirmwareVersionPkt.SendPacket(sendPacket)) { return null; }
            // The version reply carries a ten-byte payload, 18 bytes in all with the header and
            // both checksums.
            if (!MCUFirmwareVersionPkt.ReadPacket(10, out byte[] receivedData)) { return null; }

            // Returned without RunCommand, so a version query writes no event; PelveVia turns the
            // bytes into text.
            return receivedData;
        }

        public int SendAppWDTKick()
        {
            AppWDTKick AppWDTKick = new AppWDTKick(_SerialPort, _EventLog);
            byte[] sendPacket = AppWDTKick.CreatePacket(0, null);
            if (!AppWDTKick.SendPacket(sendPacket)) { return 1; }
            // The kick sends no payload but its reply carries one byte; AppWDTKick keeps the base
            // RunCommand, so the call below writes nothing.
            if (!AppWDTKick.ReadPacket(1, out byte[] receivedData)) { return 1; }

            AppWDTKick.RunCommand(receivedData);
            return 0;
        }

        public byte[] GetPowerOffRelayMode()
        {
            PowerOffRelayModePkt powerOffRelayModePkt = new PowerOffRelayModePkt(_SerialPort, _EventLog);
            byte[] data = { 0x3F };

            // Same query byte as the other Get methods; PelveVia accepts only 1 or 2 in the reply.
            byte[] sendPacket = powerOffRelayModePkt.CreatePacket(1, data);
            if (!powerOffRelayModePkt.SendPacket(sendPacket)) { return null; }
            if (!powerOffRelayModePkt.ReadPacket(1, out byte[] receivedData)) { return null; }

            return receivedData;
        }

        public int SetPowerOffRelayMode(int powerOffRelayMode)
        {
            PowerOffRelayModePkt powerOffRelayModePkt = new PowerOffRelayModePkt(_SerialPort, _EventLog);
            // PelveVia lets only 1 or 2 through; 0 has no log case in PowerOffRelayModePkt.
            byte[] data = { (byte)powerOffRelayMode };

            byte[] sendPacket = powerOffRelayModePkt.CreatePacket(1, data);
            if (!powerOffRelayModePkt.SendPacket(sendPacket)) { return 1; }
            if (!powerOffRelayModePkt.ReadPacket(1, out byte[] receivedData)) { return 1; }

            powerOffRelayModePkt.RunCommand(receivedData);
            return 0;
        }

    }
}
