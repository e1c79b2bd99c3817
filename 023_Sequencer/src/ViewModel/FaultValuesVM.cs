/*
 * A view-model over a FaultValues model that keeps one FaultVM per model fault. LoadFromModel
 * builds each FaultVM and relays its Changed, IsEqualsIUFaultsChanged and FaultTypeChanged events
 * to this object's own events. It also gathers all of their analog channels into one list sorted
 * by Index. GetMdl writes the current FaultVM list back into the model before returning it.
 * FaultFromIndex searches the children of every fault by Index. ResetAnalogChannelNamesFromRetom
 * copies a virtual output's name onto the channel at the same position.
 */
using RetBase.Log;
using QuaneDor.Info;
using Sequencer.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sequencer.ViewModel
{
    public class FaultValuesVM : BaseVM
    {
        public event EventHandler IsEqualsIUFaultsChanged;
        private void OnIsEqualsIUFaultsChanged(object sender, EventArgs e)
        {
            EventHandler handler = this.IsEqualsIUFaultsChanged;
            if (handler == null)
                return;
            handler(sender, e);
        }

        /// <summary>
        /// Fed by each FaultVM's FaultTypeChanged, so the sender is the FaultIUVM whose type
        /// changed, not the FaultVM.
        /// </summary>
        public event EventHandler TypeChanged;
        protected void OnTypeChanged(object sender, EventArgs e)
        {
            EventHandler typeChanged = this.TypeChanged;
            if (typeChanged == null)
                return;
            typeChanged(sender, e);
        }

        private FaultValues _mdl;
        public FaultValues Mdl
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
        public FaultValues GetMdl
        {
            get
            {
                // Each call clears the model's list and refills it from the view-models in
                // FaultsList order. The model therefore always reflects the current list, and
                // LoadFromModel must have run first.
                _mdl.FaultsList.Clear();
                foreach (var flt in FaultsList)
                    _mdl.FaultsList.Add(flt.GetMdl);

                return _mdl;
            }
        }

        private List<AnalogChannelVM> _channels;
        public List<AnalogChannelVM> Channels
        {
            get
            {
                return _channels;
            }
            set
            {
                if (_channels != value)
                {
                    _channels = value;
                    RaisePropertyChanged("Channels");
                }
            }
        }

        private List<FaultVM> _faultsList;
        public List<FaultVM> FaultsList
        {
            get { return _faultsList; }
            set
            {
                if (_faultsList != value)
                {
                    _faultsList = value;
                    RaisePropertyChanged("FaultsList");
                }
            }
        }

        private FaultVM _selectedFault;
        public FaultVM SelectedFault
        {
            get { return _selectedFault; }
            set
            {
                if (_selectedFault != value)
                {
                    _selectedFault = value;
                    RaisePropertyChanged("SelectedFault");
                }
            }
        }

        private int _selectedIndex = 0;
        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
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
        /// Linear search across faults in list order, then across their FaultI/FaultU children,
        /// returning the first child whose Index matches. It returns null when nothing matches. Any
        /// exception, such as iterating before LoadFromModel, is logged and also yields null.
        /// </summary>
        public FaultIUVM FaultFromIndex(int index)
        {
            try
            {
                foreach (var item in this._faultsList)
                {
                    foreach (var item2 in item.FaultsIU)
                    {
                        if (item2.Index == index)
                            return item2;
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return null;
            }
        }
        /// <summary>
        /// Reorders through the field, so no Channels change notification is raised.
        /// </summary>
        private void ResetChannelValues()
        {
            this._channels = this._channels.OrderBy(ch => ch.Index).ToList();
        }
        public void LoadFromModel(FaultValues mdl)
        {
            _mdl = mdl;

            // Fresh lists replace any earlier ones, so reloading starts from empty.
            _channels = new List<AnalogChannelVM>();
            _faultsList = new List<FaultVM>();

            foreach (var flt in mdl.FaultsList)
            {
                FaultVM fltVM = new FaultVM();
                if (fltVM == null || fltVM == default(FaultVM)) { continue; }
                fltVM.LoadFromModel(flt);
                fltVM.Changed += OnChanged;
                fltVM.IsEqualsIUFaultsChanged += OnIsEqualsIUFaultsChanged;
                fltVM.FaultTypeChanged += OnTypeChanged;

                _faultsList.Add(fltVM);
                // FaultVM.LoadFromModel always assigns a new channel list, so AddRange receives a
                // non-null list here.
                _channels.AddRange(fltVM.Channels);
            }
            // The sort yields a new list that differs from the unsorted one, so the setter raises
            // PropertyChanged for Channels. For example, channel indexes 3, 0, 1 become 0, 1, 3.
            this.Channels = _channels.OrderBy(ch => ch.Index).ToList();
        }
        public void ResetAnalogChannelNamesFromRetom(VirtualAnalogOutputInfo vCh)
        {
            try
            {
                // Uses vCh's position in the model's Retom.VirtualAnalogOutputChanels as the
                // position in the sorted _channels, so the two lists must line up item for item. A
                // missing vCh gives IndexOf -1, which throws ArgumentOutOfRangeException; it is
                // caught and logged and no name changes.
                _channels[_mdl.Retom.VirtualAnalogOutputChanels.IndexOf(vCh)].Name = vCh.Name;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
            }
        }
    }
}
