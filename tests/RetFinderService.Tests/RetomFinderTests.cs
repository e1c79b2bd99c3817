using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using QuaneDor.Info.Find;
using RetomNetDevice;
using Xunit;

namespace RetFinderService.Tests
{
    /// <summary>
    /// The service (RetomFinder) runs in this process, the device stand-in listens on 127.0.0.2, and
    /// the client is the IRetomFinderClient export found by MEF among the *.exe of the test folder.
    /// </summary>
    public class ServiceFixture : IDisposable
    {
        public class TestFinder : RetomFinder
        {
            /// <summary>
            /// Start and Stop call the service's OnStart and OnStop directly, with no start
            /// arguments.
            /// </summary>
            public void Start() { OnStart(new string[0]); }
            public void Stop() { OnStop(); }
        }

        [ImportMany(typeof(IRetomFinderClient))]
        public IEnumerable<IRetomFinderClient> Plugins { get; set; }

        public static readonly IPAddress DeviceAddress = IPAddress.Parse("127.0.0.2");
        public NetDevice Device { get; private set; }
        public TestFinder Finder { get; private set; }
        public IRetomFinderClient Client { get; private set; }

        public ServiceFixture()
        {
            // The finder's address is set before the service starts, so its requests go to the
            // simulated device.
            RetomFind.FindAddress = DeviceAddress;
            Device = new NetDevice(DeviceAddress, DeviceAddress, IPAddress.Parse("255.0.0.0"), IPAddress.Parse("0.0.0.0"));
            Device.Start();
            Finder = new TestFinder();
            Finder.Start();
            var container = new CompositionContainer(new DirectoryCatalog(AppDomain.CurrentDomain.BaseDirectory, "*.exe"));
            container.ComposeParts(this);
            // Single fails unless exactly one client export is found in the folder.
            Client = Plugins.Single();
        }

        public void Dispose()
        {
            // Teardown runs in reverse order of setup: client, then service, then device.
            Client.Dispose();
            Finder.Stop();
            Device.Dispose();
        }
    }

    public class RetomFinderTests : IClassFixture<ServiceFixture>
    {
        private readonly ServiceFixture _fixture;
        private IRetomFinderClient Client { get { return _fixture.Client; } }

        public RetomFinderTests(ServiceFixture fixture)
        {
            _fixture = fixture;
            // The fixture lives across tests, so each test starts from the same associated MAC
            // whatever the previous test set.
            _fixture.Device.AssociatedMAC = "00:00:00:00:00:00";
        }

        private static Retom NewRetom()
        {
            var retom = new Retom() { Type = RetomTypeEnum.Retom52, RetomSN = 3001 };
            retom.Communication.ConnectionType = ConnectTypeEnum.NET;
            retom.Communication.NET_IPAddress = ServiceFixture.DeviceAddress;
            retom.Communication.NET_Netmask = IPAddress.Parse("255.0.0.0");
            retom.Communication.NET_IPGateway = IPAddress.Parse("0.0.0.0");
            return retom;
        }

        /// <summary>Runs the access check of a new device entry and gives back its result.</summary>
        private Retom CheckAccess()
        {
            var retom = NewRetom();
            Retom result = null;
            var received = new ManualResetEvent(false);
            // The result callback is a single property, not an event, and it keeps only the reply
            // whose GUID matches this entry.
            Client.OnCheckAccessRetomResultCommandResive = x => { if (x.GUID == retom.GUID) { result = x; received.Set(); } };
            try
            {
                Assert.True(Client.StartCheckAccessRetom(retom));
                Assert.True(received.WaitOne(15000));
                return result;
            }
            finally
            {
                // Stopping the check and clearing the callback also run after a timeout, so a
                // later test does not find this test's callback still set.
                Client.StopCheckAccessRetom(retom);
                Client.OnCheckAccessRetomResultCommandResive = null;
            }
        }

        /// <summary>
        /// One search request: the devices found and whether SearchComplite came within 15 s
        /// </summary>
        private List<Retom> Search(out bool complite)
        {
            var found = new List<Retom>();
            var done = new ManualResetEvent(false);
            // Replies arrive on another thread, so the list is locked both when adding to it and
            // when copying it out.
            EventHandler<RetomSearchEventHandlerArg> onFound = (s, e) => { lock (found) found.Add(e.RetomReplay); };
            EventHandler onDone = (s, e) => done.Set();
            Client.OnRetomSearchMessageResive += onFound;
            Client.OnSearchComplite += onDone;
            try
            {
                Assert.True(Client.StartSearchRetoms());
                // A missing SearchComplite gives false here instead of failing, so each caller
                // decides whether it matters.
                complite = done.WaitOne(15000);
                lock (found) return found.ToList();
            }
            finally
            {
                Client.OnRetomSearchMessageResive -= onFound;
                Client.OnSearchComplite -= onDone;
            }
        }

        [Fact]
        public void SearchReportsDeviceAndComplite()
        {
            bool complite;
            var found = Search(out complite);
            Assert.True(complite);
            var retom = found.First(x => x.RetomSN == 3001);
            Assert.Equal(RetomTypeEnum.Retom52, retom.Type);
            Assert.Equal(ServiceFixture.DeviceAddress, retom.Communication.NET_IPAddress);
        }

        [Fact]
        public void SetNetChangesDeviceAddress()
        {
            var newAddress = IPAddress.Parse("127.0.0.3");
            try
            {
                // The address change goes to the entry with serial 3001 through RetomFind
                // directly, not through the client plugin.
                Assert.True(RetomFind.SetIPAddress(NewRetom(), newAddress, IPAddress.Parse("255.0.0.0"), null));
                bool complite;
                var found = Search(out complite);
                Assert.Equal(newAddress, found.First(x => x.RetomSN == 3001).Communication.NET_IPAddress);
            }
            finally
            {
                // The old address is restored even on failure, and the test waits up to 2 s for
                // the device to take it, since later tests look for it at 127.0.0.2.
                RetomFind.SetIPAddress(NewRetom(), ServiceFixture.DeviceAddress, IPAddress.Parse("255.0.0.0"), null);
                SpinWait.SpinUntil(() => _fixture.Device.IPAddress.Equals(ServiceFixture.DeviceAddress), 2000);
            }
        }

        /// <summary>
        /// MAC of the PC's interface that the device's replies arrive on (the host's IPv4 address)
        /// </summary>
        private static string ClientMAC()
        {
            // The host's first IPv4 address picks the interface, and its MAC is written as two
            // uppercase hex digits per byte joined by colons.
            var ip = Dns.GetHostAddresses(Dns.GetHostName()).First(i => i.AddressFamily == AddressFamily.InterNetwork);
            var ni = NetworkInterface.GetAllNetworkInterfaces().First(n => n.GetIPProperties().UnicastAddresses.Any(u => u.Address.Equals(ip)));
            return String.Join(":", ni.GetPhysicalAddress().GetAddressBytes().Select(z => z.ToString("X2")).ToArray());
        }

        [Theory]
        [InlineData(true)]
        [InlineData(null)]
        public void CheckAccessReportsDeviceAssociation(bool? associated)
        {
            // true sets the PC's own MAC and expects IsAssociated true, while null sets the MAC
            // the fixture constructor also sets and expects null, not false. In both cases the
            // status must be Querying.
            _fixture.Device.AssociatedMAC = associated == true ? ClientMAC() : "00:00:00:00:00:00";
            var result = CheckAccess();
            Assert.Equal(associated, result.Communication.IsAssociated);
            Assert.Equal(RetomStatusEnum.Querying, result.Communication.NET_RetomFindStatus);
        }

        /// <summary>
        /// A reply without an associated MAC: the search still lists the device and the access
        /// check still marks it found
        /// </summary>
        [Fact]
        public void DeviceWithoutAssociatedMacIsFound()
        {
            _fixture.Device.AssociatedMAC = "";
            bool complite;
            Assert.Contains(Search(out complite), x => x.RetomSN == 3001);
            var result = CheckAccess();
            Assert.Equal(RetomStatusEnum.Querying, result.Communication.NET_RetomFindStatus);
        }

        [Fact]
        public void PingReportsDeviceReachable()
        {
            var retom = NewRetom();
            RetomPingReplay reply = null;
            var received = new ManualResetEvent(false);
            EventHandler<RetomEventHandlerArg> onPing = (s, e) => { reply = e.PingReplay; received.Set(); };
            Client.OnPingRetomResultCommandResive += onPing;
            try
            {
                // The ping is started while an access check for the same entry is running, and
                // both are stopped in the finally block.
                Assert.True(Client.StartCheckAccessRetom(retom));
                Assert.True(Client.StartPingRetom(retom));
                Assert.True(received.WaitOne(15000));
                Assert.Equal(retom.GUID, reply.GUID);
                // The reply for this entry's GUID must show a successful ping status and the
                // device in Querying state.
                Assert.Equal(IPStatus.Success, reply.Status);
                Assert.Equal(RetomStatusEnum.Querying, reply.RetomStatus);
            }
            finally
            {
                Client.StopPingRetom(retom);
                Client.StopCheckAccessRetom(retom);
                Client.OnPingRetomResultCommandResive -= onPing;
            }
        }
    }

    public class FormHelpTests
    {
        [Fact]
        public void HelpFormOpens()
        {
            bool shown = false;
            using (var form = new FormHelp())
            {
                // Closing the form from its Shown handler ends ShowDialog, and the flag proves the
                // form got as far as being shown.
                form.Shown += (s, e) => { shown = true; form.Close(); };
                form.ShowDialog();
            }
            Assert.True(shown);
        }
    }
}
