/*
 * A view-model that wraps one Fault model and exposes up to two FaultIUVM children, FaultI and
 * FaultU. LoadFromModel builds each child from the matching model part, merges the children's
 * analog channels into Channels, and subscribes to each child's Changed and TypeChanged events.
 * Each type change is passed upward as FaultTypeChanged. While IsEqualsIUFaults is on, a type
 * change in one child is copied to the other. LoadFromModel has to run before IsEqualsIUFaults is
 * set, because that setter writes into the loaded model.
 */
using Sequencer.Model;
using System;
using System.Collections.Generic;

namespace Sequencer.ViewModel
{
    public class FaultVM : BaseVM
    {
        public event EventHandler IsEqualsIUFaultsChanged;
        /// <summary>
        /// Copying the delegate into a local before the null test means the call never goes through
        /// a field that was cleared after the test.
        /// </summary>
        private void OnIsEqualsIUFaultsChanged(object sender, EventArgs e)
        {
            EventHandler handler = this.IsEqualsIUFaultsChanged;
            if (handler == null)
                return;
            handler(sender, e);
        }
        public event EventHandler FaultTypeChanged;
        private void OnFaultTypeChanged(object sender, EventArgs e)
        {
            EventHandler handler = this.FaultTypeChanged;

            if (handler == null)
                return;
            handler(sender, e);
        }
        private Fault _mdl;
        private bool _isEqualsIUFaults = false;

        public Fault Mdl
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
        /// Returns the same model instance without rebuilding anything, unlike the GetMdl of
        /// FaultValuesVM.
        /// </summary>
        public Fault GetMdl
        {
            get
            {
                return _mdl;
            }
        }

        public bool IsEqualsIUFaults
        {
            get { return _isEqualsIUFaults; }
            set
            {
                if (_isEqualsIUFaults != value)
                {
                    _isEqualsIUFaults = value;
                    // Mirrors the flag into the model, so a later save through GetMdl keeps it.
                    _mdl.IsEqualsIUFaults = value;
                    // см. FaultValuesVM
                    OnIsEqualsIUFaultsChanged(this, null);

                    // так как типы КЗ стали одинаковыми - можно перерисовать картинку
                    if (value)
                        OnTypeChanged(FaultI, null);

                    RaisePropertyChanged("IsEqualsIUFaults");
                }
            }
        }

        /// <summary>
        /// Each child stays null when the model has no such part, which is why OnTypeChanged checks
        /// both before syncing.
        /// </summary>
        private FaultIUVM FaultI { get; set; }
        private FaultIUVM FaultU { get; set; }

        private List<FaultIUVM> _faultsIU;
        public List<FaultIUVM> FaultsIU
        {
            get { return _faultsIU; }
            set
            {
                if (_faultsIU != value)
                {
                    _faultsIU = value;
                    RaisePropertyChanged("FaultsIU");
                }
            }
        }

        /// <summary>
        /// Holds the channels of FaultI followed by those of FaultU, in that order, as appended in
        /// LoadFromModel.
        /// </summary>
        public List<AnalogChannelVM> _channels;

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

        /// <summary>
        /// The first change is always forwarded, and a second event follows only when syncing
        /// happens. For example, with the flag on, FaultI at type A and FaultU changed to B,
        /// FaultI.Type becomes B and FaultTypeChanged fires again with FaultI as sender. Once both
        /// types match, the inequality test stops any re-entry from doing more.
        /// </summary>
        private void OnTypeChanged(object sender, EventArgs e)
        {
            OnFaultTypeChanged(sender, null);

            /// если стоят одинаковые КЗ - синхронизуем типы
            if (IsEqualsIUFaults && FaultI != null && FaultU != null && FaultI.Type != FaultU.Type)
            {
                // The IsEqualsIUFaults setter passes FaultI as sender, so turning the flag on
                // copies FaultI's type onto FaultU.
                if (sender.Equals(this.FaultU))
                {
                    this.FaultI.Type = this.FaultU.Type;
                    this.FaultI.RaisePropertyChanged("Type");
                    OnFaultTypeChanged(this.FaultI, null);
                }
                else
                {
                    this.FaultU.Type = this.FaultI.Type;
                    this.FaultU.RaisePropertyChanged("Type");
                    OnFaultTypeChanged(this.FaultU, null);
                }
            }
        }
        public void LoadFromModel(Fault mdl)
        {
            List<FaultIUVM> lst = new List<FaultIUVM>();
            // Fields are set directly, so no PropertyChanged and no IsEqualsIUFaultsChanged fire
            // during loading.
            _mdl = mdl;
            _isEqualsIUFaults = mdl.IsEqualsIUFaults;
            // A new list is created on each load. Children's channels are appended to it through
            // the _channels field.
            Channels = new List<AnalogChannelVM>();

            // A part equal to default(FaultIorU) is skipped, so no child view-model is made for
            // it.
            if (mdl.FaultI != default(FaultIorU))
            {
                // Инфа о КЗ первого ИО защиты (или только о КЗ в одном ИО или об одинаковом КЗ в обоих ИО)
                FaultI = new FaultIUVM();
                if (FaultI != null)
                {
                    FaultI.LoadFromModel(mdl.FaultI);
                    // Общие каналы аналоговые
                   if (FaultI.Channels != null && FaultI.Channels.Count > 0)
                        _channels.AddRange(FaultI.Channels);

                    // Child edits bubble up through the inherited OnChanged, and type edits go to
                    // OnTypeChanged for forwarding and syncing.
                    FaultI.Changed += OnChanged;
                    FaultI.TypeChanged += OnTypeChanged;
                    lst.Add(FaultI);
                }
            }
            if (mdl.FaultU != default(FaultIorU))
            {
                // Инфа о КЗ второго ИО защиты
                FaultU = new FaultIUVM();
                if (FaultU != null)
                {
                    FaultU.LoadFromModel(mdl.FaultU);
                    if (FaultU.Channels != null && FaultU.Channels.Count > 0)
                        _channels.AddRange(FaultU.Channels);

                    FaultU.Changed += OnChanged;
                    FaultU.TypeChanged += OnTypeChanged;
                    lst.Add(FaultU);
                }
            }
            // Assigned once, after both children are built, so listeners see the finished list of
            // zero, one or two entries.
            FaultsIU = lst;
        }
    }
}
