/*
 * Drives a device at the loopback address through the Info object's RetomCommands: connect, power
 * on, then send the banks. Meanwhile the tests collect the driver's events and wait on signals
 * before checking them. Each test builds its own Info and Retom, with a serial that depends on the
 * tick count. Each test releases the driver in a finally block, so a failed assertion still
 * disconnects it. ShellLink is set as Info.Client for the command runs and cleared before
 * disconnecting. The last test pairs a client DriverRetomServer with a server one over a pipe
 * whose name is made unique per run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Linq;
using RetBase.Threading.PipePool;
using QuaneDor.Driver;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using QuaneDor.Sequencer.Model;
using QuaneDor.Server;
using Xunit;

namespace QuaneDor.Tests
{
    public class DriverTests
    {
        /// <summary>Link to the shell that grants access and keeps the configuration sent.</summary>
        private class ShellLink : IInfoClientServer
        {
            /// <summary>
            /// Holds whatever SetRetomConfig last received; the first test reads it after the run
            /// to check that the device type was written.
            /// </summary>
            public XElement Config;
            /// <summary>
            /// Apart from the configuration pair, every member returns a fixed value or does
            /// nothing: access checks return true, demo mode is off and no program is reported
            /// running.
            /// </summary>
            public bool IsConnected { get { return true; } }
            public bool IsClient { get { return true; } }
            public Func<XElement> GetRetomConfigXMLFunc { get; set; }
            public Action<XElement, Action> SetRetomConfigXMLAction { get; set; }
            public Func<IPool, bool> SetRetomConfigCheckAccess { get; set; }
            public Func<RetomTypeEnum, int, string> GetRetomDriverGUIDFunc { get; set; }
            public XElement GetRetomConfig() { return Config; }
            public void SetRetomConfig(XElement config = null) { Config = config; }
            public bool GetDemoMode() { return false; }
            public void SetDemoMode(bool value) { }
            public string GetRetomDriverGUID(RetomTypeEnum typer, int RetomSN) { return null; }
            public bool CheckAccess() { return true; }
            public void Release() { }
            public bool CheckProgrammRun(int programmUID) { return false; }
            public void Dispose() { }
        }

        [Fact]
        public void CommandsRunBanksOnStandIn()
        {
            var info = new Info.Info();
            // The serial is the base plus the tick count modulo 1000, e.g. tick 123456 gives 5456,
            // so repeated runs use different serials.
            var retom = new Retom { Type = RetomTypeEnum.Retom62, RetomSN = 5000 + Environment.TickCount % 1000 };
            // The driver connects to this address, so something must answer on the loopback
            // interface for the commands to succeed.
            retom.Communication.NET_IPAddress = IPAddress.Loopback;
            retom.Sequencer = new Banks(false);
            // Three banks with indexes 0, 1 and 2; the assertion below expects their change events
            // in exactly that order.
            retom.Sequencer.BanksList.AddRange(new[] { new Bank(0, 0.05), new Bank(1, 0.05), new Bank(2, 0.05) });
            info.WorkingRetoms.Add(retom);
            // started under the shell: the test host has no entry assembly to take the program UID from
            var shell = new ShellLink();
            info.Client = shell;
            try
            {
                var banks = new List<int>();
                // stopped is manual-reset, so its later Wait still sees a StopEvent raised
                // earlier. done is auto-reset, so each command's continuation is awaited on its
                // own and one Set cannot satisfy two WaitOne calls.
                var stopped = new ManualResetEventSlim();
                var done = new AutoResetEvent(false);
                bool finished = false;
                // Handlers are attached before any command is issued, so no bank change, progress
                // report or stop of the run is missed.
                retom.Driver.CurrentBankChangeEvent += (s, e) => banks.Add(e.Index);
                // finished latches: once any progress report carries IsFinished it stays true.
                retom.Driver.ProgressChanged += (s, e) => finished |= e.IsFinished;
                retom.Driver.StopEvent += (s, e) => stopped.Set();

                // Each command is asserted to return true, then its continuation is awaited for up
                // to five seconds before the device state is checked.
                Assert.True(info.RetomCommands.ConnectCommand(c => done.Set()));
                Assert.True(done.WaitOne(5000));
                Assert.True(retom.IsConnected);
                Assert.True(info.RetomCommands.PowerOnCommand(c => done.Set()));
                Assert.True(done.WaitOne(5000));
                Assert.True(retom.IsPowerOn);

                Assert.True(info.RetomCommands.SendBanksManualCommand(c => done.Set()));
                Assert.True(done.WaitOne(5000));
                // The bank list is compared only after StopEvent, not just after the send
                // command's continuation.
                Assert.True(stopped.Wait(5000));
                Assert.Equal(new[] { 0, 1, 2 }, banks);
                Assert.True(finished);
                Assert.False(retom.Driver.IsStarted);
            }
            finally
            {
                // Client is reset before disconnecting; the assertions after the finally block
                // read state left by the run.
                info.Client = null;
                retom.DriverDisconnect();
            }
            // After the run Info reports itself master, and the configuration handed to the shell
            // names the device type.
            Assert.True(info.IsMaster);
            Assert.Contains("Retom62", shell.Config.ToString());
        }

        [Fact]
        public void ManualBankContactSwitchesAfterItsTOn()
        {
            var info = new Info.Info();
            var retom = new Retom { Type = RetomTypeEnum.Retom62, RetomSN = 6000 + Environment.TickCount % 1000 };
            retom.Communication.NET_IPAddress = IPAddress.Loopback;
            retom.Sequencer = new Banks(false);
            var bank = new Bank(0, 0.5);
            // 017's condition form: output 1 on 0.2 s and off 0.4 s after the bank start
            var condition = new OutContactCondition(0, 1) { TOn = 0.2, TOff = 0.4 };
            condition.ListOutContacts.Add(new OutContact(0, 0, true));
            bank.OutContactsConditions.Conditions.Add(condition);
            retom.Sequencer.BanksList.Add(bank);
            info.WorkingRetoms.Add(retom);
            info.Client = new ShellLink();
            try
            {
                string run = null;
                var stopped = new ManualResetEventSlim();
                var done = new AutoResetEvent(false);
                // Only a result whose text starts with <Root is kept; that is the event record
                // parsed below.
                retom.Driver.EventResult += (s, e) => { if (e.Result.StartsWith("<Root")) run = e.Result; };
                retom.Driver.StopEvent += (s, e) => stopped.Set();
                Assert.True(info.RetomCommands.ConnectCommand(c => done.Set()));
                Assert.True(done.WaitOne(5000));
                Assert.True(info.RetomCommands.PowerOnCommand(c => done.Set()));
                Assert.True(done.WaitOne(5000));

                Assert.True(info.RetomCommands.SendBanksManualCommand(c => done.Set()));
                // Only StopEvent is awaited here, so the result with the event record must have
                // been raised before the stop for run to be set.
                Assert.True(stopped.Wait(5000));
                // Type 1 events become status@time strings. Times are rounded to six decimals, so
                // a value like 0.2000001 still reads 0.2. The invariant culture matches the dot
                // used in the XML.
                var outputs = XElement.Parse(run).Descendants("Event").Where(e => (int)e.Attribute("Type") == 1)
                    .Select(e => (string)e.Attribute("Status") + "@" + Math.Round(double.Parse((string)e.Attribute("Time"), CultureInfo.InvariantCulture), 6).ToString(CultureInfo.InvariantCulture));
                // The output goes on at 0.2 s and off at 0.4 s, the condition's TOn and TOff.
                Assert.Equal(new[] { "1@0.2", "0@0.4" }, outputs);
            }
            finally
            {
                info.Client = null;
                retom.DriverDisconnect();
            }
        }

        [Fact]
        public void PowerOnOfUnconnectedDeviceStillRunsContinuation()
        {
            var info = new Info.Info();
            // This device has no address and no shell is set, so it never connects. PowerOnCommand
            // must still call its continuation, and the device must stay off.
            var retom = new Retom { Type = RetomTypeEnum.Retom62, RetomSN = 7000 + Environment.TickCount % 1000 };
            info.WorkingRetoms.Add(retom);
            try
            {
                var done = new ManualResetEventSlim();
                Assert.True(info.RetomCommands.PowerOnCommand(c => done.Set()));
                Assert.True(done.Wait(5000));
                Assert.False(retom.IsPowerOn);
            }
            finally
            {
                retom.DriverDisconnect();
            }
        }

        [Fact]
        public void DriverPoolForwardsCallAndEvent()
        {
            // A fresh GUID in the name keeps this pipe apart from any pipe of another run.
            string pipe = "QuaneDorTests_" + Guid.NewGuid().ToString("N");
            var retom = new Retom { Type = RetomTypeEnum.Retom62, RetomSN = 2001 };
            // The server wraps a real RetomDriver; the client takes the same Retom and the pipe
            // name and is created second. It must already report the pipe connected.
            using (var server = new DriverRetomServer(pipe, new RetomDriver(retom)))
            using (var client = new DriverRetomServer(pipe, retom))
            {
                Assert.True(client.IsPipeConnected);
                var connected = new ManualResetEventSlim();
                var post = new ManualResetEventSlim();
                client.RetomEvent += (s, e) => { if (e.Signal == RetomStatusEnum.Connected) connected.Set(); };

                // Connect is called on the client. Its callback and the Connected status event
                // raised on the server side must both reach the client.
                Assert.True(client.Connect(new RetomDriver.sRetomAddress { IPAddress = "127.0.0.1", TypeRetom = 62, TypeConnect = 2 }, () => post.Set()));

                Assert.True(post.Wait(5000));
                Assert.True(connected.Wait(5000));
                // Both sides report connected: the client through its IDriver view, the server
                // through its wrapped driver.
                Assert.True(((IDriver)client).IsConnected);
                Assert.True(((IDriver)server).IsConnected);
            }
        }
    }
}
