/*
 * Drives one client end and one server end of the pipe under a fresh per-test name, so tests never
 * share a pipe. Callbacks set on the server end answer calls made on the client end: a value
 * getter, a mode setter, a program check, and a config setter guarded by an access check.
 */
using System;
using System.Threading;
using System.Xml.Linq;
using DranoVan.Threading.Communication.Base;
using Xunit;

namespace DranoVan.Tests
{
    /// <summary>
    /// The two ends of the programs' pipe: a started program (client) and the shell (server).
    /// The server end is closed first: closing it just after its client left races its re-listen.
    /// </summary>
    public class BasePoolTests
    {
        [Fact]
        public void ClientReadsAndSetsAdvancedModeAndSendsConfigToServer()
        {
            string guid = "DranoVanTest_" + Guid.NewGuid().ToString("N");
            // Built before the usings so that the inner using, which disposes first, can hold the
            // server end.
            var server = new BasePool(false, guid);
            using (var client = new BasePool(guid))
            using (server)
            {
                Assert.True(client.IsConnected);

                server.GetAdvancedModeFunction = () => true;
                Assert.True(client.GetAdvancedMode());

                // The mode callback is waited for, up to five seconds, while the config callback
                // below is checked with no wait right after SetRetomConfig returns.
                var modeSet = new ManualResetEventSlim();
                bool? mode = null;
                server.SetAdvancedModeAction = (isAdvanced, sender) => { mode = isAdvanced; modeSet.Set(); };
                client.SetAdvancedMode(false);
                Assert.True(modeSet.Wait(5000));
                Assert.False(mode);

                XElement received = null;
                server.SetRetomConfigXMLAction = (config, done) => { received = config; done(); };
                client.SetRetomConfig(new XElement("RetomInfo", new XAttribute("InfoChangeType", "WorkingRetomsCollectionChange")));
                Assert.NotNull(received);
                Assert.Equal("RetomInfo", received.Name.LocalName);
                Assert.Equal("WorkingRetomsCollectionChange", (string)received.Attribute("InfoChangeType"));
            }
        }

        [Fact]
        public void ClientGetsServersAnswerToCheckProgrammRun()
        {
            string guid = "DranoVanTest_" + Guid.NewGuid().ToString("N");
            var server = new BasePool(false, guid);
            using (var client = new BasePool(guid))
            using (server)
            {
                // The server answers true only for UID 7, so a true result shows the UID reached
                // the server unchanged.
                server.GetProgrammRunByUIDFunc = uid => uid == 7;
                Assert.True(client.CheckProgrammRun(7));
            }
        }

        [Fact]
        public void ServerRefusesConfigWhenAccessIsDenied()
        {
            string guid = "DranoVanTest_" + Guid.NewGuid().ToString("N");
            var server = new BasePool(false, guid);
            using (var client = new BasePool(guid))
            using (server)
            {
                bool applied = false;
                // With the access check returning false the client gets a BasePoolException
                // carrying SettingsNotAllowed, and the config action never runs.
                server.SetRetomConfigCheckAccess = pool => false;
                server.SetRetomConfigXMLAction = (config, done) => { applied = true; done(); };

                var ex = Assert.Throws<BasePoolException>(() => client.SetRetomConfig(new XElement("RetomInfo")));
                Assert.Equal((int)BasePoolException.BasePoolErrorCodes.SettingsNotAllowed, ex.ResultCode);
                Assert.False(applied);
            }
        }
    }
}
