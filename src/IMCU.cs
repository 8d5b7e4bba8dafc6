namespace LanroDex
{
    /// <summary>
    /// The MCU as PelveVia sees it: getters return the reply payload, or null on failure; setters
    /// return 0 for success and 1 for failure.
    /// </summary>
    public interface IMCU
    {
        byte[] GetRelayMode();
        int SetRelayMode(int relayMode);
        byte[] GetWDTResetMode();
        int SetWDTResetMode(int WDTResetMode);
        byte[] GetWDTRelayMode();
        int SetWDTRelayMode(int WDTRelayMode);
        byte[] GetAppWDTMode();
        int SetAppWDTMode(int appWDTMode, int timeout);
        byte[] GetAppWDTResetMode();
        int SetAppWDTResetMode(int appWDTResetMode);
        byte[] GetAppWDTRelayMode();
        int SetAppWDTRelayMode(int appWDTRelayMode);
        int SendAppWDTKick();
        byte[] GetMCUFirmwareVersion();
        byte[] GetPowerOffRelayMode();
        int SetPowerOffRelayMode(int powerOffRelayMode);
    }
}
