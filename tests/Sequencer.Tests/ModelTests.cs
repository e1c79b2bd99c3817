/*
 * Unit tests that check model objects in isolation. Most build an object, round-trip it through
 * its XElement form into a fresh instance, and check that one value comes back. The rest check a
 * computed result: sample curves, bank time offsets, contact states read from a hand-built result
 * XML. All device-dependent tests start from the same one-device Info built by NewInfo.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using QuaneDor.Info.Enums;
using QuaneDor.Info.Extensions;
using Sequencer.Core;
using Sequencer.Model;
using Xunit;

namespace Sequencer.Tests
{
    public class ModelTests
    {
        /// <summary>
        /// Builds an Info with one Retom62 device, serial 5100, and fills its virtual analog
        /// outputs, digital outputs and digital inputs with defaults, so each test gets fresh,
        /// unshared state.
        /// </summary>
        private static Info NewInfo()
        {
            var info = new Info();
            var retom = new Retom { Type = RetomTypeEnum.Retom62, RetomSN = 5100 };
            info.WorkingRetoms.Add(retom);
            retom.ResetVirtualAnalogOutputsToDefault(DefaultVirtualOutputConfigEnum.Phase3, DefaultVirtualOutputConfigEnum.Phase3, info);
            retom.ResetVirtualDigitalOutputsToDefault(info);
            retom.ResetVirtualDigitalInputsToDefault(info);
            return info;
        }

        [Fact]
        public void RLModelCurrentContinuousAtFaultInception()
        {
            var settings = new Sequencer.Model.RLModel.Settings();
            var model = new AccountRLModel(settings);
            model.AccountValues();
            // Compares the magnitude of each of the first three channels at -1e-9 s and at 0 s to
            // three decimal places, so a jump at the moment the fault starts fails the test.
            for (int ch = 0; ch < 3; ch++)
                Assert.Equal(model.GetMgn(-1e-9, ch), model.GetMgn(0, ch), 3);
        }

        [Fact]
        public void SavedTimeMaxReadsBackUnderCommaCulture()
        {
            // The thread culture is saved and restored in finally, so the ru-RU culture, which
            // uses a comma as decimal separator, cannot leak into other tests on this thread.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("ru-RU");
            try
            {
                Info info = NewInfo();
                var proc = new ProcessParameters { TMax = 12.5 };
                var loadedProc = new ProcessParameters();
                // A 12.5 value written and read back under the comma culture must still parse as
                // 12.5 and not as 125 or fail.
                loadedProc.LoadFromXElement(proc.GetXElement, info);
                Assert.Equal(12.5, loadedProc.TMax, 6);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void RLFaultTypeReadBack()
        {
            // Fault and FaultType get different values (5 and 9), so reading FaultType from the
            // wrong attribute would show up as a mismatch.
            var fs = new Sequencer.Model.RLModel.FaultSettings { Fault = 5, FaultType = 9 };
            var loaded = new Sequencer.Model.RLModel.FaultSettings();
            Assert.True(loaded.LoadFromXElement(fs.GetXElement));
            Assert.Equal(9, loaded.FaultType);
        }

        [Fact]
        public void SavedEventKeepsBankIndex()
        {
            // The first constructor argument is the bank index; it must survive GetXElement and
            // the XElement-reading constructor.
            var ev = new RetomEvent(2, 0.5, (int)emRetomEvents.InContacts, "1");
            Assert.Equal(2, new RetomEvent(ev.GetXElement).BankIndex);
        }

        [Fact]
        public void DirectCurrentHarmonicCurveReachesBankEnd()
        {
            var ch = new HarmonicsChannel { IsEnabled = true };
            // A harmonic with Freq 0 is a constant term, and Angle π/2 gives it a nonzero value.
            ch.Harmonics = new List<Harmonic> { new Harmonic { Amp = 1, Freq = 0, Angle = Math.PI / 2 } };
            // Asks for 0.1 s of samples; the last point must lie past 0.09 s, so the curve covers
            // nearly the whole interval and does not stop early.
            List<System.Drawing.PointF> pts = ch.GetSamples(0.1);
            Assert.True(pts.Last().X > 0.09);
        }

        [Fact]
        public void LoadedComtradeAssignmentsFindTheirFile()
        {
            Info info = NewInfo();
            var values = new ComtradeValues(info);
            // One file spanning 0.1 to 1 s; the binary channel and the analog record both point at
            // it through FileIndex 0.
            values.Files.Add(new ComtradeFileSettings { TimeStart = 0.1, TimeStop = 1 });
            values.BinaryValues.Channels[0].FileIndex = 0;
            values.BinaryValues.Channels[0].RecordIndex = 0;
            values.AnalogValues.Channels[0].Records.Add(new ComtradeAnalogRecord { IsEnabled = true, Files = values.Files, FileIndex = 0, RecordIndex = 0 });
            var loaded = new ComtradeValues(info);
            Assert.True(loaded.LoadFromXElement(values.GetXElement, info));
            // Assert.Same requires that after loading, each ActiveFile resolves to the loaded
            // Files[0] object itself, not a copy or null.
            Assert.Same(loaded.Files[0], loaded.BinaryValues.Channels[0].ActiveFile);
            Assert.Same(loaded.Files[0], loaded.AnalogValues.Channels[0].Records[0].ActiveFile);
        }

        [Fact]
        public void ImpedanceDefaultsFromMismatchedFileDriveTheirChannels()
        {
            Info info = NewInfo();
            // An empty Outputs element makes both loaders return false, leaving the objects on
            // their defaults.
            var empty = new XElement("Outputs");
            var perI = new ZPerIConstValues(info);
            Assert.False(perI.LoadFromXElement(empty, info));
            var perU = new ZPerUConstValues(info);
            Assert.False(perU.LoadFromXElement(empty, info));
            foreach (BaseZConstValues values in new BaseZConstValues[] { perI, perU })
            {
                // The amplitudes are snapshotted before CalcAnalogChannels; recalculating from the
                // defaults must give the same values back.
                List<double> amps = values.Channels.Select(ch => ch.Amp).ToList();
                values.CalcAnalogChannels();
                Assert.Equal(values.Channels.Select(ch => ch.Amp), amps);
            }
        }

        [Fact]
        public void CopiedImpedanceValuesBuildDeviceOutputs()
        {
            Info info = NewInfo();
            Retom retom = info.WorkingRetoms[0];
            // Each of the four impedance value types is built through its copy constructor; every
            // copy must still produce six child elements for the device.
            var copies = new BaseZConstValues[] {
                new ZIConstValues(new ZIConstValues(info)), new ZUConstValues(new ZUConstValues(info)),
                new ZPerIConstValues(new ZPerIConstValues(info)), new ZPerUConstValues(new ZPerUConstValues(info)) };
            foreach (BaseZConstValues copy in copies)
                Assert.Equal(6, copy.GetRetomXElement(retom).Elements().Count());
        }

        [Fact]
        public void BankWithoutAnalogCurvesStillShiftsLaterBanks()
        {
            // Two banks of 0.5 s each.
            var seq = new Seq(NewInfo(), 2);
            seq.Banks.BanksList[0].Time = 0.5;
            seq.Banks.BanksList[1].Time = 0.5;
            // Bank 0 has no analog channels, yet the first curve must start at 0.5 s, so the empty
            // bank's duration still counts toward the time offset.
            seq.Banks.BanksList[0].AnalogValues.IndependendValues.Channels = new List<AnalogChannel>();
            List<List<System.Drawing.PointF>> curves = seq.Banks.GetAnalogSamples(1000);
            Assert.Equal(0.5, curves[0].First().X, 3);
        }

        [Fact]
        public void BankWithoutBinaryCurvesStillShiftsLaterBanks()
        {
            var seq = new Seq(NewInfo(), 2);
            seq.Banks.BanksList[0].Time = 0.5;
            seq.Banks.BanksList[1].Time = 0.5;
            // only the second bank switches an output, so only it has a binary curve
            var cond = new OutContactCondition(0, (int)emOutContConditionType.FromStartBank) { Delay = 0.1 };
            cond.AllOutContacts.Add(new OutContact(0));
            seq.Banks.BanksList[1].OutContactsConditions.Conditions.Add(cond);
            List<List<System.Drawing.PointF>> curves = seq.Banks.GetBinarySamples();
            Assert.Equal(0.5, curves[0].First().X, 3);
        }

        [Fact]
        public void OutContactStatesWithFewerReportedContacts()
        {
            Info info = NewInfo();
            // A hand-built device report for serial 5100 with zero input contacts, one output
            // contact and a single output event at 0.1 s with status "1".
            var result = new XElement("Result",
                new XElement("Retom", new XAttribute("Number", 5100),
                    new XElement("Events", new XAttribute("InContactsCount", 0), new XAttribute("OutContactsCount", 1),
                        new XElement("Event", new XAttribute("Type", (int)emRetomEvents.OutContacts), new XAttribute("Time", "0.1"),
                            new XAttribute("Status", "1")))));
            var states = new ContactsStatesFromEvents();
            // Loading must succeed with only one output contact reported, and that contact's first
            // state must be on.
            Assert.True(states.LoadOutContactsFromEvents(info, new RetomEvents(result, info)));
            Assert.True(states.ContStates[0].Status[0]);
        }
    }
}
