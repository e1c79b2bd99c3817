/*
 * Holds an ordered list of Bank items with a name, title, selected position and a display flag. It
 * converts them to XML, to Retom export XML, and to chart samples joined end to end. Each
 * constructor ends by computing TimeMax from the enabled banks. Those that fill the list also
 * subscribe to every bank's Changed event, so a change in any bank raises BanksChanged. Derived
 * values such as EnabledBanks, their indexes and their total time are rebuilt from the list on
 * every access, and only enabled banks count. Retom export first runs a check that maps bank
 * indexes to enabled positions and, in advanced mode, validates every switch target.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Drawing;

using QuaneDor.Info;
using RetBase.Log;
using System.Windows.Forms;

namespace Sequencer.Model
{
    public class Banks
    {
        /// <summary>
        /// Set from QuaneDor.Info.Info.GetInfo() by the default paths, otherwise from the caller or
        /// the copied instance.
        /// </summary>
        public QuaneDor.Info.Info Retom { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public bool IsExpandedTitles { get; set; }
        /// <summary>
        /// Snapshot of EnabledBanksTime taken on construction and after loading; Add, Insert,
        /// Delete and bank changes leave it as it was.
        /// </summary>
        private double _timeMax;
        public double TimeMax { get { return _timeMax; } set { _timeMax = value; } }
        /// <summary>
        /// Position in BanksList, counting all banks, not only enabled ones; LoadFromXElement
        /// resets it to 0 when out of range, and Delete clamps it to the last position, which is -1
        /// for an empty list.
        /// </summary>
        public int SelectedBankIndex { get; set; }
        /// <summary>
        /// Builds a new list on each read, so every caller gets three fresh banks made with Bank(i,
        /// 1) for i = 0, 1 and 2.
        /// </summary>
        private List<Bank> DefaultBanks { get { return new List<Bank>(new Bank[] { new Bank(0, 1), new Bank(1, 1), new Bank(2, 1) }); } }
        private List<Bank> _banksList;
        public List<Bank> BanksList { get { return _banksList; } set { _banksList = value; } }
        /// <summary>
        /// Filtered list built anew on every access, in list order; an empty list, never null, when
        /// there are no banks, so loops that read it each step filter again each time.
        /// </summary>
        public List<Bank> EnabledBanks
        {
            get
            {
                if (_banksList != null && _banksList.Count > 0)
                {
                    return (_banksList.Where(bk => bk.IsEnabled).ToList());
                }
                return new List<Bank>();
            }
        }
        /// <summary>
        /// Unlike EnabledBanks, returns null instead of an empty list when there are no banks.
        /// </summary>
        public List<int> EnabledBankIndexes
        {
            get
            {
                if (_banksList != null && _banksList.Count > 0)
                {
                    return (_banksList.Where(bk => bk.IsEnabled).Select(bk2 => bk2.Index).ToList());
                }
                return null;
            }
        }
        /// <summary>
        /// Sums Time over enabled banks only, e.g. enabled banks of 1.5 and 2.0 plus a disabled one
        /// of 4.0 give 3.5; any exception is logged and reported as 0.
        /// </summary>
        public double EnabledBanksTime
        {
            get
            {
                try
                {
                    double time = 0;
                    if (EnabledBanks == null) { return 0.0; }
                    foreach (Bank bn in EnabledBanks)
                    {
                        time += bn.Time;
                    }
                    return time;
                }
                catch (Exception ex) { Logging.LogWriteException(ex); return 0.0; }
            }
        }
        private double BanksTimeWithTimeSwitching
        {
            get
            {
                try
                {
                    return EnabledBanksTime;
                }
                catch (Exception ex) { Logging.LogWriteException(ex); return 0.0; }
            }
        }
        /// <summary>
        /// Serialises every bank, enabled or not, through ItemsList.GetXElement as a Banks element,
        /// then adds Title, IsExpandedTitles and SelectedBankIndex as attributes.
        /// </summary>
        public XElement GetXElement
        {
            get
            {
                try
                {
                    XElement el = (new ItemsList<Bank>(BanksList)).GetXElement("Banks");
                    // ItemsList returns null when no bank produced a child element, so an empty
                    // bank list gives null rather than an empty Banks element.
                    if (el == null) { return null; }
                    el.Add(
                        new XAttribute("Title", Title),
                        new XAttribute("IsExpandedTitles", IsExpandedTitles),
                        new XAttribute("SelectedBankIndex", SelectedBankIndex));
                    return el;
                }
                catch (Exception ex) { Logging.LogWriteException(ex); return null; }
            }
        }

        #region Events
        /// <summary>
        /// Raised with this instance as sender and null arguments whenever a subscribed bank raises
        /// Changed; the bank that changed is not passed on.
        /// </summary>
        public event EventHandler BanksChanged;
        private void OnBanksChanged(object sender, EventArgs e)
        {
            if (BanksChanged != null) BanksChanged(this, null);
        }
        #endregion
        #region Constructors
        /// <summary>
        /// True gives the three default banks through SetDefaultValues; false gives an empty list
        /// with TimeMax 0, which LoadFromEvents uses to collect copies.
        /// </summary>
        public Banks(bool setDefaut = true)
        {
            Retom = QuaneDor.Info.Info.GetInfo();
            Name = "Test1";
            Title = "Test1";
            IsExpandedTitles = false;

            if (setDefaut)
            {
                SetDefaultValues();
            }
            else
            {
                _banksList = new List<Bank>();
                TimeMax = EnabledBanksTime;
                SelectedBankIndex = 0;
            }
        }
        /// <summary>
        /// Deep copy: each bank is cloned with the Bank copy constructor, and the clones, not the
        /// source banks, are subscribed; TimeMax is recomputed rather than copied.
        /// </summary>
        public Banks(Banks val)
        {
            Retom = val.Retom;
            Name = val.Name;
            Title = val.Title;
            IsExpandedTitles = val.IsExpandedTitles;
            _banksList = new List<Bank>(val._banksList.Select(bk => new Bank(bk)));
            TimeMax = EnabledBanksTime;
            SelectedBankIndex = val.SelectedBankIndex;

            AddEventHahdlersForAllBanks();
        }
        /// <summary>
        /// Creates banksCount enabled banks indexed 0 to banksCount-1 for the given retom; a count
        /// of zero or less gives an empty list.
        /// </summary>
        public Banks(int banksCount, QuaneDor.Info.Info retom, bool isSetNullValues = true)
        {
            Retom = retom;
            Name = "Test1";
            Title = "Test1";
            IsExpandedTitles = false;

            _banksList = DefaultBanksForRetoms(banksCount, retom, isSetNullValues);
            TimeMax = EnabledBanksTime;
            SelectedBankIndex = 0;

            AddEventHahdlersForAllBanks();
        }
        public Banks(XElement el, QuaneDor.Info.Info retom)
        {
            // Set before loading, but when LoadFromXElement falls back to defaults,
            // SetDefaultValues replaces it with QuaneDor.Info.Info.GetInfo().
            Retom = retom;
            LoadFromXElement(el, retom);
            TimeMax = EnabledBanksTime;

            AddEventHahdlersForAllBanks();
        }
        #region Equals
        /// <summary>
        /// Order-sensitive comparison with Bank.Equals: two null lists are equal and one null list
        /// is not, so the same banks in another order compare unequal.
        /// </summary>
        private bool IsEqualsLists(List<Bank> list1, List<Bank> list2)
        {
            try
            {
                if (ReferenceEquals(list1, null) && ReferenceEquals(list2, null)) { return true; }
                if (ReferenceEquals(list1, null) || ReferenceEquals(list2, null)) { return false; }
                if (list1.Count != list2.Count) { return false; }

                for (int i = 0; i < list1.Count; i++)
                {
                    if (!list1[i].Equals(list2[i])) { return false; }
                }

                return true;
            }
            catch (Exception ex) { Logging.LogWriteException(ex); return false; }
        }
        /// <summary>
        /// Only Name, Title and the bank lists decide equality; IsExpandedTitles,
        /// SelectedBankIndex, TimeMax and Retom are ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            //----- Проверка Отмены ----
            if (obj == null) { return false; }
            //----- Обработка вызова для вызова к классу, от которого наследуетс -----
            if (!(obj is Banks)) { return false; }
            //----- Обработка вызова для вызова для самого класса -----
            if (((Banks)obj).Name != Name) { return false; }
            if (((Banks)obj).Title != Title) { return false; }
            if (!IsEqualsLists(((Banks)obj)._banksList, this._banksList)) { return false; }
            return true;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        /// <summary>
        /// The reference check comes first; a null left side never equals a non-null right side,
        /// and otherwise Equals returns false for a null right side.
        /// </summary>
        public static bool operator ==(Banks val1, Banks val2)
        {
            if ((ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) || ReferenceEquals(val1, val2)) { return true; }
            if (ReferenceEquals(val1, null)) { return false; }
            return val1.Equals(val2);
        }
        public static bool operator !=(Banks val1, Banks val2)
        {
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) { return false; }
            if (ReferenceEquals(val1, null)) { return true; }
            return !val1.Equals(val2);
        }
        #endregion
        #endregion
        #region Functions
        /// <summary>
        /// Resets every member, Retom included, to the defaults and subscribes the three new banks;
        /// it serves both the default constructor and every failure path of LoadFromXElement.
        /// </summary>
        private void SetDefaultValues()
        {
            Retom = QuaneDor.Info.Info.GetInfo();
            Name = "Test1";
            Title = "Test1";
            IsExpandedTitles = false;

            _banksList = DefaultBanks;
            TimeMax = EnabledBanksTime;

            SelectedBankIndex = 0;
            AddEventHahdlersForAllBanks();
        }
        /// <summary>
        /// Every bank is created enabled, and isSetNullValues is passed to each Bank unchanged.
        /// </summary>
        private List<Bank> DefaultBanksForRetoms(int banksCount, QuaneDor.Info.Info retom, bool isSetNullValues = true)
        {
            List<Bank> dsBanks = new List<Bank>();
            for (int i = 0; i < banksCount; i++)
            {
                dsBanks.Add(new Bank(i, retom, isSetNullValues) { IsEnabled = true });
            }
            return dsBanks;
        }
        /// <summary>
        /// Clears the existing List object in place and refills it from the Bank child elements in
        /// document order; an element without Bank children leaves an empty list and still returns
        /// true.
        /// </summary>
        private bool LoadItems(XElement el, QuaneDor.Info.Info retom)
        {
            try
            {
                if (_banksList == null) { _banksList = new List<Bank>(); }
                if (_banksList.Count > 0) { _banksList.Clear(); }

                IEnumerable<XElement> lstEls = el.Elements("Bank");
                if (lstEls == null) { return false; }
                Bank dsBank;
                foreach (XElement elm in lstEls)
                {
                    dsBank = new Bank();
                    if (dsBank != null)
                    {
                        dsBank.LoadFromXElementLocal(elm, retom);
                        _banksList.Add(dsBank);
                    }
                }
                // Recomputed here so that TimeMax reflects the banks just loaded.
                TimeMax = EnabledBanksTime;

                AddEventHahdlersForAllBanks();
                return true;
            }
            catch (Exception ex) { Logging.LogWriteException(ex); return false; }
        }
        /// <summary>
        /// Iterates BanksList directly, so every caller assigns the list before calling.
        /// </summary>
        private void AddEventHahdlersForAllBanks()
        {
            foreach (Bank bn in BanksList)
            {
                bn.Changed += OnBanksChanged;
            }
        }
        /// <summary>
        /// Reads the attributes with fallbacks: "Test1" for a missing Name or Title, false for a
        /// missing or unparsable IsExpandedTitles, and 0 for the selection. It then loads the
        /// banks. It returns false and restores the defaults when the element is null or not named
        /// Banks, when LoadItems fails, or on any exception.
        /// </summary>
        public bool LoadFromXElement(XElement el, QuaneDor.Info.Info retom)
        {
            int iVal = 0;
            try
            {
                // Reset first so that a missing or unparsable attribute leaves 0 instead of the
                // earlier selection.
                SelectedBankIndex = 0;

                if (el == null || el.Name != "Banks") { SetDefaultValues(); return false; }

                XAttribute attr = el.Attribute("Name");
                Name = attr != null ? attr.Value : "Test1";
                attr = el.Attribute("Title");
                Title = attr != null ? attr.Value : "Test1";
                attr = el.Attribute("IsExpandedTitles");
                bool bVal;
                IsExpandedTitles = attr != null && (bool.TryParse(attr.Value, out bVal)) ? bVal : false;
                attr = el.Attribute("SelectedBankIndex");
                if (attr != null && (int.TryParse(attr.Value, out iVal))) { SelectedBankIndex = iVal; }
                if (!LoadItems(el, retom)) { SetDefaultValues(); return false; }
                // Checked only after the banks are loaded because the valid range depends on their
                // count, e.g. index 5 with three banks becomes 0.
                if (SelectedBankIndex < 0 || SelectedBankIndex >= BanksList.Count) { SelectedBankIndex = 0; }
                return true;
            }
            catch (Exception ex) { Logging.LogWriteException(ex); SetDefaultValues(); return false; }
        }
        /// <summary>
        /// Turns a recorded event log into a bank sequence. It keeps events with RetomIndex 0 that
        /// switch bank or stop the process. For each consecutive pair it copies the enabled bank at
        /// the first event's BankIndex and sets its Time to the gap between the two events. E.g.
        /// bank 0 at 0.0, bank 1 at 0.4 and a stop at 1.0 give copies lasting 0.4 and 0.6. Returns
        /// null when there are no such events.
        /// </summary>
        public Banks LoadFromEvents(RetomEvents evts)
        {
            try
            {
                if (evts == null || evts.EventsList == null || evts.EventsList.Count < 1) { return null; }
                List<RetomEvent> execEvents = evts.EventsList.Where(ev => ev.RetomIndex == 0 && (ev.IsBankSwitching || ev.IsStopProcess)).ToList();
                if (execEvents == null || execEvents.Count < 1) { return null; }
                Bank dsBank;
                // Starts empty and gets its banks through Add, which subscribes them; its TimeMax
                // stays 0 because Add does not recompute it.
                Banks dsBanks = new Banks(false);
                for (int i = 0; i < execEvents.Count - 1; i++)
                {
                    // BankIndex is used as a position in EnabledBanks, not as a Bank.Index; an
                    // event beyond that range is skipped, and its interval is dropped.
                    if (execEvents[i].BankIndex < EnabledBanks.Count)
                    {
                        dsBank = new Bank(EnabledBanks[execEvents[i].BankIndex]);
                        dsBank.Time = execEvents[i + 1].Time - execEvents[i].Time;
                        dsBanks.Add(dsBank);
                    }
                }
                return dsBanks;
            }
            catch (Exception ex) { Logging.LogWriteException(ex); return null; }

        }
        /// <summary>
        /// Maps each enabled bank's Index to its position among enabled banks. It also adds an
        /// entry from BanksList.Count to the enabled count, so a switch target one past the last
        /// bank passes IsBanksCorrect. E.g. banks 0 to 3 with bank 1 disabled give {0:0, 2:1, 3:2,
        /// 4:3}. Returns null when no bank is enabled, or when a duplicate key makes Add throw.
        /// </summary>
        public Dictionary<int, int> FillEnabledBanksIndexesDictionary()
        {
            try
            {
                if (EnabledBanks == null || EnabledBanks.Count < 1) { return null; }
                Dictionary<int, int> bankIndexes = new Dictionary<int, int>();
                for (int i = 0; i < EnabledBanks.Count; i++)
                {
                    bankIndexes.Add(EnabledBanks[i].Index, i);
                }
                bankIndexes.Add(BanksList.Count(), EnabledBanks.Count());
                return bankIndexes;
            }
            catch (Exception ex) { Logging.LogWriteException(ex); return null; }
        }
        /// <summary>
        /// Always fills bankIndexes, and outside advanced mode returns true without checking. In
        /// advanced mode it fails with a stop message box when no bank is enabled. Otherwise it
        /// checks the enabled switch conditions of each enabled bank: time conditions always, and
        /// all of them when the bank allows switching from contacts. A target found in bankIndexes
        /// is rewritten to its enabled position, and a missing one adds a line to the message. True
        /// means export may go on.
        /// </summary>
        private bool IsBanksCorrect(bool isAdvancedMode, out Dictionary<int, int> bankIndexes)
        {
            bool isChanged = true;
            // Null when no bank is enabled; the advanced branch returns before reading it in that
            // case.
            bankIndexes = FillEnabledBanksIndexesDictionary();
            if (!isAdvancedMode) { return isChanged; }
            string messageHeader = String.Empty;
            try
            {
                if (EnabledBanks.Count == 0)
                {
                    isChanged = false;
                    messageHeader = @"Последовательность не может быть воспроизведена из-за отсутствия активных банков.";
                    MessageBox.Show(messageHeader, "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
                else
                {
                    messageHeader = @"Последовательность не может быть воспроизведена из-за конфликтов:";
                    foreach (Bank bank in EnabledBanks)
                    {
                        List<BaseSwitchCondition> bscList = bank.SwitchConditions.EnabledConditions(true);
                        foreach (BaseSwitchCondition bsc in bscList)
                        {
                            if (bank.SwitchConditions.IsEnabledSwitchFromContacts || bsc.Type == (int)emBankSwitchContidionType.Time)
                            {
                                if (bankIndexes.ContainsKey(bsc.NextBankIndex))
                                {
                                    // Rewrites the target into enabled-position terms, e.g. with
                                    // bank 1 disabled, a jump to bank 3 becomes 2.
                                    bsc.NextBankIndexForRetom = bankIndexes[bsc.NextBankIndex];
                                    continue;
                                }
                                else
                                {
                                    isChanged = false;
                                    // Bank numbers in the message are shown one-based.
                                    string placeHeader = @" на банк №: " + (bsc.NextBankIndex + 1);

                                    if (bsc.Type == (int)emBankSwitchContidionType.Time)
                                    {
                                        messageHeader += Environment.NewLine + "В " + bank.Name + " отсутствует: " + bsc.Name + placeHeader + ".";
                                    }
                                    else
                                    {
                                        messageHeader += Environment.NewLine + "В " + bank.Name + " отсутствует: " + bsc.Name + " контакта(ов): "
                                                         + bsc.SelectedInContactsString + placeHeader + ".";

                                    }
                                }
                            }
                        }
                    }
                    // Conflicts are collected over all banks first, so a single message box lists
                    // all of them.
                    if (!isChanged)
                    {
                        MessageBox.Show(messageHeader, "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                }
                return isChanged;
            }
            catch (Exception ex) { Logging.LogWriteException(ex); return false; }
        }
        /// <summary>
        /// Runs the check first because it sets NextBankIndexForRetom on the switch conditions
        /// before any bank is exported. On failure it returns null; otherwise it returns a Banks
        /// element with one child per enabled bank.
        /// </summary>
        public XElement GetRetomXElement(QuaneDor.Info.Retom retom, bool isAdvancedMode, out Dictionary<int, int> bankIndexes)
        {
            try
            {
                if (!IsBanksCorrect(isAdvancedMode, out bankIndexes))
                {
                    return null;
                }
                XElement banks = new XElement("Banks");
                if (banks == null) { return null; }
                List<Bank> enabledBanks = EnabledBanks;
                foreach (Bank bn in enabledBanks)
                {
                    // IndexOf gives the bank's position in the enabled list, the same numbering
                    // used for the values in bankIndexes.
                    banks.Add(bn.GetRetomXElement(retom, enabledBanks.IndexOf(bn), isAdvancedMode));
                }
                return banks;
            }
            catch (Exception ex)
            {
                // An out parameter must be assigned on every path, so the failure path hands back
                // an empty map.
                bankIndexes = new Dictionary<int, int>();
                Logging.LogWriteException(ex);
                return null;
            }
        }
        /// <summary>
        /// Appends and subscribes the bank; TimeMax and SelectedBankIndex stay unchanged.
        /// </summary>
        public void Add(Bank bank)
        {
            BanksList.Add(bank);
            bank.Changed += OnBanksChanged;
        }
        /// <summary>
        /// A negative index appends; an index past Count makes List.Insert throw, which is only
        /// logged, and the bank is not added.
        /// </summary>
        public void Insert(int index, Bank bank)
        {
            try
            {
                if (index < 0)
                {
                    Add(bank);
                    return;
                }
                BanksList.Insert(index, bank);
                bank.Changed += OnBanksChanged;
            }
            catch (Exception ex) { Logging.LogWriteException(ex); }
        }
        /// <summary>
        /// After removal the selection is clamped to the new last position, so removing the only
        /// bank leaves -1.
        /// </summary>
        public void Delete(Bank bank)
        {
            BanksList.Remove(bank);
            if (SelectedBankIndex >= BanksList.Count) { SelectedBankIndex = BanksList.Count - 1; }
        }
        /// <summary>
        /// Joins the per-channel points of all enabled banks into one timeline. Each bank is
        /// sampled with its start time as offset, the sum of the earlier enabled banks' Time, e.g.
        /// times 2 and 3 give offsets 0 and 2. The first bank that returns data supplies the
        /// channel lists, and later banks append to them by channel position. That bank's inner
        /// lists are adopted, not copied, so appending extends those same list objects.
        /// </summary>
        public List<List<PointF>> GetAnalogSamples(double sampleRate = -1)
        {
            try
            {
                float ClearTime = 0;
                List<List<PointF>> analogChannelsBanks = new List<List<PointF>>();
                for (int i = 0; i < EnabledBanks.Count; i++)
                {
                    List<List<PointF>> analogChannelPoints = EnabledBanks[i].GetAnalogSamples(ClearTime, sampleRate);
                    if (analogChannelPoints != null)
                    {
                        if (analogChannelsBanks.Count == 0)
                        {
                            analogChannelsBanks = new List<List<PointF>>(analogChannelPoints);
                        }
                        else
                        {
                            // Loops over the later bank's channel count, so a later bank with more
                            // channels than the first runs out of range, and the exception ends in
                            // a logged null.
                            for (int j = 0; j < analogChannelPoints.Count; j++)
                            {
                                analogChannelsBanks[j].AddRange(analogChannelPoints[j]);
                            }
                        }
                    }
                    // Every enabled bank advances the offset, also one without analog curves.
                    ClearTime += (float)EnabledBanks[i].Time;
                }
                return analogChannelsBanks;
            }
            catch (Exception ex) { Logging.LogWriteException(ex); return null; }
        }
        /// <summary>
        /// Same end-to-end joining as GetAnalogSamples, applied to binary channels and without a
        /// sample rate.
        /// </summary>
        public List<List<PointF>> GetBinarySamples()
        {
            try
            {
                float ClearTime = 0;
                List<List<PointF>> binaryChannelsBanks = new List<List<PointF>>();

                for (int i = 0; i < EnabledBanks.Count; i++)
                {
                    List<List<PointF>> binaryChannelPoints = EnabledBanks[i].GetBinarySamples(ClearTime);
                    if (binaryChannelPoints != null)
                    {
                        if (binaryChannelsBanks.Count == 0)
                        {
                            binaryChannelsBanks = new List<List<PointF>>(binaryChannelPoints);
                        }
                        else
                        {
                            for (int j = 0; j < binaryChannelPoints.Count; j++)
                            {
                                binaryChannelsBanks[j].AddRange(binaryChannelPoints[j]);
                            }
                        }
                    }
                    ClearTime += (float)EnabledBanks[i].Time;
                }
                return binaryChannelsBanks;
            }
            catch (Exception ex) { Logging.LogWriteException(ex); return null; }
        }
        #endregion
    }
}
