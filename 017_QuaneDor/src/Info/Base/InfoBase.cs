/*
 * Keeps a configuration of working and associated Retom devices and of virtual analog, digital and
 * auxiliary DC channel lists, all held in an InfoModel, and turns changes in them into
 * InfoChangeEvent notifications. Property setters swap a list in the model and move the collection
 * and item subscriptions from the old list to the new one. The generic handlers are closed over
 * the list's interface type, which they use to choose between output and input event kinds and to
 * forward the changed value. Adding a working Retom wraps each of its aux DC channels in a new
 * virtual output in VirtualAuxDCChanels, and removing one deletes those entries and disconnects
 * its driver. XML writing stores groups and settings, and reading rebuilds the flat channel lists
 * from the groups and derives the oscilloscope state from the Retoms. Two comparison methods match
 * the collections of two configurations by GUID, in any order.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;
using RetBase.Log;
using RetBase.NotifyPropertyChanged;
using QuaneDor.Info.Extensions;
using QuaneDor.Info.InfoExceptions;
using QuaneDor.Info.Model;
using QuaneDor.Info.Osilloscope;
using QuaneDor.Server;

#endregion

namespace QuaneDor.Info.Base
{
    /// <summary>
    /// Class that represents information about configuration
    /// - base structure of the application
    /// Contains the working and associated devices
    /// and the virtual analog, digital and auxiliary DC channels
    /// </summary>
    [Magic]
    public partial class InfoBase : ChildNode, INotifyPropertyChanged, IInfo
    {
        #region Fields

        #region Публичные

        // info model
        protected InfoModel _infoModel;

        #endregion

        #region Protected

        /// <summary>
        /// Copied into the InfoEventArgs of the notifications raised in this class, except where a
        /// literal false is passed in its place, as in the Master and IsEnabledMasterSlaveSync
        /// setters.
        /// </summary>
        private bool _isBlockingEvent;
        protected static IInfoClientServer _pool;

        #endregion

        #region Внутренние

        /// <summary>
        /// Oscilloscope settings owned by this configuration. The constructor creates them with
        /// this as owner, WriteXml writes them as the OsilloscopeConfig element, and
        /// ParseXmlElement refills them in place, creating a new instance only if the field is
        /// null.
        /// </summary>
        protected OsilloscopeConfig _oscillConfig;

        #endregion

        #region Приватные

        /// <summary>
        /// Set by ReadXml from the InfoChangeType attribute of the element being read, such as the
        /// one AuxDCSettingsToXElement produces; set to NA when parsing throws.
        /// </summary>
        private InfoChangeEventEnum m_eInfoChangeType;
        /// <summary>
        /// Name passed to the most recent RaisePropertyChanged call, exposed through
        /// LastPropertyChanged.
        /// </summary>
        private string _lastPropertyChanged;

        #endregion

        #endregion

        #region Events

        /// <summary>
        /// Событие изменения всего или части данных хранимой информациа
        /// </summary>
        public event EventHandler<InfoEventArgs> InfoChangeEvent;

        /// <summary>
        /// Событие появляется в результате исключительной ситуации во внутренней логике библиотеки
        /// </summary>
        public event EventHandler<ExceptionEventArg> ExceptionEvent;

        /// <summary>
        /// Событие изменения свойства
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Public properties

        /// <summary>
        /// Настройки осциллографа
        /// </summary>
        public OsilloscopeConfig OscillConfig
        {
            // Read-only. XML loading refills the existing instance rather than replacing it, so a
            // reference handed out earlier still shows the loaded settings.
            get { return _oscillConfig; }
        }

        #endregion

        /// <summary>
        /// Builds an empty configuration. Each collection is assigned through its property setter
        /// rather than written straight into the model, so the setters attach the collection and
        /// item handlers and raise their InfoChangeEvent. Each new collection differs by reference
        /// from whatever the fresh InfoModel holds, so every setter passes its change check. Groups
        /// is called only after the four channel lists are installed, and OsilloscopeConfig is
        /// created last, after OscilloscopeTime has its default.
        /// </summary>
        public InfoBase()
        {
            _infoModel = new InfoModel();
            // The WorkingRetoms and AssociatedRetoms setters cast the value to RetomCollection, so
            // these must be RetomCollection instances.
            WorkingRetoms = new RetomCollection();
            AssociatedRetoms = new RetomCollection();
            // Each of these four channel lists goes through SetValue. SetValue finds no old list
            // on a fresh model, so it only subscribes to the new list.
            VirtualAnalogOutputChanels = new ObservableCollectionEx<AnalogOutputInfo>();
            VirtualAnalogInputChanels = new ObservableCollectionEx<AnalogInputInfo>();
            VirtualDigitalInputs = new ObservableCollectionEx<DigitalInputInfo>();
            VirtualDigitalOutputs = new ObservableCollectionEx<DigitalOutputInfo>();
            // The aux DC list has its own setter instead of SetValue, so its items report through
            // the AuxDC handlers and not through the generic analog ones.
            VirtualAuxDCChanels = new ObservableCollectionEx<AnalogOutputInfo>();

            // Groups is an extension on each channel list that receives the model. It runs after
            // all four lists above have been installed in that model.
            _infoModel.VirtualAnalogOutputChanels.Groups(_infoModel);
            _infoModel.VirtualAnalogInputChanels.Groups(_infoModel);
            _infoModel.VirtualDigitalOutputs.Groups(_infoModel);
            _infoModel.VirtualDigitalInputs.Groups(_infoModel);
            // 5 is also the value ParseXmlElement falls back to when the OscilloscopeTime element
            // cannot be read as a double.
            _infoModel.OscilloscopeTime = 5d;
            // Created after the model defaults are set, with this configuration as its owner.
            _oscillConfig = new OsilloscopeConfig(this);
            // This handler is attached once, to the groups list the model holds at this moment,
            // and only if that list raises collection notifications. A model set later through
            // Model does not get it.
            if (_infoModel.VirtualAnalogOutputGroups is INotifyCollectionChanged)
            {
                ((INotifyCollectionChanged) _infoModel.VirtualAnalogOutputGroups).CollectionChanged +=
                    ( sebder, e ) =>
                    {
                        // Keeps each output group's RetomInfo back-reference pointing at this
                        // configuration while the group is in the list: it is set on Add and
                        // cleared on Remove. Replace, Move and Reset are ignored, so groups
                        // arriving by Replace keep whatever RetomInfo they had. Null entries are
                        // skipped, and every non-null entry must be an AnalogOutputInfo or the
                        // foreach cast throws.
                        switch (e.Action)
                        {
                            case NotifyCollectionChangedAction.Add:
                                foreach (AnalogOutputInfo chanel in e.NewItems)
                                {
                                    if (chanel != null)
                                        chanel.RetomInfo = this;
                                }
                                break;
                            case NotifyCollectionChangedAction.Remove:
                                foreach (AnalogOutputInfo chanel in e.OldItems)
                                {
                                    if (chanel != null)
                                        chanel.RetomInfo = null;
                                }
                                break;
                        }
                    };
            }
        }

        #region Virtual

        /// <summary>
        /// Выходные аналоговые виртуальные каналы 
        /// </summary>
        public IList<AnalogOutputInfo> VirtualAnalogOutputChanels
        {
            // Like the other collection getters, this returns null instead of throwing when the
            // model has been set to null through the protected Model setter.
            get
            {
                if (_infoModel == null)
                    return null;
                return _infoModel.VirtualAnalogOutputChanels;
            }
            // The check compares references. Assigning the same list again does nothing, while a
            // different list, even one with equal contents, goes through SetValue, which moves
            // every subscription and raises AnalogOutputsCollectionChange before PropertyChanged
            // is raised.
            protected set
            {
                if (VirtualAnalogOutputChanels != value)
                {
                    SetValue(value);
                    RaisePropertyChanged("VirtualAnalogOutputChanels");
                }
            }
        }

        /// <summary>
        /// Входные аналоговые виртуальные каналы 
        /// </summary>
        public IList<AnalogInputInfo> VirtualAnalogInputChanels
        {
            get
            {
                if (_infoModel == null)
                    return null;
                return _infoModel.VirtualAnalogInputChanels;
            }
            // As with the output list, a new reference goes through SetValue. There,
            // typeof(IList<AnalogInputInfo>) selects the input branch and the
            // AnalogInputsCollectionChange event.
            protected set
            {
                if (VirtualAnalogInputChanels != value)
                {
                    SetValue(value);
                    RaisePropertyChanged("VirtualAnalogInputChanels");
                }
            }
        }

        /// <summary>
        /// Входные дискретные виртуальные каналы 
        /// </summary> 
        public IList<DigitalInputInfo> VirtualDigitalInputs
        {
            get
            {
                if (_infoModel == null)
                    return null;
                return _infoModel.VirtualDigitalInputs;
            }
            // A new reference goes through SetValue, whose digital branch rewires the items'
            // PropertyChanged and the CollectionChanged of virtual input groups that have Childs.
            protected set
            {
                if (VirtualDigitalInputs != value)
                {
                    SetValue(value);
                    RaisePropertyChanged("VirtualDigitalInputs");
                }
            }
        }

        /// <summary>
        /// Выходные дискретные виртуальные каналы 
        /// </summary> 
        public IList<DigitalOutputInfo> VirtualDigitalOutputs
        {
            get
            {
                if (_infoModel == null)
                    return null;
                return _infoModel.VirtualDigitalOutputs;
            }
            // Same path as VirtualDigitalInputs; the IList<DigitalOutputInfo> type argument makes
            // SetValue raise DigitalOutputsCollectionChange.
            protected set
            {
                if (VirtualDigitalOutputs != value)
                {
                    SetValue(value);
                    RaisePropertyChanged("VirtualDigitalOutputs");
                }
            }
        }
 
        /// <summary>
        /// Дополнительный аналоговый выходной виртуальный канал постоянного напряжения на который влияет опорное значение фазы 
        /// </summary>
        public IList<AnalogOutputInfo> VirtualAuxDCChanels
        {
            get 
            {
                if (_infoModel == null)
                    return null;
                return _infoModel.VirtualAuxDCChanels; 
            }
            // Swaps the aux DC list in three steps that must stay in this order: detach every
            // handler from the old list and its items, store the new list and announce it, then
            // attach the same handlers to the new list. If the detach step were skipped, channels
            // in a discarded list would keep raising AuxDCValueChange on this configuration.
            protected set
            {
                if (VirtualAuxDCChanels != value)
                {
                    //удаляем обработчик изменения отдельных каналов
                    IList<AnalogOutputInfo> oldList = _infoModel.VirtualAuxDCChanels;
                    // The collection-level handler comes off first, so that nothing it does fires
                    // while the item handlers are being removed.
                    if (_infoModel.VirtualAuxDCChanels != null && _infoModel.VirtualAuxDCChanels is INotifyCollectionChanged)
                        (_infoModel.VirtualAuxDCChanels as INotifyCollectionChanged).CollectionChanged -= VirtualAuxDCChanels_CollectionChanged;
                    if (_infoModel.VirtualAuxDCChanels!=null)
                    {
                       // Each channel carries four subscriptions: one on itself and one on each of
                       // Magnitude, Phase and Freq where that sub-object raises PropertyChanged.
                       // All four have to be removed, because the sub-objects report to this
                       // configuration directly.
                       foreach (AnalogOutputInfo analogData in _infoModel.VirtualAuxDCChanels)
                       {
                           {
                                analogData.PropertyChanged -= VirtualAuxDCChanel_PropertyChanged;
                                if (analogData.Magnitude is INotifyPropertyChanged)
                                    (analogData.Magnitude as INotifyPropertyChanged).PropertyChanged -= VirtualAuxDCChanel_AnalogData_PropertyChanged;
                                if (analogData.Phase is INotifyPropertyChanged)
                                    (analogData.Phase as INotifyPropertyChanged).PropertyChanged -= VirtualAuxDCChanel_AnalogData_PropertyChanged;
                                if (analogData.Freq is INotifyPropertyChanged)
                                    (analogData.Freq as INotifyPropertyChanged).PropertyChanged -= VirtualAuxDCChanel_AnalogData_PropertyChanged;
                           }
                       }
                    }

                    // From here on the getter returns the new list, so an InfoChangeEvent
                    // subscriber that reads VirtualAuxDCChanels sees the new contents.
                    _infoModel.VirtualAuxDCChanels = value;

                    // ReadOnlyCollection wraps a list rather than copying it, so a subscriber that
                    // keeps these arguments will see later edits to either list. The event fires
                    // before the handlers below are attached to the new list.
                    EventHandlerEx.InvokeEx(InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AuxDCCollectionChange, this, (oldList!=null ? new ReadOnlyCollection<AnalogOutputInfo>(oldList) : null), (value != null ? new ReadOnlyCollection<AnalogOutputInfo>(value) : null), _isBlockingEvent));
                    //заново подпишем обработчик на изменение отдельных каналов
                    if (_infoModel.VirtualAuxDCChanels is INotifyCollectionChanged)
                        (_infoModel.VirtualAuxDCChanels as INotifyCollectionChanged).CollectionChanged += VirtualAuxDCChanels_CollectionChanged;
                    // The new list must not contain null entries, since each item is dereferenced
                    // to subscribe.
                    if (_infoModel.VirtualAuxDCChanels!=null)
                    {
                        foreach (AnalogOutputInfo analogData in _infoModel.VirtualAuxDCChanels)
                        {
                            analogData.PropertyChanged += VirtualAuxDCChanel_PropertyChanged;
                            if (analogData.Magnitude is INotifyPropertyChanged)
                                (analogData.Magnitude as INotifyPropertyChanged).PropertyChanged += VirtualAuxDCChanel_AnalogData_PropertyChanged; 
                            if (analogData.Phase is INotifyPropertyChanged)
                                (analogData.Phase as INotifyPropertyChanged).PropertyChanged += VirtualAuxDCChanel_AnalogData_PropertyChanged;
                            if (analogData.Freq is INotifyPropertyChanged)
                                (analogData.Freq as INotifyPropertyChanged).PropertyChanged += VirtualAuxDCChanel_AnalogData_PropertyChanged;
                        }
                    }

                    // PropertyChanged is raised last, after the new list is fully wired.
                    RaisePropertyChanged("VirtualAuxDCChanels");
                }
            }
        }

        /// <summary>
        /// Keeps item subscriptions in step with the aux DC list's contents and reports each change
        /// as AuxDCCollectionChange. It runs for lists attached by the VirtualAuxDCChanels setter,
        /// including the wrappers that OnWorkingRetomsCollectionChanged adds for each new Retom.
        /// Move is not handled, so it neither rewires nor notifies.
        /// </summary>
        void VirtualAuxDCChanels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // New channels get the same four subscriptions as in the setter. When NewItems is
                // null nothing is raised.
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems!=null)
                    {
                        foreach (AnalogOutputInfo analogData in e.NewItems)
                        {
                            analogData.PropertyChanged += VirtualAuxDCChanel_PropertyChanged;
                            if (analogData.Magnitude is INotifyPropertyChanged)
                                (analogData.Magnitude as INotifyPropertyChanged).PropertyChanged += VirtualAuxDCChanel_AnalogData_PropertyChanged;
                            if (analogData.Phase is INotifyPropertyChanged)
                                (analogData.Phase as INotifyPropertyChanged).PropertyChanged += VirtualAuxDCChanel_AnalogData_PropertyChanged;
                            if (analogData.Freq is INotifyPropertyChanged)
                                (analogData.Freq as INotifyPropertyChanged).PropertyChanged += VirtualAuxDCChanel_AnalogData_PropertyChanged;
                        }
                        EventHandlerEx.InvokeEx(InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AuxDCCollectionChange, this, e.OldItems, e.NewItems, _isBlockingEvent));
                    }
                    break;
                // The removed channels lose all four subscriptions, so a channel taken out of the
                // list stops raising AuxDCValueChange here.
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems!=null)
                    {
                        foreach (AnalogOutputInfo analogData in e.OldItems)
                        {
                            analogData.PropertyChanged -= VirtualAuxDCChanel_PropertyChanged;
                            if (analogData.Magnitude is INotifyPropertyChanged)
                                (analogData.Magnitude as INotifyPropertyChanged).PropertyChanged -= VirtualAuxDCChanel_AnalogData_PropertyChanged;
                            if (analogData.Phase is INotifyPropertyChanged)
                                (analogData.Phase as INotifyPropertyChanged).PropertyChanged -= VirtualAuxDCChanel_AnalogData_PropertyChanged;
                            if (analogData.Freq is INotifyPropertyChanged)
                                (analogData.Freq as INotifyPropertyChanged).PropertyChanged -= VirtualAuxDCChanel_AnalogData_PropertyChanged;
                        }
                        EventHandlerEx.InvokeEx(InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AuxDCCollectionChange, this, e.OldItems, e.NewItems, _isBlockingEvent));
                    }
                    break;
                // A Replace wires the incoming items and unwires the outgoing ones, so each
                // channel stays subscribed exactly while it is in the list.
                case NotifyCollectionChangedAction.Replace:
                        if (e.NewItems != null)
                        {
                            foreach (AnalogOutputInfo analogData in e.NewItems)
                            {
                                analogData.PropertyChanged += VirtualAuxDCChanel_PropertyChanged;
                                if (analogData.Magnitude is INotifyPropertyChanged)
                                    (analogData.Magnitude as INotifyPropertyChanged).PropertyChanged += VirtualAuxDCChanel_AnalogData_PropertyChanged;
                                if (analogData.Phase is INotifyPropertyChanged)
                                    (analogData.Phase as INotifyPropertyChanged).PropertyChanged += VirtualAuxDCChanel_AnalogData_PropertyChanged;
                                if (analogData.Freq is INotifyPropertyChanged)
                                    (analogData.Freq as INotifyPropertyChanged).PropertyChanged += VirtualAuxDCChanel_AnalogData_PropertyChanged;
                            }
                            EventHandlerEx.InvokeEx(InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AuxDCCollectionChange, this, e.OldItems, e.NewItems, _isBlockingEvent));
                        }
                        if (e.OldItems != null)
                        {
                            foreach (AnalogOutputInfo analogData in e.OldItems)
                            {
                                analogData.PropertyChanged -= VirtualAuxDCChanel_PropertyChanged;
                                if (analogData.Magnitude is INotifyPropertyChanged)
                                    (analogData.Magnitude as INotifyPropertyChanged).PropertyChanged -= VirtualAuxDCChanel_AnalogData_PropertyChanged;
                                if (analogData.Phase is INotifyPropertyChanged)
                                    (analogData.Phase as INotifyPropertyChanged).PropertyChanged -= VirtualAuxDCChanel_AnalogData_PropertyChanged;
                                if (analogData.Freq is INotifyPropertyChanged)
                                    (analogData.Freq as INotifyPropertyChanged).PropertyChanged -= VirtualAuxDCChanel_AnalogData_PropertyChanged;
                            }
                            EventHandlerEx.InvokeEx(InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AuxDCCollectionChange, this, e.OldItems, e.NewItems, _isBlockingEvent));
                        }
                    EventHandlerEx.InvokeEx(InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AuxDCCollectionChange, this, e.OldItems, e.NewItems, _isBlockingEvent));
                    break;
                // Reset carries no item lists, so subscriptions on the cleared channels are left
                // in place and only the notification is raised.
                case NotifyCollectionChangedAction.Reset:
                    EventHandlerEx.InvokeEx(InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AuxDCCollectionChange, this, e.OldItems, e.NewItems, _isBlockingEvent));
                    break;
            }
           
        }

        /// <summary>
        /// Reports a change on an aux DC channel itself. The event source is this configuration
        /// rather than the channel, and only the property name is passed, so subscribers have to
        /// read the new value themselves.
        /// </summary>
        void VirtualAuxDCChanel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            EventHandlerEx.InvokeEx(InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AuxDCValueChange, this, null, null, e.PropertyName, _isBlockingEvent));
        }
        
        /// <summary>
        /// Reports a change on an aux DC channel's Magnitude, Phase or Freq. Unlike the
        /// channel-level handler, the source passed on is the sub-object that changed.
        /// </summary>
        void VirtualAuxDCChanel_AnalogData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            EventHandlerEx.InvokeEx(InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AuxDCValueChange, sender, null, null, e.PropertyName, _isBlockingEvent));
        }

        #endregion

        /// <summary>
        /// Текущие ретомы 
        /// </summary>
        public IList<Retom> WorkingRetoms
        {
            get
            {
                if (_infoModel == null)
                    return null;
                return _infoModel.WorkingRetoms;
            }
            // Swaps the working Retom list. The collection handler moves from the old list to the
            // new one, and every Retom in the new list is subscribed and given the configuration's
            // oscilloscope state before the change is announced. The value must be a
            // RetomCollection (the cast throws otherwise) and must not be null, since the new list
            // is enumerated.
            protected set
            {
                if (WorkingRetoms != value)
                {
                    IList<Retom> oldList = _infoModel.WorkingRetoms;
                    if (oldList != null && oldList is INotifyCollectionChanged)
                        (oldList as INotifyCollectionChanged).CollectionChanged -= OnWorkingRetomsCollectionChanged;

                    // The InfoChangeEvent below wraps value, not this cast result, so both refer
                    // to the same list.
                    _infoModel.WorkingRetoms = (RetomCollection)value;

                    if (_infoModel.WorkingRetoms is INotifyCollectionChanged)
                        (_infoModel.WorkingRetoms as INotifyCollectionChanged).CollectionChanged += OnWorkingRetomsCollectionChanged;
                    foreach (Retom retom in _infoModel.WorkingRetoms)
                    {
                        if (retom != null)
                            ((INotifyPropertyChanged)retom).PropertyChanged += WorkingRetom_PropertyChanged;
                        // A Retom's own flag is on only when the configuration-wide
                        // IsOscilloscopeOn is true. Both false and null (the mixed state derived
                        // in ReadXml) switch it off.
                        retom.IsOscilloscopeOn = _infoModel.IsOscilloscopeOn.GetValueOrDefault() && _infoModel.IsOscilloscopeOn.HasValue;
                        // Every Retom in the list gets the same capture time as the configuration.
                        retom.OscilloscopeTime = _infoModel.OscilloscopeTime;
                    }

                    // Old and new lists are passed as read-only wrappers over the lists
                    // themselves, not as copies.
                    EventHandlerEx.InvokeEx(InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.WorkingRetomsCollectionChange, this, (oldList != null ? new ReadOnlyCollection<Retom>(oldList) : null), (value != null ? new ReadOnlyCollection<Retom>(value) : null), _isBlockingEvent));
                    RaisePropertyChanged("WorkingRetoms");
                }
            }
        }

        /// <summary>
        /// Ретомы, ассоциированные с конфигурацией
        /// </summary>
        public IList<Retom> AssociatedRetoms
        {
            get
            {
                if (_infoModel == null)
                    return null;
                return _infoModel.AssociatedRetoms;
            }
            // Unlike WorkingRetoms, associated Retoms get only a collection-level handler: no
            // per-Retom PropertyChanged subscription, no oscilloscope settings and no aux DC
            // wrappers.
            protected set
            {
                if (AssociatedRetoms != value)
                {
                    IList<Retom> oldList = _infoModel.AssociatedRetoms;
                    if (oldList != null && oldList is INotifyCollectionChanged)
                        (oldList as INotifyCollectionChanged).CollectionChanged -= OnAssociatedRetomsCollectionChanged;

                    _infoModel.AssociatedRetoms = (RetomCollection)value;

                    if (_infoModel.AssociatedRetoms is INotifyCollectionChanged)
                        (_infoModel.AssociatedRetoms as INotifyCollectionChanged).CollectionChanged += OnAssociatedRetomsCollectionChanged;

                    EventHandlerEx.InvokeEx(InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AssociatedRetomsCollectionChange, this, (oldList != null ? new ReadOnlyCollection<Retom>(oldList) : null), (value != null ? new ReadOnlyCollection<Retom>(value) : null), _isBlockingEvent));
                    RaisePropertyChanged("AssociatedRetoms");
                }
            }
        }

        #region Public and Protected Methods

        //////////////////////////////////////////////////////////////////////////
        // Event handlers

        /// <summary>
        /// Обработчик изменения коллекции рабочих ретомов
        /// </summary>
        /// <param name="sender">источник события</param>
        /// <param name="e">информация об изменении коллекции</param>
        protected virtual void OnWorkingRetomsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The collection change is announced before any per-item work below, so subscribers
            // run before the new Retoms' aux DC wrappers exist and before removed Retoms are
            // disconnected.
            EventHandlerEx.InvokeEx(InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.WorkingRetomsCollectionChange, this, e.OldItems, e.NewItems, _isBlockingEvent));

            switch (e.Action)
            {
                // For each added Retom: set its back-reference, forward its property changes, copy
                // the oscilloscope state, and give each of its aux DC channels a wrapper in
                // VirtualAuxDCChanels. Example: adding one Retom with two aux DC channels appends
                // two wrappers, and if that list raises notifications each Add reaches
                // VirtualAuxDCChanels_CollectionChanged and raises its own AuxDCCollectionChange.
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        VirtualAnalogOutputInfo virtualAnalogDCPhase;
                        foreach (Retom retom in e.NewItems)
                        {
                            //для вложенного Retom. Будем отслеживать изменения, которые там для него происходят
                            retom.RetomInfo = this; 
                            // This handler forwards every property change of the Retom as
                            // WorkingRetomPropertyChange, and it is removed again in the Remove
                            // branch.
                            if (retom != null) { ((INotifyPropertyChanged)retom).PropertyChanged += WorkingRetom_PropertyChanged; }
                            // Same rule as in the WorkingRetoms setter: the Retom's oscilloscope
                            // is on only when the configuration flag is true.
                            retom.IsOscilloscopeOn = _infoModel.IsOscilloscopeOn.GetValueOrDefault() && _infoModel.IsOscilloscopeOn.HasValue;
                            retom.OscilloscopeTime = _infoModel.OscilloscopeTime;
                            foreach (AnalogOutputInfo chanel in retom.RetomAuxDCChanels)
                            {
                                // The channel is taken out of whatever Parent holds it before it
                                // goes into the new wrapper.
                                if (chanel.Parent != null)
                                    if (chanel.Parent != null)
                                        chanel.Parent.Remove(chanel);
                                // Each wrapper holds exactly one channel. It starts disabled, with
                                // a parallel union, the PhaseDC virtual type and the aux DC flag
                                // set.
                                virtualAnalogDCPhase = new VirtualAnalogOutputInfo(this, new[]{chanel});
                                virtualAnalogDCPhase.IsEnabled = false;
                                virtualAnalogDCPhase.Union = AnalogDataUnionEnum.Parallel;
                                virtualAnalogDCPhase.VirtualType = VirtualTypeEnum.PhaseDC; 
                                virtualAnalogDCPhase.IsAuxDCChanel = true;
                                // Adding through the property rather than the model gives the
                                // wrapper the subscriptions attached by the AuxDC collection
                                // handler.
                                VirtualAuxDCChanels.Add(virtualAnalogDCPhase);
                            }
                        }
                    }
                    break;
                // For each removed Retom, the forwarding of its property changes stops, its aux DC
                // wrappers are deleted from VirtualAuxDCChanels, and then its driver is
                // disconnected.
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems !=null)
                    {
                        foreach (Retom retom in e.OldItems)
                        {
                            // откписка от события изменения показателей Retom-а 
                            if (retom != null) ((INotifyPropertyChanged)retom).PropertyChanged -= WorkingRetom_PropertyChanged;
                            // DeleteRetomChanels receives the aux DC list, the Retom's own aux DC
                            // channels, the Current and Voltage source types combined, and true.
                            InfoDefaultExtensions.DeleteRetomChanels(VirtualAuxDCChanels, retom.RetomAuxDCChanels, SourceTypeEnum.Current | SourceTypeEnum.Voltage, true);

                            retom.DriverDisconnect();
                        }
                    }
                    break;
            }
            // Both properties depend on how many Retoms are working; below two, their getters
            // return false and null. These events are raised for every kind of change, Reset and
            // Replace included.
            RaisePropertyChanged("IsEnabledMasterSlaveSync");
            RaisePropertyChanged("Master");
        }

        /// <summary>
        /// The source passed on is this configuration, not the Retom, and only the property name is
        /// forwarded.
        /// </summary>
        void WorkingRetom_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // изменения состояния рабочего Retom 
            EventHandlerEx.InvokeEx(InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.WorkingRetomPropertyChange, this, null, null, e.PropertyName, _isBlockingEvent));
        }

        /// <summary>
        /// Обработчик изменения коллекции ассоциированных ретомов
        /// </summary>
        /// <param name="sender">источник события</param>
        /// <param name="e">информация об изменении коллекции</param>
        protected virtual void OnAssociatedRetomsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only announces the change; associated Retoms get no per-item wiring.
            EventHandlerEx.InvokeEx(InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AssociatedRetomsCollectionChange, this, e.OldItems, e.NewItems, _isBlockingEvent));
        }

        /// <summary>
        /// The four group getters are read-only views of the model's group lists. The lists
        /// themselves are filled by XML loading, and ParseXmlElement rebuilds the flat channel
        /// lists from them.
        /// </summary>
        public IList<VirtualAnalogOutputInfo> VirtualAnalogOutputGroups
        {
            get
            {
                if (_infoModel == null)
                    return null;
                return _infoModel.VirtualAnalogOutputGroups;
            }
        }

        public IList<VirtualAnalogInputInfo> VirtualAnalogInputGroups
        {
            get
            {
                if (_infoModel == null)
                    return null;
                return _infoModel.VirtualAnalogInputGroups;
            }
        }

        public IList<VirtualDigitalInputInfo> VirtualDigitalInputGroups
        {
            get
            {
                if (_infoModel == null)
                    return null;
                return _infoModel.VirtualDigitalInputGroups;
            }
        }

        public IList<VirtualDigitalOutputInfo> VirtualDigitalOutputGroups
        {
            get
            {
                if (_infoModel == null)
                    return null;
                return _infoModel.VirtualDigitalOutputGroups;
            }
        }

        /// <summary>
        /// Разрешение включения осциллографа
        /// </summary>
        [Value]
        public bool? IsOscilloscopeOn
        {
            // Read-only here. The model value is set by ParseXmlElement and then recomputed in
            // ReadXml from the working Retoms, where null means their states are mixed or there
            // are none.
            get { return _infoModel.IsOscilloscopeOn; }
        }

        /// <summary>
        /// Master/slave sync is only reported as enabled when at least two Retoms are working. The
        /// stored flag can still be true with fewer, and it shows up once a second Retom is added.
        /// </summary>
        public bool IsEnabledMasterSlaveSync
        {
            get
            {
                // WorkingRetoms must not be null here; the getter returns null only when the model
                // itself is null.
                if (WorkingRetoms.Count < 2) 
                    return false;
                return _infoModel.IsEnabledMasterSlaveSync;
            }
            set
            {
                // The comparison uses the getter, so with fewer than two Retoms, setting false is
                // a no-op, while setting true stores the flag and raises the notifications even
                // though the getter keeps returning false.
                if (IsEnabledMasterSlaveSync != value)
                {
                    _infoModel.IsEnabledMasterSlaveSync = value;
                    
                    // A master is chosen whenever the stored one is missing or no longer among the
                    // working Retoms, matched by GUID. Example: the master was removed and two
                    // Retoms remain, so the first of them becomes master; with no Retoms the
                    // master is cleared.
                    if (_infoModel.Master == null || WorkingRetoms.Where(p => p.GUID == _infoModel.Master.GUID).Count() < 1)
                    {
                        if (WorkingRetoms.Count > 0)
                        {
                            Master = WorkingRetoms.First();
                        }
                        else
                        {
                            Master = null;
                        }
                    }
                    // Raised directly with a literal false for blocking, and with the new flag as
                    // the new-value argument.
                    if (InfoChangeEvent != null)
                    {
                        InfoChangeEvent(this, new InfoEventArgs(InfoChangeEventEnum.WorkingRetomPropertyChange, this, null, value, "IsEnabledMasterSlaveSync", false));
                    }
                    RaisePropertyChanged("IsEnabledMasterSlaveSync");
                }
            }
        }
        public Retom Master
        {
            get
            {
                // No master is reported below two working Retoms, although _infoModel.Master keeps
                // its stored value and reappears when a second Retom is added.
                if (WorkingRetoms == null || WorkingRetoms.Count < 2) 
                    return null;
                return _infoModel.Master;
            }
            set
            {
                // The comparison uses the getter, which is null below two Retoms; assigning a
                // Retom at that point always passes the check and is stored.
                if (Master != value)
                {
                    _infoModel.Master = value;

                    if (InfoChangeEvent != null)
                    {
                        InfoChangeEvent(this, new InfoEventArgs(InfoChangeEventEnum.WorkingRetomPropertyChange, this, null, value, "Master", false));
                    }
                    RaisePropertyChanged("Master");
                }
            }
        }

        /// <summary>
        /// Время получения изображения предоставляемого осциллографом, с.
        /// </summary>
        [Value]
        public Double OscilloscopeTime
        {
            // Read-only here; it is set by XML loading, which falls back to 5 when the element
            // cannot be read.
            get { return _infoModel.OscilloscopeTime; }
        }

        /// <summary>
        /// A plain flag in the model that raises only PropertyChanged, with no InfoChangeEvent;
        /// WriteXml and ParseXmlElement persist it.
        /// </summary>
        public bool IsGroupDigitalInputs
        {
            get { return _infoModel.IsGroupDigitalInputs; }
            set
            {
                if (IsGroupDigitalInputs != value)
                {
                    _infoModel.IsGroupDigitalInputs = value;
                    RaisePropertyChanged("IsGroupDigitalInputs");
                }
            }
        }

        /// <summary>
        /// Swaps one of the four channel lists. T is the setter's static list type, and exact
        /// typeof comparisons choose which model list to replace and which handlers to move. It
        /// unwires the old list and its items, stores the new list, raises the matching
        /// collection-change event and wires the new list. Any other T leaves everything untouched.
        /// Handlers are instantiated per T, and -= removes the delegate with the same method
        /// instantiation and target that += attached.
        /// </summary>
        private void SetValue<T>(T newValue) where T : System.Collections.IEnumerable
        {
            T oldValue = default(T);
            // Reads the list being replaced. It stays null when the model has none, as on a fresh
            // model in the constructor.
            if (typeof(T) == typeof(IList<AnalogOutputInfo>))
                oldValue = (T)_infoModel.VirtualAnalogOutputChanels;
            else if (typeof(T) == typeof(IList<AnalogInputInfo>))
                oldValue = (T)_infoModel.VirtualAnalogInputChanels;
            else if (typeof(T) == typeof(IList<DigitalOutputInfo>))
                oldValue = (T)_infoModel.VirtualDigitalOutputs;
            else if (typeof(T) == typeof(IList<DigitalInputInfo>))
                oldValue = (T)_infoModel.VirtualDigitalInputs;

            
            
            // Every unsubscription here has to mirror a subscription made in the wiring block
            // further down; a missing one would leave the replaced list reporting into this
            // configuration.
            if (!ReferenceEquals(oldValue, null))
            {
                // Analog lists carry subscriptions on each channel, on its Magnitude, Phase and
                // Freq, on virtual input channels' own child collections, and on the list itself.
                if (typeof(T) == typeof(IList<AnalogOutputInfo>) || typeof(T) == typeof(IList<AnalogInputInfo>))
                {
                    foreach (var item in oldValue)
                    {
                        if (item is INotifyPropertyChanged)
                            (item as INotifyPropertyChanged).PropertyChanged -= AnalogInfoChanels_PropertyChanged<T>;
                        if (item is IAnalogInfo)
                        {
                            if ((item as IAnalogInfo).Magnitude is INotifyPropertyChanged)
                                ((item as IAnalogInfo).Magnitude as INotifyPropertyChanged).PropertyChanged -= AnalogData_PropertyChanged<T>;
                            if ((item as IAnalogInfo).Phase is INotifyPropertyChanged)
                                ((item as IAnalogInfo).Phase as INotifyPropertyChanged).PropertyChanged -= AnalogData_PropertyChanged<T>;
                            if ((item as IAnalogInfo).Freq is INotifyPropertyChanged)
                                ((item as IAnalogInfo).Freq as INotifyPropertyChanged).PropertyChanged -= AnalogData_PropertyChanged<T>;

                            #region + Virtual

                            // Only VirtualAnalogInputInfo items get their child collection watched
                            // by this path; the children's additions and removals are then
                            // reported through VirtualAnalogInfo_CollectionChanged with sender
                            // being that channel.
                            if ((item is VirtualAnalogInputInfo) && (item as VirtualAnalogInputInfo) != null && (item as VirtualAnalogInputInfo) != null)
                                ((INotifyCollectionChanged)(item as VirtualAnalogInputInfo)).CollectionChanged -= VirtualAnalogInfo_CollectionChanged<T>;
                            #endregion
                        }
                    }
                    // The list-level handler is the same generic method as the child-collection
                    // one; that method distinguishes the two by comparing the sender with the
                    // model's lists.
                    if (oldValue is INotifyCollectionChanged)
                        (oldValue as INotifyCollectionChanged).CollectionChanged -= VirtualAnalogInfo_CollectionChanged<T>;
                }
                else if (typeof(T) == typeof(IList<DigitalOutputInfo>) || typeof(T) == typeof(IList<DigitalInputInfo>))
                {
                    // Digital lists carry one subscription per item, plus one on the child
                    // collection of virtual groups whose Childs is not null, plus one on the list.
                    foreach (var item in oldValue)
                    {
                        if (item is INotifyPropertyChanged)
                            (item as INotifyPropertyChanged).PropertyChanged -= DigitalData_PropertyChanged<T>;
                    
                        if ((item is VirtualDigitalInputInfo) && (item as VirtualDigitalInputInfo).Childs != null)
                            (item as VirtualDigitalInputInfo).CollectionChanged -= VirtualDigitalInfo_CollectionChanged<T>;

                        if ((item is VirtualDigitalOutputInfo) && (item as VirtualDigitalOutputInfo).Childs != null)
                            (item as VirtualDigitalOutputInfo).CollectionChanged -= VirtualDigitalInfo_CollectionChanged<T>;
                    }
                    if (oldValue is INotifyCollectionChanged)
                        (oldValue as INotifyCollectionChanged).CollectionChanged -= VirtualDigitalInfo_CollectionChanged<T>;
                }
            }
            
            // The model is updated before the event, so subscribers reading the property get the
            // new list; the old list is passed as a read-only wrapper.
            if (typeof(T) == typeof(IList<AnalogOutputInfo>))
            {
                _infoModel.VirtualAnalogOutputChanels = newValue as IList<AnalogOutputInfo>;
                EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AnalogOutputsCollectionChange, this, (oldValue != null ? new ReadOnlyCollection<AnalogOutputInfo>(oldValue as IList<AnalogOutputInfo>) : null), (newValue != null ? new ReadOnlyCollection<AnalogOutputInfo>(newValue as IList<AnalogOutputInfo>) : null), "VirtualAnalogOutputChanels", _isBlockingEvent), false);
            }
            else if (typeof(T) == typeof(IList<AnalogInputInfo>))
            {
                _infoModel.VirtualAnalogInputChanels = newValue as IList<AnalogInputInfo>;
                EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AnalogInputsCollectionChange, this, (oldValue != null ? new ReadOnlyCollection<AnalogInputInfo>(oldValue as IList<AnalogInputInfo>) : null), (newValue != null ? new ReadOnlyCollection<AnalogInputInfo>(newValue as IList<AnalogInputInfo>) : null), "VirtualAnalogOutputChanels", _isBlockingEvent), false);
            }
            else if (typeof(T) == typeof(IList<DigitalOutputInfo>))
            {
                _infoModel.VirtualDigitalOutputs = newValue as IList<DigitalOutputInfo>;
                EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.DigitalOutputsCollectionChange, this, (oldValue != null ? new ReadOnlyCollection<DigitalOutputInfo>(oldValue as IList<DigitalOutputInfo>) : null), (newValue != null ? new ReadOnlyCollection<DigitalOutputInfo>(newValue as IList<DigitalOutputInfo>) : null), "VirtualAnalogOutputChanels", _isBlockingEvent), false);
            }
            else if (typeof(T) == typeof(IList<DigitalInputInfo>))
            {
                _infoModel.VirtualDigitalInputs = newValue as IList<DigitalInputInfo>;
                EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.DigitalInputsCollectionChange, this, (oldValue != null ? new ReadOnlyCollection<DigitalInputInfo>(oldValue as IList<DigitalInputInfo>) : null), (newValue != null ? new ReadOnlyCollection<DigitalInputInfo>(newValue as IList<DigitalInputInfo>) : null), "VirtualAnalogOutputChanels", _isBlockingEvent), false);
            }
            // A null new list leaves the model without a list and subscribes nothing.
            if (!ReferenceEquals(newValue, null))
            {
                if (typeof(T) == typeof(IList<AnalogOutputInfo>) || typeof(T) == typeof(IList<AnalogInputInfo>))
                {
                    foreach (var item in newValue)
                    {
                        if (item is INotifyPropertyChanged)
                            (item as INotifyPropertyChanged).PropertyChanged += AnalogInfoChanels_PropertyChanged<T>;
                        if (item is IAnalogInfo)
                        {
                            if ((item as IAnalogInfo).Magnitude is INotifyPropertyChanged)
                                ((item as IAnalogInfo).Magnitude as INotifyPropertyChanged).PropertyChanged += AnalogData_PropertyChanged<T>;
                            if ((item as IAnalogInfo).Phase is INotifyPropertyChanged)
                                ((item as IAnalogInfo).Phase as INotifyPropertyChanged).PropertyChanged += AnalogData_PropertyChanged<T>;
                            if ((item as IAnalogInfo).Freq is INotifyPropertyChanged)
                                ((item as IAnalogInfo).Freq as INotifyPropertyChanged).PropertyChanged += AnalogData_PropertyChanged<T>;
                          
                            #region + Virtual

                            if ((item is VirtualAnalogInputInfo) && (item as VirtualAnalogInputInfo) != null && (item as VirtualAnalogInputInfo) != null)
                                ((INotifyCollectionChanged)(item as VirtualAnalogInputInfo)).CollectionChanged += VirtualAnalogInfo_CollectionChanged<T>;
                            #endregion
                        }
                    }
                    // Subscribing to the list itself lets later Add, Remove and Reset on it reach
                    // VirtualAnalogInfo_CollectionChanged with the same T.
                    if (newValue is INotifyCollectionChanged)
                        (newValue as INotifyCollectionChanged).CollectionChanged += VirtualAnalogInfo_CollectionChanged<T>;
                }
                else if (typeof(T) == typeof(IList<DigitalOutputInfo>) || typeof(T) == typeof(IList<DigitalInputInfo>))
                {
                    foreach (var item in newValue)
                    {
                        if (item is INotifyPropertyChanged)
                            (item as INotifyPropertyChanged).PropertyChanged += DigitalData_PropertyChanged<T>;
                       
                        if ((item is VirtualDigitalInputInfo) && (item as VirtualDigitalInputInfo).Childs != null)
                            (item as VirtualDigitalInputInfo).CollectionChanged += VirtualDigitalInfo_CollectionChanged<T>;
                        
                        if ((item is VirtualDigitalOutputInfo) && (item as VirtualDigitalOutputInfo).Childs != null)
                            (item as VirtualDigitalOutputInfo).CollectionChanged += VirtualDigitalInfo_CollectionChanged<T>;
                    }
                    if (newValue is INotifyCollectionChanged)
                        (newValue as INotifyCollectionChanged).CollectionChanged += VirtualDigitalInfo_CollectionChanged<T>;
                }
            }
        }

        /// <summary>
        /// Handles changes both of a top-level analog channel list and of a virtual channel's own
        /// children. isEquals tells them apart: only top-level additions and removals get their
        /// items wired or unwired, while nested changes are only reported. Top-level changes raise
        /// the Virtual…CollectionChange kind, nested ones the Add…CollectionChange kind. Replace
        /// and Move are ignored.
        /// </summary>
        private void VirtualAnalogInfo_CollectionChanged<T>(object sender, NotifyCollectionChangedEventArgs e)
        {
            // For list types that do not override Equals this is an identity test against the
            // model's current lists, so a list that is no longer in the model counts as nested.
            bool isEquals = sender.Equals(_infoModel.VirtualAnalogOutputChanels) || sender.Equals(_infoModel.VirtualAnalogInputChanels) || sender.Equals(_infoModel.VirtualAuxDCChanels);
                
            switch (e.Action)
            {
                // Items must implement IAnalogInfo or the foreach cast throws. Each new channel
                // gets the same subscriptions SetValue attaches, so channels added later report
                // like those present at assignment.
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems == null)
                        break;
                    if (isEquals)
                    {
                        foreach (IAnalogInfo chanel in e.NewItems)
                        {
                            if (chanel is INotifyPropertyChanged)
                                (chanel as INotifyPropertyChanged).PropertyChanged += AnalogInfoChanels_PropertyChanged<T>;
                            if (chanel.Magnitude is INotifyPropertyChanged)
                                (chanel.Magnitude as INotifyPropertyChanged).PropertyChanged += AnalogData_PropertyChanged<T>;
                            if (chanel.Phase is INotifyPropertyChanged)
                                (chanel.Phase as INotifyPropertyChanged).PropertyChanged += AnalogData_PropertyChanged<T>;
                            if (chanel.Freq is INotifyPropertyChanged)
                                (chanel.Freq as INotifyPropertyChanged).PropertyChanged += AnalogData_PropertyChanged<T>;

                            #region + Virtual

                            // Here both virtual input and virtual output channels have their child
                            // collections watched, so their later child changes come back into
                            // this handler as nested changes.
                            if ((chanel is VirtualAnalogInputInfo) && (chanel as VirtualAnalogInputInfo) != null && (chanel as VirtualAnalogInputInfo) != null)
                                ((INotifyCollectionChanged)(chanel as VirtualAnalogInputInfo)).CollectionChanged += VirtualAnalogInfo_CollectionChanged<T>;
                            if ((chanel is VirtualAnalogOutputInfo) && (chanel as VirtualAnalogOutputInfo) != null && (chanel as VirtualAnalogOutputInfo) != null)
                                ((INotifyCollectionChanged)(chanel as VirtualAnalogOutputInfo)).CollectionChanged += VirtualAnalogInfo_CollectionChanged<T>;
                            #endregion
                        }
                    }
                    // The event's source is the collection that changed, not this configuration,
                    // and NewItems is passed as the new-value argument.
                    if (typeof(T) == typeof(IList<AnalogOutputInfo>))
                    {
                        EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(isEquals ? InfoChangeEventEnum.VirtualAnalogOutputsCollectionChange : InfoChangeEventEnum.AddAnalogOutputsCollectionChange, sender, null, e.NewItems, "VirtualAnalogOutputChanels", _isBlockingEvent), false);

                    }
                    else if (typeof(T) == typeof(IList<AnalogInputInfo>))
                    {
                        EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(isEquals ? InfoChangeEventEnum.VirtualAnalogInputsCollectionChange : InfoChangeEventEnum.AddAnalogInputsCollectionChange, sender, null, e.NewItems, "VirtualAnalogInputChanels", _isBlockingEvent), false);
                    }
                    break;
                // Mirrors Add, so a removed channel and its sub-objects stop reporting into this
                // configuration.
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems == null)
                        break;
                    if (isEquals)
                    {
                        foreach (IAnalogInfo chanel in e.OldItems)
                        {
                            if (chanel is INotifyPropertyChanged)
                                (chanel as INotifyPropertyChanged).PropertyChanged -= AnalogInfoChanels_PropertyChanged<T>;
                            if (chanel.Magnitude is INotifyPropertyChanged)
                                (chanel.Magnitude as INotifyPropertyChanged).PropertyChanged -= AnalogData_PropertyChanged<T>;
                            if (chanel.Phase is INotifyPropertyChanged)
                                (chanel.Phase as INotifyPropertyChanged).PropertyChanged -= AnalogData_PropertyChanged<T>;
                            if (chanel.Freq is INotifyPropertyChanged)
                                (chanel.Freq as INotifyPropertyChanged).PropertyChanged -= AnalogData_PropertyChanged<T>;

                            #region + Virtual

                            if ((chanel is VirtualAnalogInputInfo) && (chanel as VirtualAnalogInputInfo) != null && (chanel as VirtualAnalogInputInfo) != null)
                                ((INotifyCollectionChanged)(chanel as VirtualAnalogInputInfo)).CollectionChanged -= VirtualAnalogInfo_CollectionChanged<T>;
                            if ((chanel is VirtualAnalogOutputInfo) && (chanel as VirtualAnalogOutputInfo) != null && (chanel as VirtualAnalogOutputInfo) != null)
                                ((INotifyCollectionChanged)(chanel as VirtualAnalogOutputInfo)).CollectionChanged -= VirtualAnalogInfo_CollectionChanged<T>;
                            #endregion
                        }
                    }
                    if (typeof(T) == typeof(IList<AnalogOutputInfo>))
                    {
                        EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(isEquals ? InfoChangeEventEnum.VirtualAnalogOutputsCollectionChange : InfoChangeEventEnum.AddAnalogOutputsCollectionChange, sender, e.OldItems, null, "VirtualAnalogOutputChanels", _isBlockingEvent), false);

                    }
                    else if (typeof(T) == typeof(IList<AnalogInputInfo>))
                    {
                        EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(isEquals ? InfoChangeEventEnum.VirtualAnalogInputsCollectionChange : InfoChangeEventEnum.AddAnalogInputsCollectionChange, sender, e.OldItems, null, "VirtualAnalogInputChanels", _isBlockingEvent), false);
                    }
                    break;
                // Reset carries no items, so nothing is rewired; only a notification with empty
                // old and new items is raised.
                case NotifyCollectionChangedAction.Reset:
                    if (typeof(T) == typeof(IList<AnalogOutputInfo>))
                    {
                        EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(isEquals ? InfoChangeEventEnum.VirtualAnalogOutputsCollectionChange : InfoChangeEventEnum.AddAnalogOutputsCollectionChange, sender, null, null, "VirtualAnalogOutputChanels", _isBlockingEvent), false);
                    }
                    else if (typeof(T) == typeof(IList<AnalogInputInfo>))
                    {
                        EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(isEquals ? InfoChangeEventEnum.VirtualAnalogInputsCollectionChange : InfoChangeEventEnum.AddAnalogInputsCollectionChange, sender, null, null, "VirtualAnalogInputChanels", _isBlockingEvent), false);
                    }
                    break;
            }
        }

        /// <summary>
        /// The digital counterpart of VirtualAnalogInfo_CollectionChanged. Top-level lists are
        /// recognised by comparison with the model's two digital lists, only their additions and
        /// removals are rewired, and every change is reported with the Virtual… or Add… kind chosen
        /// by isEquals. Replace and Move are ignored.
        /// </summary>
        private void VirtualDigitalInfo_CollectionChanged<T>(object sender, NotifyCollectionChangedEventArgs e)
        {
            bool isEquals = sender.Equals(_infoModel.VirtualDigitalInputs) || sender.Equals(_infoModel.VirtualDigitalOutputs);

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems == null)
                        break;
                    if (isEquals)
                    {
                        // Items must implement IDigitalData or the cast throws. Virtual groups
                        // have their children watched only when Childs is not null, matching the
                        // test used when unwiring.
                        foreach (IDigitalData chanel in e.NewItems)
                        {
                            if (chanel is INotifyPropertyChanged)
                                (chanel as INotifyPropertyChanged).PropertyChanged += DigitalData_PropertyChanged<T>;
                            #region + Virtual
                            if ((chanel is VirtualDigitalInputInfo) && (chanel as VirtualDigitalInputInfo).Childs != null)
                                (chanel as VirtualDigitalInputInfo).CollectionChanged += VirtualDigitalInfo_CollectionChanged<T>;
                            if ((chanel is VirtualDigitalOutputInfo) && (chanel as VirtualDigitalOutputInfo).Childs != null)
                                (chanel as VirtualDigitalOutputInfo).CollectionChanged += VirtualDigitalInfo_CollectionChanged<T>;
                            #endregion
                        }
                    }
                    if (typeof(T) == typeof(IList<DigitalOutputInfo>))
                    {
                        EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(isEquals ? InfoChangeEventEnum.VirtualDigitalOutputsCollectionChange : InfoChangeEventEnum.AddDigitalOutputsCollectionChange, sender, null, e.NewItems, "VirtualDigitalOutputChanels", _isBlockingEvent), false);
                    }
                    else if (typeof(T) == typeof(IList<DigitalInputInfo>))
                    {
                        EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(isEquals ? InfoChangeEventEnum.VirtualDigitalInputsCollectionChange : InfoChangeEventEnum.AddDigitalInputsCollectionChange, sender, null, e.NewItems, "VirtualDigitalInputChanels", _isBlockingEvent), false);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems == null)
                        break;
                    if (isEquals)
                    {
                        foreach (IDigitalData chanel in e.OldItems)
                        {
                            if (chanel is INotifyPropertyChanged)
                                (chanel as INotifyPropertyChanged).PropertyChanged -= DigitalData_PropertyChanged<T>;
                            #region + Virtual
                            if ((chanel is VirtualDigitalInputInfo) && (chanel as VirtualDigitalInputInfo).Childs != null)
                                (chanel as VirtualDigitalInputInfo).CollectionChanged -= VirtualDigitalInfo_CollectionChanged<T>;
                            if ((chanel is VirtualDigitalOutputInfo) && (chanel as VirtualDigitalOutputInfo).Childs != null)
                                (chanel as VirtualDigitalOutputInfo).CollectionChanged -= VirtualDigitalInfo_CollectionChanged<T>;
                            #endregion
                        }
                    }
                    if (typeof(T) == typeof(IList<DigitalOutputInfo>))
                    {
                        EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(isEquals ? InfoChangeEventEnum.VirtualDigitalOutputsCollectionChange : InfoChangeEventEnum.AddDigitalOutputsCollectionChange, sender, e.OldItems, null, "VirtualDigitalOutputChanels", _isBlockingEvent), false);
                    }
                    else if (typeof(T) == typeof(IList<DigitalInputInfo>))
                    {
                        EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(isEquals ? InfoChangeEventEnum.VirtualDigitalInputsCollectionChange : InfoChangeEventEnum.AddDigitalInputsCollectionChange, sender, e.OldItems, null, "VirtualDigitalInputChanels", _isBlockingEvent), false);
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    if (typeof(T) == typeof(IList<DigitalOutputInfo>))
                    {
                        EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(isEquals ? InfoChangeEventEnum.VirtualDigitalOutputsCollectionChange : InfoChangeEventEnum.AddDigitalOutputsCollectionChange, sender, null, null, "VirtualDigitalOutputChanels", _isBlockingEvent), false);
                    }
                    else if (typeof(T) == typeof(IList<DigitalInputInfo>))
                    {
                        EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(isEquals ? InfoChangeEventEnum.VirtualDigitalInputsCollectionChange : InfoChangeEventEnum.AddDigitalInputsCollectionChange, sender, null, null, "VirtualDigitalInputChanels", _isBlockingEvent), false);
                    }
                    break;

            }
        }

        /// <summary>
        /// Turns a property change on an analog channel into AnalogOutputValueChange or
        /// AnalogInputValueChange, carrying the property's current value read back from the
        /// channel. A sender that is not IAnalogInfo, or a property name not listed, is ignored.
        /// </summary>
        private void AnalogInfoChanels_PropertyChanged<T>(object sender, PropertyChangedEventArgs e)
        {
            IAnalogInfo chanel = sender as IAnalogInfo;
            if (chanel == null)
                return;
            // The name must match exactly; the value passed on is the one the channel holds when
            // the handler runs.
            switch (e.PropertyName)
            {
                case "IsEnabled":
                    if (typeof(T) == typeof(IList<AnalogOutputInfo>))
                    {
                        EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AnalogOutputValueChange, sender, null, chanel.IsEnabled, e.PropertyName, _isBlockingEvent), false);
                    }
                    else if (typeof(T) == typeof(IList<AnalogInputInfo>))
                    {
                        EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AnalogInputValueChange, sender, null, chanel.IsEnabled, e.PropertyName, _isBlockingEvent), false);
                    }
                    break;
                case "Name":
                    if (typeof(T) == typeof(IList<AnalogOutputInfo>))
                    {
                        EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AnalogOutputValueChange, sender, null, chanel.Name, e.PropertyName, _isBlockingEvent), false);
                    }
                    else if (typeof(T) == typeof(IList<AnalogInputInfo>))
                    {
                        EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AnalogInputValueChange, sender, null, chanel.Name, e.PropertyName, _isBlockingEvent), false);
                    }
                    break;
                case "SourceType":
                    {
                        if (typeof(T) == typeof(IList<AnalogOutputInfo>))
                        {
                            EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AnalogOutputValueChange, sender, null, chanel.SourceType, e.PropertyName, _isBlockingEvent), false);
                        }
                        else if (typeof(T) == typeof(IList<AnalogInputInfo>))
                        {
                            EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AnalogInputValueChange, sender, null, chanel.SourceType, e.PropertyName, _isBlockingEvent), false);
                        }
                    }
                    break;
                case "ChanelType":
                    {
                        if (typeof(T) == typeof(IList<AnalogOutputInfo>))
                        {
                            EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AnalogOutputValueChange, sender, null, chanel.ChanelType, e.PropertyName, _isBlockingEvent), false);
                        }
                        else if (typeof(T) == typeof(IList<AnalogInputInfo>))
                        {
                            EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AnalogInputValueChange, sender, null, chanel.ChanelType, e.PropertyName, _isBlockingEvent), false);
                        }
                    }
                    break;
                // Union exists only on virtual channels: the direct casts throw if an output
                // channel is not VirtualAnalogOutputInfo or an input channel is not
                // VirtualAnalogInputInfo.
                case "Union":
                    if (typeof(T) == typeof(IList<AnalogOutputInfo>))
                    {
                        EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AnalogOutputValueChange, sender, null, (((VirtualAnalogOutputInfo)chanel).Union), e.PropertyName, _isBlockingEvent), false);
                    }
                    else if (typeof(T) == typeof(IList<AnalogInputInfo>))
                    {
                        EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AnalogInputValueChange, sender, null, (((VirtualAnalogInputInfo)chanel).Union), e.PropertyName, _isBlockingEvent), false);
                    }
                    break;
                // For inputs the range is read through a cast to VirtualAnalogInputInfo, so a
                // plain input channel raising SelectedRange makes the cast throw.
                case "SelectedRange":
                    if (typeof(T) == typeof(IList<AnalogOutputInfo>))
                    {
                        EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AnalogOutputValueChange, sender, null, chanel.SelectedRange, e.PropertyName, _isBlockingEvent), false);
                    }
                    else if (typeof(T) == typeof(IList<AnalogInputInfo>))
                    {
                        EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AnalogInputValueChange, sender, null, (((VirtualAnalogInputInfo)chanel).SelectedRange), e.PropertyName, _isBlockingEvent), false);
                    }
                    break;
                // Only output channels report SystemOscillator; the same change on an input
                // channel raises nothing.
                case "SystemOscillator":
                    if (typeof(T) == typeof(IList<AnalogOutputInfo>))
                    {
                        EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AnalogOutputValueChange, sender, null, (((AnalogOutputInfo)chanel).SystemOscillator), e.PropertyName, _isBlockingEvent), false);
                    }
                    break;
                }
        }
        
        /// <summary>
        /// Reports changes on a channel's Magnitude, Phase or Freq sub-object. The source passed on
        /// is the sub-object itself, so subscribers cannot tell from it which channel it belongs
        /// to.
        /// </summary>
        private void AnalogData_PropertyChanged<T>(object sender, PropertyChangedEventArgs e)
        {
            IAnalogData chanelParam = sender as IAnalogData;
            if (chanelParam == null)
                return;
            // Only Min, Max, Step and Value are forwarded; any other name is ignored.
            switch (e.PropertyName)
            {
                case "Min":
                    if (typeof(T) == typeof(IList<AnalogOutputInfo>))
                    {
                        EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AnalogOutputValueChange, sender, null, chanelParam.Min, e.PropertyName, _isBlockingEvent), false);
                    }
                    else if (typeof(T) == typeof(IList<AnalogInputInfo>))
                    {
                        EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AnalogInputValueChange, sender, null, chanelParam.Min, e.PropertyName, _isBlockingEvent), false);
                    }
                    break;
                case "Max":
                    if (typeof(T) == typeof(IList<AnalogOutputInfo>))
                    {
                        EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AnalogOutputValueChange, sender, null, chanelParam.Max, e.PropertyName, _isBlockingEvent), false);
                    }
                    else if (typeof(T) == typeof(IList<AnalogInputInfo>))
                    {
                        EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AnalogInputValueChange, sender, null, chanelParam.Max, e.PropertyName, _isBlockingEvent), false);
                    }
                    break;
                case "Step":
                    if (typeof(T) == typeof(IList<AnalogOutputInfo>))
                    {
                        EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AnalogOutputValueChange, sender, null, chanelParam.Step, e.PropertyName, _isBlockingEvent), false);
                    }
                    else if (typeof(T) == typeof(IList<AnalogInputInfo>))
                    {
                        EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AnalogInputValueChange, sender, null, chanelParam.Step, e.PropertyName, _isBlockingEvent), false);
                    }
                    break;
                case "Value":
                    if (typeof(T) == typeof(IList<AnalogOutputInfo>))
                    {
                        EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AnalogOutputValueChange, sender, null, chanelParam.Value, e.PropertyName, _isBlockingEvent), false);
                    }
                    else if (typeof(T) == typeof(IList<AnalogInputInfo>))
                    {
                        EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.AnalogInputValueChange, sender, null, chanelParam.Value, e.PropertyName, _isBlockingEvent), false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Turns a property change on a digital channel into DigitalOutputValueChange or
        /// DigitalInputValueChange with the current value. The properties available depend on the
        /// concrete type: Trigger uses as-casts to DigitalOutputInfo or DigitalInputInfo, which
        /// yield null and throw on access when the sender is another IDigitalData.
        /// </summary>
        private void DigitalData_PropertyChanged<T>(object sender, PropertyChangedEventArgs e)
        {
            IDigitalData chanelParam = sender as IDigitalData;
            if (chanelParam == null)
                return;
            // Name, Value and Time are read through IDigitalData and are reported for both inputs
            // and outputs.
            switch (e.PropertyName)
            {
                case "Name":
                   {
                        if (typeof(T) == typeof(IList<DigitalOutputInfo>))
                        {
                            EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.DigitalOutputValueChange, sender, null, chanelParam.Name, e.PropertyName, false), _isBlockingEvent);
                        }
                        else if (typeof(T) == typeof(IList<DigitalInputInfo>))
                        {
                            EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.DigitalInputValueChange, sender, null, chanelParam.Name, e.PropertyName, false), _isBlockingEvent);
                        }
                    }
                    break;
                case "Value":
                    {
                        if (typeof(T) == typeof(IList<DigitalOutputInfo>))
                        {
                            EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.DigitalOutputValueChange, sender, null, chanelParam.Value, e.PropertyName, false), _isBlockingEvent);
                        }
                        else if (typeof(T) == typeof(IList<DigitalInputInfo>))
                        {
                            EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.DigitalInputValueChange, sender, null, chanelParam.Value, e.PropertyName, false), _isBlockingEvent);
                        }
                    }
                    break;
                case "Time":
                    {
                        if (typeof(T) == typeof(IList<DigitalOutputInfo>))
                        {
                            EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.DigitalOutputValueChange, sender, null, chanelParam.Time, e.PropertyName, false), _isBlockingEvent);
                        }
                        else if (typeof(T) == typeof(IList<DigitalInputInfo>))
                        {
                            EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.DigitalInputValueChange, sender, null, chanelParam.Time, e.PropertyName, false), _isBlockingEvent);
                        }
                    }
                    break;
                case "Trigger":
                    {
                        if (typeof(T) == typeof(IList<DigitalOutputInfo>))
                        {
                            EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.DigitalOutputValueChange, sender, null, (chanelParam as DigitalOutputInfo).Trigger, e.PropertyName, false), _isBlockingEvent);
                        }
                        else if (typeof(T) == typeof(IList<DigitalInputInfo>))
                        {
                            EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.DigitalInputValueChange, sender, null, (chanelParam as DigitalInputInfo).Trigger, e.PropertyName, false), _isBlockingEvent);
                        }
                    }
                    break;
                // Delay, Hold and InitState are output-only: for inputs these names raise nothing.
                case "Delay":
                    {
                        if (typeof(T) == typeof(IList<DigitalOutputInfo>))
                        {
                            EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.DigitalOutputValueChange, sender, null, (chanelParam as DigitalOutputInfo).Delay, e.PropertyName, false), _isBlockingEvent);
                        }
                    }
                    break;
                case "Hold":
                    {
                        if (typeof(T) == typeof(IList<DigitalOutputInfo>))
                        {
                            EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.DigitalOutputValueChange, sender, null, (chanelParam as DigitalOutputInfo).Hold, e.PropertyName, false), _isBlockingEvent);
                        }
                    }
                    break;
                case "InitState":
                    {
                        if (typeof(T) == typeof(IList<DigitalOutputInfo>))
                        {
                            EventHandlerEx.InvokeEx<InfoEventArgs>(this.InfoChangeEvent, this, new InfoEventArgs(InfoChangeEventEnum.DigitalOutputValueChange, sender, null, (chanelParam as DigitalOutputInfo).InitState, e.PropertyName, false), _isBlockingEvent);
                        }
                    }
                    break;
            }
        }
        #endregion

        #region Внешняя служебная модель

        /// <summary>
        /// Возвращает и задает модель калибровки с входным выходными аналоговыми и цифровыми каналами, ретомами и т.п.
        /// </summary>
        public InfoModel Model
        {
            // The model is the single store behind every collection and flag property of this
            // class.
            get { return _infoModel; }
            protected set
            {
                // Reference check only. Swapping the model does not move any collection or item
                // subscriptions made by the property setters, nor the output-groups handler from
                // the constructor, and it raises no per-collection InfoChangeEvent. Listeners get
                // InfoModelChange with the new model and then PropertyChanged for Model.
                if (_infoModel != value)
                {
                    _infoModel = value;

                    if (InfoModelChange != null)
                        InfoModelChange(this, new InfoModelEventArg(_infoModel));
                    RaisePropertyChanged("Model");
                }
            }
        }

        #region Событие смены модели калибровки

        /// <summary>
        /// Raised only by the Model setter, after the new model is stored.
        /// </summary>
        public event EventHandler<InfoModelEventArg> InfoModelChange;

        #endregion

        #endregion

        /// <summary>
        /// Признак загрузки из XML
        /// </summary>
        [NoMagic]
        protected bool IsLoadingXML { get; private set; }

        #region XML init/serialization

        /// <summary>
        /// Пишет калибровочную информацию в XML.
        /// </summary>
        /// <param name="writer"></param>
        public override void WriteXml(XmlWriter writer)
        {
            // Attributes can only be written before any child content of the element, so
            // IsDemoMode must come before base.WriteXml writes its elements; ReadXml reads it back
            // from the same place.
            writer.WriteAttributeString("IsDemoMode", XmlConvert.ToString(Model.IsDemoMode));

            // The base class writes its own part between this attribute and the configuration
            // elements below.
            base.WriteXml(writer);

            // A null flag produces an empty element, which ParseXmlElement reads back as null.
            writer.WriteStartElement("IsOscilloscopeOn");
            if (IsOscilloscopeOn.HasValue)
                writer.WriteValue(IsOscilloscopeOn);
            writer.WriteEndElement();

            writer.WriteStartElement("OscilloscopeTime");
            writer.WriteValue(OscilloscopeTime);
            writer.WriteEndElement();

            // The settings are wrapped in an element named OsilloscopeConfig, the name
            // ParseXmlElement matches to hand the reader to the same instance.
            if (_oscillConfig!=null)
            {
                    writer.WriteStartElement("OsilloscopeConfig");
                _oscillConfig.WriteXml(writer);
                    writer.WriteEndElement();
            }
            
            // Only the groups are written for each channel kind. On reading, ParseXmlElement
            // rebuilds each flat channel list from the groups' members, so a channel held by no
            // group is dropped. WorkingRetoms is written before IsEnabledMasterSlaveSync because
            // the master is restored by looking up its GUID among Retoms already read.
            WriteXmlChild(writer, Model.WorkingRetoms, "WorkingRetoms");
            WriteXmlChild(writer, Model.VirtualAnalogOutputGroups, "AnalogOutputGroups");
            WriteXmlChild(writer, Model.VirtualAnalogInputGroups, "AnalogInputGroups");
            WriteXmlChild(writer, Model.VirtualDigitalOutputGroups, "DigitalOutputGroups");
            WriteXmlChild(writer, Model.VirtualDigitalInputGroups, "DigitalInputGroups");
            WriteXmlChild(writer, Model.VirtualAuxDCChanels, "AuxDCChanels");

            // The getter's value is written, which is False whenever fewer than two Retoms are
            // working, whatever the model stores. bool.ToString gives True or False, which
            // bool.TryParse in ParseXmlElement accepts.
            writer.WriteStartElement("IsEnabledMasterSlaveSync");
            writer.WriteAttributeString("Value", IsEnabledMasterSlaveSync.ToString());
            // Master is also null below two working Retoms. That leaves the element empty, and
            // ParseXmlElement reads an empty element as no master.
            if (Master != null)
            {
                writer.WriteString(Master.GUID.ToString());
            }
            writer.WriteEndElement();

            // XmlConvert writes the lowercase true or false that XmlConvert.ToBoolean reads back.
            writer.WriteElementString("IsGroupDigitalInputs", XmlConvert.ToString(IsGroupDigitalInputs));
        }


        /// <summary>
        /// чтение из стандартного XML-формата калибровочной информации.
        /// </summary>
        /// <param name="reader"> .xml из которого читается информация об объекте 
        /// </param>
        public override void ReadXml(XmlReader reader)
        {
            // Stays true for the whole of the attribute reading, base.ReadXml and the oscilloscope
            // derivation below.
            IsLoadingXML = true;

            try
            {
                // XmlConvert.ToBoolean throws on a missing or malformed attribute; the exception
                // is logged and the model keeps its previous IsDemoMode.
                Model.IsDemoMode = XmlConvert.ToBoolean(reader["IsDemoMode"]);
            }
            catch (Exception e)
            {
                Logging.LogWriteException(e);
            }
            try
            {
                // Attributes are read while the reader is still on this element's start tag,
                // before base.ReadXml consumes it. Enum.TryParse does not throw on a missing or
                // unknown name; it returns false and leaves the enum's default value, and the
                // catch sets NA only if something does throw.
                Enum.TryParse(reader["InfoChangeType"], out m_eInfoChangeType);
            }
            catch (Exception e)
            {
                Logging.LogWriteException(e);
                m_eInfoChangeType = InfoChangeEventEnum.NA;
            }
            
            // The element's children are processed from here, each one passing through
            // ParseXmlElement below.
            base.ReadXml(reader);
            //установка общего состояния
            bool isOn = false, isOff = false;

            // The configuration-wide oscilloscope flag is recomputed from the Retoms just read,
            // replacing whatever the IsOscilloscopeOn element set. Example: Retoms that are on,
            // off and on set both isOn and isOff, giving null. All on gives true, all off gives
            // false, and no Retoms at all leaves both false and also gives null.
            foreach (Retom retom in WorkingRetoms)
            {
                if (retom.IsOscilloscopeOn)
                    isOn = true;
                else
                    isOff = true;
            }

            if (isOn && !isOff)
                _infoModel.IsOscilloscopeOn = true;

            else if (!isOn && isOff != false)
                _infoModel.IsOscilloscopeOn = false;
            else
                _infoModel.IsOscilloscopeOn = null;

            // Cleared only after the derived flag is stored.
            IsLoadingXML = false;
        }

        /// <summary>
        /// чтение из стандартного XML-формата калибровочной информации, но только одного XML-элемента.
        /// Этот метод следует перегрузить для чтения из XML-элементов тех данных, которые относятся
        /// к конкректному классу.
        /// </summary>
        /// <param name="reader"></param>
        protected override void ParseXmlElement(XmlReader reader)
        {
            // Handles one child element chosen by its local name. Each branch reads the element
            // and advances past it; names not handled here go to the base class.
            if (reader.LocalName == "OsilloscopeConfig")
            {
                // The existing settings object is refilled rather than replaced, so the reference
                // returned by OscillConfig stays valid.
                if (_oscillConfig == null)
                {
                    _oscillConfig = new OsilloscopeConfig(this);
                }
                    _oscillConfig.ReadXml(reader);
                return;
            }
            // The flag is taken from the Value attribute, and the master from the element text, a
            // GUID looked up among the working Retoms already read. The flag is assigned first,
            // because its setter may choose a default master that the text then overrides.
            if (reader.LocalName == "IsEnabledMasterSlaveSync")
            {
                {
                    // необходимо для фиксации IsEnabledMasterSlaveSync, т.к.
                    // если сделать это методом записи самого объекта, то  
                    // будем иметь дело с факультативным обьектом 
                    // поэтому фиксируем здесь
                    string lbIsEnabledSlave = reader["Value"];
                    bool lIsEnabledMasterSlaveSync;
                    // An unparsable Value leaves the flag as it was. A parsed value goes through
                    // the setter, which raises events and, when the stored master is missing or no
                    // longer working, picks the first working Retom.
                    if (bool.TryParse(lbIsEnabledSlave, out lIsEnabledMasterSlaveSync))
                    {
                        IsEnabledMasterSlaveSync = lIsEnabledMasterSlaveSync;
                    }
                    // An empty element means no master was written; Read moves past it and Master
                    // is cleared.
                    if (reader.IsEmptyElement)
                    {
                        reader.Read();
                        Master = null;
                        return;
                    }
                    // ReadStartElement and ReadString move onto and read the text content, and
                    // ReadEndElement below consumes the closing tag.
                    reader.ReadStartElement();
                    string masterGuid = reader.ReadString();
                    Guid guid; 
                    // An unparsable GUID leaves the master chosen by the flag setter. A valid GUID
                    // that matches no working Retom clears it.
                    if (Guid.TryParse(masterGuid, out guid))
                    {
                        IEnumerable<Retom> retoms = WorkingRetoms.Where(p => p.GUID == guid);
                        if (retoms.Count() > 0)
                        {
                            Master = retoms.First();
                        }
                        else
                        {
                            Master = null;
                        }
                    }
                    reader.ReadEndElement();
                }
                return;
            }
            else
            {
                // For the IsOscilloscopeOn and OscilloscopeTime elements, the value is loaded only
                // when IsLoadValue approves this [Value]-marked property; otherwise the element
                // goes to the base handler.
                if (reader.LocalName == "IsOscilloscopeOn")
                {
                    if (ValueAttributeExtensions.IsLoadValue(this, "IsOscilloscopeOn"))
                    {
                        // Empty means null, mirroring WriteXml; Read advances past the element.
                        if (reader.IsEmptyElement)
                        {
                            _infoModel.IsOscilloscopeOn = null;
                            reader.Read();
                            return;
                        }

                        try
                        {
                            // Unreadable text is logged and treated as false. ReadXml later
                            // replaces this value with the one derived from the working Retoms.
                            _infoModel.IsOscilloscopeOn = XmlConvert.ToBoolean(reader.ReadElementContentAsString());
                        }
                        catch (Exception ex)
                        {
                            Logging.LogWriteException(ex);
                            _infoModel.IsOscilloscopeOn = false;
                        }
                    }
                    else
                    {
                        base.ParseXmlElement(reader);
                    }
                }
                else if (reader.LocalName == "OscilloscopeTime")
                {
                    // The fallback of 5 in the catch below matches the constructor's default.
                    if (ValueAttributeExtensions.IsLoadValue(this, "OscilloscopeTime"))
                    {
                        try
                        {
                            _infoModel.OscilloscopeTime = reader.ReadElementContentAsDouble();
                        }
                        catch (Exception e)
                        {
                            Logging.LogWriteException(e);
                            _infoModel.OscilloscopeTime = 5d;
                        }
                    }
                    else
                    {
                        base.ParseXmlElement(reader);
                    }
                }
                else if (reader.LocalName == "WorkingRetoms")
                {
                    // The model's own list is handed to ReadXmlChild, which reads the Retoms into
                    // it.
                    IList<Retom> collection = Model.WorkingRetoms;
                    ReadXmlChild(this, reader, ref collection);
                }
                else if (reader.LocalName == "AnalogOutputGroups")
                {
                    IList<VirtualAnalogOutputInfo> collection = Model.VirtualAnalogOutputGroups;
                    ReadXmlChild(this, reader, ref collection);

                    // After the groups are read, the flat output list is made to match the groups'
                    // members in group order. analogOutputCounter is the position the next member
                    // must occupy, and members already there, by reference and GUID, are left
                    // alone.
                    int analogOutputCounter = 0;
                    for (int k = 0; k < Model.VirtualAnalogOutputGroups.Count; k++)
                    {
                        VirtualAnalogOutputInfo group = Model.VirtualAnalogOutputGroups[k];
                        for (int j = 0; j < group.Count; j++)
                        {
                            AnalogOutputInfo chanel = (AnalogOutputInfo)group[j];
                            // Example: groups [A,B] and [C], flat list [C,X]. A is inserted at 0,
                            // giving [A,C,X]; B is inserted at 1, giving [A,B,C,X]; C already sits
                            // at 2; the loop below then removes X, leaving [A,B,C].
                            if (Model.VirtualAnalogOutputChanels.Count <= analogOutputCounter)
                            {
                                Model.VirtualAnalogOutputChanels.Insert(analogOutputCounter, chanel);
                            }
                            else if (!ReferenceEquals(Model.VirtualAnalogOutputChanels[analogOutputCounter], chanel) || Model.VirtualAnalogOutputChanels[analogOutputCounter].GUID != chanel.GUID)
                            {
                                // A member found elsewhere in the list is moved rather than
                                // duplicated; Contains uses the channel type's Equals.
                                if (Model.VirtualAnalogOutputChanels.Contains(chanel))
                                {
                                    Model.VirtualAnalogOutputChanels.Remove(chanel);
                                    Model.VirtualAnalogOutputChanels.Insert(analogOutputCounter, chanel);
                                }
                                else
                                {
                                    Model.VirtualAnalogOutputChanels.Insert(analogOutputCounter, chanel);
                                }
                            }
                            analogOutputCounter++;
                        }
                    }
                    // Anything past the last group member belongs to no group and is removed.
                    while (analogOutputCounter < Model.VirtualAnalogOutputChanels.Count)
                    {
                        Model.VirtualAnalogOutputChanels.RemoveAt(analogOutputCounter);
                    }
                }
                else if (reader.LocalName == "AnalogInputGroups")
                {
                    IList<VirtualAnalogInputInfo> collection = Model.VirtualAnalogInputGroups;
                    ReadXmlChild(this, reader, ref collection);

                    // The same flattening for analog inputs; group members are taken as
                    // VirtualAnalogInputInfo.
                    int analogInputCounter = 0;
                    for (int k = 0; k < Model.VirtualAnalogInputGroups.Count; k++)
                    {
                        VirtualAnalogInputInfo group = Model.VirtualAnalogInputGroups[k];
                        for (int j = 0; j < group.Count; j++)
                        {
                            VirtualAnalogInputInfo chanel = group[j] as VirtualAnalogInputInfo;
                            if (Model.VirtualAnalogInputChanels.Count <= analogInputCounter)
                            {
                                Model.VirtualAnalogInputChanels.Insert(analogInputCounter, chanel);
                            }
                            else if (!ReferenceEquals(Model.VirtualAnalogInputChanels[analogInputCounter], chanel) || Model.VirtualAnalogInputChanels[analogInputCounter].GUID != chanel.GUID)
                            {
                                if (Model.VirtualAnalogInputChanels.Contains(chanel))
                                {
                                    Model.VirtualAnalogInputChanels.Remove(chanel);
                                    Model.VirtualAnalogInputChanels.Insert(analogInputCounter, chanel);
                                }
                                else
                                {
                                    Model.VirtualAnalogInputChanels.Insert(analogInputCounter, chanel);
                                }
                            }
                            analogInputCounter++;
                        }
                    }
                    while (analogInputCounter < Model.VirtualAnalogInputChanels.Count)
                    {
                        Model.VirtualAnalogInputChanels.RemoveAt(analogInputCounter);
                    }
                }
                else if (reader.LocalName == "DigitalOutputGroups")
                {
                    IList<VirtualDigitalOutputInfo> collection = Model.VirtualDigitalOutputGroups;
                    ReadXmlChild(this, reader, ref collection);

                    // The same flattening for digital outputs, keeping the flat list in step with
                    // the digital output groups.
                    int digitalOutputCounter = 0;
                    for (int k = 0; k < Model.VirtualDigitalOutputGroups.Count; k++)
                    {
                        VirtualDigitalOutputInfo group = Model.VirtualDigitalOutputGroups[k];
                        for (int j = 0; j < group.Count; j++)
                        {
                            VirtualDigitalOutputInfo chanel = group[j] as VirtualDigitalOutputInfo;
                            if (Model.VirtualDigitalOutputs.Count <= digitalOutputCounter)
                            {
                                Model.VirtualDigitalOutputs.Insert(digitalOutputCounter, chanel);
                            }
                            else if (!ReferenceEquals(Model.VirtualDigitalOutputs[digitalOutputCounter], chanel) || Model.VirtualDigitalOutputs[digitalOutputCounter].GUID != chanel.GUID)
                            {
                                if (Model.VirtualDigitalOutputs.Contains(chanel))
                                {
                                    Model.VirtualDigitalOutputs.Remove(chanel);
                                    Model.VirtualDigitalOutputs.Insert(digitalOutputCounter, chanel);
                                }
                                else
                                {
                                    Model.VirtualDigitalOutputs.Insert(digitalOutputCounter, chanel);
                                }
                            }
                            digitalOutputCounter++;
                        }
                    }
                    while (digitalOutputCounter < Model.VirtualDigitalOutputs.Count)
                    {
                        Model.VirtualDigitalOutputs.RemoveAt(digitalOutputCounter);
                    }
                }
                else if (reader.LocalName == "DigitalInputGroups")
                {
                    IList<VirtualDigitalInputInfo> collection = Model.VirtualDigitalInputGroups;
                    ReadXmlChild(this, reader, ref collection);
                    // The same flattening for digital inputs.
                    int digitalInputCounter = 0;
                    for (int k = 0; k < Model.VirtualDigitalInputGroups.Count; k++)
                    {
                        VirtualDigitalInputInfo group = Model.VirtualDigitalInputGroups[k];
                        for (int j = 0; j < group.Count; j++)
                        {
                            VirtualDigitalInputInfo chanel = group[j] as VirtualDigitalInputInfo;
                            if (Model.VirtualDigitalInputs.Count <= digitalInputCounter)
                            {
                                Model.VirtualDigitalInputs.Insert(digitalInputCounter, chanel);
                            }
                            else if (!ReferenceEquals(Model.VirtualDigitalInputs[digitalInputCounter], chanel) || Model.VirtualDigitalInputs[digitalInputCounter].GUID != chanel.GUID)
                            {
                                if (Model.VirtualDigitalInputs.Contains(chanel))
                                {
                                    Model.VirtualDigitalInputs.Remove(chanel);
                                    Model.VirtualDigitalInputs.Insert(digitalInputCounter, chanel);
                                }
                                else
                                {
                                    Model.VirtualDigitalInputs.Insert(digitalInputCounter, chanel);
                                }

                            }
                            digitalInputCounter++;
                        }
                    }
                    while (digitalInputCounter < Model.VirtualDigitalInputs.Count)
                    {
                        Model.VirtualDigitalInputs.RemoveAt(digitalInputCounter);
                    }
                }
                else if (reader.LocalName == "AuxDCChanels")
                {
                    // Aux DC channels are read only while the static ValueAttribute.LoadValue is
                    // set, as during LoadFromInfoBase; otherwise the element goes to the base
                    // handler.
                    if (ValueAttribute.LoadValue)
                    {
                        IList<AnalogOutputInfo> collection = Model.VirtualAuxDCChanels;
                        ReadXmlChild(this, reader, ref collection);
                    }
                    else
                    {
                        base.ParseXmlElement(reader);
                    }
                }
                else if (reader.LocalName == "IsGroupDigitalInputs")
                {
                    // An empty element reads as false; Read advances past it. Otherwise the text
                    // must be a value XmlConvert.ToBoolean accepts, or the exception propagates.
                    if (reader.IsEmptyElement)
                    {
                        reader.Read();
                        IsGroupDigitalInputs = false;
                    }
                    else
                        IsGroupDigitalInputs = XmlConvert.ToBoolean(reader.ReadElementContentAsString());
                }
                else
                {
                    // Every name not matched above is left to the base class.
                    base.ParseXmlElement(reader);
                }
            }
        }

        /// <summary>
        /// Настройки дополнительных каналов постоянного напряжения в виде XML
        /// </summary>
        public XElement AuxDCSettingsToXElement()
        {
            // Builds a standalone RetomInfo element holding only the aux DC channels. Its
            // InfoChangeType attribute is the one ReadXml parses into m_eInfoChangeType. Null
            // entries are skipped, and each channel contributes the element its Serialize returns.
            XElement element = new XElement("RetomInfo"
                                            , new XAttribute("InfoChangeType", InfoChangeEventEnum.AuxDCValueChange.ToString())
                                            , new XAttribute("WithValue", true.ToString())
                                            , new XElement("AuxDCChanels", VirtualAuxDCChanels
                                                                        .Where(ichanel => ichanel != null)
                                                                        .Select(ichanel => ichanel.Serialize()))
                                              );
            return element;
        }

        #endregion

        /// <summary>
        /// Pass-through to the model's list.
        /// </summary>
        public IList<Retom> RetomsDefaultList
        {
            get { return _infoModel.RetomsDefaultList; }
        }

        /// <summary>
        /// Delegates the lookup by type and serial number to the model.
        /// </summary>
        public Retom GetRetom(RetomTypeEnum type, int RetomSN)
        {
            return _infoModel.GetRetom(type, RetomSN);
        }

        /// <summary>
        /// Метод EqualsLite производит сравнение двух экземпляров InfoBase облегченным способом: 
        /// при содержании одинаковых объектов в коллекциях, независимо от порядка их следования,
        /// на поле IsEnabled
        /// и на соответствие типов аналоговых каналов.
        /// </summary>    
        public Boolean EqualsLite(Object obj)
        {
            // Every collection is compared by element count first and then by GUID, so order does
            // not matter. Example: the same three Retoms listed in a different order pass. Analog
            // inputs and their groups and the aux DC list are not part of this comparison.
            InfoBase compare = obj as InfoBase;

            if (compare == null)
                return false;

            // A null WorkingRetoms or channel list on either side throws here.
            if (WorkingRetoms.Count() != compare.WorkingRetoms.Count())
                return false;

            if (VirtualAnalogOutputChanels.Count() != compare.VirtualAnalogOutputChanels.Count())
                return false;

            if (VirtualAnalogOutputGroups.Count() != compare.VirtualAnalogOutputGroups.Count())
                return false;

            if (VirtualDigitalInputGroups.Count() != compare.VirtualDigitalInputGroups.Count())
                return false;

            if (VirtualDigitalInputs.Count() != compare.VirtualDigitalInputs.Count())
                return false;

            if (VirtualDigitalOutputGroups.Count() != compare.VirtualDigitalOutputGroups.Count())
                return false;

            if (VirtualDigitalOutputs.Count() != compare.VirtualDigitalOutputs.Count())
                return false;

            // Each Retom here must match exactly one Retom in the other configuration by GUID; a
            // GUID appearing twice there fails the check.
            foreach (Retom retom in WorkingRetoms)
            {
                IEnumerable<Retom> compares = compare.WorkingRetoms.Where(p => p.GUID == retom.GUID);
                if (compares.Count() != 1)
                    return false;
            }

            // Groups must also agree on IsEnabled; their members are compared through the flat
            // channel lists below.
            foreach (VirtualAnalogOutputInfo group in VirtualAnalogOutputGroups)
            {
                IEnumerable<VirtualAnalogOutputInfo> compares = compare.VirtualAnalogOutputGroups.Where(p => p.GUID == group.GUID);
                if (compares.Count() != 1)
                    return false;
                if (compares.First().IsEnabled != group.IsEnabled)
                    return false;
            }

            foreach (VirtualDigitalInputInfo group in VirtualDigitalInputGroups)
            {
                IEnumerable<VirtualDigitalInputInfo> compares = compare.VirtualDigitalInputGroups.Where(p => p.GUID == group.GUID);
                if (compares.Count() != 1)
                    return false;
                if (compares.First().IsEnabled != group.IsEnabled)
                    return false;
            }

            foreach (VirtualDigitalOutputInfo group in VirtualDigitalOutputGroups)
            {
                IEnumerable<VirtualDigitalOutputInfo> compares = compare.VirtualDigitalOutputGroups.Where(p => p.GUID == group.GUID);
                if (compares.Count() != 1)
                    return false;
                if (compares.First().IsEnabled != group.IsEnabled)
                    return false;
            }

            // Each virtual output channel is enumerated for its members, and the match for each
            // member is searched only inside the matching channel of the other configuration.
            foreach (AnalogOutputInfo vchanel in VirtualAnalogOutputChanels)
            {
                IEnumerable<AnalogOutputInfo> alVirtChannel = compare.VirtualAnalogOutputChanels.Where(p => p.GUID == vchanel.GUID);
                if (alVirtChannel.Count() != 1)
                    return false;

                if (alVirtChannel.First().IsEnabled != vchanel.IsEnabled)
                    return false;

                // For members only IsEnabled and ChanelType are compared; values and ranges are
                // ignored here, unlike in Equals.
                foreach (IAnalogInfo chanel in vchanel)
                {
                    IEnumerable<IAnalogInfo> alchnllg = alVirtChannel.First().Where(p => p.GUID == chanel.GUID);
                    if (alchnllg.Count() != 1)
                        return false;

                    IAnalogInfo chnllTmp = alchnllg.First();
                    if (chnllTmp.IsEnabled != chanel.IsEnabled)
                        return false;
                    if (chnllTmp.ChanelType != chanel.ChanelType)
                        return false;
                }
            }

            // Digital channels are enumerated as collections of their own type; members are
            // compared on IsEnabled only.
            foreach (DigitalInputInfo vchanel in VirtualDigitalInputs)
            {
                IEnumerable<DigitalInputInfo> alVirtChannel = compare.VirtualDigitalInputs.Where(p => p.GUID == vchanel.GUID);
                if (alVirtChannel.Count() != 1)
                    return false;

                if (alVirtChannel.First().IsEnabled != vchanel.IsEnabled)
                    return false;

                foreach (DigitalInputInfo chanel in vchanel)
                {
                    IEnumerable<DigitalInputInfo> alchnllg = alVirtChannel.First().Where(p => p.GUID == chanel.GUID);
                    if (alchnllg.Count() != 1)
                        return false;

                    DigitalInputInfo chnllTmp = alchnllg.First();
                    if (chnllTmp.IsEnabled != chanel.IsEnabled)
                        return false;
                }
            }

            foreach (DigitalOutputInfo vchanel in VirtualDigitalOutputs)
            {
                IEnumerable<DigitalOutputInfo> alVirtChannel = compare.VirtualDigitalOutputs.Where(p => p.GUID == vchanel.GUID);
                if (alVirtChannel.Count() != 1)
                    return false;

                if (alVirtChannel.First().IsEnabled != vchanel.IsEnabled)
                    return false;

                foreach (DigitalOutputInfo chanel in vchanel)
                {
                    IEnumerable<DigitalOutputInfo> alchnllg = alVirtChannel.First().Where(p => p.GUID == chanel.GUID);
                    if (alchnllg.Count() != 1)
                        return false;

                    DigitalOutputInfo chnllTmp = alchnllg.First();
                    if (chnllTmp.IsEnabled != chanel.IsEnabled)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Метод Equals производит сравнение двух экземпляров InfoBase: 
        /// при содержании одинаковых объектов в коллекциях, независимо от порядка их следования,
        /// на поле IsEnabled групп и каналов
        /// и на равенство вложенных каналов.
        /// </summary>    
        public Boolean Equals(Object obj)
        {
            // Same GUID-matching scheme as EqualsLite, extended to analog inputs and their groups
            // and to the aux DC count. Members are compared with their own Equals instead of
            // IsEnabled and ChanelType.
            InfoBase compare = obj as InfoBase;

            if (compare == null)
                return false;

            if (WorkingRetoms.Count() != compare.WorkingRetoms.Count())
                return false;

            if (VirtualAnalogInputChanels.Count() != compare.VirtualAnalogInputChanels.Count())
                return false;

            if (VirtualAnalogInputGroups.Count() != compare.VirtualAnalogInputGroups.Count())
                return false;

            if (VirtualAnalogOutputChanels.Count() != compare.VirtualAnalogOutputChanels.Count())
                return false;

            if (VirtualAnalogOutputGroups.Count() != compare.VirtualAnalogOutputGroups.Count())
                return false;

            if (VirtualDigitalInputGroups.Count() != compare.VirtualDigitalInputGroups.Count())
                return false;

            if (VirtualDigitalInputs.Count() != compare.VirtualDigitalInputs.Count())
                return false;

            if (VirtualDigitalOutputGroups.Count() != compare.VirtualDigitalOutputGroups.Count())
                return false;

            if (VirtualDigitalOutputs.Count() != compare.VirtualDigitalOutputs.Count())
                return false;

            // Aux DC channels are compared by count only; their contents are not examined.
            if (VirtualAuxDCChanels.Count() != compare.VirtualAuxDCChanels.Count())
                return false;

            foreach (Retom retom in WorkingRetoms)
            {
                IEnumerable<Retom> compares = compare.WorkingRetoms.Where(p => p.GUID == retom.GUID);
                if (compares.Count() != 1)
                    return false;
            }

            foreach (VirtualAnalogInputInfo group in VirtualAnalogInputGroups)
            {
                IEnumerable<VirtualAnalogInputInfo> compares = compare.VirtualAnalogInputGroups.Where(p => p.GUID == group.GUID);
                if (compares.Count() != 1)
                    return false;
                if (compares.First().IsEnabled != group.IsEnabled)
                    return false;
            }

            foreach (VirtualAnalogOutputInfo group in VirtualAnalogOutputGroups)
            {
                IEnumerable<VirtualAnalogOutputInfo> compares = compare.VirtualAnalogOutputGroups.Where(p => p.GUID == group.GUID);
                if (compares.Count() != 1)
                    return false;
                if (compares.First().IsEnabled != group.IsEnabled)
                    return false;
            }

            foreach (VirtualDigitalInputInfo group in VirtualDigitalInputGroups)
            {
                IEnumerable<VirtualDigitalInputInfo> compares = compare.VirtualDigitalInputGroups.Where(p => p.GUID == group.GUID);
                if (compares.Count() != 1)
                    return false;
                if (compares.First().IsEnabled != group.IsEnabled)
                    return false;
            }

            foreach (VirtualDigitalOutputInfo group in VirtualDigitalOutputGroups)
            {
                IEnumerable<VirtualDigitalOutputInfo> compares = compare.VirtualDigitalOutputGroups.Where(p => p.GUID == group.GUID);
                if (compares.Count() != 1)
                    return false;
                if (compares.First().IsEnabled != group.IsEnabled)
                    return false;
            }

            foreach (AnalogInputInfo vchanel in VirtualAnalogInputChanels)
            {
                IEnumerable<AnalogInputInfo> alVirtChannel = compare.VirtualAnalogInputChanels.Where(p => p.GUID == vchanel.GUID);
                if (alVirtChannel.Count() != 1)
                    return false;

                if (alVirtChannel.First().IsEnabled != vchanel.IsEnabled)
                    return false;

                foreach (IAnalogInfo chanel in vchanel)
                {
                    IEnumerable<IAnalogInfo> alchnllg = alVirtChannel.First().Where(p => p.GUID == chanel.GUID);
                    if (alchnllg.Count() != 1)
                        return false;

                    IAnalogInfo chnllTmp = alchnllg.First();
                    // The member type's own Equals decides here, so this comparison is as strict
                    // as that implementation.
                    if (!chnllTmp.Equals(chanel))
                        return false;
                }
            }

            foreach (AnalogOutputInfo vchanel in VirtualAnalogOutputChanels)
            {
                IEnumerable<AnalogOutputInfo> alVirtChannel = compare.VirtualAnalogOutputChanels.Where(p => p.GUID == vchanel.GUID);
                if (alVirtChannel.Count() != 1)
                    return false;

                if (alVirtChannel.First().IsEnabled != vchanel.IsEnabled)
                    return false;

                foreach (IAnalogInfo chanel in vchanel)
                {
                    IEnumerable<IAnalogInfo> alchnllg = alVirtChannel.First().Where(p => p.GUID == chanel.GUID);
                    if (alchnllg.Count() != 1)
                        return false;

                    IAnalogInfo chnllTmp = alchnllg.First();
                    if (!chnllTmp.Equals(chanel))
                        return false;
                }
            }

            foreach (DigitalInputInfo vchanel in VirtualDigitalInputs)
            {
                IEnumerable<DigitalInputInfo> alVirtChannel = compare.VirtualDigitalInputs.Where(p => p.GUID == vchanel.GUID);
                if (alVirtChannel.Count() != 1)
                    return false;

                if (alVirtChannel.First().IsEnabled != vchanel.IsEnabled)
                    return false;

                foreach (DigitalInputInfo chanel in vchanel)
                {
                    IEnumerable<DigitalInputInfo> alchnllg = alVirtChannel.First().Where(p => p.GUID == chanel.GUID);
                    if (alchnllg.Count() != 1)
                        return false;

                    DigitalInputInfo chnllTmp = alchnllg.First();
                    if (!chnllTmp.Equals(chanel))
                        return false;
                }
            }

            foreach (DigitalOutputInfo vchanel in VirtualDigitalOutputs)
            {
                IEnumerable<DigitalOutputInfo> alVirtChannel = compare.VirtualDigitalOutputs.Where(p => p.GUID == vchanel.GUID);
                if (alVirtChannel.Count() != 1)
                    return false;

                if (alVirtChannel.First().IsEnabled != vchanel.IsEnabled)
                    return false;

                foreach (DigitalOutputInfo chanel in vchanel)
                {
                    IEnumerable<DigitalOutputInfo> alchnllg = alVirtChannel.First().Where(p => p.GUID == chanel.GUID);
                    if (alchnllg.Count() != 1)
                        return false;

                    DigitalOutputInfo chnllTmp = alchnllg.First();
                    if (!chnllTmp.Equals(chanel))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Загружает значения из другого экземпляра InfoBase через его XML-представление
        /// </summary>
        /// <param name="source">источник значений</param>
        public void LoadFromInfoBase(InfoBase source)
        {
            // Copies by round trip: the source is serialized and read back into this instance
            // while the static ValueAttribute.LoadValue is set, which lets gated branches such as
            // AuxDCChanels in ParseXmlElement load values. The flag is static, so it applies to
            // any instance parsing XML during this call, and afterwards it is set to false rather
            // than to its earlier value.
            XElement sourceElement = source.XSerialize();
            ValueAttribute.LoadValue = true;
            FromXElement(sourceElement);
            ValueAttribute.LoadValue = false;
        }

        #region INotifyPropertyChanged

        /// <summary>
        /// Name passed to the most recent RaisePropertyChanged, including names raised for derived
        /// properties such as Master.
        /// </summary>
        public string LastPropertyChanged
        {
            get { return _lastPropertyChanged; }
        }

        /// <summary>
        /// Virtual so derived classes can intercept every notification; a null handler list means
        /// no one is listening.
        /// </summary>
        public virtual void OnPropertyChanged(PropertyChangedEventArgs arg)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, arg);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void RaisePropertyChanged(string propertyName = "")
        {
            // The name is recorded before the handlers run, so a handler reading
            // LastPropertyChanged sees the name of the event it is handling.
            _lastPropertyChanged = propertyName;
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void Raise()
        {
        }

        #endregion

        /// <summary>
        /// Empties and disposes every collection when disposing is true. Each item is taken out of
        /// its list before it is disposed, so the removal handlers run while the item is still
        /// usable.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The base class is disposed first, before the collections are emptied.
            base.Dispose(disposing);
            if (disposing)
            {
                if (VirtualAnalogInputGroups != null)
                {
                    // ToList takes a snapshot, so Remove can run during the loop without
                    // invalidating the enumerator.
                    foreach (VirtualAnalogInputInfo group in VirtualAnalogInputGroups.ToList())
                    {
                        VirtualAnalogInputGroups.Remove(group);
                        group.Dispose();
                    }
                }
                if (VirtualAnalogInputChanels != null)
                {
                    foreach (AnalogInputInfo chanel in VirtualAnalogInputChanels.ToList())
                    {
                        VirtualAnalogInputChanels.Remove(chanel);
                        chanel.Dispose();
                    }
                }
                if (VirtualAnalogOutputGroups != null)
                {
                    foreach (VirtualAnalogOutputInfo group in VirtualAnalogOutputGroups.ToList())
                    {
                        // Removing output groups goes through the constructor's groups handler, if
                        // that list raises notifications, which clears each group's RetomInfo.
                        VirtualAnalogOutputGroups.Remove(group);
                        group.Dispose();
                    }
                }
                if (VirtualAnalogOutputChanels != null)
                {
                    foreach (AnalogOutputInfo chanel in VirtualAnalogOutputChanels.ToList())
                    {
                        VirtualAnalogOutputChanels.Remove(chanel);
                        chanel.Dispose();
                    }
                }
                if (VirtualDigitalInputGroups != null)
                {
                    foreach (VirtualDigitalInputInfo group in VirtualDigitalInputGroups.ToList())
                    {
                        VirtualDigitalInputGroups.Remove(group);
                        group.Dispose();
                    }
                }
                if (VirtualDigitalInputs != null)
                {
                    foreach (DigitalInputInfo chanel in VirtualDigitalInputs.ToList())
                    {
                        VirtualDigitalInputs.Remove(chanel);
                        chanel.Dispose();
                    }
                }
                if (VirtualDigitalOutputGroups != null)
                {
                    foreach (VirtualDigitalOutputInfo group in VirtualDigitalOutputGroups.ToList())
                    {
                        VirtualDigitalOutputGroups.Remove(group);
                        group.Dispose();
                    }
                }
                if (VirtualDigitalOutputs != null)
                {
                    foreach (DigitalOutputInfo chanel in VirtualDigitalOutputs.ToList())
                    {
                        VirtualDigitalOutputs.Remove(chanel);
                        chanel.Dispose();
                    }
                }
                // The aux DC list is emptied before the Retoms are removed, so the Remove branch
                // of OnWorkingRetomsCollectionChanged finds no wrappers left to delete.
                if (VirtualAuxDCChanels != null)
                {
                    foreach (AnalogOutputInfo chanel in VirtualAuxDCChanels.ToList())
                    {
                        VirtualAuxDCChanels.Remove(chanel);
                        chanel.Dispose();
                    }
                }
                // Associated Retoms are disposed before working ones; their only handler is the
                // collection-level one, which just reports the change.
                if (AssociatedRetoms != null)
                {
                    foreach (Retom retom in AssociatedRetoms.ToList())
                    {
                        AssociatedRetoms.Remove(retom);
                        retom.Dispose();
                    }
                }
                // If RetomCollection raises notifications, each removal reaches
                // OnWorkingRetomsCollectionChanged, which unsubscribes the Retom and calls
                // DriverDisconnect before the Retom is disposed here.
                if (WorkingRetoms != null)
                {
                    foreach (Retom retom in WorkingRetoms.ToList())
                    {
                        WorkingRetoms.Remove(retom);
                        retom.Dispose();
                    }
                }
                Master = null;
            }
        }
    }
}
