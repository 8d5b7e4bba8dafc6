/*
 * Front end over an IMCU that checks argument ranges and turns raw reply bytes into integer modes.
 * Each operation returns 0 on success and 1 on failure. Set methods reject out-of-range values
 * with a console message before anything reaches the device, and Get methods read the first reply
 * byte into an out parameter. RealMCU casts values straight to bytes, so the checks here decide
 * which values reach the wire.
 */
using System;
using System.Text;

namespace LanroDex
{
    public class PelveVia
    {
        private IMCU MCU { get; set; }
        public PelveVia(IMCU mcu)
        {
            this.MCU = mcu;
        }

        public int GetRelayMode(out int relayMode)
        {
            byte[] received = MCU.GetRelayMode();
            // RealMCU returns null when the send or read fails; the out value is set to -1 so it
            // is always assigned.
            if (received == null) { relayMode = -1; return 1; }
            relayMode = received[0];
            // An out-of-range byte is still passed out as the mode, but the call reports failure.
            if (relayMode < 0 || relayMode > 2) { return 1; }
            return 0;
        }

        public int SetRelayMode(int relayMode)
        {
            if (relayMode > 2 || relayMode < 0)
            {
                Console.WriteLine($"[ERROR] Mode must be 0:Connect/ 1:Disconnect/ 2:ByPass\n");
                return 1;
            }

            // Passes the validated mode through; the IMCU result, 0 or 1 in RealMCU, is returned
            // unchanged.
            return MCU.SetRelayMode(relayMode);
        }

        public int GetWDTResetMode(out int WDTResetMode)
        {
            byte[] received = MCU.GetWDTResetMode();
            if (received == null) { WDTResetMode = -1; return 1; }
            WDTResetMode = received[0];
            if (WDTResetMode < 0 || WDTResetMode > 1) { return 1; }
            return 0;
        }

        public int SetWDTResetMode(int WDTResetMode)
        {
            // Only the two ResetMode values pass; anything else is rejected here without
            // contacting the device.
            if (WDTResetMode != (int)ResetMode.NotReset && WDTResetMode != (int)ResetMode.Reset)
            {
                Console.WriteLine($"[ERROR] Mode must be 0:Not Reset/ 1:Reset\n");
                return 1;
            }

            return MCU.SetWDTResetMode(WDTResetMode);
        }

        public int GetWDTRelayMode(out int WDTRelayMode)
        {
            byte[] received = MCU.GetWDTRelayMode();
            if (received == null) { WDTRelayMode = -1; return 1; }
            WDTRelayMode = received[0];
            if (WDTRelayMode < 0 || WDTRelayMode > 2) { return 1; }
            return 0;
        }

        public int SetWDTRelayMode(int WDTRelayMode)
        {
            if (WDTRelayMode > 2 || WDTRelayMode < 0)
            {
                Console.WriteLine($"[ERROR] Mode must be 0:Connect/ 1:Disconnect/ 2:ByPass\n");
                return 1;
            }

            return MCU.SetWDTRelayMode(WDTRelayMode);
        }

        public int GetAppWDTMode(out int appWDTMode, out int timeout)
        {
            timeout = 0;
            byte[] received = MCU.GetAppWDTMode();
            if (received == null) { appWDTMode = -1; return 1; }
            appWDTMode = received[0];
            // The timeout byte is read only for Enable, and before the range check; for any other
            // mode timeout stays 0.
            if (appWDTMode == (int)AppWDTMode.Enable) { timeout = received[1]; }
            if (appWDTMode < 0 || appWDTMode > 1) { return 1; }
            return 0;
        }

        public int SetAppWDTMode(int appWDTMode, int timeout)
        {
            // Timeout is limited to 5..15 only when enabling; the mode itself is not checked here,
            // and RealMCU.SetAppWDTMode rejects modes other than Disable and Enable.
            if (appWDTMode == (int)AppWDTMode.Enable)
            {
                if (timeout < 5 || timeout > 15)
                {
                    Console.WriteLine($"[ERROR] Timeout must be between 5 and 15.\n");
                    return 1;
                }
            }

            return MCU.SetAppWDTMode(appWDTMode, timeout);
        }

        public int GetAppWDTResetMode(out int appWDTResetMode)
        {
            byte[] received = MCU.GetAppWDTResetMode();
            if (received == null) { appWDTResetMode = -1; return 1; }
            appWDTResetMode = received[0];
            if (appWDTResetMode < 0 || appWDTResetMode > 1) { return 1; }
            return 0;
        }

        public int SetAppWDTResetMode(int appResetMode)
        {
            if (appResetMode != (int)ResetMode.NotReset && appResetMode != (int)ResetMode.Reset)
            {
                Console.WriteLine($"[ERROR] Status must be 0:Not Reset/ 1:Reset\n");
                return 1;
            }

            return MCU.SetAppWDTResetMode(appResetMode);
        }

        public int GetAppWDTRelayMode(out int appWDTRelayMode)
        {
            byte[] received = MCU.GetAppWDTRelayMode();
            if (received == null) { appWDTRelayMode = -1; return 1; }
            appWDTRelayMode = received[0];
            if (appWDTRelayMode < 0 || appWDTRelayMode > 2) { return 1; }
            return 0;
        }

        public int SetAppWDTRelayMode(int appWDTRelayMode)
        {
            if (appWDTRelayMode > 2 || appWDTRelayMode < 0)
            {
                Console.WriteLine($"[ERROR] Status must be 0:Connect/ 1:Disconnect/ 2:ByPass\n");
                return 1;
            }

            return MCU.SetAppWDTRelayMode(appWDTRelayMode);
        }

        public int SendAppWDTKick()
        {
            // No local check: the kick's result comes straight from the IMCU.
            return MCU.SendAppWDTKick();
        }

        public int GetMCUFirmwareVersion(out string version)
        {
            try
            {
                byte[] received = MCU.GetMCUFirmwareVersion();
                // A failed read returns null, which makes Encoding.ASCII.GetString throw; the
                // catch below turns that, or any other exception from the MCU call, into the text
                // null and a return of 1.
                version = Encoding.ASCII.GetString(received);
                return 0;
            }
            catch (Exception)
            {
                version = "null";
                return 1;
            }
        }

        public int GetPowerOffRelayMode(out int powerOffRelayMode)
        {
            byte[] received = MCU.GetPowerOffRelayMode();
            if (received == null) { powerOffRelayMode = -1; return 1; }
            powerOffRelayMode = received[0];
            // Power-off relay modes run 1..2, not 0..2 as for the other relay modes, so a reply of
            // 0 is reported as a failure.
            if (powerOffRelayMode < 1 || powerOffRelayMode > 2) { return 1; }
            return 0;
        }

        public int SetPowerOffRelayMode(int powerOffRelayMode)
        {
            if (powerOffRelayMode > 2 || powerOffRelayMode < 1)
            {
                Console.WriteLine($"[ERROR] Status must be 1:Disconnect/ 2:ByPass\n");
                return 1;
            }

            return MCU.SetPowerOffRelayMode(powerOffRelayMode);
        }
    }
}
