/*
 * Keeps a display list of devices in step with a device collection, tracks one tri-state
 * power-synchronization setting across all working devices, and forwards master/slave
 * synchronization settings to the inherited info model. When a device is added to the
 * configuration, its channels are placed into virtual channel groups. Either default groups are
 * loaded, or the new device is matched against a device in the global info's working list and
 * takes over that device's group places. When a device is removed, its channels and any emptied
 * groups are deleted. The callbacks at the end react to collection, property and info-change
 * events and drive all of this.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RetBase;
using QuaneDor;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using QuaneDor.Info.Enums;
using QuaneDor.Info.Extensions;
using DranoVan.RetomConfig.View;
using DranoVan.Windows.Base;
using DranoVan.Windows.Core;


namespace DranoVan.RetomConfig.ViewModel
{
    /// <summary>
    /// The class is not partial, so InfoModel, Parent, Invoke, RaisePropertyChanged and
    /// _retominfomodel, which are used but not declared here, are inherited from
    /// InfoModelViewModel.
    /// </summary>
    internal class GeneralViewModel : InfoModelViewModel
    {
        #region Fields
        /// <summary>
        /// An ObservableCollection, so bound views see each insert and removal. The
        /// CollectionChanged callback inserts into it and DoShowOnlyConnected filters it.
        /// </summary>
        private IList<Retom> _retoms = new ObservableCollection<Retom>();
        private RelayCommand _showOnlyConnectedRetomsCommand;
        private RelayCommand _unloadedRetomCommand;
        /// <summary>
        /// Tri-state: true or false when every working device agrees, null when they differ or
        /// there are none. It starts as false.
        /// </summary>
        private bool? _powerSynchronization = false;
        private RelayCommand _currentChanelsConfigCommand;
        /// <summary>
        /// Read once, when the view model is constructed. Its WorkingRetoms list is the pool of
        /// candidates that a newly added device is matched against when default groups are not
        /// loaded.
        /// </summary>
        private QuaneDor.Info.Info _globalRetominfo = QuaneDor.Info.Info.GetInfo();
        /// <summary>
        /// Only this class assigns it. The PowerSynchronization setter walks it, so it must hold a
        /// list before that setter gets a non-null value.
        /// </summary>
        private IList<Retom> _workingRetoms;
        private AdditionsEnum _selected;
        /// <summary>
        /// Maps a device from the global info's working list (the key) to the newly added device
        /// that took over its group places (the value). Because keys must be unique, each candidate
        /// can be claimed by only one new device.
        /// </summary>
        private readonly Dictionary<Retom, Retom> _retomMatchingDictionary = new Dictionary<Retom, Retom>();
        #endregion

        #region Properies
        /// <summary>
        /// Only returns the base value. SetGroups passes it to the device methods.
        /// </summary>
        public override IInfo InfoModel
        {
            get { return base.InfoModel; }
        }

        public IList<Retom> AssociatedRetoms
        {
            get { return _retoms; }
        }

        /// <summary>
        /// The check uses reference equality, so assigning the same list instance again raises no
        /// change event, even if its contents changed.
        /// </summary>
        public IList<Retom> WorkingRetoms
        {
            get { return _workingRetoms; }
            private set
            {
                if (ReferenceEquals(_workingRetoms, value))
                    return;
                _workingRetoms = value;
                RaisePropertyChanged("WorkingRetoms");
            }
        }

        /// <summary>
        /// Created on first read and reused afterwards. The bound control passes its checked state
        /// as the parameter.
        /// </summary>
        public ICommand ShowOnlyConnectedRetoms
        {
            get
            {
                return _showOnlyConnectedRetomsCommand ??
                    (_showOnlyConnectedRetomsCommand = new RelayCommand(param => DoShowOnlyConnected(param),
                                                                        param => CanShowOnlyConnected(param)));
            }
        }

        /// <summary>
        /// The parameter must be a boxed bool; a null or non-bool value fails at the cast. True
        /// removes every entry with a negative serial number. False adds every known device that is
        /// not yet listed.
        /// </summary>
        public void DoShowOnlyConnected(object parameter)
        {
            var param = (bool)parameter;
            if (param)
            {
                if (_retoms != null)
                {
                    // The loop runs backwards so that RemoveAt does not shift entries that have
                    // not been checked yet. For example, with serials [5, -1, -1], index 2 is
                    // removed and then index 1, leaving [5].
                    for (var index = _retoms.Count - 1; index >= 0; index--)
                    {
                        if (_retoms[index].RetomSN < 0)
                        {
                            _retoms.RemoveAt(index);
                        }
                    }
                }
            }
            else
            {

                // Every known device not listed yet is appended, so toggling this off while
                // entries are already listed does not repeat them.
                foreach (var retom in Retoms.RetomsList)
                {
                    // A device counts as listed when both Type and RetomSN match. A device with
                    // the same serial but a different type is still added.
                    if (!_retoms.Any(p => p.Type == retom.Type && p.RetomSN == retom.RetomSN))
                        _retoms.Add(retom);
                }
            }
            // The flag is stored after the list has been updated, so it matches whichever filter
            // was just applied.
            if (IsShowOnlyConnectedRetoms != param)
            {
                IsShowOnlyConnectedRetoms = param;
            }
        }
        /// <summary>
        /// Always true, so the command is never disabled.
        /// </summary>
        public bool CanShowOnlyConnected(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Starts as true, so the view opens showing only connected devices.
        /// </summary>
        private bool _isShowOnlyConnectedRetoms = true;
        public bool IsShowOnlyConnectedRetoms
        {
            get { return _isShowOnlyConnectedRetoms; }
            set
            {
                if (_isShowOnlyConnectedRetoms == value)
                    return;
                _isShowOnlyConnectedRetoms = value;
                RaisePropertyChanged("IsShowOnlyConnectedRetoms");
            }
        }

        /// <summary>
        /// Created once and reused. CanUnloaded is always true, so the command can always run.
        /// </summary>
        public ICommand UnloadedCommand
        {
            get
            {
                return _unloadedRetomCommand ?? (_unloadedRetomCommand = new RelayCommand(param => DoUnloaded(param),
                                                                        param => CanUnloaded));
            }
        }

        public void DoUnloaded(object parameter)
        {
        }
        public bool CanUnloaded
        {
            get { return true; }
        }

        /// <summary>
        /// Builds a new list on every read, so bindings get a fresh instance each time. The first
        /// entry is default(AdditionsEnum), not one of the named values.
        /// </summary>
        public IList<AdditionsEnum> Additions
        {
            get { return new List<AdditionsEnum> {default(AdditionsEnum), AdditionsEnum.Ret10,
                                                AdditionsEnum.RetTN, AdditionsEnum.Ret64_32, AdditionsEnum.Ret61850 }; }
        }
        /// <summary>
        /// Setting the current value again does nothing and raises no event.
        /// </summary>
        public AdditionsEnum SelectedAddition
        {
            get { return _selected; }
            set
            {
                if (_selected == value)
                    return;
                _selected = value;
                RaisePropertyChanged("SelectedAddition");
            }
        }

        public bool? PowerSynchronization
        {
            get { return _powerSynchronization; }
            set
            {
                // Nullable comparison treats null as equal to null, so repeating the mixed state
                // is ignored as well.
                if (_powerSynchronization == value)
                    return;
                _powerSynchronization = value;
                // Assigning true or false pushes the flag to every working device. Null, the mixed
                // state, leaves each device's own flag as it is.
                // WorkingRetoms must be set before this setter runs.
                if (_powerSynchronization.HasValue)
                    foreach (var retom in _workingRetoms)
                    {
                        retom.IsPowerSynchronization = (_powerSynchronization ?? false);
                    }
                RaisePropertyChanged("PowerSynchronization");
            }
        }

        /// <summary>
        /// Created once on first read. CanCurrentChanelsConfigChange is always true.
        /// </summary>
        public ICommand CurrentChanelsConfigCommand
        {
            get
            {
                return _currentChanelsConfigCommand ?? (_currentChanelsConfigCommand = new RelayCommand(param => DoCurrentChanelsConfigChange(param),
                                                                        param => CanCurrentChanelsConfigChange));
            }
        }
        public void DoCurrentChanelsConfigChange(object parameter)
        {

        }
        public bool CanCurrentChanelsConfigChange
        {
            get { return true; }
        }

        /// <summary>
        /// Forwards to the info model. With no model, it reads as false. Setting true then raises
        /// PropertyChanged without storing anything, so a binding reads false back.
        /// </summary>
        public bool IsEnabledMasterSlaveSync
        {
            get
            {
                if (_retominfomodel == null)
                    return false;
                return _retominfomodel.IsEnabledMasterSlaveSync;
            }
            set
            {
                if (IsEnabledMasterSlaveSync == value)
                    return;
                if (_retominfomodel != null)
                {
                    _retominfomodel.IsEnabledMasterSlaveSync = value;
                }
                RaisePropertyChanged("IsEnabledMasterSlaveSync");
            }
        }

        /// <summary>
        /// Forwards to the info model like IsEnabledMasterSlaveSync. The setter compares
        /// references, so assigning an equal but distinct Retom instance still writes it and raises
        /// the event.
        /// </summary>
        public Retom Master
        {
            get
            {
                if (_retominfomodel == null)
                    return null;
                return _retominfomodel.Master;
            }
            set
            {
                if (ReferenceEquals(Master, value))
                    return;
                if (_retominfomodel != null)
                {
                    _retominfomodel.Master = value;
                }
                RaisePropertyChanged("Master");
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Only delegates to the base class; no extra cleanup happens here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        
        /// <summary>
        /// Handles only newly selected items; items removed from the selection are ignored. An
        /// empty or null AddedItems returns at once.
        /// </summary>
        public void CurrentsSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems == null || e.AddedItems.Count < 1)
                return;
            // Every added item must be a Tuple pairing a default output configuration with a
            // device. Any other item type makes Cast throw InvalidCastException while the loop
            // runs.
            foreach (var t in e.AddedItems.Cast<Tuple<DefaultVirtualOutputConfigEnum, Retom>>())
            {
                SetGroups(t, SourceTypeEnum.Current);
            }
        }

        public void VoltageSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems == null || e.AddedItems.Count < 1)
                return;
            foreach (var t in e.AddedItems.Cast<Tuple<DefaultVirtualOutputConfigEnum, Retom>>())
            {
                SetGroups(t, SourceTypeEnum.Voltage);
            }
        }

        /// <summary>
        /// Applies the chosen default group for one device, for currents or for voltages depending
        /// on SourceType. A null tuple is ignored.
        /// </summary>
        private void SetGroups(Tuple<DefaultVirtualOutputConfigEnum, Retom> tuple, SourceTypeEnum SourceType)
        {
            if (tuple == null)
                return;
            if (SourceType == SourceTypeEnum.Current)
            {
                tuple.Item2.SetDefaultCurrentGroup(tuple.Item1, InfoModel);
                // The None choice only sets the group. Any other choice also resets the device's
                // virtual analog outputs to their defaults, passing true.
                if (tuple.Item1 != DefaultVirtualOutputConfigEnum.None)
                {
                    tuple.Item2.ResetVirtualAnalogOutputsToDefault(InfoModel,true);
                }
            }
            if (SourceType == SourceTypeEnum.Voltage)
            {
                tuple.Item2.SetDefaultVoltageGroup(tuple.Item1, InfoModel);
                if (tuple.Item1 != DefaultVirtualOutputConfigEnum.None)
                {
                    tuple.Item2.ResetVirtualAnalogOutputsToDefault(InfoModel, true);
                }
            }
        }

        /// <summary>
        /// Derives the tri-state from the info model's working devices. newvalue stays true only if
        /// every device's flag is true, and found stays true only if no device's flag is true.
        /// Example: flags [true, true] give true, [false, false] give false, [true, false] give
        /// null, and an empty list gives null. Assigning through the property pushes a definite
        /// value to every working device and raises PropertyChanged.
        /// </summary>
        private void CheckPowerSynchronization()
        {
            if (_retominfomodel.WorkingRetoms.Count > 0)
            {
                bool newvalue = true;
                bool found = true;
                foreach (Retom retom in _retominfomodel.WorkingRetoms)
                {
                    if (retom.IsPowerSynchronization == true)
                        found = false;
                    else
                        newvalue = false;
                }
                // Both conditions can hold only when the list is not empty, so this also covers
                // the all-true and all-false cases without a separate count check.
                if (newvalue && !found)
                    PowerSynchronization = new bool?(true);
                else if (!newvalue && found)
                    PowerSynchronization = new bool?(false);
                else
                    PowerSynchronization = null;
            }
            else
                PowerSynchronization = null;
        }
        #endregion

        #region Callbacks

        /// <summary>
        /// Mirrors additions and removals of the model's devices into the display list, matching
        /// devices by Type and RetomSN. Only Add and Remove actions are handled; Replace, Move and
        /// Reset change nothing.
        /// </summary>
        private void _retominfomodel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (Retom retom in e.NewItems)
                    {
                        if (retom == null)
                            continue;
                        try
                        {
                            // Single throws InvalidOperationException when no entry matches, and
                            // also when more than one entry matches. Either way, the catch branch
                            // runs and the device is inserted.
                            _retoms.Single(p => p.Type == retom.Type && p.RetomSN == retom.RetomSN);
                        }
                        catch
                        {
                            // Inserts at the front, so newly seen devices appear at the top. The
                            // change goes through Invoke because this handler may be raised off
                            // the UI thread.
                            Invoke(() => { _retoms.Insert(0, retom); });
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (Retom retom in e.OldItems)
                    {
                        if (retom == null)
                            continue;
                        try
                        {
                            // The lookup and the removal both run inside Invoke. This catch
                            // discards any exception that reaches it, so a device that is not
                            // listed is skipped.
                            Invoke(() => { _retoms.Remove(_retoms.Single(p => p.Type == retom.Type && p.RetomSN == retom.RetomSN)); });
                        }
                        catch
                        {
                        }
                    }
                    break;
            }

        }
        /// <summary>
        /// Reacts to devices being added to or removed from the configuration. It updates the info
        /// model's working devices, places or removes their channels in virtual groups, and keeps
        /// Master pointing at a working device.
        /// </summary>
        private void _internalretomconfigmodel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Defaults to loading default groups. This is overridden only when Parent is a
            // GeneralView, whose LoadDefaultGroups setting then decides between default groups and
            // matching.
            bool loaddefaultgroups = true;
            if(Parent != null && Parent is GeneralView)
            {
                loaddefaultgroups = ((GeneralView)this.Parent).LoadDefaultGroups ;
            }
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null)
            {
                // While the setting is mixed, the new devices are folded into a recomputed
                // tri-state. Otherwise each new device is given the current definite value; for
                // example, with PowerSynchronization true, an added device gets
                // IsPowerSynchronization set to true.
                if(!_powerSynchronization.HasValue)
                    CheckPowerSynchronization();
                else
                {
                    foreach (Retom retom in e.NewItems)
                    {
                        retom.IsPowerSynchronization = (_powerSynchronization ?? false);
                    }
                }
            }
            // When Parent is a hidden FrameworkElement, only the power-synchronization step above
            // has run. Channel placement, master selection and the whole Remove branch are skipped
            // for this event.
            if (Parent is FrameworkElement && (!((FrameworkElement)Parent).IsVisible))
            {
                return;
            }
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null)
            {
                foreach (Retom retom in e.NewItems)
                {
                    // Matches by GUID, so a device already in the working list is not added twice.
                    if (_retominfomodel.WorkingRetoms.Where(p => p.GUID == retom.GUID).Count() < 1)
                    {
                        _retominfomodel.WorkingRetoms.Add(retom);
                    }

                    #region Processing Modifications
                    // This branch replaces all four channel kinds of the device with the model's
                    // defaults. The else branch instead tries to copy group places from a matched
                    // device.
                    if (loaddefaultgroups)
                    {
                        retom.ResetVirtualAnalogOutputsToDefault(_retominfomodel);
                        retom.ResetVirtualAnalogInputsToDefault(_retominfomodel);
                        retom.ResetVirtualDigitalInputsToDefault(_retominfomodel);
                        retom.ResetVirtualDigitalOutputsToDefault(_retominfomodel);
                        #region 732 packet
                        // Grouping needs at least two working devices; with fewer it is skipped
                        // for this device only, so later devices in NewItems and the master
                        // assignment below still run.
                        if (_retominfomodel.IsGroupDigitalInputs && _retominfomodel.WorkingRetoms.Count > 1)
                        {
                            // The grouping reference is the configured Master when master/slave
                            // sync is on and a master is set; otherwise it is the first working
                            // device.
                            Retom master = null;
                            if (_retominfomodel.IsEnabledMasterSlaveSync && _retominfomodel.Master != null)
                                master = _retominfomodel.Master;
                            else
                                master = _retominfomodel.WorkingRetoms.First();

                            foreach (var chanel in retom.RetomDigitalInputs)
                            {
                                // Pairs each digital input of the new device with the reference
                                // device's input that has the same Index and ChanelType. For
                                // example, the new device's input 3 joins whatever group holds the
                                // reference device's input 3 of that type.
                                var virtualchanels = master.RetomDigitalInputs.Where(x => x.Index == chanel.Index && x.ChanelType == chanel.ChanelType);

                                // The move happens only when exactly one input matches; zero or
                                // several matches leave the channel where it is.
                                if (virtualchanels.Count() != 1)
                                    continue;
                                var vc = virtualchanels.First();
                                if (vc.Parent == null)
                                    continue;
                                // The channel is detached from its current group first so it is
                                // not held by two groups. A group left empty by this is deleted
                                // through DeleteZerro.
                                if (chanel.Parent != null)
                                {
                                    var parent = chanel.Parent;
                                    chanel.Parent.Remove(chanel);
                                    if (parent.Count == 0)
                                        parent.DeleteZerro();
                                }
                                // The channel joins the reference channel's group. Reference
                                // channels without a group were skipped above.
                                vc.Parent.Add(chanel);
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        // The matched device from the global working list, or null when none can
                        // be claimed. Its channels' group memberships are copied to the new device
                        // below.
                        Retom founded = null;
                        #region Moxa Synchro
                        // Candidates are drawn only from the new device's family: 51/52/54 devices
                        // match each other, 61/62 match each other, and 71 and 61850 match only
                        // their own type. Within a family, a same-type candidate is tried first,
                        // then any candidate; the first one not already a dictionary key is
                        // claimed. Types not listed here leave founded null.
                        switch (retom.Type)
                        {
                            case RetomTypeEnum.Retom51:
                            case RetomTypeEnum.Retom52:
                            case RetomTypeEnum.Retom54:
                                // Example: the global list holds a Retom51 A and a Retom52 B. A
                                // new Retom52 claims B through the same-type pass. A second new
                                // Retom52 finds B taken and claims A through the family pass.
                                var rm51521 =
                                            _globalRetominfo.WorkingRetoms.Where(
                                                p =>
                                                (p.Type == RetomTypeEnum.Retom51 ||
                                                 p.Type == RetomTypeEnum.Retom52 ||
                                                (p.Type == RetomTypeEnum.Retom54)));
                                if (rm51521.Count() <= 0)
                                    break;
                                // Same-type pass; the family pass below runs only if this one
                                // claims nothing.
                                var rm51521same = rm51521.Where(p => p.Type == retom.Type);
                                if (rm51521same.Count() > 0)
                                {
                                    // The loop stops at the first unclaimed same-type device,
                                    // which is mapped to this new device and becomes founded. The
                                    // dictionary is keyed by the previous device, so each previous
                                    // device is claimed at most once.
                                    foreach (var previousRetom in rm51521same)
                                    {
                                        if (!_retomMatchingDictionary.Keys.Contains(previousRetom))
                                        {
                                            _retomMatchingDictionary.Add(previousRetom, retom);
                                            founded = previousRetom;
                                            break;
                                        };
                                    }
                                }
                                // Family pass, which is also reached when same-type candidates
                                // exist but all are already claimed.
                                if(founded == null)
                                {
                                    foreach (var previousRetom in rm51521)
                                    {
                                        if (!_retomMatchingDictionary.Keys.Contains(previousRetom))
                                        {
                                            _retomMatchingDictionary.Add(previousRetom, retom);
                                            founded = previousRetom;
                                            break;
                                        };
                                    }
                                }
                                break;
                            // Same rule as the 51/52/54 family, but the empty-family check wraps
                            // both passes instead of leaving the switch early.
                            case RetomTypeEnum.Retom61:
                            case RetomTypeEnum.Retom62:
                                var rm61 =
                                            _globalRetominfo.WorkingRetoms.Where(
                                                p =>
                                                (p.Type == RetomTypeEnum.Retom61 ||
                                                 p.Type == RetomTypeEnum.Retom62));
                                if (rm61.Count() > 0)
                                {
                                    var rm61same = rm61.Where(p => p.Type == retom.Type);
                                    if (rm61same.Count() > 0)
                                    {
                                        foreach (var previousRetom in rm61same)
                                        {
                                            if (!_retomMatchingDictionary.Keys.Contains(previousRetom))
                                            {
                                                _retomMatchingDictionary.Add(previousRetom, retom);
                                                founded = previousRetom;
                                                break;
                                            };
                                        }
                                    }
                                    if (founded == null)
                                    {
                                        foreach (var previousRetom in rm61)
                                        {
                                            if (!_retomMatchingDictionary.Keys.Contains(previousRetom))
                                            {
                                                _retomMatchingDictionary.Add(previousRetom, retom);
                                                founded = previousRetom;
                                                break;
                                            };
                                        }
                                    }
                                }
                                break;
                            case RetomTypeEnum.Retom71:
                                // Only Retom71 devices are candidates, so a match here always has
                                // the same type.
                                var tn = _globalRetominfo.WorkingRetoms.Where(p => p.Type == RetomTypeEnum.Retom71);
                                if (tn.Count() <= 0)
                                    break;
                                var vm10 =
                                            tn.Where(
                                                                                   p => p.Type == retom.Type);
                                if (vm10.Count() > 0)
                                {
                                    foreach (var previousRetom in vm10)
                                    {
                                        if (!_retomMatchingDictionary.Keys.Contains(previousRetom))
                                        {
                                            _retomMatchingDictionary.Add(previousRetom, retom);
                                            founded = previousRetom;
                                            break;
                                        };
                                    }
                                    // Leaving the switch here stops the second loop from claiming
                                    // another candidate for the same new device.
                                    if (founded != null)
                                        break;
                                }
                                foreach (var previousRetom in tn)
                                {
                                    if (!_retomMatchingDictionary.Keys.Contains(previousRetom))
                                    {
                                        _retomMatchingDictionary.Add(previousRetom, retom);
                                        founded = previousRetom;
                                        break;
                                    };
                                }
                                break;
                            case RetomTypeEnum.Retom61850:
                                // Like the Retom71 case, the candidates are restricted to
                                // Retom61850 devices.
                                var tk61850 = _globalRetominfo.WorkingRetoms.Where(p => p.Type == RetomTypeEnum.Retom61850);
                                if (tk61850.Count() <= 0)
                                    break;
                                var vm61850 =
                                            tk61850.Where(
                                                p =>
                                                p.Type == retom.Type);
                                if (vm61850.Count() > 0)
                                {
                                    foreach (var previousRetom in vm61850)
                                    {
                                        if (!_retomMatchingDictionary.Keys.Contains(previousRetom))
                                        {
                                            _retomMatchingDictionary.Add(previousRetom, retom);
                                            founded = previousRetom;
                                            break;
                                        };
                                    }
                                    if (founded != null)
                                        break;
                                }
                                foreach (var previousRetom in tk61850)
                                {
                                    if (!_retomMatchingDictionary.Keys.Contains(previousRetom))
                                    {
                                        _retomMatchingDictionary.Add(previousRetom, retom);
                                        founded = previousRetom;
                                        break;
                                    };
                                }
                                break;

                        }
                        #endregion
                        // No candidate could be claimed, so the user is asked a yes/no question.
                        // Answering no leaves the new device's channels as they are.
                        if (founded == null)
                        {
                            // The message text includes the device type through the format
                            // argument.
                            var result = DranoVan.Windows.Core.MessageBox.Show((String.Format("Добавлен прибор RETOM-{0}, который не возможно сопоставить с предыдущей конфигурацией.\nЗагрузить параметры по умолчанию?", retom.Type)),
                                            "Доавблен новый прибор.", MessageBoxButton.YesNo, MessageBoxImage.Question);
                            if(result == MessageBoxResult.Yes)
                            {
                                retom.ResetVirtualAnalogOutputsToDefault(_retominfomodel);
                                retom.ResetVirtualAnalogInputsToDefault(_retominfomodel);
                                retom.ResetVirtualDigitalInputsToDefault(_retominfomodel);
                                retom.ResetVirtualDigitalOutputsToDefault(_retominfomodel);
                                // After the reset, virtual channel entries left with no members
                                // are removed. ToList takes a snapshot so removing entries does
                                // not disturb the enumeration.
                                foreach (var analogoutputchanel in _retominfomodel.VirtualAnalogOutputChanels.ToList())
                                {
                                    if (analogoutputchanel.Count == 0)
                                    {
                                        _retominfomodel.VirtualAnalogOutputChanels.Remove(analogoutputchanel);
                                        _retominfomodel.VirtualAnalogOutputGroups.Remove(analogoutputchanel as VirtualAnalogOutputInfo);
                                    }
                                }
                                foreach (
                                    var analoginputchanel in _retominfomodel.VirtualAnalogInputChanels.ToList())
                                {
                                    if (analoginputchanel.Count == 0)
                                    {
                                        _retominfomodel.VirtualAnalogInputChanels.Remove(analoginputchanel);
                                        _retominfomodel.VirtualAnalogInputChanels.Remove(
                                            analoginputchanel as VirtualAnalogInputInfo);
                                    }
                                }
                                foreach (var digitaloutputchanel in _retominfomodel.VirtualDigitalOutputs.ToList())
                                {
                                    if (digitaloutputchanel.Count == 0)
                                    {
                                        _retominfomodel.VirtualDigitalOutputs.Remove(digitaloutputchanel);
                                        _retominfomodel.VirtualDigitalOutputs.Remove(
                                            digitaloutputchanel as VirtualDigitalOutputInfo);
                                    }
                                }
                                foreach (var digitalinputchanel in _retominfomodel.VirtualDigitalInputs.ToList())
                                {
                                    if (digitalinputchanel.Count == 0)
                                    {
                                        _retominfomodel.VirtualDigitalInputs.Remove(digitalinputchanel);
                                        _retominfomodel.VirtualDigitalInputs.Remove(
                                            digitalinputchanel as VirtualDigitalInputInfo);
                                    }
                                }
                                 // The same empty-entry sweep, applied to the group collections.
                                 foreach (var analogoutputgroup in _retominfomodel.VirtualAnalogOutputGroups.ToList())
                                {
                                    if (analogoutputgroup.Count == 0)
                                    {
                                        _retominfomodel.VirtualAnalogOutputGroups.Remove(analogoutputgroup);
                                    }
                                }
                                foreach (
                                    var analoginputgroup in _retominfomodel.VirtualAnalogInputGroups.ToList())
                                {
                                    if (analoginputgroup.Count == 0)
                                    {
                                        _retominfomodel.VirtualAnalogInputGroups.Remove(analoginputgroup);
                                    }
                                }
                                foreach (var digitaloutputchanel in _retominfomodel.VirtualDigitalOutputGroups.ToList())
                                {
                                    if (digitaloutputchanel.Count == 0)
                                    {
                                        _retominfomodel.VirtualDigitalOutputGroups.Remove(digitaloutputchanel);
                                    }
                                }
                                foreach (
                                    var digitalinputchanel in _retominfomodel.VirtualDigitalInputGroups.ToList())
                                {
                                    if (digitalinputchanel.Count == 0)
                                    {
                                        _retominfomodel.VirtualDigitalInputGroups.Remove(digitalinputchanel);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Copies group membership from the matched device: each of its
                            // channels that belongs to a group passes that group's place to the
                            // new device's channel with the same Index. New channels with no
                            // counterpart Index are left ungrouped.
                            foreach (var pchanel in founded.RetomAnalogOutputChanels)
                            {
                                // If several channels share an Index, only the first is used.
                                var rchanel = retom.RetomAnalogOutputChanels.Where(p => p.Index == pchanel.Index);
                                var realchanel = rchanel.Count() > 0 ? rchanel.First() : null;
                                if (realchanel != null && pchanel.Parent != null)
                                    if (pchanel.Parent != null)
                                    {
                                        // The group is found in the current model by the GUID of
                                        // the matched channel's parent. A parent that no longer
                                        // exists in the model is skipped.
                                        var gparent =
                                            _retominfomodel.VirtualAnalogOutputChanels.Where(
                                                p => p.GUID == pchanel.Parent.GUID);
                                        if (gparent.Count() >0)
                                        {
                                            var gp = gparent.First();
                                            gp.Add(realchanel);
                                            // Adding a member re-enables the group, so groups that
                                            // were left disabled become active again.
                                            gp.IsEnabled = true;
                                        }
                                    }
                            }
                            foreach (var pchanel in founded.RetomAnalogInputChanels)
                            {
                                var rchanel = retom.RetomAnalogInputChanels.Where(p => p.Index == pchanel.Index);
                                var realchanel = rchanel.Count() > 0 ? rchanel.First() : null;
                                if (realchanel != null && pchanel.Parent != null)
                                    if (pchanel.Parent != null)
                                    {
                                        var gparent = _retominfomodel.VirtualAnalogInputChanels.Where(p => p.GUID == pchanel.Parent.GUID);
                                        if (gparent.Count() >0)
                                        {
                                            var gp = gparent.First();
                                            gp.Add(realchanel);
                                            gp.IsEnabled = true;
                                        }
                                    }
                            }
                            foreach (var pchanel in founded.RetomDigitalOutputs)
                            {
                                var rchanel = retom.RetomDigitalOutputs.Where(p => p.Index == pchanel.Index);
                                var realchanel = rchanel.Count() > 0 ? rchanel.First() : null;
                                if (realchanel != null && pchanel.Parent != null)
                                    if (pchanel.Parent != null)
                                    {
                                        var gparent = _retominfomodel.VirtualDigitalOutputs.Where(p => p.GUID == pchanel.Parent.GUID);
                                        if (gparent.Count() >0)
                                        {
                                            var gp = gparent.First();
                                            gp.Add(realchanel);
                                            gp.IsEnabled = true;
                                        }
                                    }
                            }
                            foreach (var pchanel in founded.RetomDigitalInputs)
                            {
                                var rchanel = retom.RetomDigitalInputs.Where(p => p.Index == pchanel.Index);
                                var realchanel = rchanel.Count() > 0 ? rchanel.First() : null;
                                if (realchanel != null && pchanel.Parent != null)
                                    if (pchanel.Parent != null)
                                    {
                                        var gparent = _retominfomodel.VirtualDigitalInputs.Where(p => p.GUID == pchanel.Parent.GUID);
                                        if (gparent.Count() >0)
                                        {
                                            var gp1 =
                                                gparent.First();
                                            gp1.Add(realchanel);
                                            gp1.IsEnabled = true;
                                        }
                                    }
                            }
                        }
                    }
                    #endregion
                    // After each added device, a missing master defaults to the first entry of
                    // this view model's WorkingRetoms list.
                    if (Master == null)
                        Master = WorkingRetoms.First();
                }
            }
            // Removal undoes the add steps for each old device: it leaves the working list,
            // releases any matching claim, loses its channels from every virtual collection, and
            // gives up the master role.
            if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems != null)
            {
                foreach (Retom retom in e.OldItems)
                {
                    // Checked by GUID, but the removal below passes the instance itself.
                    if (_retominfomodel.WorkingRetoms.Where(p => p.GUID == retom.GUID).Count() > 0)
                    {
                        _retominfomodel.WorkingRetoms.Remove(retom);
                    }
                    // Add maps at most one previous device to a new device, so removing the
                    // first entry whose value is this device releases its claim.
                    if (_retomMatchingDictionary.Where(p => p.Value == retom).Count() > 0)
                    {
                        _retomMatchingDictionary.Remove(_retomMatchingDictionary.Where(p => p.Value == retom).First().Key);
                    }
                    // loaddefaultgroups is passed to each deletion, so the same setting that chose
                    // default groups or matching on add also governs how channels are taken out.
                    _retominfomodel.VirtualAnalogOutputChanels.DeleteRetomChanels(retom.RetomAnalogOutputChanels,SourceTypeEnum.Any,loaddefaultgroups);
                    _retominfomodel.VirtualAnalogInputChanels.DeleteRetomChanels(retom.RetomAnalogInputChanels,loaddefaultgroups);
                    _retominfomodel.VirtualDigitalInputs.DeleteRetomChanels(retom.RetomDigitalInputs,loaddefaultgroups);
                    _retominfomodel.VirtualDigitalOutputs.DeleteRetomChanels(retom.RetomDigitalOutputs,loaddefaultgroups);
                    // Called after the channel deletions, so the device is still known to the
                    // model while its channels are removed.
                    _retominfomodel.RemoveWorkingRetom(retom);
                    // Master moves to the first remaining working device when the removed device
                    // was the master or none was set. With no devices left, it becomes null.
                    if (Master == null || retom.GUID == Master.GUID)
                        if (WorkingRetoms.Count > 0)
                            Master = WorkingRetoms.First();
                        else
                            Master = null;
                }
                // Only with default groups are virtual entries left with no members swept away; in
                // matching mode, empty groups are kept after a removal.
                if (loaddefaultgroups)
                {
                    // Each sweep runs backwards so RemoveAt does not shift entries that have not
                    // been checked yet.
                    for (int i = _retominfomodel.VirtualAnalogOutputChanels.Count - 1; i >= 0; i--)
                    {
                        if (((VirtualAnalogOutputInfo) _retominfomodel.VirtualAnalogOutputChanels[i]).Count == 0)
                        {
                            _retominfomodel.VirtualAnalogOutputChanels.RemoveAt(i);
                        }
                    }
                    for (int i = _retominfomodel.VirtualAnalogInputChanels.Count - 1; i >= 0; i--)
                    {
                        if (((VirtualAnalogInputInfo) _retominfomodel.VirtualAnalogInputChanels[i]).Count == 0)
                        {
                            _retominfomodel.VirtualAnalogInputChanels.RemoveAt(i);
                        }
                    }
                    for (int i = _retominfomodel.VirtualDigitalInputs.Count - 1; i >= 0; i--)
                    {
                        // Digital entries count their members through Childs rather than Count.
                        if (((VirtualDigitalInputInfo) _retominfomodel.VirtualDigitalInputs[i]).Childs.Count == 0)
                        {
                            _retominfomodel.VirtualDigitalInputs.RemoveAt(i);
                        }
                    }
                    for (int i = _retominfomodel.VirtualDigitalOutputs.Count - 1; i >= 0; i--)
                    {
                        if (((VirtualDigitalOutputInfo) _retominfomodel.VirtualDigitalOutputs[i]).Childs.Count == 0)
                        {
                            _retominfomodel.VirtualDigitalOutputs.RemoveAt(i);
                        }
                    }
                    for (int i = _retominfomodel.VirtualAuxDCChanels.Count - 1; i >= 0; i--)
                    {
                        // Only entries that are VirtualAnalogOutputInfo are checked; entries of
                        // any other type are kept whatever their contents.
                        if (_retominfomodel.VirtualAuxDCChanels[i] is VirtualAnalogOutputInfo)
                        if (((VirtualAnalogOutputInfo) _retominfomodel.VirtualAuxDCChanels[i]).Count == 0)
                        {
                            _retominfomodel.VirtualAuxDCChanels.RemoveAt(i);
                        }
                    }
                }

            }
        }
        
        /// <summary>
        /// Relays model changes for the two forwarded properties, so bindings on
        /// IsEnabledMasterSlaveSync and Master refresh when the model changes them directly.
        /// </summary>
        void _retominfomodel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsEnabledMasterSlaveSync":
                    RaisePropertyChanged("IsEnabledMasterSlaveSync");
                    break;
                case "Master":
                    RaisePropertyChanged("Master");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Recomputes the tri-state when any device's power-synchronization flag changes. A
        /// definite result is then written back to every working device through the
        /// PowerSynchronization setter.
        /// </summary>
        void _retominfomodel_ModifyInfoEventOccuried(object sender, InfoEventArgs e)
        {
            if (e.InfoChangeType == InfoChangeEventEnum.PowerSynchronization)
            {
                if (e.PropertyName.Equals("IsPowerSynchronizationOn"))
                    CheckPowerSynchronization();
            }
        }
        #endregion
    }
}
