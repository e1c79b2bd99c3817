// Stand-in for the device's driver program, the COM server ZRetEx (class CZRetExDoc).
// It simulates one connected test set from what the driver sends: connect/disconnect, power,
// banks run in real time with StartStopPocess/CurrentBank/Progress events, output contacts
// switched per bank by its contact conditions and read back on the inputs (outputs wired to
// inputs), the events of a run (bank switches, contact changes, stop) reported through
// EventResult, a loaded sequence program reported ready through EventSynhro_Master_Slave_Ready,
// an ADC record written as a COMTRADE file from the analog values of the running bank, and relay
// tests (OutRetomTestObject) run against a relay on its inputs that operates at the value of the
// environment variable ZRETEX_RELAY_OPERATE.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace ZRetEx
{
    public class CZRetExDoc
    {
        public event IClassRetEvents_EventADCReadyEventHandler EventADCReady;
        public event IClassRetEvents_EventAvaryXMLEventHandler EventAvaryXML;
        public event IClassRetEvents_EventChangeContactsEventHandler EventChangeContacts;
        public event IClassRetEvents_EventChangeOutContactsEventHandler EventChangeOutContacts;
        public event IClassRetEvents_EventCloseSpecialProgramEventHandler EventCloseSpecialProgram;
        public event IClassRetEvents_EventCurrentBankEventHandler EventCurrentBank;
        public event IClassRetEvents_EventProgressEventHandler EventProgress;
        public event IClassRetEvents_EventResultEventHandler EventResult;
        public event IClassRetEvents_EventStartStopPocessEventHandler EventStartStopPocess;
        public event IClassRetEvents_EventStateRetomEventHandler EventStateRetom;
        public event IClassRetEvents_EventStateRetomXMLEventHandler EventStateRetomXML;
        public event IClassRetEvents_EventSynhro_Master_Slave_ReadyEventHandler EventSynhro_Master_Slave_Ready;

        private readonly object _lock = new object();
        private bool _created;
        private bool _connected;
        private bool _power;
        private byte _typeRetom;
        private string _address = string.Empty;
        private Thread _process;
        private volatile bool _stop;
        private ulong _outContacts;
        private double[][] _analog = new double[0][];   // Amp (peak), Angle (rad), Freq of the running bank
        private string _comtradeFile;
        private bool _adcOn;
        private int _bounceTicks;
        private List<XElement> _programmedBanks;
        private int _retomSN;
        private byte _syncMode;
        private const int ContactsCount = 64;   // 64 inputs wired one to one to 64 outputs
        /// <summary>Environment variable: the value of a relay test's ramped quantity at which the
        /// relay on the inputs operates (invariant number); unset, the relay never operates.</summary>
        public const string RelayOperateSetting = "ZRETEX_RELAY_OPERATE";

        public void CreateRetomDriver() { _created = true; }

        public void DestroyRetomDriver()
        {
            StopProcess();
            _connected = false;
            _power = false;
            _created = false;
        }

        public void GetVersion(out string version) { version = typeof(CZRetExDoc).Assembly.GetName().Version.ToString(); }

        /// <summary>No USB-connected device is simulated: the list is empty.</summary>
        public int GetRetomConnected(out string entries)
        {
            entries = "<Root><Retoms/></Root>";
            return _created ? 1 : 0;
        }

        /// <summary>Programs are the *.dll files found in the folder passed in.</summary>
        public int GetListSpecialProgram(ref string folder)
        {
            var root = new XElement("Programs");
            if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
                foreach (var file in Directory.GetFiles(folder, "*.dll"))
                    root.Add(new XElement("Program", new XAttribute("Name", Path.GetFileNameWithoutExtension(file)), new XAttribute("Path", file)));
            folder = root.ToString();
            return -1;
        }

        public void SV_GOOSE_61850_Window_Show() { }

        public int ConnectRetom(byte typeRetom, byte typeConnect, string address)
        {
            if (!_created) return 0;
            _typeRetom = typeRetom;
            _address = address ?? string.Empty;
            _connected = true;
            RaiseState();
            return 1;
        }

        public int DisconnectRetom()
        {
            if (!_connected) return 0;
            StopProcess();
            _power = false;
            _connected = false;
            RaiseState();
            return 1;
        }

        public int PowerOn()
        {
            if (!_connected) return 0;
            _power = true;
            RaiseState();
            return 1;
        }

        public int PowerOff()
        {
            if (!_connected) return 0;
            StopProcess();
            _power = false;
            RaiseState();
            return 1;
        }

        public int GetRetomNumber() { return _connected ? 1 : 0; }

        public int GetRetomFirmwareVersion(out string version, out string required)
        {
            version = _connected ? "1." + _typeRetom + ".0" : string.Empty;
            required = version;
            return _connected ? 1 : 0;
        }

        public int UpdateRetomFirmware(out string answer)
        {
            answer = _connected ? "1." + _typeRetom + ".0" : string.Empty;
            return _connected ? 1 : 0;
        }

        /// <summary>Manual banks run once, bank after bank.</summary>
        public int OutRetomManualBanks(string xml) { return StartBanks(ParseBanks(xml)); }

        public int OutRetomSequenceBanks(byte newData, string xml) { return StartBanks(ParseBanks(xml)); }

        public int OutRetomSequenceBanksOnlyProgram(byte newData, string xml)
        {
            if (!_power) return 0;
            _programmedBanks = ParseBanks(xml);
            if (_programmedBanks == null) return 0;
            // the program is loaded: the device reports it is ready for the (synchronous) start
            ThreadPool.QueueUserWorkItem(x => { if (EventSynhro_Master_Slave_Ready != null) EventSynhro_Master_Slave_Ready(_syncMode.ToString()); });
            return 1;
        }

        public int OutRetomSequenceBanksStartProgram() { return StartBanks(_programmedBanks); }

        /// <summary>
        /// A relay test (the request of 007's XMLTestConverter): every ramp of root/relay/Parameters/zone
        /// (an element with Init, Finish and Step) is run for each fault switched on in the zone's
        /// Fault element, and the value at which the input saw the relay operate is answered as
        /// root/Results/relay/zone/fault/ramp (empty when it never did). "BeginTest" and
        /// "FinishTest" open and close a run of tests.
        /// </summary>
        public int OutRetomTestObject(string xml, out string answer)
        {
            answer = string.Empty;
            if (!_power || string.IsNullOrEmpty(xml)) return 0;
            if (xml == "BeginTest" || xml == "FinishTest") return 1;
            XElement request;
            try { request = XElement.Parse(xml); }
            catch (System.Xml.XmlException) { return 0; }
            double? operate = null;
            double value;
            if (double.TryParse(Environment.GetEnvironmentVariable(RelayOperateSetting), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                operate = value;
            var results = new XElement("Results");
            foreach (var relay in request.Elements())
            {
                var relayResults = new XElement(relay.Name);
                foreach (var zone in relay.Elements("Parameters").Elements())
                {
                    var ramps = zone.Elements().Where(r => r.Attribute("Init") != null && r.Attribute("Finish") != null && r.Attribute("Step") != null).ToList();
                    var faults = zone.Elements("Fault").Attributes().Where(f => f.Name.LocalName.StartsWith("Fault") && f.Value == "ON");
                    var zoneResults = new XElement(zone.Name, faults.Select(f => new XElement(f.Name, ramps.Select(r => new XElement(r.Name, RunRamp(r, operate))))));
                    if (zoneResults.HasElements) relayResults.Add(zoneResults);
                }
                if (relayResults.HasElements) results.Add(relayResults);
            }
            answer = new XElement("root", results).ToString();
            return 1;
        }

        /// <summary>
        /// The outputs step the ramped quantity from Init towards Finish by Step; the relay wired to
        /// the input operates once the quantity has crossed (or reached) its operate value. Gives the
        /// step's value, or "" when the ramp never crosses it.
        /// </summary>
        private static string RunRamp(XElement ramp, double? operate)
        {
            var ic = CultureInfo.InvariantCulture;
            double init = double.Parse((string)ramp.Attribute("Init"), ic);
            double finish = double.Parse((string)ramp.Attribute("Finish"), ic);
            double step = Math.Abs(double.Parse((string)ramp.Attribute("Step"), ic));
            int steps = step > 0 ? (int)Math.Floor(Math.Abs(finish - init) / step + 1e-9) : 0;
            for (int k = 0; k <= steps && operate.HasValue; k++)
            {
                double output = Math.Round(init + Math.Sign(finish - init) * k * step, 9);
                if ((init - operate.Value) * (output - operate.Value) <= 0)
                    return output.ToString("R", ic);
            }
            return string.Empty;
        }

        public int StopProcess()
        {
            Thread t;
            lock (_lock) { t = _process; _stop = true; }
            if (t != null && t != Thread.CurrentThread) t.Join(2000);
            return 1;
        }

        /// <summary>The settings are the OscilloscopeSettings XML; a record is written once an ADC is on.</summary>
        public int SetADCSettings(string xml)
        {
            if (!_connected) return 0;
            XElement el = XElement.Parse(xml);
            string on = (string)el.Descendants("IsOscillEnabled").FirstOrDefault();
            _comtradeFile = (string)el.Descendants("FullComtradeFileName").FirstOrDefault();
            _adcOn = on != null && on.Trim().ToLowerInvariant() == "true";
            if (_adcOn && !string.IsNullOrEmpty(_comtradeFile))
                ThreadPool.QueueUserWorkItem(x => WriteRecord());
            return 1;
        }

        public int SetAuxDC(byte enable, double voltage)
        {
            if (!_connected) return 0;
            if (EventResult != null) EventResult(string.Format(CultureInfo.InvariantCulture, "AuxDC={0};U={1}", enable != 0 ? 1 : 0, enable != 0 ? voltage : 0));
            return 1;
        }

        public int SetPowerSynchronization(byte on) { return _connected ? 1 : 0; }
        public int SetInContactSynchronization(byte on, int inContactIndex) { return _connected && inContactIndex >= 0 ? 1 : 0; }
        public int SetWorkWithoutFaults(byte disableAll, byte disableINotConnect) { return _connected ? 1 : 0; }
        public int SetAllowCurrentsOverload(byte allow) { return _connected ? 1 : 0; }
        public int SetContactBounceTime(int ticks) { _bounceTicks = ticks; return _connected ? 1 : 0; }
        public int SetModeTriangle(byte ua1, byte ub1, byte uc1, double k3U0, double kUni, double kUfk, double kUif, double kUik) { return _connected ? 1 : 0; }
        public int ListOfOldSpecialDlls(out string list) { list = string.Empty; return 1; }

        public int RunSpecialOldDll(string dll)
        {
            if (EventCloseSpecialProgram != null) EventCloseSpecialProgram(dll);
            return 1;
        }

        public int SetSyncMasterSlave(byte mode)
        {
            if (!_connected) return 0;
            _syncMode = mode;
            return 1;
        }

        /// <summary>Text command: echoed back through EventResult.</summary>
        public int OutRetomStringCommand(string command)
        {
            if (!_connected) return 0;
            if (EventResult != null) EventResult(command);
            return 1;
        }

        private void RaiseState()
        {
            if (EventStateRetom != null)
                EventStateRetom(string.Format("Connected={0};Power={1};Address={2}", _connected, _power, _address));
        }

        private static double ParseDouble(string s)
        {
            double d;
            if (s == null) return 0;
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out d)) return d;
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
            return 0;
        }

        /// <summary>The Bank elements of a program; a sequence program's root names the device's serial number.</summary>
        private List<XElement> ParseBanks(string xml)
        {
            if (string.IsNullOrEmpty(xml)) return null;
            try
            {
                XElement root = XElement.Parse(xml);
                _retomSN = (int?)root.Attribute("RetomSN") ?? _retomSN;
                return root.Descendants("Bank").ToList();
            }
            catch (System.Xml.XmlException) { return null; }
        }

        private int StartBanks(List<XElement> banks)
        {
            if (!_power || banks == null || banks.Count == 0) return 0;
            StopProcess();
            lock (_lock)
            {
                _stop = false;
                _process = new Thread(() => Run(banks)) { IsBackground = true };
                _process.Start();
            }
            return 1;
        }

        /// <summary>
        /// Runs the banks one after another for their Time; the events of the run are reported with
        /// their process times through EventResult before the stop.
        /// </summary>
        private void Run(List<XElement> banks)
        {
            double total = banks.Sum(b => ParseDouble((string)b.Attribute("Time")));
            double elapsed = 0;
            var clock = System.Diagnostics.Stopwatch.StartNew();
            var events = new List<XElement>();
            if (EventStartStopPocess != null) EventStartStopPocess(0, 0, (uint)_outContacts);
            for (int i = 0; i < banks.Count && !_stop; i++)
            {
                XElement bank = banks[i];
                double time = ParseDouble((string)bank.Attribute("Time"));
                // values in the Data child (sequencer) or on the Output itself (manual banks)
                _analog = bank.Elements("Analog").Descendants("Output").Select(a => a.Element("Data") ?? a)
                    .Select(a => new[] { ParseDouble((string)a.Attribute("Amp")), ParseDouble((string)a.Attribute("Angle")), ParseDouble((string)a.Attribute("Freq")) }).ToArray();
                events.Add(NewEvent(16, elapsed, new XAttribute("NumBank", i)));
                if (EventCurrentBank != null) EventCurrentBank(i);
                RunContacts(bank, elapsed, time, clock, events);
                WaitUntil(clock, elapsed + time);
                elapsed = _stop ? Math.Min(clock.Elapsed.TotalSeconds, elapsed + time) : elapsed + time;
                if (EventProgress != null) EventProgress(0, total > 0 ? elapsed / total * 100 : 100, elapsed, total);
            }
            events.Add(NewEvent(15, elapsed));
            if (EventResult != null)
                EventResult(new XElement("Root", new XElement("Retom", new XAttribute("Number", _retomSN)),
                    new XElement("Events", new XAttribute("InContactsCount", ContactsCount), new XAttribute("OutContactsCount", ContactsCount), events)).ToString());
            if (EventProgress != null) EventProgress(1, total > 0 ? elapsed / total * 100 : 100, elapsed, total);
            if (EventStartStopPocess != null) EventStartStopPocess(1, elapsed, (uint)_outContacts);
            lock (_lock) { _process = null; }
        }

        private static XElement NewEvent(int type, double time, params object[] content)
        {
            return new XElement("Event", new XAttribute("Type", type), new XAttribute("Time", time.ToString("R", CultureInfo.InvariantCulture)), content);
        }

        private bool WaitUntil(System.Diagnostics.Stopwatch clock, double time)
        {
            double left;
            while (!_stop && (left = time - clock.Elapsed.TotalSeconds) > 0)
                Thread.Sleep(Math.Max(1, Math.Min(50, (int)(left * 1000))));
            return !_stop;
        }

        private static bool IsEnabled(XElement el)
        {
            string v = (string)el.Attribute("Enabled");
            return v == null || v.Trim().ToLowerInvariant() == "true" || v.Trim() == "1";
        }

        /// <summary>Mask of the enabled contacts of a condition's Contacts/Inputs or Contacts/Outputs.</summary>
        private static ulong Mask(XElement cond, string group)
        {
            ulong mask = 0;
            foreach (var c in cond.Elements("Contacts").Elements(group).Elements().Where(IsEnabled))
            {
                int index;
                if (int.TryParse((string)c.Attribute("Index"), out index) && index >= 0 && index < ContactsCount)
                    mask |= 1UL << index;
            }
            return mask;
        }

        /// <summary>
        /// A bank starts with its outputs open. Each enabled contact condition closes its enabled
        /// outputs Delay (023) or TOn (017) after the process start (type 0), after the bank start
        /// (1, 4), or after its inputs, which read the outputs back, are met: any of them (2) or all
        /// of them (3). With 017's TOff after TOn they open again at TOff from the same start.
        /// </summary>
        private void RunContacts(XElement bank, double bankStart, double time, System.Diagnostics.Stopwatch clock, List<XElement> events)
        {
            var pending = bank.Descendants("OutContactsCondition").Where(IsEnabled).ToList();
            var due = new Dictionary<XElement, double>();
            var open = new Dictionary<XElement, double>();
            double t = 0;
            ulong mask = 0;
            SetContacts(mask, bankStart, events);
            while (pending.Count > 0 || open.Count > 0)
            {
                foreach (var cond in pending.Where(c => !due.ContainsKey(c)))
                {
                    int type = (int?)cond.Attribute("Type") ?? 1;
                    double delay = ParseDouble((string)(cond.Attribute("Delay") ?? cond.Attribute("TOn")));
                    ulong inputs = Mask(cond, "Inputs");
                    if (type == 0) due[cond] = Math.Max(t, delay - bankStart);
                    else if (type == 2 && (mask & inputs) != 0) due[cond] = t + delay;
                    else if (type == 3 && inputs != 0 && (mask & inputs) == inputs) due[cond] = t + delay;
                    else if (type != 2 && type != 3) due[cond] = t + delay;
                }
                var waiting = pending.Where(due.ContainsKey).ToList();
                if (waiting.Count == 0 && open.Count == 0) return;
                t = waiting.Select(c => due[c]).Concat(open.Values).Min();
                if (t >= time || !WaitUntil(clock, bankStart + t)) return;
                foreach (var cond in open.Keys.Where(c => open[c] <= t).ToList())
                {
                    mask &= ~Mask(cond, "Outputs");
                    open.Remove(cond);
                }
                foreach (var cond in waiting.Where(c => due[c] <= t))
                {
                    mask |= Mask(cond, "Outputs");
                    pending.Remove(cond);
                    double on = ParseDouble((string)cond.Attribute("TOn")), off = ParseDouble((string)cond.Attribute("TOff"));
                    if (off > on) open[cond] = due[cond] + off - on;
                }
                SetContacts(mask, bankStart + t, events);
            }
        }

        /// <summary>Sets the outputs; the inputs read them back. A change is recorded as two events.</summary>
        private void SetContacts(ulong mask, double time, List<XElement> events)
        {
            if (mask == _outContacts) return;
            _outContacts = mask;
            events.Add(NewEvent(1, time, new XAttribute("Status", mask)));
            events.Add(NewEvent(0, time, new XAttribute("Status", mask)));
            if (EventChangeOutContacts != null) EventChangeOutContacts(0, mask);
            if (EventChangeContacts != null) EventChangeContacts(0, mask);
        }

        /// <summary>Writes one period-based record (ASCII COMTRADE 1999) of the two ADC inputs.</summary>
        private void WriteRecord()
        {
            string cfg = Path.ChangeExtension(_comtradeFile, ".cfg");
            double[][] analog = _analog;
            const int rate = 1000;
            const int samples = 200;
            var ic = CultureInfo.InvariantCulture;
            var now = DateTime.Now;
            var sb = new StringBuilder();
            sb.AppendLine("ZRetEx,1,1999");
            sb.AppendLine("3,2A,1D");
            sb.AppendLine("1,ADC1,,,V,1,0,0,-1000000,1000000,1,1,P");
            sb.AppendLine("2,ADC2,,,V,1,0,0,-1000000,1000000,1,1,P");
            sb.AppendLine("1,IN1,,,0");
            sb.AppendLine("50");
            sb.AppendLine("1");
            sb.AppendLine(rate + "," + samples);
            sb.AppendLine(now.ToString("dd/MM/yyyy,HH:mm:ss.ffffff", ic));
            sb.AppendLine(now.ToString("dd/MM/yyyy,HH:mm:ss.ffffff", ic));
            sb.AppendLine("ASCII");
            sb.AppendLine("1");
            File.WriteAllText(cfg, sb.ToString());
            var dat = new StringBuilder();
            for (int n = 0; n < samples; n++)
            {
                double t = (double)n / rate;
                dat.Append(string.Format(ic, "{0},{1}", n + 1, (long)(t * 1e6)));
                for (int k = 0; k < 2; k++)
                {
                    double v = 0;
                    if (k < analog.Length)
                        v = analog[k][0] * Math.Sin(2 * Math.PI * analog[k][2] * t + analog[k][1]);
                    dat.Append(string.Format(ic, ",{0:0.###}", v));
                }
                dat.AppendLine("," + (_outContacts & 1UL));
            }
            File.WriteAllText(Path.ChangeExtension(_comtradeFile, ".dat"), dat.ToString());
            if (EventADCReady != null) EventADCReady(cfg);
        }
    }
}
