using System;
using System.Diagnostics;
using ContextMenuSetup;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class ContextMenuHelperTests
    {
        // RunInstaller reads the process's own command line, so the built program is run with its switches
        // (from where it was built: xunit's shadow copy of it lacks the framework beside it).
        private static int Run(string args)
        {
            // CodeBase names where the assembly was built, not xunit's shadow copy, which Location
            // would give.
            string exe = new Uri(typeof(ContextMenuInstaller).Assembly.CodeBase).LocalPath;
            // The path is quoted so a folder with spaces stays one argument to mono.
            var start = new ProcessStartInfo("mono", "\"" + exe + "\" " + args)
            {
                UseShellExecute = false
            };
            using (Process p = Process.Start(start))
            {
                // ExitCode can only be read once the process has exited.
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        private static bool Installed(string cls)
        {
            // "" reads the key's default value. The command must carry %1 for the clicked item to
            // be passed.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Classes\\" + cls + "\\shell\\Manager\\command"))
                return key != null && ((string)key.GetValue("")).Contains("%1");
        }

        [Fact]
        public void InstallWritesTheMenuAndUninstallRemovesIt()
        {
            Assert.Equal(0, Run("S0 s32 1"));
            Assert.True(Installed("Directory"));
            Assert.True(Installed("*"));

            Assert.Equal(0, Run("s16 s32 1"));
            Assert.False(Installed("Directory"));
            Assert.False(Installed("*"));
        }

        [Theory]
        [InlineData("s0", 150)]
        [InlineData("s32 1", 160)]
        [InlineData("s0 s32 99999999999", 110)]
        [InlineData("s0 s32 99", 120)]
        public void BadCallsExitWithTheirCode(string args, int code)
        {
            Assert.Equal(code, Run(args));
        }
    }
}
