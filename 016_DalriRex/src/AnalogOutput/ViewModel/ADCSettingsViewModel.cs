/*
 * Gathers the analog input channels of every working Retom in the shared Info.RetomInfo into one
 * list for a settings view, and reports edits back to the parent ADCSettingsView. A change to any
 * listed channel marks the view's data as changed. The oscillograph trigger and time are copied to
 * the view whenever they change. Dispose detaches the channel handlers again.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using DranoVan.Windows.Base;

namespace DalriRex.AnalogOutput.ViewModel
{
    internal class ADCSettingsViewModel : ViewModelBase
    {
        public ADCSettingsViewModel()
            : base()
        {
            _retomInfo = QuaneDor.Info.Info.RetomInfo;
        }


        #region Item

        /// <summary>
        /// Builds a new collection on every read, walking WorkingRetoms in order, and subscribes to
        /// each channel it adds. Dispose detaches only from channels found in WorkingRetoms when it
        /// runs.
        /// </summary>
        public IList<AnalogInputInfo> Items
        {
            get
            {
                ObservableCollection<AnalogInputInfo> ret = new ObservableCollection<AnalogInputInfo>();
                foreach (Retom retom in _retomInfo.WorkingRetoms)
                {
                    foreach (AnalogInputInfo chanel in retom.RetomAnalogInputChanels)
                    {
                        ret.Add(chanel);
                        chanel.PropertyChanged += chanel_PropertyChanged;
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Any property change on any channel, whatever its name, sets the view's IsDataChange
        /// flag. Nothing happens while Parent is not an ADCSettingsView.
        /// </summary>
        void chanel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Parent != null && Parent is ADCSettingsView)
                ((ADCSettingsView)Parent).IsDataChange = true;
        }

        #endregion

        private QuaneDor.Info.Info _retomInfo = null;

        private OscillTriggerEnum _oscillTrigger;
        public OscillTriggerEnum OscillTrigger
        {
            get { return _oscillTrigger; }
            // Equal values are ignored, so the view is written and PropertyChanged raised only on
            // a real change.
            set
            {
                if (_oscillTrigger != value)
                {
                    _oscillTrigger = value;
                    if (Parent != null && Parent is ADCSettingsView)
                        ((ADCSettingsView)Parent).OscillTrigger = value;
                    RaisePropertyChanged("OscillTrigger");
                }
            }
        }

        private double _oscilloscopeTime;
        public double OscillTime
        {
            get { return _oscilloscopeTime; }
            set
            {
                if (_oscilloscopeTime != value)
                {
                    _oscilloscopeTime = value;
                    if (Parent != null && Parent is ADCSettingsView)
                        ((ADCSettingsView)Parent).OscillTime = value;
                    RaisePropertyChanged("OscillTime");
                }
            }
        }

        /// <summary>
        /// Walks the same WorkingRetoms lists that Items reads, removing the handler from each
        /// channel before the base class disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            foreach (Retom retom in _retomInfo.WorkingRetoms)
            {
                foreach (AnalogInputInfo chanel in retom.RetomAnalogInputChanels)
                {
                    chanel.PropertyChanged -= chanel_PropertyChanged;
                }
            }
            base.Dispose(disposing);
        }
    }
}
