using System;
using System.Diagnostics;
using Xunit;

namespace LanroDex.Tests
{
    /// <summary>
    /// Starts the MCU stand-in (stubs/) in the test output folder, where it links ./COM3 to its
    /// pseudo-terminal, and opens one RealMCU on it for all the job tests.
    /// </summary>
    public class StandInFixture : IDisposable
    {
        private readonly Process _StandIn;
        public PelveVia Via { get; }

        public StandInFixture()
        {
            _StandIn = Process.Start(new ProcessStartInfo("mono", "McuStandIn.exe")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            _StandIn.StandardOutput.ReadLine();
            Via = new PelveVia(new RealMCU());
        }

        public void Dispose()
        {
            _StandIn.Kill();
        }
    }

    /// <summary>
    /// One test a job, through PelveVia, RealMCU and the serial line to the stand-in.
    /// </summary>
    public class JobTests : IClassFixture<StandInFixture>
    {
        /// <summary>
        /// Matches PelveVia's getters, which return a 0/1 result and pass the mode out; Func cannot
        /// express an out parameter, hence this delegate.
        /// </summary>
        private delegate int Getter(out int value);

        private readonly PelveVia _Via;

        public JobTests(StandInFixture fixture)
        {
            _Via = fixture.Via;
        }

        /// <summary>
        /// Passes only if the set returns 0, the getter returns 0 with the same value, and the
        /// newest entry in the named log starts with message and carries eventID. This relies on
        /// the set writing that entry itself.
        /// </summary>
        private static void SetReadAndLogged(Func<int, int> set, Getter get, int value, string message, int eventID)
        {
            Assert.Equal(0, set(value));
            Assert.Equal(0, get(out int read));
            Assert.Equal(value, read);

            EventLogEntryCollection entries = new EventLog("Selmeria Lan By Pass").Entries;
            // The last index holds the newest entry, so a write to this log by anything else
            // between the set and this check would fail the test.
            EventLogEntry newest = entries[entries.Count - 1];
            Assert.StartsWith(message, newest.Message);
            Assert.Equal(eventID, newest.InstanceId);
        }

        /// <summary>
        /// Expects set to return 1, then reads back to confirm that kept, the value from the last
        /// successful set, is still stored. The getter's own result code is not checked.
        /// </summary>
        private static void Rejected(Func<int, int> set, Getter get, int value, int kept)
        {
            Assert.Equal(1, set(value));
            get(out int read);
            Assert.Equal(kept, read);
        }

        [Fact]
        public void RelayMode()
        {
            SetReadAndLogged(_Via.SetRelayMode, _Via.GetRelayMode, 2, "Event : MCU Relay Mode - By Pass.", 0x0C);
            SetReadAndLogged(_Via.SetRelayMode, _Via.GetRelayMode, 0, "Event : MCU Relay Mode - Connect.", 0x0A);
            // 3 is refused, so the 0 stored by the line above must remain.
            Rejected(_Via.SetRelayMode, _Via.GetRelayMode, 3, 0);
        }

        [Fact]
        public void WDTResetMode()
        {
            SetReadAndLogged(_Via.SetWDTResetMode, _Via.GetWDTResetMode, 1, "Event : WDT Reset Mode - Reset.", 0x1F);
            SetReadAndLogged(_Via.SetWDTResetMode, _Via.GetWDTResetMode, 0, "Event : WDT Reset Mode - Not Reset.", 0x1E);
            Rejected(_Via.SetWDTResetMode, _Via.GetWDTResetMode, 2, 0);
        }

        [Fact]
        public void WDTRelayMode()
        {
            SetReadAndLogged(_Via.SetWDTRelayMode, _Via.GetWDTRelayMode, 2, "Event : WDT Relay Mode - By Pass.", 0x16);
            SetReadAndLogged(_Via.SetWDTRelayMode, _Via.GetWDTRelayMode, 1, "Event : WDT Relay Mode - Disconnect.", 0x15);
            // kept is 1 because the line above stored 1.
            Rejected(_Via.SetWDTRelayMode, _Via.GetWDTRelayMode, 3, 1);
        }

        [Fact]
        public void AppWDTModeAndTimeout()
        {
            int timeout = 0;
            // The lambda captures timeout, so each call through get overwrites it with the timeout
            // read back alongside the mode.
            Getter get = (out int mode) => _Via.GetAppWDTMode(out mode, out timeout);

            SetReadAndLogged(m => _Via.SetAppWDTMode(m, 10), get, 1, "Event : APP WDT Mode - Enable. Timeout : 10 sec", 0x29);
            Assert.Equal(10, timeout);
            SetReadAndLogged(m => _Via.SetAppWDTMode(m, 10), get, 0, "Event : APP WDT Mode - Disable. : Time", 0x28);
            // Enable with timeout 16 is outside 5 to 15 and is refused, so the Disable (0) just
            // stored is what the read returns.
            Rejected(m => _Via.SetAppWDTMode(m, 16), get, 1, 0);
        }

        [Fact]
        public void AppWDTResetMode()
        {
            SetReadAndLogged(_Via.SetAppWDTResetMode, _Via.GetAppWDTResetMode, 1, "Event : App WDT Reset Mode - Reset.", 0x33);
            SetReadAndLogged(_Via.SetAppWDTResetMode, _Via.GetAppWDTResetMode, 0, "Event : App WDT Reset Mode - Not Reset.", 0x32);
            Rejected(_Via.SetAppWDTResetMode, _Via.GetAppWDTResetMode, 2, 0);
        }

        [Fact]
        public void AppWDTRelayMode()
        {
            SetReadAndLogged(_Via.SetAppWDTRelayMode, _Via.GetAppWDTRelayMode, 2, "Event : App WDT Relay Mode - Bypass.", 0x3E);
            SetReadAndLogged(_Via.SetAppWDTRelayMode, _Via.GetAppWDTRelayMode, 0, "Event : App WDT Relay Mode - Connect.", 0x3C);
            // -1 is below the accepted range, so the 0 from the line above is kept.
            Rejected(_Via.SetAppWDTRelayMode, _Via.GetAppWDTRelayMode, -1, 0);
        }

        [Fact]
        public void AppWDTKick()
        {
            // The kick has no stored value to read back, so only its 0 result is checked.
            Assert.Equal(0, _Via.SendAppWDTKick());
        }

        [Fact]
        public void MCUFirmwareVersion()
        {
            Assert.Equal(0, _Via.GetMCUFirmwareVersion(out string version));
            Assert.Equal("StandIn1.0", version);
        }

        [Fact]
        public void PowerOffRelayMode()
        {
            SetReadAndLogged(_Via.SetPowerOffRelayMode, _Via.GetPowerOffRelayMode, 2, "Event : Power Off Relay Mode - Bypass.", 0x5C);
            SetReadAndLogged(_Via.SetPowerOffRelayMode, _Via.GetPowerOffRelayMode, 1, "Event : Power Off Relay Mode - Disconnect.", 0x5B);
            // Unlike the other relay modes, power-off relay mode refuses 0, so the 1 set above is
            // kept.
            Rejected(_Via.SetPowerOffRelayMode, _Via.GetPowerOffRelayMode, 0, 1);
        }
    }
}
