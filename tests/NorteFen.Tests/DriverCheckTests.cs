using System;
using System.IO;
using Xunit;

namespace NorteFen.Tests
{
    public class DriverCheckTests
    {
        /// <summary>
        /// The plugin creates the driver (the ZRetEx stand-in), reads its version and compares it
        /// with ZRetEx.exe beside the assembly: the same version gives Driver_OK.
        /// </summary>
        [Fact]
        public void ShellTileReportsDriverOkWhenVersionsMatch()
        {
            // The plugin strips "file:///" from the CodeBase and appends "\ZRetEx.exe": on Linux that
            // is a path relative to the root naming a file with a backslash in its name.
            string folder = Path.GetDirectoryName(typeof(Plugin).Assembly.GetName().CodeBase.Replace("file:///", ""));
            string server = "/" + folder + "\\ZRetEx.exe";
            string cwd = Environment.CurrentDirectory;
            File.Copy(typeof(ZRetEx.CZRetExDoc).Assembly.Location, server, true);
            Environment.CurrentDirectory = "/";
            try
            {
                Assert.Equal(ShellDriverStatusEnum.OK, new Plugin().DriverStatus);
                File.Delete(server);
                Assert.Equal(ShellDriverStatusEnum.Error, new Plugin().DriverStatus);
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
                File.Delete(server);
            }
        }
    }
}
