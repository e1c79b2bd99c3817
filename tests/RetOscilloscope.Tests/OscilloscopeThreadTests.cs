/*
 * Tests drive an OscilloscopeThread capture against one Retom62 device on the loopback address.
 * Capture builds an Info holding that device and a ShellLink client, then connects and waits for
 * the connect callback. It then sets the oscilloscope mode and update time, records the COMTRADE
 * path from the device's ADC event, and starts the thread with a completion signal. Each test's
 * check decides what the thread, that signal and the recorded path must show. Afterwards the
 * client is detached and the driver disconnected, even when a check throws.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Xml.Linq;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using QuaneDor.Info.Osilloscope;
using QuaneDor.Server;
using RetBase.Threading.PipePool;
using RetOscilloscope.Base;
using Xunit;

namespace RetOscilloscope.Tests
{
    /// <summary>
    /// Capture through OscilloscopeThread on one device of the ZRetEx stand-in: the thread sends
    /// the ADC settings and waits for the device's ADC event carrying a recording.
    /// </summary>
    public class OscilloscopeThreadTests
    {
        /// <summary>Link to the shell that grants access to the devices.</summary>
        private class ShellLink : IInfoClientServer
        {
            public bool IsConnected { get { return true; } }
            public bool IsClient { get { return true; } }
            public Func<XElement> GetRetomConfigXMLFunc { get; set; }
            public Action<XElement, Action> SetRetomConfigXMLAction { get; set; }
            public Func<IPool, bool> SetRetomConfigCheckAccess { get; set; }
            public Func<RetomTypeEnum, int, string> GetRetomDriverGUIDFunc { get; set; }
            public XElement GetRetomConfig() { return null; }
            public void SetRetomConfig(XElement config = null) { }
            public bool GetDemoMode() { return false; }
            public void SetDemoMode(bool value) { }
            public string GetRetomDriverGUID(RetomTypeEnum typer, int RetomSN) { return null; }
            public bool CheckAccess() { return true; }
            public void Release() { }
            public bool CheckProgrammRun(int programmUID) { return false; }
            public void Dispose() { }
        }

        private static void Capture(OscilloscopeModeEnum mode, Action<OscilloscopeThread, ManualResetEventSlim, string[]> check)
        {
            var info = new Info();
            // Environment.TickCount % 1000 lies in -999..999, so the serial falls in 5001..6999
            // and differs from run to run.
            var retom = new Retom { Type = RetomTypeEnum.Retom62, RetomSN = 6000 + Environment.TickCount % 1000 };
            retom.Communication.NET_IPAddress = IPAddress.Loopback;
            info.WorkingRetoms.Add(retom);
            info.Client = new ShellLink();
            var thread = new OscilloscopeThread { RetomInfo = info };
            try
            {
                // The connect callback sets this event, and the wait below fails the test if no
                // callback comes within 5 s.
                var done = new AutoResetEvent(false);
                Assert.True(info.RetomCommands.ConnectCommand(c => done.Set()));
                Assert.True(done.WaitOne(5000));
                // Mode and update time are set only after the connection, and before BeginRun
                // reads them.
                info.OscillConfig.Mode = mode;
                info.OscillConfig.UpdateTime = 0.01;
                // A one-element array lets the event handler store the path where the check can
                // read it.
                var record = new string[1];
                // The handler is attached before BeginRun, so the first recording's path is
                // caught.
                retom.RetomADCEvent += (s, e) => record[0] = e.ComtradeFile;
                var finished = new ManualResetEventSlim();
                Assert.True(thread.BeginRun(null, t => finished.Set()));
                check(thread, finished, record);
            }
            finally
            {
                // Detaching the client before disconnecting the driver matches the reverse of the
                // setup order.
                info.Client = null;
                retom.DriverDisconnect();
            }
        }

        [Fact]
        public void SingleCaptureEndsWithTheDeviceRecording()
        {
            Capture(OscilloscopeModeEnum.Single, (thread, finished, record) =>
            {
                // In Single mode the completion callback must fire within 5 s, the thread must
                // have stopped, and the recorded file must exist.
                Assert.True(finished.Wait(5000));
                Assert.False(thread.IsRunning);
                Assert.True(File.Exists(record[0]));
            });
        }

        [Fact]
        public void ImmediatelyModeRepeatsUntilStopped()
        {
            Capture(OscilloscopeModeEnum.Immediately, (thread, finished, record) =>
            {
                // In Immediately mode no completion arrives within 1 s, yet at least one recording
                // has already been written.
                Assert.False(finished.Wait(1000));
                Assert.True(thread.IsRunning);
                Assert.True(File.Exists(record[0]));
                // IsRunning is checked right after StopProcess returns, so the stop must take
                // effect before the call returns.
                thread.StopProcess();
                Assert.False(thread.IsRunning);
            });
        }
    }
}
