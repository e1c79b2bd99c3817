/*
 * Exercises the oscilloscope viewer's jobs against a real f_MainForm that is shown without a
 * message loop. Each test gets a fresh temporary folder and window, and loads sample files that
 * Inputs writes into that folder. It drives OSC_Form through its members, or by name through the
 * reflection helpers Call and Field. Results are read back from PotoksList, the plot structures
 * under GZ.StructOb, RegionsList and the files written to the folder. Dispose closes the window
 * and deletes the folder with its contents.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// Mono's WinForms is not thread-safe (its file dialogs share one folder table): test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DiagramsOscilograms.Tests
{
    /// <summary>Each job of the viewer, run on a main window made as Program.Main makes it.</summary>
    public class JobsTests : IDisposable
    {
        /// <summary>
        /// xunit builds a new instance for each test, so each test has its own uniquely named
        /// folder, and Dispose deletes it recursively.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "osc" + Guid.NewGuid().ToString("N"));
        readonly f_MainForm main;
        readonly OSC_Form osc;

        public JobsTests()
        {
            Directory.CreateDirectory(dir);
            // Without a message loop a WinForms context would swallow xunit's continuations.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            main = new f_MainForm("127.0.0.1");
            main.Show();
            // The form under test is main.OSC, read after Show; every test works on this one
            // instance.
            osc = main.OSC;
        }

        public void Dispose()
        {
            main.Close();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Picks the first OSC_Form instance method with the given name and argument count whose
        /// first parameter accepts args[0]. A null first argument matches any first parameter type,
        /// so the first such overload found wins. Exceptions thrown by the method come back wrapped
        /// in TargetInvocationException.
        /// </summary>
        object Call(string method, params object[] args)
        {
            var m = typeof(OSC_Form).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .First(x => x.Name == method && x.GetParameters().Length == args.Length
                    && (args.Length == 0 || args[0] == null || x.GetParameters()[0].ParameterType.IsInstanceOfType(args[0])));
            return m.Invoke(osc, args);
        }

        T Field<T>(string name)
        {
            // If no field has this name, GetField returns null and the GetValue call throws
            // NullReferenceException.
            return (T)typeof(OSC_Form).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(osc);
        }

        void LoadSv()
        {
            // Writes the SV stream sample into the test folder and loads it through the form's gd.
            // Most tests start this way, so they have one stream of eight signals.
            osc.LoadPotokFile(Inputs.SvStream(dir), osc.gd, true, null);
        }

        [Fact]
        public void SvStreamFile_GivesEightSignalsOnePointPerPacket()
        {
            LoadSv();
            var potok = osc.PotoksList.Single();
            Assert.Equal(8, potok.Signals.Count);
            Assert.Equal(200, potok.Signals[0].RealPoints.Count);
            // Points are 0.00025 apart, so the last of the 200 points, index 199, sits at 0.04975.
            Assert.Equal(0.00025f * 199, potok.Signals[0].RealPoints.Last().X, 5);
            // Every one of the eight plotted series must carry the same 200 points.
            Assert.Equal(8, osc.GZ.StructOb.SignalsSeriesList.Count(s => s.AlRealPoints.Count == 200));
        }

        [Fact]
        public void SvStreamMenu_DialogOpensOnTheFileLoadedLast()
        {
            var dialog = Field<OpenFileDialog>("openFileDialog1");
            dialog.InitialDirectory = dir;   // Mono's dialog starts in the folder it last used, maybe gone
            // The dialog's inner Form is read from a private CommonDialog field, so the timer can
            // tell when the dialog is on screen.
            var form = (Form)typeof(CommonDialog).GetField("form", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
            // LastFileX keeps its file in the startup folder, here the test host's: point it at the test folder
            var last = typeof(OSC_Form).Assembly.GetType("DiagramsOscilograms.LastFileX").GetField("filename", BindingFlags.Static | BindingFlags.NonPublic);
            // The old value is put back in finally, so that later tests see LastFileX's own file
            // again.
            object kept = last.GetValue(null);
            last.SetValue(null, Path.Combine(dir, "LastFile"));
            string file = Inputs.SvStream(dir), shown = null;
            // Polls every 50 ms. Once the dialog form is visible, the tick stops the timer and
            // records the name the dialog opened with. It then types the sample's path and clicks
            // the open button.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                if (!form.Visible) return;
                timer.Stop();
                shown = dialog.FileName;
                ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog)).Text = file;
                ((Button)typeof(FileDialog).GetField("openSaveButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog)).PerformClick();
            };
            try
            {
                // Two passes: the first picks the sample file, and the second must open already
                // naming it. shown is overwritten on each pass, so only the second pass decides
                // the assertion.
                for (int i = 0; i < 2; i++)
                {
                    // Restarted on each pass because the tick stops the timer.
                    timer.Start();
                    Call("загрузитьSVФайлПотокаToolStripMenuItem_Click", null, EventArgs.Empty);
                }
            }
            finally { last.SetValue(null, kept); }
            Assert.Equal(file, shown);
        }

        [Fact]
        public void GooseContactsFile_GivesOneSeriesPerContactBit()
        {
            Call("ContactsLoad", Inputs.GooseContacts(dir), null);
            // Contacts arrive as a stream named "contin" holding 66 signals.
            var potok = osc.PotoksList.Single(p => p.PotokName == "contin");
            Assert.Equal(66, potok.Signals.Count);
            // bits 64 and 65 come first in an input file, so bit k is signal k + 2
            Assert.Equal(new float[] { 0, 0, 1, 1, 1, 0 }, potok.Signals[2].RealPoints.Select(p => p.Y));
            Assert.True(potok.Signals[3].OptToShow);
            Assert.False(potok.Signals[4].OptToShow);
        }

        [Fact]
        public void XmlContacts_GivesContactsFromEventStatusBits()
        {
            osc.LoadContsFromXml(Inputs.XmlContacts(dir));
            var potok = osc.PotoksList.Single(p => p.PotokName == "contin");
            Assert.Equal(5, potok.Signals.Count);
        }

        [Fact]
        public void BanksXml_LoadGivesBankSeriesWithOneChannelPerBank()
        {
            osc.LoadBanksFromXmlByFileName(Inputs.BanksXml(dir));
            Assert.Equal(3, osc.GZ.StructOb.BanksSeriesList.Count);
            Assert.All(osc.GZ.StructOb.BanksSeriesList, s => Assert.Equal(2, s.ChanList.Count));
            Assert.Contains(osc.PotoksList, p => p.PotokName == "bank");
        }

        [Fact]
        public void SignalsConfig_SaveThenLoadRestoresColourAndVisibility()
        {
            LoadSv();
            // Points the settings file into the test folder, so the save and the load below use
            // the same file.
            osc.gd.SettingsFileName = Path.Combine(dir, "SignalsSettings");
            var ser = osc.GZ.StructOb.SignalsSeriesList[2];
            ser.visible = false; ser.cvet = Color.Orange;
            osc.SaveLastSgnalsConfig();
            // The series is moved away from the saved state, so the load must bring back visible =
            // false and orange.
            ser.visible = true; ser.cvet = Color.Black;
            osc.LoadLastSgnalsConfig(osc.gd.SettingsFileName);
            Assert.False(ser.visible);
            // Color equality also compares whether a colour is named, so a colour rebuilt from its
            // ARGB value would not equal Color.Orange. Comparing ARGB values avoids this.
            Assert.Equal(Color.Orange.ToArgb(), ser.cvet.ToArgb());
        }

        [Fact]
        public void SavePicture_WritesBitmapOfThePlot()
        {
            LoadSv();
            // The save handler is called directly, with memoryImage filled by hand from
            // CreateMemoryImage rather than through the menu.
            typeof(OSC_Form).GetField("memoryImage", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(osc, osc.CreateMemoryImage());
            Field<SaveFileDialog>("saveFileDialog1").FileName = Path.Combine(dir, "plot.png");
            Call("saveFileDialog1_FileOk", null, new System.ComponentModel.CancelEventArgs());
            // The chosen name ends in .png, yet the check opens plot.bmp in the same folder and
            // expects it to be as wide as SvPanel.
            using (var bmp = new Bitmap(Path.Combine(dir, "plot.bmp")))
                Assert.Equal(Field<VectorControl.DbPanel>("SvPanel").Width, bmp.Width);
        }

        [Fact]
        public void PointsData_ShowsThePointsOfTheFirstSignal()
        {
            LoadSv();
            Call("данныеТочекToolStripMenuItem_Click", null, EventArgs.Empty);
            var lpd = Field<LookPointsData>("lpd");
            var grid = lpd.Controls.OfType<DataGridView>().Single();
            // One grid row per point of the first signal, 200 in all.
            Assert.Equal(200, grid.Rows.Count);
        }

        [Fact]
        public void Spectrum_AddsSpectrumRegionWithHarmonics()
        {
            LoadSv();
            Call("toolStripButton7_Click", null, EventArgs.Empty);
            Assert.Contains(osc.RegionsList, r => r.RegionDataT == GraphikaZones.Structures.SetkaStructure.SetkaRegion.RegionDataType.Spect);
            Assert.Contains(osc.GZ.StructOb.SignalsSeriesList, s => s.Garmonics.Count > 0);
            // Runs on a loaded plot here; the next test runs it with nothing loaded.
            Call("toolStripMenuItem1_Click_1", null, EventArgs.Empty);
        }

        [Fact]
        public void SpectrumMenu_OpensWithNoOscillogramLoaded()
        {
            Assert.Empty(osc.GZ.StructOb.SignalsSeriesList);
            // Passes as long as the handler throws nothing when there are no signals.
            Call("toolStripMenuItem1_Click_1", null, EventArgs.Empty);
        }

        [Fact]
        public void ComtradeExport_WritesCfgAndDatOfTheRange()
        {
            LoadSv();
            var series = osc.GZ.StructOb.SignalsSeriesList.Take(2).ToList();
            var cr = new f_ComtradeRange(series, 0.04, 0, osc);
            // Exports the range 0 to 0.01, which writes exp.dat beside exp.cfg.
            cr.Export(Path.Combine(dir, "exp.cfg"), 0, 0.01);
            var cfg = File.ReadAllLines(Path.Combine(dir, "exp.cfg"));
            // The second COMTRADE cfg line counts the channels as total, analog with A and digital
            // with D: two analog channels and no digital ones.
            Assert.Equal("2,2A,0D", cfg[1]);
            // 41 lines: 0.01 / 0.00025 = 40 steps, with both ends counted.
            Assert.Equal(41, File.ReadAllLines(Path.Combine(dir, "exp.dat")).Length);
        }

        [Fact]
        public void ComtradeExportMenu_WritesAVoltageChannelInVolts()
        {
            LoadSv();
            // Series 4 is marked as voltage before the menu handler builds the range form cr.
            osc.GZ.StructOb.SignalsSeriesList[4].IUtype = "U";
            Call("экспортВКомтрейдToolStripMenuItem_Click", null, EventArgs.Empty);
            Field<f_ComtradeRange>("cr").Export(Path.Combine(dir, "exp.cfg"), 0, 0.01);
            var cfg = File.ReadAllLines(Path.Combine(dir, "exp.cfg"));
            // In a COMTRADE analog channel line, the fifth field is the unit. cfg[2] is channel 1,
            // in amperes, and cfg[6] is channel 5, which is series 4, in volts.
            Assert.Equal("A", cfg[2].Split(',')[4]);
            Assert.Equal("V", cfg[6].Split(',')[4]);
        }

        [Fact]
        public void RmsCurve_IsTheRootMeanSquareOfTheWindowEndingAtEachPoint()
        {
            var ramp = Enumerable.Range(0, 10).Select(i => new PointF(i, i)).ToList();
            // Window of 4 points over y = x; false and 1 are passed as given. At i = 3 the RMS is
            // sqrt((0 + 1 + 4 + 9) / 4) = sqrt(3.5) ≈ 1.871. Indices below 3 lack a full window
            // and are not checked.
            var rms = AlgorithmMethodes.CalcGraphikOfDeistvValues(ramp, 4, false, 1);
            for (int i = 3; i < 10; i++)
                Assert.Equal(Math.Sqrt(Enumerable.Range(i - 3, 4).Sum(k => k * k) / 4.0), rms[i].Y, 3);
        }

        [Fact]
        public void DeletePoints_EndingOnAPointRemovesUpToIt()
        {
            LoadSv();
            var points = osc.PotoksList[0].Signals[0].RealPoints;
            // Deletes from midway between points 5 and 6 up to point 10 of the first signal.
            // Points 6 to 10 are removed, leaving 200 - 5 = 195, and the old point 11 moves to
            // index 6. points is the same list, so the deletion is seen in place.
            osc.DelPointsByTime((points[5].X + points[6].X) / 2, points[10].X, 0, osc.PotoksList[0].Signals[0].signalname);
            Assert.Equal(195, points.Count);
            Assert.Equal(0.00025f * 11, points[6].X, 6);
        }

        [Fact]
        public void SplitAllSignals_TwiceKeepsOneRegionPerSignal()
        {
            LoadSv();
            // The second split must not stack extra regions on the first, so there is still one
            // region for each of the eight signals.
            osc.SplashSignalsChanged(true);
            osc.SplashSignalsChanged(true);
            Assert.Equal(8, osc.RegionsList.Count);
        }

        [Fact]
        public void MarkerAndZoom_AddMarkerAndNarrowTheView()
        {
            LoadSv();
            Call("маркерXToolStripMenuItem_Click", null, EventArgs.Empty);
            // Markers keeps its marks in a static MarksList, which is read by reflection.
            var marks = (System.Collections.IList)typeof(OSC_Form).Assembly.GetType("DiagramsOscilograms.Markers").GetField("MarksList").GetValue(null);
            Assert.Single(marks);
            // The span of the first region's view before zooming, which ZoomPlusX_Click must
            // shrink.
            float before = osc.RegionsList[0].MaxMinCoordsInRegion.Width;
            Call("ZoomPlusX_Click", null, EventArgs.Empty);
            Assert.True(osc.RegionsList[0].MaxMinCoordsInRegion.Width < before);
        }

        [Fact]
        public void ViewToggles_GridPointsSpreadAndTimeByStep()
        {
            LoadSv();
            // Each handler flips one view setting. The grid goes off in the first region, the
            // first signal switches to points, and EachOutEach turns on. Clicking
            // поШагуToolStripMenuItem unchecks поМеткамToolStripMenuItem.
            Call("SetkaVisibleClick", null, EventArgs.Empty);
            Assert.False(osc.RegionsList[0].ReshetkaVisible);
            Call("PointsVisibleClick", null, EventArgs.Empty);
            Assert.Equal(Potok.StructurePotok.Signal.TypeView.Point, osc.PotoksList[0].Signals[0].SignalTypeView);
            Call("toolStripButton8_Click", null, EventArgs.Empty);
            Assert.True(Field<bool>("EachOutEach"));
            Field<ToolStripMenuItem>("поШагуToolStripMenuItem").PerformClick();
            Assert.False(Field<ToolStripMenuItem>("поМеткамToolStripMenuItem").Checked);
        }

        [Fact]
        public void VectorDiagram_OpensWithTheStreamVectors()
        {
            LoadSv();
            Call("VektorDiagrammShow_Click", null, EventArgs.Empty);
            Assert.True(osc.gd.VDf.Visible);
        }

        [Fact]
        public void ErrorLog_WritesLogFile()
        {
            LoadSv();
            // log.txt is expected in the current directory, so the test switches that to the test
            // folder and restores it in finally. A TargetInvocationException from the handler is
            // ignored, because only the written file is checked.
            string cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = dir;
            try { Call("файлОшибокToolStripMenuItem_Click", null, EventArgs.Empty); }
            catch (TargetInvocationException) { }
            finally { Environment.CurrentDirectory = cwd; }
            Assert.Contains("svstream1", File.ReadAllText(Path.Combine(dir, "log.txt")));
        }
    }
}
