/*
 * Holds a list of ZConstVM members that share one list of analog channel view models. Process
 * parameters are forwarded to every member, and a one-phase fault flag is recomputed from the
 * members each time a fault type change is reported. Every Changed notification first replaces the
 * channel list with a copy holding the same items.
 */
using QuaneDor.Info;
using Sequencer.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sequencer.ViewModel
{
    public class ZConstValuesVM : BaseVM
    {
        #region Events

        public event EventHandler FaultTypeChanged;

        protected override void OnChanged(object sender, EventArgs e)
        {
            // The list is copied before listeners run, so they see a new Channels instance;
            // _channels must not be null here, since the List copy constructor throws on null.
            ResetChannelValues();
            base.OnChanged(sender, e);
        }

        protected void OnFaultTypeChanged(object sender, EventArgs e)
        {
            // Recomputed before forwarding, so handlers already see the updated flag.
            IsActiveOnePhaseFault = IsOnePhaseFault;
            if (FaultTypeChanged != null)
            {
                FaultTypeChanged(sender, e);
            }
        }

        #endregion

        public ZConstValuesVM() :
            base()
        {

        }

        #region variables

        protected BaseZConstValues _mdl;
        protected List<AnalogChannelVM> _channels;
        protected List<ZConstVM> _zList;

        private ProcessParametersVM _procParams;
        private bool _isActiveOnePhaseFault;

        #endregion


        #region Properties

        public ProcessParametersVM ProcParams
        {
            get { return _procParams; }
            set
            {
                if (_procParams != value)
                {
                    _procParams = value;
                    RaisePropertyChanged("ProcParams");
                }
            }
        }

        private bool IsOnePhaseFault
        {
            get
            {
                // True when at least one member reports IsActiveOnePhaseFault; a null or empty
                // ZList gives false.
                return (ZList != null && ZList.Where(z => z.IsActiveOnePhaseFault).Count() > 0);
            }
        }

        public bool IsActiveOnePhaseFault
        {
            get { return _isActiveOnePhaseFault; }
            set
            {
                if (_isActiveOnePhaseFault != value)
                {
                    _isActiveOnePhaseFault = value;
                    RaisePropertyChanged("IsActiveOnePhaseFault");
                }
            }
        }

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

        public List<ZConstVM> ZList
        {
            get
            {
                return _zList;
            }
            set
            {
                if (_zList != value)
                {
                    _zList = value;
                    RaisePropertyChanged("ZList");
                }
            }
        }

        #endregion

        #region Additional functions

        public void SetProcessParams(ProcessParametersVM procParams)
        {
            ProcParams = procParams;
            // ProcParams is still stored when there are no members to forward to.
            if (ZList == null || ZList.Count < 1)
            {
                return;
            }

            foreach (var z in ZList)
            {
                z.SetProcessParams(procParams);
            }
        }

        protected void ResetChannelValues()
        {
            // Only the list instance changes, through the field, so no PropertyChanged for
            // Channels is raised.
            _channels = new List<AnalogChannelVM>(_channels);
        }

        public void ResetAnalogChannelNamesFromRetom(VirtualAnalogOutputInfo vCh)
        {
            try
            {
                // Assumes list position equals the virtual channel's position in the retom's list;
                // a missing vCh gives index -1, and the resulting out-of-range exception is
                // logged, not thrown.
                this._channels[this._mdl.Retom.VirtualAnalogOutputChanels.IndexOf(vCh)].Name = vCh.Name;
            }
            catch (Exception exc)
            {
                RetBase.Log.Logging.LogWriteException(exc);
            }
        }

        #endregion
    }
}
