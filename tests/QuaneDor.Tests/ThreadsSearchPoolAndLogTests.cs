/*
 * Covers several pieces: a RetomThread that is restarted and then stopped, two overlapping network
 * searches, the XML of a found device and of a ping reply, a call over the driver pipe, a language
 * resource string, and logging of a device connection. Several tests read or change private static
 * fields of RetomFind and call an internal extension by reflection. That state is process-wide, so
 * they undo their changes in finally blocks. Every wait has a timeout, so a hang fails the test
 * instead of blocking the run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using QuaneDor.Driver;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using QuaneDor.Info.Find;
using QuaneDor.Loging;
using QuaneDor.Resources;
using QuaneDor.Server;
using QuaneDor.Threading;
using Xunit;

namespace QuaneDor.Tests
{
    public class ThreadsSearchPoolAndLogTests
    {
        /// <summary>Job that ends at once on its first run and ignores the stop signal on later runs.</summary>
        private class Job : RetomThread
        {
            /// <summary>
            /// Gate is only set in the test's finally block, so until then it holds every run after
            /// the first.
            /// </summary>
            public readonly ManualResetEvent Gate = new ManualResetEvent(false);
            /// <summary>
            /// Records the thread of the latest run, so the test can tell the first run's thread
            /// from the second's and join each.
            /// </summary>
            public Thread Worker;
            /// <summary>
            /// Counts runs; with the post-increment the first run sees 0 and returns at once.
            /// </summary>
            private int _runs;

            /// <summary>
            /// A StopCommand that does nothing, so a stop request never signals the running job
            /// itself.
            /// </summary>
            public Job() { StopCommand = t => { }; }

            public override void Run()
            {
                Worker = Thread.CurrentThread;
                if (_runs++ > 0)
                    Gate.WaitOne();
            }
        }

        [Fact]
        public void StopProcessEndsSecondRun()
        {
            var job = new Job();
            try
            {
                var finished = new ManualResetEventSlim();
                // The second argument is called when the run ends; the first run returns
                // immediately, so finished is set quickly.
                Assert.True(job.BeginRun(null, t => finished.Set()));
                Assert.True(finished.Wait(5000));
                Thread first = job.Worker;
                // Joining the first thread ensures it has fully ended before the job is started
                // again.
                Assert.True(first.Join(5000));

                Assert.True(job.BeginRun());
                // The second run blocks on Gate; SpinUntil waits until Worker has moved to the new
                // thread before capturing it.
                Assert.True(SpinWait.SpinUntil(() => job.Worker != first, 5000));
                Thread second = job.Worker;
                // StopProcess must end the blocked second run, even though StopCommand does
                // nothing and Gate is still closed; the Join checks that it did.
                job.StopProcess();
                Assert.True(second.Join(5000));
            }
            finally
            {
                // Opening the gate releases the worker if StopProcess did not.
                job.Gate.Set();
            }
        }

        /// <summary>
        /// Reads RetomFind's private static _net_finder_thread field by reflection.
        /// </summary>
        private static Thread NetFinder()
        {
            return (Thread)typeof(RetomFind).GetField("_net_finder_thread", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        [Fact]
        public void SecondSearchStopsWithoutSpuriousCompletion()
        {
            // no device answers there; a stand-in listener entry keeps the searches off the
            // listener port, which the finder service's tests use
            RetomFind.FindAddress = IPAddress.Parse("127.0.0.9");
            // The reflected _listenerThreads list is shared static state; the entry added here is
            // removed by Clear in the finally block.
            var listeners = (List<Thread>)typeof(RetomFind).GetField("_listenerThreads", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            listeners.Add(new Thread(() => { }));
            int completions = 0;
            Thread a = null;
            // the first search, taken over by the second, must not report completion
            EventHandler complete = (s, e) => { if (Thread.CurrentThread == a) Interlocked.Increment(ref completions); };
            Exception first = null, second = null;
            RetomFind.RetomFindCompliteEvent += complete;
            try
            {
                // Each search runs on its own thread and stores any exception, so the test can
                // assert afterwards that none was thrown.
                a = new Thread(() => { try { RetomFind.StartFind(RetomFind.FindInterfacesEnum.Network, 5, 1); } catch (Exception ex) { first = ex; } });
                var b = new Thread(() => { try { RetomFind.StartFind(RetomFind.FindInterfacesEnum.Network, 5, 1); } catch (Exception ex) { second = ex; } });
                a.Start();
                // Search A has begun once the finder thread field is set; its thread is captured
                // for the comparison below.
                Assert.True(SpinWait.SpinUntil(() => NetFinder() != null, 10000));
                Thread searchA = NetFinder();
                Thread.Sleep(500);
                b.Start();
                // Search B has taken over once the finder thread differs from A's.
                Assert.True(SpinWait.SpinUntil(() => NetFinder() != null && NetFinder() != searchA, 10000));
                Thread.Sleep(500);
                // A single StopFind must let both caller threads return: A, which was taken over,
                // and B, which is running.
                RetomFind.StopFind();
                Assert.True(a.Join(10000));
                Assert.True(b.Join(10000));
            }
            finally
            {
                RetomFind.RetomFindCompliteEvent -= complete;
                // StopFind again and clearing the list leave no search running and no extra
                // listener entry for later tests.
                RetomFind.StopFind();
                listeners.Clear();
            }
            Assert.Null(first);
            Assert.Null(second);
            Assert.Equal(0, completions);
        }

        [Fact]
        public void FoundDeviceWritesItsXml()
        {
            // Arguments in the constructor's order: addresses, MAC strings, then the remaining
            // text values; only the first address and the type attribute are checked.
            var found = new RetomFindEventArg(IPAddress.Parse("127.0.0.2"), IPAddress.Any, IPAddress.Parse("255.0.0.0"),
                IPAddress.Loopback, IPAddress.Parse("255.0.0.0"), IPAddress.Any,
                "00:11:22:33:44:55", "66:77:88:99:AA:BB", "00:00:00:00:00:00", "3001", "1.0", "Retom-51", "OK");
            XElement xml = found.ToXElement();
            Assert.Equal("127.0.0.2", (string)xml.Attribute("RetomIP"));
            Assert.Equal("Retom52", (string)xml.Attribute("RetomType"));
        }

        [Fact]
        public void PingReplyWritesItsXmlWithoutNewAssemblyPerCall()
        {
            var reply = new RetomPingReplay();
            Assert.Equal("RetomPingReplay", reply.ToXElement().Name.LocalName);
            // Loaded assemblies are counted before and after 20 XSerialize calls; a serializer
            // assembly generated per call would raise the count.
            int assemblies = AppDomain.CurrentDomain.GetAssemblies().Length;
            for (int i = 0; i < 20; i++)
                reply.XSerialize();
            Assert.Equal(assemblies, AppDomain.CurrentDomain.GetAssemblies().Length);
        }

        [Fact]
        public void ClientGetsListOfOldSpecialDllsFromServer()
        {
            string pipe = "QuaneDorPool_" + Guid.NewGuid().ToString("N");
            var retom = new Retom { Type = RetomTypeEnum.Retom62, RetomSN = 2002 };
            using (var server = new DriverRetomServer(pipe, new RetomDriver(retom)))
            using (var client = new DriverRetomServer(pipe, retom))
            {
                Assert.True(client.IsPipeConnected);
                // The call runs on a task, so a blocked pipe call hits the five-second wait
                // instead of hanging the test; the expected answer is an empty string.
                var list = Task.Run(() => client.ListOfOldSpecialDlls());
                Assert.True(list.Wait(5000));
                Assert.Equal(string.Empty, list.Result);
            }
        }

        [Fact]
        public void EnglishAdcEventFormatsWithCallersArguments()
        {
            var resource = LanguageResource.GetResource(new CultureInfo("en-US"));
            // the driver's ADC event log passes the device name, serial number and ADC data
            Assert.Equal("* Событие Retom [ 1 ] Данные АЦП: 'adc'", string.Format(resource.Logging_Driver_ADC_Event, "Retom", "1", "adc"));
        }

        [Fact]
        public void WorkingDeviceConnectionIsLogged()
        {
            var info = new Info.Info();
            // StartLog is found and invoked by reflection on this Info before the device is added,
            // so the later connection can appear in the log.
            typeof(Info.Info).Assembly.GetType("QuaneDor.Info.Extensions.InfoLoggingExtensions").GetMethod("StartLog").Invoke(null, new object[] { info });
            var retom = new Retom { Type = RetomTypeEnum.Retom62, RetomSN = 8000 + Environment.TickCount % 1000 };
            info.WorkingRetoms.Add(retom);
            // the program's start creates the drivers of its working devices
            info.GetLowLevelInit();
            try
            {
                var connected = new ManualResetEventSlim();
                retom.Driver.RetomEvent += (s, e) => { if (e.Signal == QuaneDor.Driver.RetomStatusEnum.Connected) connected.Set(); };
                // Connect without a continuation; success is awaited through the Connected status
                // event instead.
                Assert.True(retom.Driver.Connect(new RetomDriver.sRetomAddress { IPAddress = "127.0.0.1", TypeRetom = 62, TypeConnect = 2 }));
                Assert.True(connected.Wait(5000));
            }
            finally
            {
                retom.DriverDisconnect();
            }
            var resource = LanguageResource.GetResource();
            // The expected line is built from the same resource entries, so the comparison does
            // not depend on the current language.
            string line = string.Format(resource.Logging_Device_Connected, resource.GetNameByType(retom.Type), resource.GetSerialNumberByType(retom.Type, retom.RetomSN));
            // The log is read as XML; some Item must carry exactly that Message.
            Assert.Contains(RetomLogging.Log.XML.Elements("Item"), x => (string)x.Element("Message") == line);
        }
    }
}
