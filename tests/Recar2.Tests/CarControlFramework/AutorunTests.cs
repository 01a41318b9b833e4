/*
 * Exercises the autorun service against the current user's registry. The service starts off.
 * Turning it on writes a Run value holding the quoted executable path followed by the arguments,
 * joined by spaces. Turning it off reports false again, and the arguments set on the service are
 * kept. Each run uses a fresh value name and removes it from both Run and StartupApproved\Run
 * afterwards.
 */
using System;
using CarControl.Framework.Autorun;
using Microsoft.Win32;
using Xunit;

namespace Recar2.Tests.CarControlFramework
{
    public class AutorunTests
    {
        private const string RunKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
        private const string ApprovedKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\StartupApproved\Run";

        [Fact]
        public void AutorunTurnsOnAndOffAndKeepsTheCommandLine()
        {
            // The two keys exist on every Windows; here the current user's registry gets them.
            Registry.CurrentUser.CreateSubKey(RunKey).Dispose();
            Registry.CurrentUser.CreateSubKey(ApprovedKey).Dispose();
            // A GUID suffix makes the value name unique, so a value left behind by another run
            // cannot make the first assertion fail.
            string name = "CarControlTest" + Guid.NewGuid().ToString("N");
            var service = new ApplicationAutorunService(name, "/opt/carcontrol/CarControl.exe");
            try
            {
                Assert.False(service.IsAutorun);

                service.CommandLineArguments = new[] { "-minimized", "-channel=2" };
                service.IsAutorun = true;
                Assert.True(service.IsAutorun);
                using (var run = Registry.CurrentUser.OpenSubKey(RunKey))
                    Assert.Equal("\"/opt/carcontrol/CarControl.exe\" -minimized -channel=2", run.GetValue(name));

                service.IsAutorun = false;
                Assert.False(service.IsAutorun);
                Assert.Equal(new[] { "-minimized", "-channel=2" }, service.CommandLineArguments);
            }
            finally
            {
                // Passing false to DeleteValue means a missing value does not throw, so cleanup
                // succeeds whichever assertion failed.
                using (var run = Registry.CurrentUser.OpenSubKey(RunKey, true)) run.DeleteValue(name, false);
                using (var approved = Registry.CurrentUser.OpenSubKey(ApprovedKey, true)) approved.DeleteValue(name, false);
            }
        }
    }
}
