/*
 * Backs the discrete inputs and outputs panel: it exposes an item collection, a grouped view of it
 * and the commands that the panel's buttons and combo boxes invoke. VirtualItems is assigned from
 * outside, and its setter drops the cached group list and view so that Groups and GroupsItems
 * rebuild on their next read. Change events from that collection clear the cached view again,
 * while changes to the virtual input and output collections held by Info only re-raise
 * notifications. Output toggling, the settings dialog, the Tile/Table toggle and the blinker
 * resets, which zero input TriggerCount values, act directly on item objects or on the parent
 * DiscreteIO.
 */
using QuaneDor.Driver;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using DranoVan.Windows.Base;
using System.Collections.Specialized;
using System.Windows.Controls;
using DranoVan.RetomConfig.View;

namespace DalriRex.DiscreteIO.ViewModel
{
    class DiscreteIOViewModel : ViewModelBase
    {
        #region Members
        /// <summary>
        /// Source of the virtual input and output collections that the constructor subscribes to
        /// and that the reset-all command walks.
        /// </summary>
        private Info _retomInfo = Info.GetInfo();
        private IEnumerable<object> _virtualItems;
        /// <summary>
        /// Cached distinct parents for Groups; null means the list is rebuilt on the next read.
        /// </summary>
        private IList<object> _groupList;
        /// <summary>
        /// Cached grouped view for GroupsItems; null means the grouping is recomputed on the next
        /// read.
        /// </summary>
        private CollectionView _collectionView;
        private DiscreteIOTypeEnum _discreteIOType = DiscreteIOTypeEnum.Input;
        private DiscreteIO.PresentationEnum _presentation = DiscreteIO.PresentationEnum.Tile;
        private RelayCommand _settingsCommand;
        private RelayCommand _discreteOutputButtonCommand;
        private bool _isGrouping = false;
        private bool _canSettings = false;
        private RelayCommand _resetBlinkerCommand;
        private RelayCommand _resetAllBlinkerCommand;
        private RelayCommand _toggleViewCommand;
        #endregion

        #region Constructors
        public DiscreteIOViewModel()
            : this(null)
        {
        }

        public DiscreteIOViewModel(DiscreteIO parent)
        {
            ((INotifyCollectionChanged)_retomInfo.VirtualDigitalInputs).CollectionChanged += new NotifyCollectionChangedEventHandler(VirtualDiscreteIO_CollectionChanged);
            ((INotifyCollectionChanged)_retomInfo.VirtualDigitalOutputs).CollectionChanged += new NotifyCollectionChangedEventHandler(VirtualDiscreteIO_CollectionChanged);
            // CanSettings starts true even though DiscreteIOType starts as Input. It only follows
            // the type once DiscreteIOType is set to a different value.
            this.CanSettings = true;
        }

        /// <summary>
        /// Both virtual collections share this handler. It only raises notifications and keeps the
        /// cached _collectionView, so GroupsItems returns the same view unless VirtualItems itself
        /// changed or was replaced.
        /// </summary>
        private void VirtualDiscreteIO_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
			RaisePropertyChanged("VirtualItems");
            RaisePropertyChanged("GroupsItems");
        }
        #endregion

        #region Properties

        public DiscreteIOTypeEnum DiscreteIOType
        {
            get
            {
                return _discreteIOType;
            }
            set
            {
                if (_discreteIOType != value)
                {
                    _discreteIOType = value;
                    RaisePropertyChanged("DiscreteIOType");

                    // Settings are enabled only while outputs are shown. SettingsCommand's
                    // can-execute reads CanSettings, so this switches the settings action on or
                    // off.
                    if (value == DiscreteIOTypeEnum.Output)
                    {
                        this.CanSettings = true;
                    }
                    else
                    {
                        this.CanSettings = false;
                    }
                    RaisePropertyChanged("VirtualItems");
                    RaisePropertyChanged("GroupsItems");
                }
            }
        }

        public IEnumerable<object> VirtualItems
        {
            get
            {
                return _virtualItems;
            }
            set
            {
                if (_virtualItems != value)
                {
                    // The old collection is unhooked first so that its later changes no longer
                    // clear this view model's cached view.
                    if (_virtualItems != null && _virtualItems is INotifyCollectionChanged)
                    {
                        (_virtualItems as INotifyCollectionChanged).CollectionChanged -= DiscreteIOViewModel_CollectionChanged;
                    }

                    // Dropping _groupList and _collectionView makes Groups and GroupsItems rebuild
                    // from the new source on their next read.
                    _virtualItems = value;
                    _groupList = null;
                    _collectionView = null;

                    if (_virtualItems != null && _virtualItems is INotifyCollectionChanged)
                    {
                        (_virtualItems as INotifyCollectionChanged).CollectionChanged += DiscreteIOViewModel_CollectionChanged;
                    }

                    // IsGrouping is announced before GroupsItems has been read again, so it still
                    // holds the value computed for the previous source until the rebuild runs.
                    RaisePropertyChanged("IsGrouping");
                    RaisePropertyChanged("Groups");
                    RaisePropertyChanged("GroupsItems");

                    RaisePropertyChanged("VirtualItems");
                }
            }
        }

        /// <summary>
        /// Raised by the collection assigned to VirtualItems, this forces GroupsItems to recompute
        /// its grouping on the next read. _groupList is kept, so Groups still lists the parents
        /// found before the change.
        /// </summary>
        private void DiscreteIOViewModel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _collectionView = null;
            RaisePropertyChanged("GroupsItems");
        }

        public DiscreteIO.PresentationEnum Presentation
        {
            get
            {
                return _presentation;
            }
            set
            {
                // The inequality checks here and on the parent stop the two Presentation setters
                // from calling each other endlessly when the parent pushes the same value back.
                if(_presentation != value)
                {
                    _presentation = value;
                    this.RaisePropertyChanged("Presentation");

                    //Update DiscreteIO parent.
                    if (this.Parent is DiscreteIO && ((DiscreteIO)this.Parent).Presentation != value)
                    {
                        ((DiscreteIO)this.Parent).Presentation = value;
                    }
                }
            }
        }

        /// <summary>
        /// Built once and cached until the source collection changes or is replaced. Reading it also
        /// sets IsGrouping, so IsGrouping is only current after GroupsItems has been read.
        /// </summary>
        public object GroupsItems
        {
            get
            {
                if (this.VirtualItems == null)
                {
                    return null;
                }

                // The loop only decides whether grouping is needed. It records the parent of the
                // first item whose parent is a virtual input or output, then stops with IoCount 1
                // at the first item that has a different such parent; items with other parents are
                // skipped. Example: parents A, A, B give IoCount 1 at the third item, while
                // parents A, A give 0.
                if (_collectionView == null)
                {
                    int IoCount = 0;
                    object refItem = null;
                    foreach (object item in VirtualItems)
                    {
                        object curItem = null;
                        if (item is DigitalInputInfo)
                        {
                            curItem = ((DigitalInputInfo)item).Parent;
                        }
                        else if (item is DigitalOutputInfo)
                        {
                            curItem = ((DigitalOutputInfo)item).Parent;
                        }

                        if (curItem is VirtualDigitalInputInfo)
                        {
                            if (refItem != null && curItem == refItem)
                            {
                                continue;
                            }
                            if (refItem == null)
                            {
                                refItem = (VirtualDigitalInputInfo)curItem;
                            }
                            else
                            {
                                IoCount++;
                                break;
                            }
                        }
                        else if (curItem is VirtualDigitalOutputInfo)
                        {
                            if (curItem != refItem)
                            {
                                if (refItem == null)
                                {
                                    refItem = (VirtualDigitalOutputInfo)curItem;
                                }
                                else
                                {
                                    IoCount++;
                                    break;
                                }
                            }
                        }
                    }

                    // This is the collection's shared default view, so the group descriptions set
                    // here also apply to any other binding that uses that view. Clearing first
                    // removes the grouping from an earlier build.
                    _collectionView = (CollectionView)CollectionViewSource.GetDefaultView(VirtualItems);
                    _collectionView.GroupDescriptions.Clear();

                    if (IoCount > 0)
                    {
                        // Grouping by the parent's GUID puts all items with the same parent into
                        // one group.
                        if (!_collectionView.GroupDescriptions.Any(x => x is PropertyGroupDescription && ((PropertyGroupDescription)x).PropertyName.Equals("Parent.GUID")))
                        {
                            _collectionView.GroupDescriptions.Add(new PropertyGroupDescription("Parent.GUID"));
                        }
                        this.IsGrouping = true;
                    }
                    else if (_retomInfo.WorkingRetoms.Count > 1)
                    {
                        // A single parent is still grouped when WorkingRetoms holds more than one
                        // entry.
                        if (!_collectionView.GroupDescriptions.Any(x => x is PropertyGroupDescription && ((PropertyGroupDescription)x).PropertyName.Equals("Parent.GUID")))
                        {
                            _collectionView.GroupDescriptions.Add(new PropertyGroupDescription("Parent.GUID"));
                        }
                        this.IsGrouping = true;
                    }
                    else
                    {
                        // With one parent or none, and at most one entry in WorkingRetoms, the
                        // view stays flat.
                        this.IsGrouping = false;
                    }

                }

                return _collectionView;
            }
        }

        public bool IsGrouping
        {
            get
            {
                return _isGrouping;
            }
            private set
            {
                // Notifies only on a real change; GroupsItems is the only code here that sets this
                // value.
                if (_isGrouping != value)
                {
                    _isGrouping = value;
                    this.RaisePropertyChanged("IsGrouping");
                }

            }
        }

        public IList<object> Groups
        {
            get
            {

                // Each distinct parent is listed once, in the order its first item appears, and
                // Contains compares with Equals. Items that are neither input nor output infos add
                // nothing, and the property returns null while VirtualItems is null.
                if (_groupList == null && this._virtualItems != null)
                {
                    _groupList = new List<object>();

                    foreach (object item in _virtualItems)
                    {
                        if (item is DigitalInputInfo)
                        {
                            if (!_groupList.Contains(((DigitalInputInfo)item).Parent))
                            {
                                _groupList.Add(((DigitalInputInfo)item).Parent);
                            }
                        }
                        else if (item is DigitalOutputInfo)
                        {
                            if (!_groupList.Contains(((DigitalOutputInfo)item).Parent))
                            {
                                _groupList.Add(((DigitalOutputInfo)item).Parent);
                            }
                        }
                    }
                    // IsGrouping is re-announced so that bindings read it again alongside the new
                    // group list.
                    this.RaisePropertyChanged("IsGrouping");
                }

                return _groupList;
            }
        }

        #endregion

        #region Commands

        public ICommand DiscreteOutputButtonCommand
        {
            get
            {
                if (_discreteOutputButtonCommand == null)
                {
                    // Created on first read and reused afterwards, so every binding gets the same
                    // command instance.
                    _discreteOutputButtonCommand = new RelayCommand(
                        (param) => DoDiscreteOutputChange(param),
                        (param) => CanDiscreteOutputChange(param));
                }

                return _discreteOutputButtonCommand;
            }
        }

        /// <summary>
        /// Acts only on a VirtualDigitalOutputInfo with no trigger. InitState is flipped only when
        /// it matches the current Value: NO with false becomes NC, NC with true becomes NO.
        /// Any other pairing is left unchanged.
        /// </summary>
        public void DoDiscreteOutputChange(object param)
        {
            VirtualDigitalOutputInfo discreteOutputInfo = param as VirtualDigitalOutputInfo;

            if (discreteOutputInfo == null || discreteOutputInfo.Trigger != DigitalOutputTriggerEnum.None)
            {
                return;
            }

            if (discreteOutputInfo.InitState == DigitalOutputTypeEnum.NO && discreteOutputInfo.Value == false)
            {
                discreteOutputInfo.InitState = DigitalOutputTypeEnum.NC;
            }
            else if (discreteOutputInfo.InitState == DigitalOutputTypeEnum.NC && discreteOutputInfo.Value == true)
            {
                discreteOutputInfo.InitState = DigitalOutputTypeEnum.NO;
            }
        }

        /// <summary>
        /// Anything that is not a DigitalOutputInfo, including null, is reported as executable, and
        /// DoDiscreteOutputChange then ignores it. A DigitalOutputInfo is executable only when its
        /// Trigger is None, which matches the check in DoDiscreteOutputChange.
        /// </summary>
        public bool CanDiscreteOutputChange(object param)
        {
            DigitalOutputInfo discreteOutputInfo = param as DigitalOutputInfo;

            if (discreteOutputInfo == null)
            {
                return true;
            }

            if (discreteOutputInfo.Trigger == DigitalOutputTriggerEnum.None)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Handles a combo box for one output. The change is applied only while the combo is
        /// visible with its drop-down open, so selection changes from bindings or initial loading
        /// do not toggle the output. The output info is taken from the combo's Tag.
        /// </summary>
        public void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if(cmb == null)
            {
                return;
            }

            if(cmb.IsVisible == false || cmb.IsDropDownOpen == false)
            {
                return;
            }
            DoDiscreteOutputChange(cmb.Tag);
        }
        
        public ICommand SettingsCommand
        {
            get
            {
                if (_settingsCommand == null)
                {
                    _settingsCommand = new RelayCommand(
                        (param) => DoSettings(param),
                        (param) => CanSettings);                    
                }

                return _settingsCommand;
            }
        }

        /// <summary>
        /// param names the tab as a DiscreteIOTypeEnum member; if parsing fails, result keeps the
        /// enum's zero value. Input opens the inputs tab, and every other value opens the outputs
        /// tab.
        /// </summary>
        public void DoSettings(object param)
        {
            DiscreteIOTypeEnum result;
            Enum.TryParse<DiscreteIOTypeEnum>(param.ToString(), out result);

            Window window = System.Windows.Application.Current.MainWindow;

            // Falls back to the parent, or to the window that contains it, only when the
            // application has no main window.
            if (window == null && this.Parent != null)
            {
                if (this.Parent is Window)
                {
                    window = this.Parent as Window;
                }
                else if (this.Parent is DependencyObject)
                {
                    window = Window.GetWindow((DependencyObject)this.Parent);
                }
            }
            RetomConfigView.ShowRetomConfigDialog(window, result == DiscreteIOTypeEnum.Input ? RetomConfigTabContent.DiscreteInputsTab : RetomConfigTabContent.DiscreteOutputsTab, false);
        }

        /// <summary>
        /// The setter is private, so only the constructor and the DiscreteIOType setter change this
        /// value.
        /// </summary>
        public bool CanSettings
        {
            get
            {
                return _canSettings;
            }
            private set
            {
                if(_canSettings != value)
                {
                    _canSettings = value;
                    RaisePropertyChanged("CanSettings");
                }
            }
        }

        public ICommand ToggleViewCommand
        {
            get
            {
                if (_toggleViewCommand == null)
                {
                    _toggleViewCommand = new RelayCommand((param) => DoToggleView());
                }
                return _toggleViewCommand;
            }
        }

        /// <summary>
        /// Swaps Table and Tile and leaves any other Presentation value unchanged. Going through
        /// the setter also updates the parent DiscreteIO.
        /// </summary>
        private void DoToggleView()
        {
            if(Presentation == DiscreteIO.PresentationEnum.Table)
            {
                Presentation = DiscreteIO.PresentationEnum.Tile;
            }
            else if(Presentation == DiscreteIO.PresentationEnum.Tile)
            {
                Presentation = DiscreteIO.PresentationEnum.Table;
            }
        }

        public ICommand ResetBlinkerCommand
        {
            get
            {
                if (_resetBlinkerCommand == null)
                {
                    _resetBlinkerCommand = new RelayCommand((param) => DoResetBlinkerCommand(param), (param) => CanResetBlinkerCommand(param));
                }
                return _resetBlinkerCommand;
            }
        }

        /// <summary>
        /// Zeroing TriggerCount also disables this command for that input, since
        /// CanResetBlinkerCommand requires a count above zero.
        /// </summary>
        private void DoResetBlinkerCommand(object param)
        {
            DigitalInputInfo discreteInputInfo = param as DigitalInputInfo;

            if(discreteInputInfo == null)
            {
                return;
            }

            discreteInputInfo.TriggerCount = 0;
        }

        /// <summary>
        /// A null or non-input parameter disables the command.
        /// </summary>
        private bool CanResetBlinkerCommand(object param)
        {
            DigitalInputInfo discreteInputInfo = param as DigitalInputInfo;

            if(discreteInputInfo == null)
            {
                return false;
            }
            return discreteInputInfo.TriggerCount > 0 ? true : false;
        }

        public ICommand ResetAllBlinkerCommand
        {
            get
            {
                if (_resetAllBlinkerCommand == null)
                {
                    _resetAllBlinkerCommand = new RelayCommand((param) => DoResetAllBlinkerCommand(param));
                }
                return _resetAllBlinkerCommand;
            }
        }

        /// <summary>
        /// Resets every input in VirtualDigitalInputs, not just those in VirtualItems. There is no
        /// can-execute check, so this command is always enabled, and the foreach casts each element
        /// to DigitalInputInfo.
        /// </summary>
        private void DoResetAllBlinkerCommand(object param)
        {
            if(_retomInfo == null || _retomInfo.VirtualDigitalInputs == null)
            {
                return;
            }

            foreach(DigitalInputInfo discreteInputInfo in _retomInfo.VirtualDigitalInputs)
            {
                discreteInputInfo.TriggerCount = 0;
            }
        }
        #endregion
    }
}
