/*
 * FaultIUVM wraps one FaultIorU model as a current or voltage fault, chosen by ChannelsType being
 * 0 or not, and exposes its type, amplitude and angle for binding. Each setter writes the model,
 * has it recalculate with CalcChannelValues, copies the results into the matching AnalogChannelVM
 * list and runs OnChanged. Type, Amp and Angle read straight from the model, while Max is cached
 * at load and refreshed on a type change. LoadFromModel must run first, because it stores the
 * model and builds the channel VMs that SetChannelValues updates by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

using RetBase.Log;
using QuaneDor.Info.Base;
using Sequencer.Core;
using Sequencer.Helpers;
using Sequencer.Model;

namespace Sequencer.ViewModel
{
    /// <summary>
    /// Sequencer.FaultIUVM view-model
    /// </summary>
    public class FaultIUVM : BaseVM
    {
        /// <summary>
        /// Backing delegate for TypeChanged, invoked after a type change.
        /// </summary>
        private EventHandler typeChanged;

        public event EventHandler TypeChanged
        {
            // Lock-free add: the handler is combined with the current delegate and published with
            // CompareExchange. If another thread changed the field in between, the returned value
            // differs from the one read, and the loop retries with it.
            add
            {
                EventHandler handler = typeChanged;
                EventHandler assumed;
                do
                {
                    assumed = handler;
                    var newHandler = (EventHandler)EventHandler.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref typeChanged, newHandler, assumed);
                } while (handler != assumed);
            }
            // Same retry loop as add, removing the handler instead of combining it.
            remove
            {
                EventHandler handler = typeChanged;
                EventHandler assumed;
                do
                {
                    assumed = handler;
                    var newHandler = (EventHandler)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref typeChanged, newHandler, assumed);
                } while (handler != assumed);
            }
        }

        /// <summary>
        /// Raised with null event args, so handlers only get the sender.
        /// </summary>
        private void OnTypeChanged()
        {
            if (typeChanged != null) 
            {
                typeChanged(this, null);
            }
        }

        private FaultIorU _mdl;

        /// <summary>
        /// Cached copy of the model's Max; Amp and Angle changes do not refresh it.
        /// </summary>
        private double _max;

        private List<AnalogChannelVM> _channels;

        private int _Index;

        #region Public properties
        public FaultIUVM()
        {
        }
        
        public int Index
        {
            get
            {
                return _Index;
            }

            set
            {
                if (_Index != value)
                {
                    _Index = value;
                    RaisePropertyChanged("Index");
                }
            }
        }

        public FaultIorU Mdl
        {
            get
            {
                return _mdl;
            }

            set
            {
                if (_mdl != value)
                {
                    _mdl = value;
                    RaisePropertyChanged("Mdl");
                }
            }
        }

        public FaultIorU GetMdl
        {
            get
            {
                return _mdl;
            }
        }

        /// <summary>
        /// ChannelsType 0 gives "I" and any other value gives "U"; Mdl must be set.
        /// </summary>
        public string Name
        {
            get
            {
                if (this.Mdl.ChannelsType == 0)
                {
                    return "I";
                }
                else
                {
                    return "U";
                }
            }
        }
        
        public int Type
        {
            get
            {
                return _mdl.Type;
            }
            // Order of steps: the model is updated and recalculated, Max is cached again, and Amp
            // is raised so views reread it. TypeChanged listeners run next, and only then are the
            // channel VMs updated, so listeners still see the old channel VM values.
            set
            {
                if (this.Type != value)
                {
                    _mdl.Type = value;
                    _mdl.CalcChannelValues();
                    this.Max = _mdl.Max;
                    RaisePropertyChanged("Amp");
                    this.OnTypeChanged();
                    SetChannelValues();
                    OnChanged(this, null);
                    RaisePropertyChanged("Type");
                }
            }
        }
        
        public double Amp
        {
            get
            {
                return _mdl.Amp;
            }

            set
            {
                // The new value is compared with the model's current one; an equal amplitude
                // causes no recalculation.
                if (this.Amp != value)
                {
                    _mdl.Amp = value;
                    _mdl.CalcChannelValues();
                    SetChannelValues();
                    OnChanged(this, null);
                    RaisePropertyChanged("Amp");
                }
            }
        }

        public double Max
        {
            get
            {
                return _max;
            }

            set
            {
                if (_max != value)
                {
                    _max = value;
                    RaisePropertyChanged("Max");
                }
            }
        }
        
        /// <summary>
        /// Step size chosen by ChannelsType in the same way as Name: 0 uses cstIincrement and any
        /// other value uses cstUincrement.
        /// </summary>
        public double Increment
        {
            get
            {
                if (Mdl.ChannelsType == 0)
                {
                    return Constants.cstIincrement;
                }
                else
                {
                    return Constants.cstUincrement;
                }
            }
        }

        public double Angle
        {
            get
            {
                // Reads pass the model angle through Account.RtoG and writes pass through
                // Account.GtoR, so the setter's equality check compares converted values.
                return Account.RtoG(_mdl.Angle);
            }

            set
            {
                if (this.Angle != value)
                {
                    _mdl.Angle = Account.GtoR(value);
                    _mdl.CalcChannelValues();
                    SetChannelValues();
                    OnChanged(this, null);
                    RaisePropertyChanged("Angle");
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
        #endregion Public properties

        #region Public methods

        /// <summary>
        /// Stores the model and caches Max without notifications, then builds one channel VM per
        /// model channel in the same order, which SetChannelValues relies on.
        /// </summary>
        public void LoadFromModel(FaultIorU mdl)
        {
            _mdl = mdl;
            _max = mdl.Max;
            _channels = new List<AnalogChannelVM>();
            AnalogChannelVM vm;
            foreach (AnalogChannel ach in _mdl.Channels)
            {
                vm = new AnalogChannelVM();
                if (vm != null)
                {
                    vm.LoadFromModel(ach);
                    _channels.Add(vm);
                }
            }
        }

        /// <summary>
        /// Copies each model channel's amplitude and converted angle onto the VM at the same index
        /// and raises both properties explicitly. If either list is missing or their counts differ,
        /// nothing is copied; failures are logged, not rethrown.
        /// </summary>
        private void SetChannelValues()
        {
            try
            {
                if ((_channels == null) || (_mdl.Channels == null) || (_channels.Count != _mdl.Channels.Count))
                {
                    return;
                }

                for (int i = 0; i < _channels.Count; i++)
                {
                    _channels[i].Amp = _mdl.Channels[i].Amp;
                    _channels[i].RaisePropertyChanged("Amp");
                    _channels[i].Angle = Account.RtoG(_mdl.Channels[i].Angle);
                    _channels[i].RaisePropertyChanged("Angle");
                }
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
            }
        }
        #endregion Public methods
    }
}
