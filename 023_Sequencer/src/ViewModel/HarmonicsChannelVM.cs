/*
 * A view-model for one channel's set of harmonics, loaded from a HarmonicsChannel and written back
 * through GetMdl. LoadFromModel wraps each model harmonic in a HarmonicVM and listens to its
 * Changed event. It puts them in an ObservableCollection whose CollectionChanged handler rewrites
 * the model, selects the first harmonic and creates the add, delete and delete-all commands. Amp,
 * Angle and Freq summarize the enabled harmonics as one value or a min..max range, and every
 * OnChanged re-raises them. The commands stay null until LoadFromModel has run.
 */
using RetBase.Log;
using Sequencer.Core;
using Sequencer.Helpers;
using Sequencer.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Sequencer.ViewModel
{
    public class HarmonicsChannelVM : BaseVM
    {
        private bool _isEnabled;
        private string _name;
        private bool _isEnabledAllHarmonics;
        /// <summary>
        /// Refers to the same object as Mdl and is written by GetMdl, IsEnabled and LoadFromModel.
        /// </summary>
        public HarmonicsChannel _mdl;
        private HarmonicVM _selectedHarmonic;

        private RelayCommand _addHarmonic;
        public RelayCommand AddHarmonic
        {
            get { return _addHarmonic; }
            set
            {
                if (_addHarmonic != value)
                {
                    _addHarmonic = value;
                    RaisePropertyChanged("AddHarmonic");
                }
            }
        }

        private RelayCommand _delHarmonic;
        public RelayCommand DelHarmonic
        {
            get { return _delHarmonic; }
            set
            {
                if (_delHarmonic != value)
                {
                    _delHarmonic = value;
                    RaisePropertyChanged("DelHarmonic");
                }
            }
        }

        private RelayCommand _delAllHarmonics;
        public RelayCommand DelAllHarmonics
        {
            get { return _delAllHarmonics; }
            set
            {
                if (_delAllHarmonics != value)
                {
                    _delAllHarmonics = value;
                    RaisePropertyChanged("DelAllHarmonics");
                }
            }
        }
        public HarmonicsChannelVM()
        {
        }
        /// <summary>
        /// Child harmonic edits and this channel's own edits both arrive here. Because the three
        /// summary strings depend on the children, they are re-raised before the change is passed
        /// on to the base class.
        /// </summary>
        protected override void OnChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged("Amp");
            RaisePropertyChanged("Angle");
            RaisePropertyChanged("Freq");

            base.OnChanged(sender, e);
        }
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;

                    // Writes through to the model, so LoadFromModel must have run first.
                    _mdl.IsEnabled = value;
                    // Raising OnChanged refreshes the summaries, which switch between "0.000" and
                    // the harmonic values as the channel is disabled or enabled.
                    OnChanged(this, null);
                    RaisePropertyChanged("IsEnabled");
                }
            }
        }
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }
        /// <summary>
        /// Only harmonics with IsEnabled set count. For example, enabled amplitudes 1.5, 2 and 1.5
        /// reduce to 1.5 and 2 and show as "1.500..2.000". A disabled channel, or one with no
        /// enabled harmonic, shows "0.000".
        /// </summary>
        public string Amp
        {
            get
            {
                if (_isEnabled)
                    return StringFromList(
                        Harmonics.Where(hr => hr.IsEnabled).Select(hr2=>hr2.Amp).ToList().Distinct().ToList()
                    );

                return "0.000";
            }
        }
        public string Angle
        {
            get
            {
                if (_isEnabled)
                    return StringFromList(
                        Harmonics.Where(hr => hr.IsEnabled).Select(hr2 => hr2.Angle).ToList().Distinct().ToList()
                    );
                return "0.000";
            }   
        }
        public string Freq
        {
            get
            {
                if (_isEnabled)
                    return StringFromList(
                        Harmonics.Where(hr => hr.IsEnabled).Select(hr2 => hr2.Freq).ToList().Distinct().ToList()
                    );

                return "0.000";
            }
        }
        /// <summary>
        /// Read-only, and set to true only in LoadFromModel.
        /// </summary>
        public bool IsEnabledAllHarmonics
        {
            get { return _isEnabledAllHarmonics; }
        }
        public HarmonicsChannel Mdl
        {
            get { return _mdl; }
            set
            {
                if (_mdl != value)
                {
                    _mdl = value;
                    RaisePropertyChanged("Mdl");
                }
            }
        }
        /// <summary>
        /// Each call clears the model's harmonics and rebuilds them in collection order,
        /// renumbering Index from 0. After the second of three harmonics is deleted, the remaining
        /// two get Index 0 and 1.
        /// </summary>
        public HarmonicsChannel GetMdl
        {
            get
            {
                int i = 0;
                _mdl.Harmonics.Clear();
                Harmonic hrm;
                foreach (var hr in Harmonics)
                {
                    hrm = hr.GetMdl;
                    hrm.Index = i++;
                    _mdl.Harmonics.Add(hrm);
                }
                return _mdl;
            }
        }

        private ObservableCollection<string> _bankNames;
        public ObservableCollection<string> BankNames
        {
            get { return _bankNames; }
            set
            {
                if (_bankNames != value)
                {
                    _bankNames = value;
                    RaisePropertyChanged("BankNames");
                }
            }
        }
        private ObservableCollection<HarmonicVM> _harmonics;
        public ObservableCollection<HarmonicVM> Harmonics
        {
            get { return _harmonics; }
            set
            {
                if (_harmonics != value)
                {
                    _harmonics = value;
                    RaisePropertyChanged("Harmonics");
                }
            }
        }
        /// <summary>
        /// Caps the count at Constants.cstHarmonicsMaxNum. Harmonics_CollectionChanged re-raises
        /// this flag and the two below.
        /// </summary>
        public bool IsEnabledAddHarmonic
        {
            get { return Harmonics.Count < Constants.cstHarmonicsMaxNum; }
        }
        /// <summary>
        /// Deleting needs both a non-empty list and a current selection.
        /// </summary>
        public bool IsEnabledDelHarmonic
        {
            get { return Harmonics.Count > 0 && _selectedHarmonic != null; }
        }
        public bool IsEnabledDelAllHarmonics
        {
            get { return Harmonics.Count > 0; }
        }
        private int _selectedIndex = 0;
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    RaisePropertyChanged("SelectedIndex");
                }
            }
        }
        /// <summary>
        /// A null value leaves the stored selection unchanged. A non-null value updates the stored
        /// selection and sets SelectedIndex to its position, which is -1 if it is not in Harmonics.
        /// PropertyChanged is raised in both cases.
        /// </summary>
        public HarmonicVM SelectedHarmonic
        {
            get { return _selectedHarmonic;  }
            set
            {
                if (_selectedHarmonic != value)
                {
                    if (value != null)
                    {
                        if (_selectedHarmonic != value)
                        {
                            _selectedHarmonic = value;
                            if (_selectedHarmonic == null)
                            {
                                SelectedIndex = 0;
                            }
                            else
                            {
                                SelectedIndex = Harmonics.IndexOf(_selectedHarmonic);
                            }
                        }
                    }
                    RaisePropertyChanged("SelectedHarmonic");
                }
            }
        }

        /// <summary>
        /// GetMdl is called only for its side effect of rewriting the model, so each add, remove or
        /// clear reaches the model at once. The enable flags and the summaries are refreshed
        /// afterwards.
        /// </summary>
        private void Harmonics_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var hrm = GetMdl;

            RaisePropertyChanged("IsEnabledAddHarmonic");
            RaisePropertyChanged("IsEnabledDelHarmonic");
            RaisePropertyChanged("IsEnabledDelAllHarmonics");
            RaisePropertyChanged("Harmonics");

            OnChanged(this, null);
        }

        /// <summary>
        /// Called at the end of each LoadFromModel, so each load replaces the command objects and
        /// raises their property changes.
        /// </summary>
        private void AssotiateCommands()
        {
            AddHarmonic = new RelayCommand(OnAddHarmonic);
            DelHarmonic = new RelayCommand(OnDelHarmonic);
            DelAllHarmonics = new RelayCommand(OnDelAllHarmonics);
        }
        /// <summary>
        /// The time value, -1 when omitted, is passed to each HarmonicVM. Fields are set directly,
        /// so loading raises no PropertyChanged for IsEnabled or Name.
        /// </summary>
        public void LoadFromModel(HarmonicsChannel mdl, double time = -1)
        {
            _mdl = mdl;
            _isEnabled = _mdl.IsEnabled;
            _name = _mdl.Name;

            List<HarmonicVM> lst = new List<HarmonicVM>();
            HarmonicVM hrmVM;
            foreach (var harmonic in _mdl.Harmonics)
            {
                hrmVM = new HarmonicVM();
                if (hrmVM == null || hrmVM == default(HarmonicVM)) { continue; }
                hrmVM.LoadFromModel(harmonic, time);
                hrmVM.Changed += OnChanged;
                lst.Add(hrmVM);
            }
            _isEnabledAllHarmonics = true;
            Harmonics = new ObservableCollection<HarmonicVM>(lst);
            // Subscribing only after the collection is built means the initial fill never runs the
            // handler or rewrites the model.
            Harmonics.CollectionChanged += Harmonics_CollectionChanged;
            // Picks the first harmonic without notification. SelectedIndex keeps its current
            // value, which is 0 after construction.
            if (Harmonics.Count > 0)
                _selectedHarmonic = Harmonics[0];

            AssotiateCommands();
        }
        /// <summary>
        /// Drops repeated values, then formats one value as "0.000" or several as "min..max" with
        /// three decimals, using the current culture. An empty list gives "0.000".
        /// </summary>
        private string StringFromList(List<double> lst)
        {
            if (lst.Count > 0)
            {
                var lst2 = new List<double>();
                foreach (var item in lst)
                {
                    var dbl = Convert.ToDouble(item);
                    if (!lst2.Contains(dbl))
                    {
                        lst2.Add(dbl);
                    }
                }

                return (lst2.Count == 1)
                    ? String.Format("{0:0.000}", lst2[0])
                    : String.Format("{0:0.000}..{1:0.000}", lst2.Min(), lst2.Max());
            }

            return String.Format("{0:0.000}", 0);
        }
        /// <summary>
        /// Pushes the time to every harmonic. A null or empty collection does nothing.
        /// </summary>
        public void SetTime(double time)
        {
            if (Harmonics == null || Harmonics.Count < 1)
                return;

            foreach (var hr in Harmonics)
                hr.Time = time;
        }
        /// <summary>
        /// Pushes tMax to every harmonic. A null or empty collection does nothing.
        /// </summary>
        public void SetTmax(double tMax)
        {
            if (Harmonics == null || Harmonics.Count < 1)
                return;

            foreach (var hr in Harmonics)
                hr.TMax = tMax;
        }
        /// <summary>
        /// The command parameter supplies the stop time when it is a BankVM, and 1.0 otherwise.
        /// Amplitude and angle come from a fresh AnalogChannel with this channel's Index, Type and
        /// Phase, capped by its AmpMax. The frequency is the next multiple of
        /// Constants.cstNominalFreq: with two harmonics present, the new one gets 3 ×
        /// cstNominalFreq.
        /// </summary>
        private void OnAddHarmonic(Object param)
        {
            try
            {
                double time;

                BankVM curBankVM = param as BankVM;
                if (curBankVM != null)
                    time = curBankVM.Time;
                else
                    time = 1.0;

                AnalogChannel chDefault = new AnalogChannel(_mdl.Index, _mdl.Type, _mdl.Phase);
                chDefault.AmpMax = _mdl.AmpMax;
                HarmonicVM hrmVM = new HarmonicVM();
                if (hrmVM != null)
                {
                    hrmVM.LoadFromModel(
                        new Harmonic()
                        {
                            Amp = chDefault.Amp,
                            AmpMax = chDefault.AmpMax,
                            Angle = chDefault.Angle,
                            Freq = (this.Harmonics.Count + 1) * Constants.cstNominalFreq,
                            TimeStop = time,
                        },
                        time
                    );
                    hrmVM.Changed += OnChanged;
                    SelectedHarmonic = hrmVM;
                    // Adding raises CollectionChanged, which writes the new harmonic into the
                    // model and refreshes the enable flags.
                    Harmonics.Add(hrmVM);
                }
            }
            catch (Exception ex)
            {
                // On any exception the failure is logged and no harmonic is added.
                Logging.LogWriteException(ex);
            }
        }
        /// <summary>
        /// Relies on SelectedIndex matching the selected harmonic's position. The selection stays
        /// at the same position, or moves back one when the last item was removed. With three
        /// harmonics and index 2 deleted, the count becomes 2 and the selection moves to 1.
        /// Deleting the only harmonic gives -1 and no selection.
        /// </summary>
        private void OnDelHarmonic(Object param)
        {
            var ind = SelectedIndex;

            Harmonics.Remove(_selectedHarmonic);

            SelectedIndex = (ind < Harmonics.Count) ? ind : ind - 1;
            
            // The field is set directly, so no SelectedHarmonic change notification is raised.
            if (SelectedIndex != -1)
                _selectedHarmonic = Harmonics[SelectedIndex];
            else
                _selectedHarmonic = null;
        }
        private void OnDelAllHarmonics(Object param)
        {
            // Clear raises a Reset CollectionChanged, so the model's harmonics are cleared through
            // GetMdl. The selection is dropped without notification, and SelectedIndex is not
            // changed.
            Harmonics.Clear();
            _selectedHarmonic = null;
        }
    }
}
