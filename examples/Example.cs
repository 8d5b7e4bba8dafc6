/*
 * Builds a PelveVia over a RealMCU and, if one argument is given, parses it and sets the relay
 * mode. It then reads the firmware version and each mode, printing every value beside the result
 * code PelveVia returned.
 */
using System;

namespace LanroDex.Example
{
    /// <summary>
    /// Prints the firmware version and every mode; with one argument N it first sets the relay mode
    /// to N.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            PelveVia via = new PelveVia(new RealMCU());
            if (args.Length == 1)
            {
                // int.Parse throws on a non-numeric argument, so in that case no reads happen. A
                // refused value prints result 1, and the reads below still run.
                Console.WriteLine("SetRelayMode({0}): result {1}", args[0], via.SetRelayMode(int.Parse(args[0])));
            }

            // Values are printed even when rc is 1. The rule tests show that a failed read leaves
            // -1 or the raw out-of-range value in mode, and the text "null" in version.
            int rc = via.GetMCUFirmwareVersion(out string version);
            Console.WriteLine("MCU firmware version: {0} (result {1})", version, rc);
            rc = via.GetRelayMode(out int mode);
            Console.WriteLine("relay mode: {0} (result {1})", mode, rc);
            rc = via.GetWDTResetMode(out mode);
            Console.WriteLine("WDT reset mode: {0} (result {1})", mode, rc);
            rc = via.GetWDTRelayMode(out mode);
            Console.WriteLine("WDT relay mode: {0} (result {1})", mode, rc);
            // The same mode variable is reused for every getter; only GetAppWDTMode also fills
            // timeout.
            rc = via.GetAppWDTMode(out mode, out int timeout);
            Console.WriteLine("App WDT mode: {0}, timeout {1} s (result {2})", mode, timeout, rc);
            rc = via.GetAppWDTResetMode(out mode);
            Console.WriteLine("App WDT reset mode: {0} (result {1})", mode, rc);
            rc = via.GetAppWDTRelayMode(out mode);
            Console.WriteLine("App WDT relay mode: {0} (result {1})", mode, rc);
            rc = via.GetPowerOffRelayMode(out mode);
            Console.WriteLine("power-off relay mode: {0} (result {1})", mode, rc);
        }
    }
}
