/*
 * Tests for saving, copying, building the device program for, and running a three-bank sequence
 * with a fault in its middle bank. NewInfo sets up a single device, and NewSeq builds the sequence
 * on top of it. The archive test packs the sequence XML as gzip inside base64 and opens it into a
 * new Info. The run test sends the device program through the driver, collects bank changes and
 * results through Info events, and decodes the report back into banks and contact states.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using QuaneDor.Info.Enums;
using QuaneDor.Info.Extensions;
using Sequencer.Model;
using Xunit;

namespace Sequencer.Tests
{
    public class SequencerTests
    {
        /// <summary>
        /// Same one-device setup as elsewhere; the device is also handed out so tests can build its
        /// program or disconnect it.
        /// </summary>
        private static Info NewInfo(out Retom retom)
        {
            var info = new Info();
            retom = new Retom { Type = RetomTypeEnum.Retom62, RetomSN = 5100 };
            info.WorkingRetoms.Add(retom);
            retom.ResetVirtualAnalogOutputsToDefault(DefaultVirtualOutputConfigEnum.Phase3, DefaultVirtualOutputConfigEnum.Phase3, info);
            retom.ResetVirtualDigitalOutputsToDefault(info);
            retom.ResetVirtualDigitalInputsToDefault(info);
            return info;
        }

        /// <summary>Three banks; the second one a single-phase fault AN with 5 A.</summary>
        private static Seq NewSeq(Info info)
        {
            var seq = new Seq(info, 3) { Title = "Проверка" };
            // Bank i lasts 0.1·(i+1) s, giving 0.1, 0.2 and 0.3 s.
            for (int i = 0; i < 3; i++)
                seq.Banks.BanksList[i].Time = 0.1 * (i + 1);
            Bank fault = seq.Banks.BanksList[1];
            fault.Type = (int)emBankType.Fault;
            Fault f = fault.AnalogValues.FaultValues.FaultsList[0];
            f.FaultI.Type = (int)emFaultType.AN;
            f.FaultI.Amp = 5;
            // Recomputes the channel values from the fault settings just set; without this the 5 A
            // fault would not reach the outputs checked in BankXmlForDriver.
            f.CalcChannelValues();
            return seq;
        }

        [Fact]
        public void DseqArchiveSaveAndOpen()
        {
            Retom retom;
            Info info = NewInfo(out retom);
            Seq seq = NewSeq(info);
            seq.Ramping.StepsCount = 4;
            seq.Ramping.StopBank.Time = 1.5;
            // A unique temp file name keeps parallel runs apart; finally deletes it even when an
            // assertion fails.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".dseq");
            try
            {
                // the archive form: Root(version) -> Data(base64 of the gzip-packed sequence XML)
                var packed = new MemoryStream();
                // leaveOpen is true and the gzip stream is disposed before ToArray, so all
                // compressed data is flushed into packed and packed is still readable.
                using (var gz = new GZipStream(packed, CompressionMode.Compress, true))
                    seq.GetXElement(false).Save(gz);
                new XDocument(new XElement("Root", new XAttribute("version", "1"),
                    new XElement("Data", Convert.ToBase64String(packed.ToArray())))).Save(file);

                XElement data = XDocument.Load(file).Root.Element("Data");
                XElement content;
                using (var gz = new GZipStream(new MemoryStream(Convert.FromBase64String(data.Value)), CompressionMode.Decompress))
                    content = XElement.Load(gz);
                Info loadedInfo = new Info();
                // loadedInfo starts empty, so the six virtual analog outputs asserted below must
                // come from the archive content.
                var loaded = new Seq(content, ref loadedInfo);

                Assert.Equal("Проверка", loaded.Title);
                // Times are rounded to 6 digits so the array comparison does not trip over binary
                // floating-point noise.
                Assert.Equal(new[] { 0.1, 0.2, 0.3 }, loaded.Banks.BanksList.Select(b => Math.Round(b.Time, 6)));
                Assert.Equal((int)emBankType.Fault, loaded.Banks.BanksList[1].Type);
                Assert.Equal(5, loaded.Banks.BanksList[1].AnalogValues.FaultValues.FaultsList[0].FaultI.Amp, 6);
                // The two objects are separate instances, so this only passes if == compares their
                // contents.
                Assert.True(loaded.Banks.BanksList[1].AnalogValues == seq.Banks.BanksList[1].AnalogValues);
                Assert.Equal(6, loadedInfo.VirtualAnalogOutputChanels.Count);
                // the ramping settings come back
                Assert.Equal(4, loaded.Ramping.StepsCount);
                Assert.Equal(1.5, loaded.Ramping.StopBank.Time, 6);
                Assert.True(loaded.Ramping == seq.Ramping);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void CopiedSequenceSavesItsTexts()
        {
            Retom retom;
            Seq seq = NewSeq(NewInfo(out retom));
            seq.Comment = "Комментарий";
            // The copy constructor must carry Title and Comment into the saved attributes.
            XElement saved = new Seq(seq).GetXElement(true);
            Assert.NotNull(saved);
            Assert.Equal("Проверка", saved.Attribute("Title").Value);
            Assert.Equal("Комментарий", saved.Attribute("Comment").Value);
        }

        [Fact]
        public void BankXmlForDriver()
        {
            Retom retom;
            Info info = NewInfo(out retom);
            Seq seq = NewSeq(info);
            // Disabling the third bank must drop it from the driver XML, leaving two banks.
            seq.Banks.BanksList[2].IsEnabled = false;

            Dictionary<int, int> bankIndexes;
            // bankIndexes is filled alongside the XML.
            XElement xml = seq.Banks.GetRetomXElement(retom, false, out bankIndexes);

            List<XElement> banks = xml.Elements("Bank").ToList();
            Assert.Equal(2, banks.Count);
            // Times are parsed with the current culture, matching how the driver XML is written
            // here.
            Assert.Equal(new[] { 0.1, 0.2 }, banks.Select(b => double.Parse(b.Attribute("Time").Value, CultureInfo.CurrentCulture)));
            // the fault bank: the faulted phase carries the fault current (peak value), the others none
            var amps = banks[1].Element("Analog").Descendants("Output")
                .Where(o => o.Attribute("Type").Value == "0")
                .Select(o => double.Parse(o.Element("Data").Attribute("Amp").Value, CultureInfo.CurrentCulture)).ToList();
            // Only current outputs (Type "0") are counted, three phases; the faulted phase carries
            // the peak value 5·√2 ≈ 7.0711.
            Assert.Equal(3, amps.Count);
            Assert.Equal(5 * Math.Sqrt(2), amps[0], 6);
            Assert.Equal(0, amps[1], 6);
            Assert.Equal(0, amps[2], 6);
            // Bank 0's switch condition must point to index 1, the next enabled bank.
            Assert.Equal("1", banks[0].Element("BankSwitchConditions").Element("BankSwitchCondition").Attribute("NextBankIndex").Value);
        }

        /// <summary>Link to the shell that grants access to the device.</summary>
        private class ShellLink : QuaneDor.Server.IInfoClientServer
        {
            /// <summary>
            /// Holds whatever SetRetomConfig last stored; GetRetomConfig returns it unchanged, null
            /// by default.
            /// </summary>
            public XElement Config;
            public bool IsConnected { get { return true; } }
            public bool IsClient { get { return true; } }
            public Func<XElement> GetRetomConfigXMLFunc { get; set; }
            public Action<XElement, Action> SetRetomConfigXMLAction { get; set; }
            public Func<RetBase.Threading.PipePool.IPool, bool> SetRetomConfigCheckAccess { get; set; }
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
        public void SequenceRunOnStandInGivesEventsAndStates()
        {
            Retom retom;
            Info info = NewInfo(out retom);
            // Points the device's network address at the local machine, so connect, power-on and
            // the run all happen on this host.
            retom.Communication.NET_IPAddress = System.Net.IPAddress.Loopback;
            Seq seq = NewSeq(info);
            // Every bank lasts 0.05 s: bank 1 runs from 0.05 to 0.1 s, and the whole run takes
            // 0.15 s.
            for (int i = 0; i < 3; i++)
                seq.Banks.BanksList[i].Time = 0.05;
            // the fault bank closes output 1 (index 0) 20 ms after its start; output 2 is listed but off
            var cond = new OutContactCondition(0, (int)emOutContConditionType.FromStartBank) { Retom = info, Delay = 0.02 };
            // OutContact(1, 0, false) is listed in the condition but stays off, which is why its
            // state is expected false below.
            cond.AllOutContacts.AddRange(new[] { new OutContact(0), new OutContact(1, 0, false) });
            seq.Banks.BanksList[1].OutContactsConditions.Conditions.Add(cond);
            Dictionary<int, int> bankIndexes;
            // the program as Seq.GetRetomXElement builds it for SeqVM.Start (its MessageBox keeps it from loading here)
            XElement banksXml = seq.Banks.GetRetomXElement(retom, false, out bankIndexes);
            // The program root names the device by type and serial, and its Process holds the
            // process parameters followed by the banks; bankIndexes from the line above feeds the
            // parameters.
            string program = new XElement("Root", new XAttribute("RetomType", retom.Type), new XAttribute("RetomSN", retom.RetomSN),
                new XElement("Process", seq.ProcParams.GetRetomXElement(retom, false, bankIndexes), banksXml)).ToString();
            // The shell link must be set before the commands are issued; finally clears it again.
            info.Client = new ShellLink();
            try
            {
                var banks = new List<int>();
                var results = new List<string>();
                // done is an auto-reset event, so one instance serves both connect and power-on:
                // each WaitOne consumes one callback's signal.
                var done = new System.Threading.AutoResetEvent(false);
                var stopped = new System.Threading.ManualResetEventSlim();
                // SeqVM's handlers: the device reports ready -> start; events are collected; stop ends
                info.MasterSlaveSyncEvent += (s, e) => { foreach (Retom r in info.WorkingRetoms) r.Driver.SendSequencerBanks_Start(); };
                info.EventResult += (s, e) => results.Add(e.Result);
                info.CurrentBankChangeEvent += (s, e) => banks.Add(e.Index);
                info.StopEvent += (s, e) => stopped.Set();
                // Each step waits up to 5 s for its callback before the next one starts, so
                // power-on only follows a finished connect.
                Assert.True(info.RetomCommands.ConnectCommand(c => done.Set()));
                Assert.True(done.WaitOne(5000));
                Assert.True(info.RetomCommands.PowerOnCommand(c => done.Set()));
                Assert.True(done.WaitOne(5000));

                // Sending the program starts the run; the test then waits up to 5 s for StopEvent
                // and expects bank changes 0, 1 and 2 in that order.
                Assert.True(retom.Driver.SendSequencerBanks_Programm(true, program));
                Assert.True(stopped.Wait(5000));
                Assert.Equal(new[] { 0, 1, 2 }, banks);

                // SeqVM.CreateResultsXElement: Result -> Retom(Number) -> Events, per device report
                XElement report = XDocument.Parse(results.Single()).Root;
                // Copies the Retom element and appends a copy of Events as its child, giving the
                // Result -> Retom -> Events nesting that RetomEvents reads.
                var device = new XElement(report.Element("Retom"));
                device.Add(new XElement(report.Element("Events")));
                var result = new XElement("Result", device);
                var events = new RetomEvents(result, info);
                Banks ran = seq.Banks.LoadFromEvents(events);
                var states = new ContactsStatesFromEvents();
                Assert.True(states.LoadInContactsFromEvents(info, events));

                Assert.Equal(new[] { 0.05, 0.05, 0.05 }, ran.BanksList.Select(b => Math.Round(b.Time, 6)));
                Assert.Equal((int)emBankType.Fault, ran.BanksList[1].Type);
                Assert.True(events.EventsList.Last().IsStopProcess);
                // 0.07 is bank 1's start (0.05) plus the 0.02 delay; 0.1 is the end of bank 1,
                // where the first contact is off again.
                Assert.Equal(new[] { 0.07, 0.1 }, states.ContStates.Select(st => Math.Round(st.Time, 6)));
                Assert.True(states.ContStates[0].Status[0]);
                Assert.False(states.ContStates[0].Status[1]);
                Assert.False(states.ContStates[1].Status[0]);
                // The first input-contact event must be tagged with bank index 1, the fault bank
                // during which the output closed.
                Assert.Equal(1, events.EventsList.First(ev => ev.IsInContacts).BankIndex);
            }
            finally
            {
                info.Client = null;
                // Disconnecting in finally releases the driver even when an assertion or timeout
                // fails.
                retom.DriverDisconnect();
            }
        }
    }
}
