namespace LanroDex
{
    /// <summary>
    /// Wire values of the hardware and application watchdog reset modes.
    /// </summary>
    public enum ResetMode
    {
        NotReset = 0,
        Reset = 1
    }

    /// <summary>
    /// Wire values of the application watchdog mode.
    /// </summary>
    public enum AppWDTMode
    {
        Disable = 0,
        Enable = 1
    }
}
