/*
 * Holds one adjustable analog quantity, a Value plus a separately tracked CalculateValue, whose
 * Min, Max and Step live in a model object, and keeps it consistent with the AnalogInfo tree that
 * owns it. Setting either value runs a fixed sequence: drop near-equal or re-entrant writes, let a
 * subclass cancel, store, range-check, then, under a monitor on this object, push the owner's
 * magnitude, phase and frequency down to the entries it enumerates and pull an agreed value up
 * into the grandparent. The _isLocked flag, shared by both setters and exposed as IsLocked, stops
 * these cascades from echoing back. Afterwards the owner is told which of its three data changed
 * and PropertyChanged is raised. Two XML forms exist: attributes with current-culture numbers
 * (FromXElement/ToXElement) and child elements with invariant XmlConvert text
 * (WriteXml/ParseXmlElement).
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using QuaneDor.Info.Base;
using RetBase.NotifyPropertyChanged;
using System.ComponentModel;
using System.Threading;
using System.Runtime.CompilerServices;

namespace QuaneDor.Info.ViewModel
{
    /// <summary>
    /// A single Value or CalculateValue assignment can fan out into setter calls on sibling, child
    /// and ancestor AnalogData objects, so one write may re-enter this class several levels deep;
    /// the per-instance lock flag is what bounds that recursion.
    /// </summary>
    [Magic]
    public class AnalogData : ChildNode, IAnalogData, IHardwareAnalogData, IXmlSerializable, INotifyPropertyChanged
    {
        #region Add
        /// <summary>
        /// Backing store for Min, Max and Step; it is never null after construction because the
        /// constructor replaces a null model with a fresh AnalogDataModel.
        /// </summary>
        protected QuaneDor.Info.Model.AnalogDataModel _model;

        /// <summary>
        /// Starts with an empty handler so it can be invoked without a null check. Raised only by
        /// the Value setter, inside the lock; a handler that sets IsValid to false makes the setter
        /// restore OldValue before the change is propagated.
        /// </summary>
        public event EventHandler<AnalogDataEvent> ValueChangeEvent = new EventHandler<AnalogDataEvent>((sender, e) => { return; });
        #endregion 

        /// <summary>
        /// Creates a detached instance with a fresh model; with Parent null, both setters always
        /// range-check and never propagate through a tree.
        /// </summary>
        public AnalogData() : this(null, null)
        {
        }

        public AnalogData(AnalogInfo parent) : this(parent, null)
        {
        }

        /// <summary>
        /// The model is cast directly to AnalogDataModel, so a non-null IAnalogData of another type
        /// throws InvalidCastException; null yields a new model with its own defaults. Parent is
        /// assigned last through its private setter.
        /// </summary>
        public AnalogData(AnalogInfo parent, IAnalogData model, bool CheckMinMax = true)
        {
            _model = (QuaneDor.Info.Model.AnalogDataModel)model;
            if (_model == null)
            {
                _model = new QuaneDor.Info.Model.AnalogDataModel();
            }

            Parent = parent;
        }

        /// <summary>
        /// True only while this instance holds its own monitor during a cascade. Both setters
        /// return at once while it is set, and descendants read it through IsLocked to skip their
        /// upward pull, so a downward push cannot bounce back into the object that started it.
        /// </summary>
        private bool _isLocked = false;

        /// <summary>
        /// Starts at 0; written only by the Value setter, including the rollback when a
        /// ValueChangeEvent handler rejects the change.
        /// </summary>
        private double _value = 0;
        [Value(true)]
        public virtual double Value
        {
            get
            {
                return _value;
            }
            set
            {

                // Exact equality is tested first so identical writes leave at once; the epsilon
                // test then drops changes too small to count, and any write arriving while this
                // object is locked in its own cascade is ignored. NaN passes both tests, since
                // every comparison with NaN is false.
                if (_value == value) { return; }

                if (Math.Abs(_value - value) < Constant.epsilon || _isLocked) { return; }

                // args carries the new and previous value so an OnValueChanging override can
                // inspect them and set Cancel, which abandons the write before anything is stored.
                var args = new AnalogDataEventArgs(value, _value);
                OnValueChanging(this, args);
                if (args.Cancel) { return; }

                _value = value;

                if (_isFreq && Parent != null && Parent is AnalogOutputInfo)
                {
                    var analogOutputInfo = Parent as AnalogOutputInfo;
                    if (analogOutputInfo.SystemOscillator != null && analogOutputInfo.SystemOscillator.IsFreqLocked)
                    {
                        analogOutputInfo.SystemOscillator.LockedFreq = value;
                    }
                }

                // The range check runs after the value is stored: an out-of-range write keeps the
                // new _value but returns with only PropertyChanged, skipping ValueChangeEvent, the
                // cascade, OnValueChanged and the owner callback. Owners with IsValidateValue
                // false accept any value; a detached instance is always checked. Example: Min 0,
                // Max 10, writing 12 stores 12 and stops here.
                if (Parent == null || Parent.IsValidateValue)
                {
                    if (value > Max || value < Min)
                    {
                        RaisePropertyChanged("Value");
                        return;
                    }
                }

                // TryEnter does not wait: if another thread holds this monitor, _isLocked stays
                // false and the whole cascade is skipped, while the hooks, owner callback and
                // notification after the block still run. Monitor is reentrant on the same thread,
                // so the _isLocked test at the top of the setter is what actually blocks
                // recursion.
                try
                {
                    _isLocked = Monitor.TryEnter(this);
                }
                finally
                {
                    if (_isLocked)
                    {
                        #region Add
                        // OldValue comes from args, the value before this write, while _value
                        // already holds the new one when handlers run.
                        var e = new AnalogDataEvent()
                        {
                            AnalogData = this,
                            OldValue = args.OldValue,
                            IsValid = true,
                        };
                        ValueChangeEvent(this, e);
                        // A handler rejected the change: _value is rolled back before propagation,
                        // so the cascade below spreads the old value, and the notifications after
                        // the lock still fire.
                        if (!e.IsValid)
                        {
                            _value = e.OldValue;
                        }
                        #endregion

                        // Downward push: the owner's combined Magnitude, Phase and Freq are spread
                        // over the entries it enumerates, all three whichever one changed. Each
                        // child write goes through that child's own Value setter and so cascades
                        // further down. The owner's three data must be VirtualAnalogData;
                        // otherwise the as cast gives null and reading Ratio throws
                        // NullReferenceException.
                        if (Parent != null)
                        {
                            switch (Parent.Union)
                            {
                                // Summ shares magnitude equally and copies frequency. Example:
                                // owner Magnitude 10, Ratio 1, Count 2 gives each entry 5; Freq 50
                                // with Ratio 1 gives each entry 50. With Count 0 the loop body
                                // never runs, so the division by Count is never evaluated.
                                case AnalogDataUnionEnum.Summ:

                                    foreach (var item in Parent)
                                    {
                                        item.Magnitude.Value = Parent.Magnitude.Value / (Parent.Magnitude as VirtualAnalogData).Ratio / Parent.Count;
                                        item.Freq.Value = Parent.Freq.Value / (Parent.Freq as VirtualAnalogData).Ratio;
                                    }

                                    // A two-entry voltage source gets phases π apart, with entry 0
                                    // shifted. Example: owner Phase 0.5, Ratio 1 gives entry 0
                                    // about 3.64 and entry 1 0.5. Any other shape gets the same
                                    // phase on every entry.
                                    if (Parent.SourceType == SourceTypeEnum.Voltage && Parent.Count == 2)
                                    {
                                        Parent[0].Phase.Value = Parent.Phase.Value / (Parent.Phase as VirtualAnalogData).Ratio + Math.PI;
                                        Parent[1].Phase.Value = Parent.Phase.Value / (Parent.Phase as VirtualAnalogData).Ratio;
                                    }
                                    else
                                    {
                                        foreach (var item in Parent)
                                        {
                                            item.Phase.Value = Parent.Phase.Value / (Parent.Phase as VirtualAnalogData).Ratio;
                                        }
                                    }

                                    break;
                                // Parallel gives every entry the owner's magnitude, phase and
                                // frequency, each divided only by its Ratio. Example: owner
                                // Magnitude 6, Ratio 2 gives each entry 3.
                                case AnalogDataUnionEnum.Parallel:

                                    foreach (var item in Parent)
                                    {
                                        item.Magnitude.Value = Parent.Magnitude.Value / (Parent.Magnitude as VirtualAnalogData).Ratio;
                                        item.Phase.Value = Parent.Phase.Value / (Parent.Phase as VirtualAnalogData).Ratio;
                                        item.Freq.Value = Parent.Freq.Value / (Parent.Freq as VirtualAnalogData).Ratio;
                                    }

                                    break;
                            }
                        }

                        // Upward pull: when the owner itself sits under an IAnalogInfo, the
                        // grandparent's matching value is rebuilt from all of its entries. This is
                        // skipped while any of the grandparent's three data is locked, as happens
                        // when this write was itself caused by the grandparent's downward push, so
                        // changes do not bounce back and forth.
                        if (Parent != null && Parent.Parent != null && Parent.Parent is IAnalogInfo)
                        {
                            var Parent1 = Parent.Parent;
                            // The grandparent's three data are read as AnalogData here for
                            // IsLocked and as VirtualAnalogData below for Ratio.
                            if (!(Parent1.Magnitude as AnalogData).IsLocked && !(Parent1.Phase as AnalogData).IsLocked && !(Parent1.Freq as AnalogData).IsLocked)
                            {
                                // Only the quantity this object represents is reconciled;
                                // reference identity against the owner's Magnitude, Phase and Freq
                                // picks the branch.
                                if (this == Parent.Magnitude)
                                {
                                    switch (Parent1.Union)
                                    {
                                        case AnalogDataUnionEnum.Summ:
                                        case AnalogDataUnionEnum.Parallel:
                                            // signle takes the first entry's magnitude and isAll
                                            // stays true only if every later entry lies within
                                            // epsilon of it. The grandparent is overwritten when
                                            // its own value is NaN, or when all entries agree and
                                            // it differs from the expected total; disagreeing
                                            // entries leave it untouched. With no entries signle
                                            // stays NaN, the difference test is false, and only a
                                            // NaN grandparent is rewritten.
                                            var signle = double.NaN;
                                            var isAll = true;
                                            foreach (var item in Parent1)
                                            {
                                                if (double.IsNaN(signle))
                                                {
                                                    signle = item.Magnitude.Value;
                                                }
                                                else if (Math.Abs(signle - item.Magnitude.Value) > Constant.epsilon)
                                                {
                                                    isAll = false;
                                                }
                                            }

                                            // Parallel expects the grandparent to equal one entry
                                            // times Ratio, Summ expects entry times Count times
                                            // Ratio, the inverse of the downward split. Example:
                                            // three entries at 3 with Ratio 1 give 3 for Parallel
                                            // and 9 for Summ.
                                            if (Parent1.Union == AnalogDataUnionEnum.Parallel)
                                            {
                                                if (double.IsNaN(Parent1.Magnitude.Value) || (isAll && Math.Abs(Parent1.Magnitude.Value - signle * (Parent1.Magnitude as VirtualAnalogData).Ratio) > Constant.epsilon))
                                                {
                                                    (Parent1.Magnitude as AnalogData).Value = signle * (Parent1.Magnitude as VirtualAnalogData).Ratio;
                                                }
                                            }
                                            else
                                            {
                                                if (double.IsNaN(Parent1.Magnitude.Value) || (isAll && Math.Abs(Parent1.Magnitude.Value - signle * (Parent1.Magnitude as VirtualAnalogData).Ratio * Parent1.Count) > Constant.epsilon))
                                                {
                                                    (Parent1.Magnitude as AnalogData).Value = signle * Parent1.Count * (Parent1.Magnitude as VirtualAnalogData).Ratio;
                                                }
                                            }
                                            
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                else if (this == Parent.Phase)
                                {
                                    switch (Parent1.Union)
                                    {
                                        case AnalogDataUnionEnum.Summ:
                                            // For a two-entry voltage source the grandparent
                                            // follows entry 1, the unshifted phase in the downward
                                            // push, but only while the two entry phases sum to
                                            // within epsilon of zero. For other shapes it follows
                                            // entry 0, and the Count > 0 test keeps the indexer
                                            // from being used on an empty set.
                                            if (Parent1.SourceType == SourceTypeEnum.Voltage && Parent1.Count == 2)
                                            {
                                                if (Math.Abs(Parent1[0].Phase.Value + Parent1[1].Phase.Value) < Constant.epsilon && (double.IsNaN(Parent1.Phase.Value) || Math.Abs(Parent1.Phase.Value - Parent1[1].Phase.Value * (Parent1.Phase as VirtualAnalogData).Ratio) > Constant.epsilon))
                                                {
                                                    (Parent1.Phase as AnalogData).Value = Parent1[1].Phase.Value;
                                                }
                                            }
                                            else
                                            {
                                                if (Parent1.Count > 0 && (double.IsNaN(Parent1.Phase.Value) || Math.Abs(Parent1.Phase.Value - Parent1[0].Phase.Value * (Parent1.Phase as VirtualAnalogData).Ratio) > Constant.epsilon))
                                                {
                                                    (Parent1.Phase as AnalogData).Value = Parent1[0].Phase.Value;
                                                }
                                            }
                                            break;
                                        case AnalogDataUnionEnum.Parallel:
                                            // Parallel phase uses the same agreement scan as
                                            // magnitude and writes the common phase into the
                                            // grandparent when it is NaN or differs from it.
                                            var signle = double.NaN;
                                            var isAll = true;
                                            foreach (var item in Parent1)
                                            {
                                                if (double.IsNaN(signle))
                                                {
                                                    signle = item.Phase.Value;
                                                }
                                                else if (Math.Abs(signle - item.Phase.Value) > Constant.epsilon)
                                                {
                                                    isAll = false;
                                                }
                                            }

                                            if (double.IsNaN(Parent1.Phase.Value) || (isAll && Math.Abs(Parent1.Phase.Value - signle * (Parent1.Phase as VirtualAnalogData).Ratio) > Constant.epsilon))
                                            {
                                                (Parent1.Phase as AnalogData).Value = signle;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                else if (this == Parent.Freq)
                                {
                                    switch (Parent1.Union)
                                    {
                                        case AnalogDataUnionEnum.Summ:
                                        case AnalogDataUnionEnum.Parallel:
                                            // Frequency is combined the same way for Summ and
                                            // Parallel: if all entries share one frequency within
                                            // epsilon, or the grandparent is NaN, the grandparent
                                            // takes that frequency.
                                            var signle = double.NaN;
                                            var isAll = true;
                                            foreach (var item in Parent1)
                                            {
                                                if (double.IsNaN(signle))
                                                {
                                                    signle = item.Freq.Value;
                                                }
                                                else if (Math.Abs(signle - item.Freq.Value) > Constant.epsilon)
                                                {
                                                    isAll = false;
                                                }
                                            }

                                            if (double.IsNaN(Parent1.Freq.Value) || (isAll && Math.Abs(Parent1.Freq.Value - signle * (Parent1.Freq as VirtualAnalogData).Ratio) > Constant.epsilon))
                                            {
                                                (Parent1.Freq as AnalogData).Value = signle;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                        }

                        // Released only on the path that acquired the monitor; clearing _isLocked
                        // reopens both setters and lets descendants pull upward into this object's
                        // owner again.
                        Monitor.Exit(this);
                        _isLocked = false;
                    }
                }

                // Both arguments hold final values: the new one and _value after any rollback.
                // Example: an accepted write of 5 over 3 passes (5, 5); a rejected one passes (5,
                // 3).
                OnValueChanged(this, new AnalogDataEventArgs(value, _value));

                // Tells the owner which of its three data changed, found by reference; an
                // AnalogData that is none of them triggers no callback.
                if (Parent != null)
                {
                    if (Parent.Magnitude == this)
                    {
                        Parent.MagnitudeValueChanged(Parent);
                    }
                    else if (Parent.Phase == this)
                    {
                        Parent.PhaseValueChanged(Parent);
                    }
                    else if (Parent.Freq == this)
                    {
                        Parent.FreqValueChanged(Parent);
                    }
                }

                // Raised last, after the tree has been updated, so listeners read settled values.
                RaisePropertyChanged("Value");
            }
        }

        /// <summary>
        /// Second value kept beside _value with its own setter, hooks and owner callbacks; starts
        /// at 0.
        /// </summary>
        private double _calculate_value = 0;
        /// <summary>
        /// Mirrors the Value setter step for step on _calculate_value: the same early exits, range
        /// check, lock, downward push and upward pull, but with the OnCalculateValue hooks, the
        /// owner's CalculateValue callbacks and no ValueChangeEvent. Because both setters share
        /// _isLocked, a CalculateValue write is ignored while a Value cascade on this object runs,
        /// and the reverse.
        /// </summary>
        [Value(true)]
        public virtual double CalculateValue
        {
            get
            {
                return _calculate_value;
            }
            set
            {

                if (_calculate_value == value) { return; }

                if (Math.Abs(_calculate_value - value) < Constant.epsilon || _isLocked) { return; }

                var args = new AnalogDataEventArgs(value, _calculate_value);
                OnCalculateValueChanging(this, args);
                if (args.Cancel) { return; }

                _calculate_value = value;

                if (_isFreq && Parent != null && Parent is AnalogOutputInfo)
                {
                    var analogOutputInfo = Parent as AnalogOutputInfo;
                    if (analogOutputInfo.SystemOscillator != null && analogOutputInfo.SystemOscillator.IsFreqLocked)
                    {
                        analogOutputInfo.SystemOscillator.LockedFreq = value;
                    }
                }

                // As with Value, an out-of-range write is stored but stops here with only
                // PropertyChanged("CalculateValue").
                if (Parent == null || Parent.IsValidateValue)
                {
                    if (value > Max || value < Min)
                    {
                        RaisePropertyChanged("CalculateValue");
                        return;
                    }
                }

                try
                {
                    // Same non-blocking monitor entry as Value; if another thread holds it, only
                    // the hooks and notifications after the block run.
                    _isLocked = Monitor.TryEnter(this);
                }
                finally
                {
                    if (_isLocked)
                    {
                        #region Add
                        var e = new AnalogDataEvent();
                        e.AnalogData = this;
                        e.OldValue = _calculate_value;
                        e.IsValid = true;
                        #endregion

                        // Downward push of the owner's CalculateValue triple: Summ divides
                        // magnitude by Count and adds π to entry 0's phase for a two-entry voltage
                        // source, Parallel copies all three, each divided by the VirtualAnalogData
                        // Ratio.
                        if (Parent != null)
                        {

                            switch (Parent.Union)
                            {
                                case AnalogDataUnionEnum.Summ:

                                    foreach (var item in Parent)
                                    {
                                        item.Magnitude.CalculateValue = Parent.Magnitude.CalculateValue / (Parent.Magnitude as VirtualAnalogData).Ratio / Parent.Count;
                                        item.Freq.CalculateValue = Parent.Freq.CalculateValue / (Parent.Freq as VirtualAnalogData).Ratio;
                                    }

                                    if (Parent.SourceType == SourceTypeEnum.Voltage && Parent.Count == 2)
                                    {
                                        Parent[0].Phase.CalculateValue = Parent.Phase.CalculateValue / (Parent.Phase as VirtualAnalogData).Ratio + Math.PI;
                                        Parent[1].Phase.CalculateValue = Parent.Phase.CalculateValue / (Parent.Phase as VirtualAnalogData).Ratio;
                                    }
                                    else
                                    {
                                        foreach (var item in Parent)
                                        {
                                            item.Phase.CalculateValue = Parent.Phase.CalculateValue / (Parent.Phase as VirtualAnalogData).Ratio;
                                        }
                                    }

                                    break;
                                case AnalogDataUnionEnum.Parallel:

                                    foreach (var item in Parent)
                                    {
                                        item.Magnitude.CalculateValue = Parent.Magnitude.CalculateValue / (Parent.Magnitude as VirtualAnalogData).Ratio;
                                        item.Phase.CalculateValue = Parent.Phase.CalculateValue / (Parent.Phase as VirtualAnalogData).Ratio;
                                        item.Freq.CalculateValue = Parent.Freq.CalculateValue / (Parent.Freq as VirtualAnalogData).Ratio;
                                    }

                                    break;
                            }
                        }

                        // Upward pull into the grandparent's CalculateValue, skipped while any of
                        // its three data is locked, with the same agreement rules as Value.
                        if (Parent != null && Parent.Parent != null && Parent.Parent is IAnalogInfo)
                        {
                            var Parent2 = Parent.Parent;
                            if (!(Parent2.Magnitude as AnalogData).IsLocked && !(Parent2.Phase as AnalogData).IsLocked && !(Parent2.Freq as AnalogData).IsLocked)
                            {
                                if (this == Parent.Magnitude)
                                {
                                    switch (Parent2.Union)
                                    {
                                        case AnalogDataUnionEnum.Summ:
                                        case AnalogDataUnionEnum.Parallel:
                                            var signle = double.NaN;
                                            var isAll = true;
                                            foreach (var item in Parent2)
                                            {
                                                if (double.IsNaN(signle))
                                                {
                                                    signle = item.Magnitude.CalculateValue;
                                                }
                                                else if (Math.Abs(signle - item.Magnitude.CalculateValue) > Constant.epsilon)
                                                {
                                                    isAll = false;
                                                }
                                            }

                                            // Same totals as for Value: Parallel expects entry
                                            // times Ratio, Summ entry times Count times Ratio.
                                            if (Parent2.Union == AnalogDataUnionEnum.Parallel)
                                            {
                                                if (double.IsNaN(Parent2.Magnitude.CalculateValue) || (isAll && Math.Abs(Parent2.Magnitude.CalculateValue - signle * (Parent2.Magnitude as VirtualAnalogData).Ratio) > Constant.epsilon))
                                                {
                                                    (Parent2.Magnitude as AnalogData).CalculateValue = signle * (Parent2.Magnitude as VirtualAnalogData).Ratio;
                                                }
                                            }
                                            else
                                            {
                                                if (double.IsNaN(Parent2.Magnitude.CalculateValue) || (isAll && Math.Abs(Parent2.Magnitude.CalculateValue - signle * (Parent2.Magnitude as VirtualAnalogData).Ratio * Parent2.Count) > Constant.epsilon))
                                                {
                                                    (Parent2.Magnitude as AnalogData).CalculateValue = signle * Parent2.Count * (Parent2.Magnitude as VirtualAnalogData).Ratio;
                                                }
                                            }
                                            
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                else if (this == Parent.Phase)
                                {
                                    switch (Parent2.Union)
                                    {
                                        case AnalogDataUnionEnum.Summ:
                                            // A two-entry voltage source follows entry 1 while the
                                            // two phases sum to near zero; other shapes follow
                                            // entry 0 if any entry exists.
                                            if (Parent2.SourceType == SourceTypeEnum.Voltage && Parent2.Count == 2)
                                            {
                                                if (Math.Abs(Parent2[0].Phase.CalculateValue + Parent2[1].Phase.CalculateValue) < Constant.epsilon && (double.IsNaN(Parent2.Phase.CalculateValue) || Math.Abs(Parent2.Phase.CalculateValue - Parent2[1].Phase.CalculateValue * (Parent2.Phase as VirtualAnalogData).Ratio) > Constant.epsilon))
                                                {
                                                    (Parent2.Phase as AnalogData).CalculateValue = Parent2[1].Phase.CalculateValue;
                                                }
                                            }
                                            else
                                            {
                                                if (Parent2.Count > 0 && (double.IsNaN(Parent2.Phase.CalculateValue) || Math.Abs(Parent2.Phase.CalculateValue - Parent2[0].Phase.CalculateValue * (Parent2.Phase as VirtualAnalogData).Ratio) > Constant.epsilon))
                                                {
                                                    (Parent2.Phase as AnalogData).CalculateValue = Parent2[0].Phase.CalculateValue;
                                                }
                                            }
                                            break;
                                        case AnalogDataUnionEnum.Parallel:
                                            // A phase common to all entries, or a NaN grandparent,
                                            // sets the grandparent's CalculateValue phase.
                                            var signle = double.NaN;
                                            var isAll = true;
                                            foreach (var item in Parent2)
                                            {
                                                if (double.IsNaN(signle))
                                                {
                                                    signle = item.Phase.CalculateValue;
                                                }
                                                else if (Math.Abs(signle - item.Phase.CalculateValue) > Constant.epsilon)
                                                {
                                                    isAll = false;
                                                }
                                            }

                                            if (double.IsNaN(Parent2.Phase.CalculateValue) || (isAll && Math.Abs(Parent2.Phase.CalculateValue - signle * (Parent2.Phase as VirtualAnalogData).Ratio) > Constant.epsilon))
                                            {
                                                (Parent2.Phase as AnalogData).CalculateValue = signle;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                else if (this == Parent.Freq)
                                {
                                    switch (Parent2.Union)
                                    {
                                        case AnalogDataUnionEnum.Summ:
                                        case AnalogDataUnionEnum.Parallel:
                                            // Frequency agreement scan, shared by Summ and
                                            // Parallel.
                                            var signle = double.NaN;
                                            var isAll = true;
                                            foreach (var item in Parent2)
                                            {
                                                if (double.IsNaN(signle))
                                                {
                                                    signle = item.Freq.CalculateValue;
                                                }
                                                else if (Math.Abs(signle - item.Freq.CalculateValue) > Constant.epsilon)
                                                {
                                                    isAll = false;
                                                }
                                            }

                                            if (double.IsNaN(Parent2.Freq.CalculateValue) || (isAll && Math.Abs(Parent2.Freq.CalculateValue - signle * (Parent2.Freq as VirtualAnalogData).Ratio) > Constant.epsilon))
                                            {
                                                (Parent2.Freq as AnalogData).CalculateValue = signle;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                        }

                        // Release mirrors the Value setter, reopening both setters on this object.
                        Monitor.Exit(this);
                        _isLocked = false;
                    }
                }

                // As for Value, both arguments hold the stored value at this point.
                OnCalculateValueChanged(this, new AnalogDataEventArgs(value, _calculate_value));

                // Routes to the owner's CalculateValue callbacks, not the Value ones.
                if (Parent != null)
                {
                    if (Parent.Magnitude == this)
                    {
                        Parent.MagnitudeCalculateValueChanged(Parent);
                    }
                    else if (Parent.Phase == this)
                    {
                        Parent.PhaseCalculateValueChanged(Parent);
                    }
                    else if (Parent.Freq == this)
                    {
                        Parent.FreqCalculateValueChanged(Parent);
                    }
                }

                RaisePropertyChanged("CalculateValue");
            }
        }
        /// <summary>
        /// Min, Max and Step live in the model: setting them raises no PropertyChanged and does not
        /// re-check the current Value, so a new range only affects later writes.
        /// </summary>
        public virtual double Min
        {
            get
            {
                return _model.Min;
            }
            set
            {
                _model.Min = value;
            }
        }

        public virtual double Max
        {
            get
            {
                return _model.Max;
            }
            set
            {
                _model.Max = value;
            }
        }

        /// <summary>
        /// Step is stored and serialized but neither setter snaps values to it.
        /// </summary>
        public virtual double Step
        {
            get
            {
                return _model.Step;
            }
            set
            {
                _model.Step = value;
            }
        }
        /// <summary>
        /// Read by descendants during their upward pull; while true they leave this object's owner
        /// untouched.
        /// </summary>
        [NoMagic]
        public bool IsLocked
        {
            get
            {
                return _isLocked;
            }
        }

        private bool _isFreq = false;

        /// <summary>
        /// Assigned only by the constructor, so an instance stays with the AnalogInfo it was built
        /// for; neither WriteXml nor ToXElement writes it.
        /// </summary>
        private AnalogInfo _Parent = null;
        [XmlIgnore]
        public AnalogInfo Parent
        {
            get
            {
                return _Parent;
            }
            private set
            {
                if (_Parent != value)
                {
                    _Parent = value;
                    RaisePropertyChanged("Parent");
                }
            }
        }

        #region
        /// <summary>
        /// Reads attributes of xmlRoot itself, not of a child. Max is applied before Min, then
        /// Step; a missing or unparsable attribute keeps the current setting, and double.TryParse
        /// uses the current culture to match ToXElement's ToString. Value is read only when
        /// loadValue is true and goes through the full setter, so it is range-checked against the
        /// bounds just loaded and cascades through the tree.
        /// </summary>
        public virtual void FromXElement(XElement xmlRoot, bool loadValue = false)
        {
            if (xmlRoot.Attribute("Max") is XAttribute attributeMax)
            {
                if (double.TryParse(attributeMax.Value, out double result))
                {
                    Max = result;
                }
            }

            if (xmlRoot.Attribute("Min") is XAttribute attributeMin)
            {
                if (double.TryParse(attributeMin.Value, out double result))
                {
                    Min = result;
                }
            }

            if (xmlRoot.Attribute("Step") is XAttribute attributeStep)
            {
                if (double.TryParse(attributeStep.Value, out double result))
                {
                    Step = result;
                }
            }

            if (loadValue)
            {
                if (xmlRoot.Attribute("Value") is XAttribute attributeValue)
                {
                    if (double.TryParse(attributeValue.Value, out double result))
                    {
                        Value = result;
                    }
                }
            }
        }


        /// <summary>
        /// Adds Min, Max, Step and Value as attributes to the given element and returns that same
        /// element; CalculateValue is not written. XElement.Add throws if an attribute of the same
        /// name already exists, so the element must not carry them yet. ToString formats with the
        /// current culture.
        /// </summary>
        public virtual XElement ToXElement(XElement xmlRoot)
        {
            xmlRoot.Add(new XAttribute("Min", Min.ToString()));
            xmlRoot.Add(new XAttribute("Max", Max.ToString()));
            xmlRoot.Add(new XAttribute("Step", Step.ToString()));
            xmlRoot.Add(new XAttribute("Value", Value.ToString()));
            return xmlRoot;
        }


        /// <summary>
        /// Wraps the attributes in a new element named AnalogData, the name Deserialize looks for.
        /// </summary>
        public virtual XElement Serialize()
        {
            return ToXElement(new XElement("AnalogData"));
        }


        /// <summary>
        /// Expects the AnalogData element as a direct child of xmlRoot. Returns that child after
        /// loading it, or null with nothing changed when it is absent.
        /// </summary>
        public virtual XElement Deserialize(XElement xmlRoot, bool loadValue = false)
        {
            var xmlRootNew = xmlRoot.Element("AnalogData");
            if (xmlRootNew != null)
            {
                FromXElement(xmlRootNew, loadValue);
            }
            return xmlRootNew;
        }
        #endregion


        /// <summary>
        /// Writes Min, Max, Step and Value as child elements of the current element using
        /// XmlConvert, so the text is culture-invariant, unlike ToXElement. The enclosing element
        /// is neither opened nor closed here. The bounds come before Value, so on reading back the
        /// range check on Value uses the bounds just read.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Min");
            writer.WriteValue(XmlConvert.ToString(Min));
            writer.WriteEndElement();

            writer.WriteStartElement("Max");
            writer.WriteValue(XmlConvert.ToString(Max));
            writer.WriteEndElement();

            writer.WriteStartElement("Step");
            writer.WriteValue(XmlConvert.ToString(Step));
            writer.WriteEndElement();

            writer.WriteStartElement("Value");
            writer.WriteValue(XmlConvert.ToString(Value));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Handles one child element at the reader's position. Min, Max and Step are parsed with
        /// XmlConvert and return at once, because ReadElementContentAsString has already moved the
        /// reader past the element. Any other name falls through to base.ParseXmlElement.
        /// </summary>
        protected override void ParseXmlElement(XmlReader reader)
        {
            switch (reader.LocalName)
            {
                case "Min":
                    Min = XmlConvert.ToDouble(reader.ReadElementContentAsString());
                    return;
                case "Max":
                    Max = XmlConvert.ToDouble(reader.ReadElementContentAsString());
                    return;
                case "Step":
                    Step = XmlConvert.ToDouble(reader.ReadElementContentAsString());
                    return;
                case "Value":

                    // When IsLoadValue allows it, the saved number goes through the Value setter;
                    // the explicit RaisePropertyChanged covers the case where the setter returned
                    // early because the value was already equal within epsilon.
                    if (this.IsLoadValue("Value"))
                    {
                        Value = XmlConvert.ToDouble(reader.ReadElementContentAsString());
                        RaisePropertyChanged("Value");
                        return;
                    }

                    // Otherwise the saved number is ignored and a default is chosen: 50 if this is
                    // the owner's Freq, 0 for anything else, falling back to Min when the default
                    // lies outside Min..Max. Example: Freq with Min 45, Max 65 gets 50; a
                    // magnitude with Min 1, Max 10 gets 1.
                    var defaultFreq = 0d;

                    if (Parent != null && Parent.Freq == this)
                    {
                        defaultFreq = 50;
                    }

                    if (defaultFreq >= Min && defaultFreq <= Max)
                    {
                        Value = defaultFreq;
                        RaisePropertyChanged("Value");
                    }
                    else
                    {
                        Value = Min;
                        RaisePropertyChanged("Value");
                    }
                    // Here the Value element's content has not been consumed, so the reader, still
                    // on that element, is handed to base.ParseXmlElement.
                    break;
            }
            base.ParseXmlElement(reader);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Set before handlers run, so a handler can read the name of the notification it is
        /// receiving.
        /// </summary>
        public string LastPropertyChanged { get; private set; }

        /// <summary>
        /// Virtual so subclasses can intercept every notification; the null check skips raising
        /// when nobody is subscribed.
        /// </summary>
        public virtual void OnPropertyChanged(PropertyChangedEventArgs arg)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, arg);
            }
        }

        /// <summary>
        /// The default empty name follows the INotifyPropertyChanged convention that an empty name
        /// means all properties changed.
        /// </summary>
        public void RaisePropertyChanged(string propertyName = "")
        {
            LastPropertyChanged = propertyName;
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void Raise()
        {
        }

        /// <summary>
        /// Overridable hooks: each setter calls its Changing hook before storing, where setting
        /// e.Cancel drops the write, and its Changed hook after the cascade and before the owner
        /// callback.
        /// </summary>
        protected virtual void OnValueChanging(AnalogData sender, AnalogDataEventArgs e)
        {
        }

        protected virtual void OnValueChanged(AnalogData sender, AnalogDataEventArgs e)
        {
        }

        protected virtual void OnCalculateValueChanging(AnalogData sender, AnalogDataEventArgs e)
        {
        }

        protected virtual void OnCalculateValueChanged(AnalogData sender, AnalogDataEventArgs e)
        {
        }

        protected virtual void OnMinValueChanging(AnalogData sender, AnalogDataEventArgs e)
        {
        }

        protected virtual void OnMinValueChanged(AnalogData sender, AnalogDataEventArgs e)
        {
        }

        protected virtual void OnMaxValueChanging(AnalogData sender, AnalogDataEventArgs e)
        {
        }

        protected virtual void OnMaxValueChanged(AnalogData sender, AnalogDataEventArgs e)
        {
        }

        protected virtual void OnStepValueChanging(AnalogData sender, AnalogDataEventArgs e)
        {
        }

        protected virtual void OnStepValueChanged(AnalogData sender, AnalogDataEventArgs e)
        {
        }

        /// <summary>
        /// 判断模拟信号量是否同步。
        /// </summary>
        /// <param name="obj"> AnalogData为null返回false</param>
        /// <returns></returns>
        public bool Equals(object obj)
        {
            // Comparison uses exact != rather than the setters' epsilon, so values the setters
            // treat as equal can still compare unequal, and a NaN Value never matches.
            // CalculateValue and Parent are not compared; any subclass instance passes the as
            // cast.
            var p = obj as AnalogData;
            if (p == null)
            {
                return false;
            }
            if (p.Value != this.Value)
            {
                return false;
            }
            if (p.Min != this.Min)
            {
                return false;
            }
            if (p.Max != this.Max)
            {
                return false;
            }
            if (p.Step != this.Step)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Event data for the Changing and Changed hooks; Cancel, inherited from CancelEventArgs,
        /// is read only after OnValueChanging and OnCalculateValueChanging. NewValue and OldValue
        /// are fixed at construction.
        /// </summary>
        public class AnalogDataEventArgs : CancelEventArgs
        {
            private bool _isLocal;

            private double _newValue = double.NaN;

            private double _oldValue = double.NaN;

            public AnalogDataEventArgs(double newValue, double oldValue)
            {
                _newValue = newValue;
                _oldValue = oldValue;
            }

            public double NewValue
            {
                get
                {
                    return _newValue;
                }
            }

            public double OldValue
            {
                get
                {
                    return _oldValue;
                }
            }

            public bool IsLocal
            {
                get
                {
                    return _isLocal;
                }
                set
                {
                    _isLocal = value;
                }
            }
        }
    }
}
