/*
 * Combines a set of child analog channels into one virtual channel whose magnitude, phase and
 * frequency are kept in step with the children in both directions. The Union mode decides the
 * arithmetic: Summ adds child magnitudes and their limits and splits the virtual magnitude among
 * children, while Parallel gives every child the same values and narrows limits to their common
 * range. Changes to the child collection go through VirtualAnalogInfo_CollectionChanged, which
 * recomputes limits with ChangeMinMax, pushes values down with ChangeValues and subscribes the
 * per-child handlers. Those handlers work upward, rebuilding the virtual value or hard limits from
 * all children whenever one child's Value, Min or Max changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneDor.Info.ViewModel;
using QuaneDor.Info.Base;
using RetBase.NotifyPropertyChanged;

namespace QuaneDor.Info
{
    /// <summary>
    ///  ласс описывает общую модель виртуального канала с заранее указанным типом дочерних каналов
    /// </summary>
    [NoMagic]
    public class VirtualAnalogInfo<T> : AnalogInfo, IVirtualAnalogInfo<T> where T : IAnalogInfo
    {
        #region Default data

        /// <summary>
        /// Defaults that the Reset branch of the collection handler writes into the hard limits.
        /// </summary>
        private const double defaultValue = 0;
        private const double defaultPhase = 0;
        private const double defaultFreq = 50;

        #endregion Default data

        /// <summary>
        ///  оллекци¤ дочерних аналоговых каналов
        /// </summary>
        private ObservableCollectionEx<T> _childs = new ObservableCollectionEx<T>();

        /// <summary>
        /// ‘лаг данных— канала, который изменен и затычка
        /// </summary>
        private bool _isLockedData = false;

        /// <summary>
        /// Данные виртуального канала: амплитуда, фаза и частота
        /// </summary>
        private VirtualAnalogData _magnitude, _phase, _freq;

        /// <summary>
        /// “ип св¤зи между дочерними аналоговыми каналами
        /// </summary>
        private AnalogDataUnionEnum _union;

        /// <summary>
        /// “ип св¤зи между дочерними аналоговыми каналами
        /// </summary>
        public AnalogDataUnionEnum Union
        {
            // A voltage channel with more than two children reports Parallel whatever was stored;
            // with two or fewer, for example a two-wire voltage pair, the stored _union is
            // returned. Every switch on Union in this class reads this getter, so this rule
            // decides the arithmetic everywhere.
            get
            {
                if (SourceType == SourceTypeEnum.Voltage)
                {
                    if (_childs.Count > 2)
                        return AnalogDataUnionEnum.Parallel;
                }

                return _union;
            }
            // Stores the mode, raises the child-node notification and pushes the virtual values
            // down to the children under the new arithmetic. Limits are not recomputed here;
            // ChangeMinMax runs on the next collection change or ChanelType set.
            set
            {
                _union = value;
                RetomChildNode<IAnalogInfo>.Raise();
                ChangeValues();
            }
        }

        /// <summary>
        /// “ип виртуального аналогового канала
        /// </summary>
        public VirtualTypeEnum VirtualType { get; set; }

        /// <summary>
        /// ”казанный родительский канал
        /// </summary>
        private IAnalogInfo _parentInfo;

        /// <summary>
        ///  оллекци¤ дочерних аналоговых каналов
        /// </summary>
        public System.Collections.Generic.IList<T> ChildChanels 
        {
            get 
            {
                // Returns the live observable collection, so adding or removing through this list
                // triggers VirtualAnalogInfo_CollectionChanged.
                return _childs;
            }
        }

        /// <summary>
        /// Тип аналогового канала
        /// </summary>
        public override AnalogChanelIDEnum ChanelType
        {
            get
            {
                return base.ChanelType;
            }
            // Setting the type recomputes limits, and ChangeMinMax copies this type onto every
            // child in Summ or Parallel mode, so children follow the virtual channel's type after
            // this setter.
            set
            {
                base.ChanelType = value;

                ChangeMinMax();
            }
        }

        /// <summary>
        /// ¬ключен канал или нет
        /// </summary>
        public override bool? IsEnabled
        {
            get
            {
                return base.IsEnabled;
            }
            set
            {
                base.IsEnabled = value;
            }
        }

        /// <summary>
        /// Keeps the given parent info so it can be removed from its own parent once this channel's
        /// children run out. Starts as Group type and subscribes to the child collection, so each
        /// later add, remove, replace or reset is handled.
        /// </summary>
        public VirtualAnalogInfo(IAnalogInfo parentinfo)
            : base(null, false)
        {
            _parentInfo = parentinfo;

            VirtualType = VirtualTypeEnum.Group;

            _childs.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(VirtualAnalogInfo_CollectionChanged);
        }

        /// <summary>
        /// ƒополнительные действи¤ при добавлении и изменении каналов к коллекции
        /// </summary>
        private void ChangeMinMax()
        {
            // Rebuilds the hard and current limits of the virtual magnitude, phase and frequency
            // from the children. It dereferences _magnitude, _phase and _freq without the null
            // check ChangeValues makes, so they must exist before it runs.
            double mindata = double.NaN;
            double maxdata = double.NaN;
            double phasemin = double.NaN;
            double phasemax = double.NaN;
            double freqmin = double.NaN;
            double freqmax = double.NaN;


            // NaN marks that no child has been seen yet: the first child seeds each bound and
            // later children combine with it. With no children, or with Union None, all six bounds
            // stay NaN and become the hard limits.
            switch (Union)
            {
                // In series, magnitude limits add up, while phase and frequency take the overlap
                // of the children's ranges. Example: magnitude ranges [0,10] and [0,20] give
                // [0,30]; phase ranges [-90,180] and [-180,90] give [-90,90].
                case AnalogDataUnionEnum.Summ:
                    foreach (T child in _childs)
                    {
                        IAnalogInfo analog = child;

                        // Forces each child onto the virtual channel's type before its limits are
                        // read.
                        analog.ChanelType = this.ChanelType;

                        if (double.IsNaN(mindata))
                            mindata = analog.Magnitude.Min;
                        else
                            mindata = mindata + analog.Magnitude.Min;

                        if (double.IsNaN(maxdata))
                            maxdata = analog.Magnitude.Max;
                        else
                            maxdata = maxdata + analog.Magnitude.Max;


                        // The largest minimum and the smallest maximum win, so the result is the
                        // range every child accepts.
                        if (double.IsNaN(phasemin))
                            phasemin = analog.Phase.Min;
                        else
                            if (phasemin < analog.Phase.Min)
                                phasemin = analog.Phase.Min;


                        if (double.IsNaN(phasemax))
                            phasemax = analog.Phase.Max;
                        else
                            if (phasemax > analog.Phase.Max)
                                phasemax = analog.Phase.Max;


                        if (double.IsNaN(freqmin))
                            freqmin = analog.Freq.Min;
                        else
                            if (freqmin < analog.Freq.Min)
                                freqmin = analog.Freq.Min;


                        if (double.IsNaN(freqmax))
                            freqmax = analog.Freq.Max;
                        else
                            if (freqmax > analog.Freq.Max)
                                freqmax = analog.Freq.Max;
                    }
                    break;
                // In parallel, every quantity, magnitude included, takes the overlap because each
                // child carries the full value: magnitude ranges [0,10] and [0,20] give [0,10].
                case AnalogDataUnionEnum.Parallel:
                    foreach (T child in _childs)
                    {
                        IAnalogInfo analog = child;

                        analog.ChanelType = this.ChanelType;

                        if (double.IsNaN(mindata))
                            mindata = analog.Magnitude.Min;
                        else
                            if (mindata < analog.Magnitude.Min)
                                mindata = analog.Magnitude.Min;


                        if (double.IsNaN(maxdata))
                            maxdata = analog.Magnitude.Max;
                        else
                            if (maxdata > analog.Magnitude.Max)
                                maxdata = analog.Magnitude.Max;


                        if (double.IsNaN(phasemin))
                            phasemin = analog.Phase.Min;
                        else
                            if (phasemin < analog.Phase.Min)
                                phasemin = analog.Phase.Min;


                        if (double.IsNaN(phasemax))
                            phasemax = analog.Phase.Max;
                        else
                            if (phasemax > analog.Phase.Max)
                                phasemax = analog.Phase.Max;


                        if (double.IsNaN(freqmin))
                            freqmin = analog.Freq.Min;
                        else
                            if (freqmin < analog.Freq.Min)
                                freqmin = analog.Freq.Min;


                        if (double.IsNaN(freqmax))
                            freqmax = analog.Freq.Max;
                        else
                            if (freqmax > analog.Freq.Max)
                                freqmax = analog.Freq.Max;
                    }
                    break;
                // Union None leaves all bounds NaN.
                default:
                    break;
            }

            //ѕересчитать жесткие минимумы и максимумы
            if (double.IsNaN(maxdata))
                _magnitude.HardMax = maxdata;
            else
                _magnitude.HardMax = maxdata;

            if (double.IsNaN(mindata))
                _magnitude.HardMin = mindata;
            else
                _magnitude.HardMin = mindata;


            if (double.IsNaN(phasemax))
                _phase.HardMax = phasemax;
            else
                _phase.HardMax = phasemax;

            if (double.IsNaN(phasemin))
                _phase.HardMin = phasemin;
            else
                _phase.HardMin = phasemin;


            if (double.IsNaN(freqmax))
                _freq.HardMax = freqmax;
            else
                _freq.HardMax = freqmax;

            if (double.IsNaN(freqmin))
                _freq.HardMin = freqmin;
            else
                _freq.HardMin = freqmin;



            // Current limits are then reset to the freshly computed hard limits, discarding any
            // narrower Min or Max held before.
            _magnitude.Max = _magnitude.HardMax;
            _magnitude.Min = _magnitude.HardMin;

            _phase.Max = _phase.HardMax;
            _phase.Min = _phase.HardMin;

            _freq.Max = _freq.HardMax;
            _freq.Min = _freq.HardMin;
        }

        /// <summary>
        /// ƒополнительные действи¤ по изменению значений каналов из виртуального
        /// </summary>
        private void ChangeValues()
        {
            // Returns without touching the children until all three virtual data objects exist.
            if (_magnitude == null || _phase == null || _freq == null)
                return;

            bool v = _magnitude.IsLocked || _phase.IsLocked || _freq.IsLocked;

            switch (Union)
            {
                // Series example: value 12 with Ratio 1 across three children gives 4 each.
                // Frequency is copied to each child, scaled only by its ratio. With no children
                // the loop does not run, so Count never divides by zero.
                case AnalogDataUnionEnum.Summ:
                    foreach (T child in _childs)
                    {
                        IAnalogInfo analog = child;

                        // In series the magnitude is split evenly between the children.
                        analog.Magnitude.Value = _magnitude.Value / _childs.Count / _magnitude.Ratio;
                        analog.Freq.Value = _freq.Value / _freq.Ratio;
                    }

                    //для измерений напр¤жений мгновенное значение первого канала ставим в минус и отрабатываем положительное на втором канале
                    if (SourceType == SourceTypeEnum.Voltage && _childs.Count == 2)
                    {
                        // Two-child voltage pair: phase 30 with Ratio 1 gives -30 to the first
                        // child and 30 to the second.
                        _childs[0].Phase.Value = -_phase.Value / _phase.Ratio;
                        _childs[1].Phase.Value = _phase.Value / _phase.Ratio;
                    }
                    else
                        foreach (T child in _childs)
                        {
                            IAnalogInfo analog = child;

                            // Any other series group puts the same phase on every child.
                            analog.Phase.Value = _phase.Value / _phase.Ratio;
                        }
                    break;
                case AnalogDataUnionEnum.Parallel:
                    foreach (T child in _childs)
                    {
                        IAnalogInfo analog = child;

                        // In parallel every child carries the same magnitude: 12 across 3 children
                        // with Ratio 1 gives 12 each.
                        analog.Magnitude.Value = _magnitude.Value / _magnitude.Ratio;
                        // Phase and frequency are copied to every child, each scaled only by its
                        // own ratio.
                        analog.Phase.Value = _phase.Value / _phase.Ratio;
                        analog.Freq.Value = _freq.Value / _freq.Ratio;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// ќбработчик событи¤ изменени¤ дочерних каналов
        /// </summary>
        private void VirtualAnalogInfo_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Each branch handles one NotifyCollectionChangedAction; any action without a case
            // here, such as Move, changes nothing except for the final Union notification check.
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    // A null NewItems leaves this branch with nothing done.
                    if (e.NewItems != null)
                    {
                        // Recomputes limits with the new children included, which also copies
                        // ChanelType onto them.
                        ChangeMinMax();

                        // Count equal to NewItems.Count means the collection was empty before this
                        // add: 0 children plus 2 added gives Count 2 and NewItems.Count 2.
                        if (_childs.Count == e.NewItems.Count && _childs.Count > 0)//первый добавленный значит обнул¤ем хардминмакси
                            switch (Union)
                            {
                                case AnalogDataUnionEnum.Summ:
                                case AnalogDataUnionEnum.Parallel:
                                    //сбросить хардминмакс и просто обновить метку
                                    _magnitude.Max = _magnitude.HardMax;
                                    _magnitude.Min = _magnitude.HardMin;

                                    _phase.Max = _phase.HardMax;
                                    _phase.Min = _phase.HardMin;

                                    _freq.Max = _freq.HardMax;
                                    _freq.Min = _freq.HardMin;
                                    break;
                                default:
                                    break;
                            }

                        // Pushes the current virtual values down, so new children at once carry
                        // their share.
                        ChangeValues();

                        // Each new child and its three data objects are subscribed; those handlers
                        // carry child changes back up to the virtual channel.
                        foreach (IAnalogInfo analog in e.NewItems)
                        {
                            // New children inherit the group's enabled state unless Union is None.
                            if (this.Union != AnalogDataUnionEnum.None)
                                analog.IsEnabled = IsEnabled;

                            //анализ было ли изменено какое-то свойство внутри аналога
                            if (analog is System.ComponentModel.INotifyPropertyChanged)
                                (analog as System.ComponentModel.INotifyPropertyChanged).PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ChanelAnalogInfo_PropertyChanged);

                            if (analog.Magnitude is System.ComponentModel.INotifyPropertyChanged)
                                (analog.Magnitude as System.ComponentModel.INotifyPropertyChanged).PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ChanelMagninude_PropertyChanged);

                            if (analog.Phase is System.ComponentModel.INotifyPropertyChanged)
                                (analog.Phase as System.ComponentModel.INotifyPropertyChanged).PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ChanelPhase_PropertyChanged);

                            if (analog.Freq is System.ComponentModel.INotifyPropertyChanged)
                                (analog.Freq as System.ComponentModel.INotifyPropertyChanged).PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ChanelFreq_PropertyChanged);
                        }
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    // A null OldItems leaves this branch with nothing done.
                    if (e.OldItems != null)
                    {
                        foreach (IAnalogInfo analog in e.OldItems)
                        {
                            // A removed child goes back to its default type and is switched off
                            // before its handlers are detached.
                            analog.ChanelType = analog.ChanelTypeDefault;
                            analog.IsEnabled = false;
                            //анализ было ли изменено какое-то свойство внутри аналога
                            if (analog is System.ComponentModel.INotifyPropertyChanged)
                                (analog as System.ComponentModel.INotifyPropertyChanged).PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ChanelAnalogInfo_PropertyChanged);

                            // Unsubscribing with a newly built delegate works because delegates
                            // compare equal when they wrap the same method on the same target.
                            if (analog.Magnitude is System.ComponentModel.INotifyPropertyChanged)
                                (analog.Magnitude as System.ComponentModel.INotifyPropertyChanged).PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ChanelMagninude_PropertyChanged);

                            if (analog.Phase is System.ComponentModel.INotifyPropertyChanged)
                                (analog.Phase as System.ComponentModel.INotifyPropertyChanged).PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ChanelPhase_PropertyChanged);

                            if (analog.Freq is System.ComponentModel.INotifyPropertyChanged)
                                (analog.Freq as System.ComponentModel.INotifyPropertyChanged).PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ChanelFreq_PropertyChanged);
                        }

                        // Limits and values are rebuilt from the remaining children.
                        ChangeMinMax();
                        ChangeValues();

                        //удалить из глобального списка каналов
                        if (_childs.Count == 0 && _parentInfo != null && _parentInfo.Parent is IVirtualAnalogInfo<T>)
                        {
                            // Once the last child is gone, this channel's parent info is removed
                            // from its own parent's child list for Global, Group or None types;
                            // the cast to T requires the parent info to be a T.
                            if (VirtualType == VirtualTypeEnum.Global || VirtualType == VirtualTypeEnum.Group || VirtualType == VirtualTypeEnum.None)
                                (_parentInfo.Parent as IVirtualAnalogInfo<T>).ChildChanels.Remove((T)_parentInfo);
                        }
                    }
                    break;
                // Replace only moves subscriptions from the old item to the new one; limits and
                // values are not recomputed here.
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    if (e.NewItems != null)
                        foreach (IAnalogInfo analog in e.NewItems)
                        {
                            //анализ было ли изменено какое-то свойство внутри аналога
                            if (analog is System.ComponentModel.INotifyPropertyChanged)
                                (analog as System.ComponentModel.INotifyPropertyChanged).PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ChanelAnalogInfo_PropertyChanged);

                            if (analog.Magnitude is System.ComponentModel.INotifyPropertyChanged)
                                (analog.Magnitude as System.ComponentModel.INotifyPropertyChanged).PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ChanelMagninude_PropertyChanged);

                            if (analog.Phase is System.ComponentModel.INotifyPropertyChanged)
                                (analog.Phase as System.ComponentModel.INotifyPropertyChanged).PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ChanelPhase_PropertyChanged);

                            if (analog.Freq is System.ComponentModel.INotifyPropertyChanged)
                                (analog.Freq as System.ComponentModel.INotifyPropertyChanged).PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ChanelFreq_PropertyChanged);
                        }

                    if (e.OldItems != null)
                        foreach (IAnalogInfo analog in e.OldItems)
                        {
                            //анализ было ли изменено какое-то свойство внутри аналога
                            if (analog is System.ComponentModel.INotifyPropertyChanged)
                                (analog as System.ComponentModel.INotifyPropertyChanged).PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ChanelAnalogInfo_PropertyChanged);

                            if (analog.Magnitude is System.ComponentModel.INotifyPropertyChanged)
                                (analog.Magnitude as System.ComponentModel.INotifyPropertyChanged).PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ChanelMagninude_PropertyChanged);

                            if (analog.Phase is System.ComponentModel.INotifyPropertyChanged)
                                (analog.Phase as System.ComponentModel.INotifyPropertyChanged).PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ChanelPhase_PropertyChanged);

                            if (analog.Freq is System.ComponentModel.INotifyPropertyChanged)
                                (analog.Freq as System.ComponentModel.INotifyPropertyChanged).PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ChanelFreq_PropertyChanged);
                        }
                    break;
                // Reset sets every hard limit to the default constants without touching the
                // current Min and Max or any subscriptions.
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    _magnitude.HardMax = defaultValue;
                    _magnitude.HardMin = defaultValue;

                    _phase.HardMax = defaultPhase;
                    _phase.HardMin = defaultPhase;

                    _freq.HardMax = defaultValue;
                    _freq.HardMin = defaultValue;
                    break;
            }

            //Если изменилась связь между дочерними каналами, уведомить об этом
            if (_union != Union)
                RaisePropertyChanged("Union");
        }

        /// <summary>
        /// ќбработчик событи¤ изменени¤ св¤зи аналогового канала у дочернего канала
        /// </summary>
        private void ChanelAnalogInfo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only IsEnabled changes on a child are handled. A child turning on enables the group;
            // a child turning off disables it only for VirtualTypes other than None, Global and
            // Group, so groups of those three types are never switched off from here.
            if (this.Union == AnalogDataUnionEnum.None)
                return;

            IAnalogInfo analog = sender as IAnalogInfo;

            if (analog == null)
                return;

            switch (e.PropertyName)
            {
                case "IsEnabled":
                    if (analog.IsEnabled == true)
                        IsEnabled = true;
                    else
                        if (this.Union != AnalogDataUnionEnum.None && VirtualType != VirtualTypeEnum.None && VirtualType != VirtualTypeEnum.Global && VirtualType != VirtualTypeEnum.Group)
                        IsEnabled = false;
                    break;
            }
        }

        /// <summary>
        /// ќбработчик событи¤ изменени¤ значени¤ у дочернего канала
        /// </summary>
        private void ChanelMagninude_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Rebuilds the virtual magnitude or its hard limits from all children when one child's
            // magnitude data changes, and does nothing while the virtual magnitude is locked.
            if (this.Union == AnalogDataUnionEnum.None)
                return;

            if (_magnitude.IsLocked)//если зачиска то не обрабатываем
                return;

            // _isLockedData is saved here and restored at the end, so a nested call leaves the
            // outer state as it found it.
            bool bd = _isLockedData;
            _isLockedData = true;

            double newvalue = 0;
            double newmin = double.NaN;
            double newmax = double.NaN;

            // sender is the child's magnitude data object, not the child itself; a sender of
            // another type makes this cast throw.
            IAnalogData data = (IAnalogData)sender;

            if (data == null)
                return;

            switch (e.PropertyName)
            {
                case "Value":
                    switch (Union)
                    {
                        case AnalogDataUnionEnum.Summ:
                            // The series total is the sum of child values times the ratio, the
                            // reverse of ChangeValues: children at 4, 4 and 4 with Ratio 1 give
                            // 12.
                            foreach (T child in _childs)
                            {
                                IAnalogInfo analog = child;

                                newvalue = newvalue + analog.Magnitude.Value * _magnitude.Ratio;
                            }

                            // Writes only when the total differs by more than Constant.epsilon, so
                            // a total that has not changed is not written back.
                            if (Math.Abs(Magnitude.Value - newvalue) > Constant.epsilon)
                                Magnitude.Value = newvalue;
                            break;
                        case AnalogDataUnionEnum.Parallel:

                            // Parallel adopts a value only once every child agrees with the sender
                            // within Constant.epsilon. While children differ, for example 12, 12
                            // and 10 during an update, the virtual value stays as it was.
                            foreach (T child in _childs)
                            {
                                IAnalogInfo analog = child;

                                if (Math.Abs(analog.Magnitude.Value - data.Value) > Constant.epsilon)
                                    return;
                            }

                            // The agreed child value is scaled up by the ratio: children at 12
                            // with Ratio 1 give 12, matching the division in ChangeValues.
                            newvalue = data.Value * _magnitude.Ratio;

                            if (Math.Abs(Magnitude.Value - newvalue) > Constant.epsilon)
                                Magnitude.Value = newvalue;
                            break;
                        default:
                            break;
                    }
                    break;
                case "Min":
                    switch (Union)
                    {
                        case AnalogDataUnionEnum.Summ:

                            // The series hard minimum is the sum of the child minimums, as in
                            // ChangeMinMax; the current Min is left alone here.
                            foreach (T child in _childs)
                            {
                                IAnalogInfo analog = child;

                                if (double.IsNaN(newmin))
                                    newmin = analog.Magnitude.Min;
                                else
                                    newmin = newmin + analog.Magnitude.Min;
                            }

                            // The hard limit is written only when it moves by more than
                            // Constant.epsilon.
                            if (Math.Abs(_magnitude.HardMin - newmin) > Constant.epsilon)
                                _magnitude.HardMin = newmin;
                            break;
                        case AnalogDataUnionEnum.Parallel:

                            // The parallel hard minimum is the largest child minimum.
                            foreach (T child in _childs)
                            {
                                IAnalogInfo analog = child;
                                if (double.IsNaN(newmin))
                                    newmin = analog.Magnitude.Min;
                                else
                                    if (newmin < analog.Magnitude.Min)
                                        newmin = analog.Magnitude.Min;
                            }

                            if (Math.Abs(_magnitude.HardMin - newmin) > Constant.epsilon)
                                _magnitude.HardMin = newmin;
                            break;
                        default:
                            break;
                    }
                    break;
                case "Max":
                    switch (Union)
                    {
                        case AnalogDataUnionEnum.Summ:

                            // The series hard maximum sums the child maximums: [0,10] and [0,20]
                            // give 30.
                            foreach (T child in _childs)
                            {
                                IAnalogInfo analog = child;

                                if (double.IsNaN(newmax))
                                    newmax = analog.Magnitude.Max;
                                else
                                    newmax = newmax + analog.Magnitude.Max;
                            }

                            if (Math.Abs(_magnitude.HardMax - newmax) > Constant.epsilon)
                                _magnitude.HardMax = newmax;
                            break;
                        case AnalogDataUnionEnum.Parallel:

                            // The parallel hard maximum is the smallest child maximum.
                            foreach (T child in _childs)
                            {
                                IAnalogInfo analog = child;
                                if (double.IsNaN(newmax))
                                    newmax = analog.Magnitude.Max;
                                else
                                    if (newmax > analog.Magnitude.Max)
                                        newmax = analog.Magnitude.Max;
                            }

                            if (Math.Abs(_magnitude.HardMax - newmax) > Constant.epsilon)
                                _magnitude.HardMax = newmax;
                            break;
                        default:
                            break;
                    }
                    break;
            }


            _isLockedData = bd;
        }

        /// <summary>
        /// ќбработчик событи¤ изменени¤ значени¤ у дочернего канала
        /// </summary>
        private void ChanelPhase_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Handles phase the same way as magnitude, but nothing is summed: the virtual phase
            // follows the children only when they agree, and limits use the overlap in both modes.
            if (this.Union == AnalogDataUnionEnum.None)
                return;

            if (_phase.IsLocked)//если зачиска то не обрабатываем
                return;

            bool bd = _isLockedData;
            _isLockedData = true;

            double newmin = double.NaN;
            double newmax = double.NaN;

            IAnalogData data = (IAnalogData)sender;

            if (data == null)
                return;

            switch (e.PropertyName)
            {
                case "Value":
                    switch (Union)
                    {
                        case AnalogDataUnionEnum.Summ:
                            //дл¤ канала напр¤жений сумфаза должна быть PI
                            if (SourceType == SourceTypeEnum.Voltage && _childs.Count == 2)
                            {
                                // For a two-child voltage pair, the children agree when their
                                // phases cancel, for example -30 and 30 sum to 0; any other sum
                                // leaves the virtual phase unchanged. When they agree, the virtual
                                // phase takes the sender's value.
                                if (Math.Abs((_childs[0].Phase.Value + _childs[1].Phase.Value)) > Constant.epsilon)
                                    return;
                            }
                            else
                                foreach (T child in _childs)
                                {
                                    IAnalogInfo analog = child;

                                    // Any other series group needs every child to match the
                                    // sender's phase within Constant.epsilon.
                                    if (Math.Abs(analog.Phase.Value - data.Value) > Constant.epsilon)
                                        return;
                                }
                            // Writes the phase only when it differs from the agreed value by more
                            // than Constant.epsilon.
                            if (Math.Abs(Phase.Value - data.Value) > Constant.epsilon)
                                Phase.Value = data.Value;
                            break;
                        case AnalogDataUnionEnum.Parallel:

                            foreach (T child in _childs)
                            {
                                IAnalogInfo analog = child;

                                if (Math.Abs(analog.Phase.Value - data.Value) > Constant.epsilon)
                                    return;
                            }

                            if (Math.Abs(Phase.Value - data.Value) > Constant.epsilon)
                                Phase.Value = data.Value;
                            break;
                        default:
                            break;
                    }
                    break;
                case "Min":
                    switch (Union)
                    {
                        // Phase limits in both modes come from the overlap: the largest minimum
                        // and the smallest maximum.
                        case AnalogDataUnionEnum.Summ:
                        case AnalogDataUnionEnum.Parallel:

                            foreach (T child in _childs)
                            {
                                IAnalogInfo analog = child;

                                if (double.IsNaN(newmin))
                                    newmin = analog.Phase.Min;
                                else
                                    if (newmin < analog.Phase.Min)
                                        newmin = analog.Phase.Min;
                            }


                            // The hard minimum is written only when it moves by more than
                            // Constant.epsilon.
                            if (Math.Abs(_phase.HardMin - newmin) > Constant.epsilon)
                                _phase.HardMin = newmin;
                            break;
                        default:
                            break;
                    }
                    break;
                case "Max":
                    switch (Union)
                    {
                        case AnalogDataUnionEnum.Summ:
                        case AnalogDataUnionEnum.Parallel:

                            foreach (T child in _childs)
                            {
                                IAnalogInfo analog = child;

                                if (double.IsNaN(newmax))
                                    newmax = analog.Phase.Max;
                                else
                                    if (newmax > analog.Phase.Max)
                                        newmax = analog.Phase.Max;
                            }


                            // The hard maximum is written only when it moves by more than
                            // Constant.epsilon.
                            if (Math.Abs(_phase.HardMax - newmax) > Constant.epsilon)
                                _phase.HardMax = newmax;
                            break;
                        default:
                            break;
                    }
                    break;
            }


            _isLockedData = bd;
        }

        /// <summary>
        /// ќбработчик событи¤ изменени¤ значени¤ у дочернего канала
        /// </summary>
        private void ChanelFreq_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Handles frequency the same way: the virtual frequency follows only when every child
            // reports the same value, and limits take the overlap of the child ranges in both
            // modes.
            if (this.Union == AnalogDataUnionEnum.None)
                return;

            if (_freq.IsLocked) return;

            bool bd = _isLockedData;
            _isLockedData = true;

            double newmin = double.NaN;
            double newmax = double.NaN;

            IAnalogData data = (IAnalogData)sender;

            if (data == null)
                return;

            switch (e.PropertyName)
            {
                case "Value":
                    switch (Union)
                    {
                        case AnalogDataUnionEnum.Summ:
                        case AnalogDataUnionEnum.Parallel:
                            foreach (T child in _childs)
                            {
                                IAnalogInfo analog = child;

                                // One child that disagrees, for example 50, 50 and 60, stops the
                                // update.
                                if (Math.Abs(analog.Freq.Value - data.Value) > Constant.epsilon)
                                    return;
                            }
                            // Writes the frequency only when it differs from the agreed value by
                            // more than Constant.epsilon.
                            if (Math.Abs(Freq.Value - data.Value) > Constant.epsilon)
                                Freq.Value = data.Value;
                            break;
                        default:
                            break;
                    }
                    break;
                case "Min":
                    switch (Union)
                    {
                        case AnalogDataUnionEnum.Summ:
                        case AnalogDataUnionEnum.Parallel:

                            // Frequency range example: child ranges [45,55] and [40,52] give
                            // [45,52].
                            foreach (T child in _childs)
                            {
                                IAnalogInfo analog = child;

                                if (double.IsNaN(newmin))
                                    newmin = analog.Freq.Min;
                                else
                                    if (newmin < analog.Freq.Min)
                                        newmin = analog.Freq.Min;
                            }

                            // The hard minimum is written only when it moves by more than
                            // Constant.epsilon.
                            if (Math.Abs(_freq.HardMin - newmin) > Constant.epsilon)
                                _freq.HardMin = newmin;
                            break;
                        default:
                            break;
                    }
                    break;
                case "Max":
                    switch (Union)
                    {
                        case AnalogDataUnionEnum.Summ:
                        case AnalogDataUnionEnum.Parallel:

                            foreach (T child in _childs)
                            {
                                IAnalogInfo analog = child;

                                if (double.IsNaN(newmax))
                                    newmax = analog.Freq.Max;
                                else
                                    if (newmax > analog.Freq.Max)
                                        newmax = analog.Freq.Max;
                            }

                            // The hard maximum is written only when it moves by more than
                            // Constant.epsilon.
                            if (Math.Abs(_freq.HardMax - newmax) > Constant.epsilon)
                                _freq.HardMax = newmax;
                            break;
                        default:
                            break;
                    }
                    break;
            }


            _isLockedData = bd;
        }
    }
}
