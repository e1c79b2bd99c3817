using System;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using DranoVan.Threading.Communication.Base;
using DranoVan.Threading.Communication.Server;
using RetBase.Threading;
using Xunit;

namespace DranoVan.Tests
{
    /// <summary>
    /// The shell's pipe as its main window view model opens it: one server instance per program it
    /// may serve at once, all under one GUID. The server ends are closed before the programs' ends.
    /// </summary>
    public class MessageServerTests
    {
        // ServerIsBusy/ServerIsFree are internal: Mono can't resolve DranoVan's friend assemblies
        // (its attributes need WPF), so they are reached by reflection.
        static void Tell(MessageServer server, string command, int programmUID)
        {
            typeof(BasePool).GetMethod(command, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(server, new object[] { programmUID });
        }

        [Fact]
        public void ShellServesTwoProgramsAndTellsThemWhoTookTheDevices()
        {
            string guid = "DranoVanTest_" + Guid.NewGuid().ToString("N");
            var servers = new MessageServer[Constants.NumThreads];
            for (int i = 0; i < servers.Length; i++)
                servers[i] = new MessageServer(false, guid);
            var first = new MessageServer(true, guid);
            var second = new MessageServer(true, guid);
            try
            {
                Assert.True(first.IsConnected);
                Assert.True(second.IsConnected);

                // A program took the devices, another released them: the shell tells every program.
                int busy = 0, free = 0;
                var told = new CountdownEvent(2);
                first.ServerBusy += uid => { busy = uid; told.Signal(); };
                second.ServerFree += uid => { free = uid; told.Signal(); };
                foreach (var server in servers)
                    Tell(server, "ServerIsBusy", 1000001);
                foreach (var server in servers)
                    Tell(server, "ServerIsFree", 1000000);
                Assert.True(told.Wait(5000));
                Assert.Equal(1000001, busy);
                Assert.Equal(1000000, free);
            }
            finally
            {
                foreach (var server in servers)
                    server.Dispose();
                first.Dispose();
                second.Dispose();
            }
        }

        [Fact]
        public void ConfigSentFromServerEndReachesProgramOrIsDroppedWithoutOne()
        {
            string guid = "DranoVanTest_" + Guid.NewGuid().ToString("N");
            var server = new MessageServer(false, guid);
            // A program started on its own: nothing joined its pipe.
            server.SetRetomConfig(new XElement("RetomInfo"));

            using (var client = new MessageServer(true, guid))
            using (server)
            {
                XElement received = null;
                client.SetRetomConfigXMLAction = (config, done) => { received = config; done(); };
                server.SetRetomConfig(new XElement("RetomInfo", new XAttribute("InfoChangeType", "Settings")));
                Assert.NotNull(received);
                Assert.Equal("Settings", (string)received.Attribute("InfoChangeType"));
            }
        }
    }
}
