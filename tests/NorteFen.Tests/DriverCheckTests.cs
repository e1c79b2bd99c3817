using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace NorteFen.Tests
{
    public class DriverCheckTests
    {
        /// <summary>
        /// The plugin creates the driver (the ZRetEx stand-in), reads its version and compares it
        /// with ZRetEx.exe beside the assembly: the same version gives Driver_OK, a missing file Error.
        /// </summary>
        [Fact]
        public void ShellTileReportsDriverOkWhenVersionsMatch()
        {
            // The plugin strips "file:///" from the CodeBase and appends "\ZRetEx.exe": on Linux that is
            // a path relative to the root naming a file with a backslash in its name. cp and rm make and
            // remove that file by its literal name, which Mono's MONO_IOMAP would otherwise rewrite.
            string server = "/" + Path.GetDirectoryName(typeof(Plugin).Assembly.GetName().CodeBase.Replace("file:///", "")) + "\\ZRetEx.exe";
            string cwd = Environment.CurrentDirectory;
            Run("cp", typeof(ZRetEx.CZRetExDoc).Assembly.Location, server);
            Environment.CurrentDirectory = "/";
            try
            {
                Assert.Equal(ShellDriverStatusEnum.OK, new Plugin().DriverStatus);
                Run("rm", "-f", server);
                Assert.Equal(ShellDriverStatusEnum.Error, new Plugin().DriverStatus);
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
                Run("rm", "-f", server);
            }
        }

        static void Run(string command, params string[] args)
        {
            var info = new ProcessStartInfo(command, "\"" + string.Join("\" \"", args) + "\"") { UseShellExecute = false };
            using (var p = Process.Start(info))
                p.WaitForExit();
        }
    }
}
