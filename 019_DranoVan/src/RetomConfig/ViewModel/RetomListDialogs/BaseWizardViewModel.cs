/*
 * Drives the wizard that adds a device to the configuration, replaces one working device with
 * another, or gives a device a new network address. Finder plugins are loaded through MEF when the
 * view model is built. They are later used to find the selected device on the network and to probe
 * for free addresses next to it. Properties around SelectedRetom expose its series, type and
 * serial number for editing, and they keep ReplaceRetom paired with a working device of the same
 * type. In the replace flow, changes are staged on InfoBaseCopy and copied into InfoBase only when
 * FinishWizard runs. In the add flows, FinishWizard edits InfoBase directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.Core;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using QuaneDor.Info.Enums;
using QuaneDor.Info.Extensions;
using QuaneDor.Info.Find;
using RetBase.Log;
using RetBase.Tools;
using DranoVan.RetomConfig.View.RetomListDialogs;
using DranoVan.RetomConfig.ViewModel.RetomListDialogs;
using DranoVan.Windows.Base;
using DranoVan.Windows.Controls;
using DranoVan.Windows.Core;
using MessageBox = DranoVan.Windows.Core.MessageBox;
using WizardTypeEnum = DranoVan.RetomConfig.View.RetomListDialogs.BaseWizard.WizardTypeEnum;

namespace DranoVan.RetomConfig.ViewModel.RetomListDialogs
{
    /// <summary>
    /// IPAddressIsValid is kept in a dependency property through GetValue/SetValue. Dispatcher is
    /// used to hand results from background threads back to the UI thread.
    /// </summary>
    internal class BaseWizardViewModel : ViewModelBase
    {
        #region ctor

        /// <summary>
        /// Plugins are loaded during construction, so FinderPlugins is either ready or left null
        /// before any page handler runs.
        /// </summary>
        public BaseWizardViewModel()
        {
            MEFFinderPluginLoader();
        }

        public void MEFFinderPluginLoader()
        {
            // After a successful load, the null check makes repeat calls do nothing. In the
            // designer, no catalog is scanned.
            if (FinderPlugins == null && !RetBase.Tools.DesignMode.IsInDesignMode)
            {
                // Scans executables in the current working directory for exported
                // IRetomFinderClient parts. The batch holding this instance lets Compose fill
                // FinderPlugins.
                var c = new DirectoryCatalog(".", "*.exe");

                var container = new CompositionContainer(c);

                var batch = new CompositionBatch();
                batch.AddPart(this);
                try
                {
                    container.Compose(batch);
                }
                catch (Exception e)
                {
                    // If composition fails, FinderPlugins stays null, and GetNewIPAddress_Click
                    // then returns at once.
                    Logging.LogWriteException<RetomListViewModel>(e);
                    return;
                }
                if (FinderPlugins == null)
                {
                    Logging.LogWriteLine<RetomListViewModel>("Ошибка: Не удалось загрузить плагин поиска приборов.", Logging.LogLevelEnum.Error);
                    return;
                }
                foreach (var plugin in FinderPlugins)
                {
                    try
                    {
                        // A plugin whose service check returns false or throws is skipped here and
                        // gets no shutdown hook. It still stays in FinderPlugins and is still used
                        // by the address search.
                        if (!plugin.CheckService())
                            continue;
                    }
                    catch (InvalidOperationException)
                    {
                        Logging.LogWriteException<BaseWizardViewModel>(new Exception(
                            "Could not start the RetomFinder service."));
                        continue;
                    }
                    catch (Exception e)
                    {
                        Logging.LogWriteException<BaseWizardViewModel>(e);
                        continue;
                    }
                    // Each plugin that passed the check is disposed when the application's
                    // dispatcher begins shutting down.
                    Application.Current.Dispatcher.ShutdownStarted += (sender, e) =>
                    {
                        plugin.Dispose();
                    };
                }
            }
        }

        /// <summary>
        /// Filled by MEF with every matching export found in the catalog. It stays null until
        /// composition succeeds.
        /// </summary>
        [ImportMany(typeof(IRetomFinderClient))]
        IEnumerable<IRetomFinderClient> FinderPlugins { get; set; }

        public static readonly DependencyProperty IPAddressIsValidProperty =
         DependencyProperty.Register("IPAddressIsValid", typeof(bool),
         typeof(BaseWizardViewModel), new PropertyMetadata(false));

        private ObservableCollection<Retom> _retomlist = new ObservableCollection<Retom>();
        private WizardTypeEnum _wizardType;
        public WizardTypeEnum WizardType
        {
            get { return _wizardType; }
            internal set
            {
                if (_wizardType != value)
                {
                    _wizardType = value;
                    RaisePropertyChanged("WizardType");
                }
            }
        }
        /// <summary>
        /// Лист Ретомов отображаемых в окне
        /// </summary>
        public ObservableCollection<Retom> RetomList
        {
            get { return _retomlist; }
            set
            {
                if (_retomlist != value)
                {
                    _retomlist = value;
                    RaisePropertyChanged("RetomList");
                }
            }
        }
        /// <summary>
        /// Set by the first matching search reply in GetNewIPAddress_Click, so that later replies
        /// in the same search do not start a second address walk.
        /// </summary>
        private bool _isRetomFindIPAddressEventFire = false;

        private bool _isRetomFindRunning;
        public bool IsRetomFindRunning
        {
            get
            {
                return _isRetomFindRunning;
            }
            set { if (_isRetomFindRunning != value) { _isRetomFindRunning = value; RaisePropertyChanged("IsRetomFindRunning"); } }
        }


        #endregion
        private RelayCommand _addRetomManual;
        #region SelectedRetom SelectedRetom
        private Retom _selectedRetom;
        public Retom SelectedRetom
        {
            get
            {
                return _selectedRetom;
            }
            set
            {

                if (_selectedRetom != value)
                {
                    _selectedRetom = value;
                    RaisePropertyChanged("SelectedRetom");
                    RaisePropertyChanged("RetomSeries");
                    RaisePropertyChanged("RetomType");
                    RaisePropertyChanged("RetomSN");
                    RaisePropertyChanged("IsNeedReplaceWizard");
                    RaisePropertyChanged("WorkingRetomsBySelectedType");
                    // Keeps ReplaceRetom on a working device of the same type. When none is chosen
                    // or its type differs, the first working device of the selected type is taken,
                    // or null if there is none. Example: selecting a Retom62 while the replacement
                    // is a Retom61 switches ReplaceRetom to the first working Retom62.
                    if(WorkingRetomsBySelectedType != null && SelectedRetom != null)
                    {
                        if (ReplaceRetom == null || ReplaceRetom.Type != SelectedRetom.Type)
                        {
                            var filtered = WorkingRetomsBySelectedType.Where(x=>x.Type == SelectedRetom.Type); 
                            if(filtered.Count()>0)
                                ReplaceRetom = filtered.First(); 
                            else 
                                ReplaceRetom = null; 
                        }
                    }
                    // In the replace wizard, each new selection rebuilds the staged copy through
                    // AddSelectedRetom.
                    if (_wizardType == WizardTypeEnum.ReplaсeRetom)
                        AddSelectedRetom(_selectedRetom);

                    // Any change of selection ends manual-add mode. For that reason DoAddRetom
                    // sets this flag back to true only after it assigns SelectedRetom.
                    IsRetomManualAdd = false;
                }
            }
        }
        #endregion

        



        #region  WorkingRetoms вспомогательный параметр - Рабочие РЕТОМы
        /// <summary>
        /// Set by the owner. DoFinishWizard adds new devices to this list, and
        /// WorkingRetomsBySelectedType reads from it.
        /// </summary>
        private IList<Retom> _workingRetoms;
        public IList<Retom> WorkingRetoms
        {
            get
            {
                return _workingRetoms;
            }
            internal set
            {
                if (_workingRetoms != value)
                {
                    _workingRetoms = value;
                    RaisePropertyChanged("WorkingRetoms");
                }
            }
        }

        /// <summary>
        /// _infoBaseCopy holds the staged configuration for the replace flow. AddSelectedRetom
        /// fills it from InfoBase, and DoFinishWizard writes it back.
        /// </summary>
        private IInfo _infoBase;
        private IInfo _infoBaseCopy;
        public IInfo InfoBase
        {
            get
            {
                return _infoBase;
            }
            internal set
            {
                if (_infoBase != value)
                {
                    _infoBase = value;
                    RaisePropertyChanged("InfoBase");
                    RaisePropertyChanged("RetomAnalogOutputItems");
                    // The copy is created here only when the wizard type is already the replace
                    // type. Otherwise InfoBaseCopy creates it on first read.
                    if (_wizardType == WizardTypeEnum.ReplaсeRetom)
                    {
                        if (_infoBaseCopy == null)
                            _infoBaseCopy = new QuaneDor.Info.Base.InfoBase();
                        RaisePropertyChanged("InfoBaseCopy");
                    }
                }
            }
        }

        /// <summary>
        /// Built anew on every read by filtering WorkingRetoms by the selected device's type.
        /// Returns null when either is missing.
        /// </summary>
        public IList<Retom> WorkingRetomsBySelectedType
        {
            get
            {
                if (SelectedRetom == null || _workingRetoms == null)
                    return null;
                return _workingRetoms.Where(x => x.Type == SelectedRetom.Type).ToList();
            }
        }



        private Retom _replaceRetom;
        public Retom ReplaceRetom
        {
            get { return _replaceRetom; }
            set
            {
                if (_replaceRetom != value)
                {

                    _replaceRetom = value;
                    // Mirrors the value onto the owning AddNewRetomWizard window when that window
                    // is the parent.
                    if (Parent is AddNewRetomWizard)
                        (Parent as AddNewRetomWizard).ReplaceRetom = value; 

                    RaisePropertyChanged("ReplaceRetom");
                    RaisePropertyChanged("IsNeedReplaceWizard");
                }
            }
        }
        #endregion
        #region ManualAdd
        private bool _isEditMode;
        public bool IsEditMode
        {
            get { return _isEditMode; }
            set { if (_isEditMode != value) { _isEditMode = value; RaisePropertyChanged("IsEditMode"); } }
        }

        public ICommand AddRetomManual
        {
            get
            {
                if (_addRetomManual == null) _addRetomManual = new RelayCommand(param => { this.DoAddRetom(param); });
                return _addRetomManual;
            }
        }
        /// <summary>
        /// Starts manual entry, but only when the parent is an AddNewRetomWizard that contains a
        /// Wizard named Wizard and a page named ManualMode_Page. Otherwise nothing changes.
        /// </summary>
        private void DoAddRetom(object param)
        {
            var w = Parent as AddNewRetomWizard;
            if (w == null) return;
            var b = w.FindName("Wizard") as Wizard;
            if (b == null) return;
            var pg = w.FindName("ManualMode_Page") as WizardPage;
            if (pg == null) return;
            // The new entry starts as a Retom62 with that type's lowest valid serial number.
            SelectedRetom = new Retom { Type = RetomTypeEnum.Retom62, RetomSN = RetomExtensions.GetMinValidSN(RetomTypeEnum.Retom62) };

            IsEnabledEditRetom = true;
            IsRetomManualAdd = true;
            WizardPageEx.GoPage(b, pg);
        }

        private bool _isEnabledEditRetom;
        public bool IsEnabledEditRetom
        {
            get { return _isEnabledEditRetom; }
            set { if (_isEnabledEditRetom != value) { _isEnabledEditRetom = value; RaisePropertyChanged("IsEnabledEditRetom"); } }
        }

        private bool _isRetomManualAdd;
        public bool IsRetomManualAdd
        {
            get { return _isRetomManualAdd; }
            set { if (_isRetomManualAdd != value) { _isRetomManualAdd = value; RaisePropertyChanged("IsRetomManualAdd"); } }
        }









        #endregion
        #region IP IsAutoIPAddress IPAddressIsValid
        /// <summary>
        /// Starts as true. This class only stores the flag and raises its notification.
        /// </summary>
        private bool _isAutoIPAddress = true;
        public bool IsAutoIPAddress
        {
            get { return _isAutoIPAddress; }
            set { if (_isAutoIPAddress != value) { _isAutoIPAddress = value; RaisePropertyChanged("IsAutoIPAddress"); } }
        }

        /// <summary>
        /// Writes go through the dependency property and also raise PropertyChanged, but only when
        /// the value actually changes.
        /// </summary>
        public bool IPAddressIsValid
        {
            get { return (bool)GetValue(IPAddressIsValidProperty); }
            set
            {
                if (IPAddressIsValid != value)
                {
                    SetValue(IPAddressIsValidProperty, value); RaisePropertyChanged("IPAddressIsValid");
                }
            }
        }
        #endregion

        /// <summary>
        /// Groups device types for the series selector: 51, 52 and 54 form the first series, 61 and
        /// 62 the second, and 71 the third.
        /// </summary>
        public enum RetomSeriesEnum { Retom51, Retom61, Retom71 }
        #region RetomSeries RetomType  RetomSN

        /// <summary>
        /// Серия Ретома
        /// </summary>
        public RetomSeriesEnum RetomSeries
        {
            // With no device selected, or for a type outside the listed cases, the first series is
            // reported.
            get
            {
                if (SelectedRetom == null) return RetomSeriesEnum.Retom51;
                switch (SelectedRetom.Type)
                {
                    case RetomTypeEnum.Retom51:
                    case RetomTypeEnum.Retom52:
                    case RetomTypeEnum.Retom54: return RetomSeriesEnum.Retom51;
                    case RetomTypeEnum.Retom61:
                    case RetomTypeEnum.Retom62: return RetomSeriesEnum.Retom61;
                    case RetomTypeEnum.Retom71: return RetomSeriesEnum.Retom71;
                    default: return RetomSeriesEnum.Retom51;

                }
            }
            set
            {
                // SetRetomType chooses the type within the series from the serial number. Only
                // RetomSeries is re-raised here.
                if (RetomSeries != value)
                {
                    SetRetomType(value);
                    RaisePropertyChanged("RetomSeries");
                }
            }
        }

        
        /// <summary>
        /// Тип Ретома
        /// </summary>
        public RetomTypeEnum RetomType
        {
            get
            {
                // Returns the enum's default value when nothing is selected, and the setter
                // ignores writes in that case.
                if (SelectedRetom == null) return default(RetomTypeEnum);
                return SelectedRetom.Type;
            }
            set
            {
                if (RetomType != value)
                {
                    if (SelectedRetom == null) return;
                    SelectedRetom.Type = value;
                    RaisePropertyChanged("RetomType");

                    // A type change can leave the serial number outside the new type's valid
                    // range. It is then reset through the RetomSN property, which also raises that
                    // property's notification.
                    if (!SelectedRetom.IsValidSN(SelectedRetom.RetomSN))
                        RetomSN = SelectedRetom.GetMinValidSN();
                    RaisePropertyChanged("SelectedRetom");
                }
            }
        }

        /// <summary>
        /// СН Ретома
        /// </summary>
        public int RetomSN
        {
            get
            {
                // -1 stands for no selected device.
                if (SelectedRetom == null) return -1;
                return SelectedRetom.RetomSN;
            }
            set
            {
                if (RetomSN != value)
                {
                    if (SelectedRetom == null) return;
                    SelectedRetom.RetomSN = value;
                    // An invalid value is not rejected. It is replaced by the lowest valid number
                    // for the current type, so after the notification the bound field shows the
                    // corrected value.
                    if (!SelectedRetom.IsValidSN(SelectedRetom.RetomSN))
                        SelectedRetom.RetomSN = SelectedRetom.GetMinValidSN();

                    RaisePropertyChanged("RetomSN");
                }
            }
        }


        private IPStatus _pingStatus;
        /// <summary>
        /// Информация о статусе пинга выбранного Ретома
        /// </summary>
        public IPStatus PingStatus
        {
            get { return _pingStatus; }
            set
            {
                if (_pingStatus != value)
                {
                    _pingStatus = value;
                    RaisePropertyChanged("PingStatus");
                }
            }
        }

        private bool _isRetomCheckConnectionRunning;
        /// <summary>
        /// Запущен процесс проверки соединения
        /// </summary>
        public bool IsRetomCheckConnectionRunning
        {
            get { return _isRetomCheckConnectionRunning; }
            set { if (_isRetomCheckConnectionRunning != value) { _isRetomCheckConnectionRunning = value; RaisePropertyChanged("IsRetomCheckConnectionRunning"); } }
        }

        #endregion

        /// <summary>
        /// Словарь состояния сетевого подключения
        /// </summary>
        public Dictionary<Retom, RetomNetStatus> RetomNetStatusDictionary
        {
            get
            {
                return _retomNetStatusDictionary;
            }
        }
        /// <summary>
        /// A single fixed instance keyed by device. The property only exposes the instance, but
        /// callers can still change its entries.
        /// </summary>
        private Dictionary<Retom, RetomNetStatus> _retomNetStatusDictionary = new Dictionary<Retom, RetomNetStatus>();



        private bool _addAsNewRadioButton = true;
        public bool AddAsNewRadioButton
        {
            get { return _addAsNewRadioButton; }
            set
            {
                if (_addAsNewRadioButton != value)
                {
                    _addAsNewRadioButton = value;
                    RaisePropertyChanged("AddAsNewRadioButton");
                }
            }
        }

        #region FinishWizard DoFinishWizard
        /// <summary>
        /// Команда добавления Ретома
        /// </summary>
        public ICommand FinishWizard
        {
            get
            {
                if (_finishWizard == null)
                    _finishWizard = new RelayCommand(param => this.DoFinishWizard(param));
                return _finishWizard;
            }
        }
        private RelayCommand _finishWizard;

        /// <summary>
        /// Действие добавления Ретома
        /// </summary>
        private void DoFinishWizard(object parameter)
        {
            // Applies the wizard's result when the user finishes. The ChangeIPAddress and
            // Assocciate types change nothing here.
            switch (_wizardType)
            {
                case WizardTypeEnum.ReplaсeRetom:
                    // If the chosen device is the very one being replaced (same type and serial),
                    // its communication settings are copied through an XML round trip, but only
                    // when the connection type differs. The staged copy is then not used.
                    if (SelectedRetom != null && ReplaceRetom != null && SelectedRetom.Type == ReplaceRetom.Type && SelectedRetom.RetomSN == ReplaceRetom.RetomSN)
                    {
                        if (SelectedRetom.Communication.ConnectionType != ReplaceRetom.Communication.ConnectionType)
                            ReplaceRetom.Communication.FromXElement(SelectedRetom.Communication.ToXElement());
                        return;
                    }
                    // Commits the staged copy built by AddSelectedRetom into the live
                    // configuration.
                    if (_infoBaseCopy != null && _infoBase != null)
                        ((QuaneDor.Info.Base.InfoBase)_infoBase).LoadFromInfoBase((QuaneDor.Info.Base.InfoBase)_infoBaseCopy);
                    break;
                case WizardTypeEnum.AddNewRetom:
                case WizardTypeEnum.AddNewRetomManual:
                    // Takes the same short path as in the replace case when the chosen device
                    // matches ReplaceRetom.
                    if (SelectedRetom != null && ReplaceRetom != null && SelectedRetom.Type == ReplaceRetom.Type && SelectedRetom.RetomSN == ReplaceRetom.RetomSN)
                    {
                        if (SelectedRetom.Communication.ConnectionType != ReplaceRetom.Communication.ConnectionType)
                            ReplaceRetom.Communication.FromXElement(SelectedRetom.Communication.ToXElement());
                        return;
                    }
                    // SelectedRetom must be set from this point on. A device already in the
                    // configuration, matched by type and serial, only receives the new
                    // communication settings.
                    if (_infoBase != null &&
                         _infoBase.WorkingRetoms.Any(x => x.Type == SelectedRetom.Type && x.RetomSN == SelectedRetom.RetomSN))
                    {
                        IEnumerable<Retom> works;
                        works = _infoBase.WorkingRetoms.Where(x => x.Type == SelectedRetom.Type && x.RetomSN == SelectedRetom.RetomSN);
                        foreach (Retom retom in works)
                        {
                            retom.Communication.FromXElement(SelectedRetom.Communication.ToXElement());
                        }
                    }
                    else
                    {
                        // parameter is expected to be a boxed bool: true adds the device as new,
                        // and false puts it in the place of ReplaceRetom through AddSelectedRetom
                        // on the live InfoBase. A null parameter does nothing.
                        if (parameter == null)
                            return;
                        // The device is also added as new when no replacement device exists,
                        // whatever the parameter says.
                        if ((bool)parameter || ReplaceRetom == null)
                        {
                            if (_workingRetoms != null)
                                _workingRetoms.Add(SelectedRetom);
                            if (InfoBase != null)
                            {
                                // The new device's channels are reset to the default virtual
                                // channel layouts before any digital input grouping.
                                InfoDefaultExtensions.ResetVirtualAnalogOutputsToDefault(SelectedRetom, InfoBase, false);
                                InfoDefaultExtensions.ResetVirtualAnalogInputsToDefault(SelectedRetom, InfoBase);
                                InfoDefaultExtensions.ResetVirtualDigitalInputsToDefault(SelectedRetom, InfoBase);
                                InfoDefaultExtensions.ResetVirtualDigitalOutputsToDefault(SelectedRetom, InfoBase);
                                // With grouped digital inputs, the new device's inputs join the
                                // groups of a reference device. That is the master when
                                // master-slave sync is on and a master is set, and otherwise the
                                // first working device.
                                if (InfoBase.IsGroupDigitalInputs)
                                {
                                    if (InfoBase.WorkingRetoms.Count < 1) 
                                        return; 
                                    Retom temp = null;
                                    if (InfoBase.IsEnabledMasterSlaveSync && InfoBase.Master != null)
                                    {
                                        temp = InfoBase.Master;
                                    }
                                    else
                                    {
                                        temp = InfoBase.WorkingRetoms.First();
                                    }
                                    // With fewer than two working devices there is nothing to
                                    // join. Both of these returns leave ReplaceRetom unchanged.
                                    if(InfoBase.WorkingRetoms.Count < 2) 
                                        return; 

                                    // Each input of the new device moves to the group that holds
                                    // the reference input with the same Index and ChanelType. This
                                    // happens only when exactly one such input exists and it has a
                                    // group. Example: input 3 of the new device leaves its default
                                    // group and joins the group of the reference device's input 3.
                                    // A source group left empty is removed with DeleteZerro.
                                    foreach (var chanel in SelectedRetom.RetomDigitalInputs)
                                    {
                                        var filtered = temp.RetomDigitalInputs.Where(x => x.Index == chanel.Index && x.ChanelType == chanel.ChanelType);
                                        if (filtered.Count() == 1)
                                        {
                                            var fvip = filtered.First();
                                            if (fvip.Parent != null)
                                            {
                                            
                                                if (chanel.Parent != null)
                                                {
                                                    var parChanel = chanel.Parent; 
                                                    chanel.Parent.Remove(chanel);
                                                    if (parChanel.Count == 0)
                                                            InfoDefaultExtensions.DeleteZerro(parChanel); 
                                                }
                                                fvip.Parent.Add(chanel);
                                            }
                                        }
                                    }
                                }
                                // Cleared after adding as new, which also makes
                                // IsNeedReplaceWizard return false.
                                ReplaceRetom = null;
                            }
                        }
                        else
                            AddSelectedRetom(SelectedRetom, _infoBase);
                    }
                    break;
                case WizardTypeEnum.ChangeIPAddress:
                case WizardTypeEnum.Assocciate:
                default:
                    break;
            }
        }
        #endregion


        /// <summary>
        /// Re-raises the selection notifications so that bindings refresh after SelectedRetom has
        /// been changed in place.
        /// </summary>
        public void Update()
        {
            RaisePropertyChanged("SelectedRetom");
            RaisePropertyChanged("RetomSeries");
            RaisePropertyChanged("RetomSN");
        }

       
        /// <summary>
        /// Picks the type within a series from the serial number. Example: in series Retom51, SN
        /// 3500 is not below 3000 but is below 4000, so it becomes Retom52, and SN 4200 becomes
        /// Retom54. In series Retom61, SN 1500 becomes Retom61 and SN 2500 becomes Retom62.
        /// </summary>
        private void SetRetomType(RetomSeriesEnum series)
        {
            if (SelectedRetom == null) return;
            switch (series)
            {
                case RetomSeriesEnum.Retom51:
                    if (SelectedRetom.RetomSN < 3000)
                    {
                        SelectedRetom.Type = RetomTypeEnum.Retom51;
                        return;
                    }
                    if (SelectedRetom.RetomSN < 4000)
                    {
                        SelectedRetom.Type = RetomTypeEnum.Retom52;
                        return;
                    }
                    SelectedRetom.Type = RetomTypeEnum.Retom54;
                    return;
                case RetomSeriesEnum.Retom61:
                    if (SelectedRetom.RetomSN < 2000)
                    {
                        SelectedRetom.Type = RetomTypeEnum.Retom61;
                        return;
                    }
                    SelectedRetom.Type = RetomTypeEnum.Retom62;
                    return;
                case RetomSeriesEnum.Retom71:
                    SelectedRetom.Type = RetomTypeEnum.Retom71;
                    return;
            }
        }

        /// <summary>
        /// Set on the UI thread by the address search to the free address it found. NewNetMask and
        /// NewGWAddress are set at the same time from the device's reply.
        /// </summary>
        private IPAddress _newIPAddress;
        public IPAddress NewIPAddress
        {
            get { return _newIPAddress; }
            set
            {
                if (_newIPAddress != value)
                {
                    _newIPAddress = value;
                    RaisePropertyChanged("NewIPAddress");
                }
            }
        }

        private IPAddress _newNetMask;
        public IPAddress NewNetMask
        {
            get { return _newNetMask; }
            set
            {
                if (_newNetMask != value)
                {
                    _newNetMask = value;
                    RaisePropertyChanged("NewNetMask");
                }
            }
        }

        private IPAddress _newGWAddress;
        public IPAddress NewGWAddress
        {
            get { return _newGWAddress; }
            set
            {
                if (_newGWAddress != value)
                {
                    _newGWAddress = value;
                    RaisePropertyChanged("NewGWAddress");
                }
            }
        }

        /// <summary>
        /// In the ChangeIPAddress wizard, the address page cannot go back.
        /// </summary>
        public bool IPAddress_CanSelectPreviousPage
        {
            get
            {
                if (_wizardType == WizardTypeEnum.ChangeIPAddress)
                    return false;
                return true;
            }
        }

        internal bool IsRetomFindIPAddressEventFire
        {
            get
            {
                return _isRetomFindIPAddressEventFire; 
            }
        }

        /// <summary>
        /// Looks up the selected device through all finder plugins. Once the device answers over
        /// the network, it searches the device's subnet for a free address next to it. The search
        /// runs on a worker thread while a modal waiting popup blocks the UI. The worker closes the
        /// popup, and the outcome is then read from isFind and _addressFindEvent. On failure the
        /// routed event is marked handled, and cancelled when it is a CancelRoutedEventArgs, so the
        /// wizard stays on its page.
        /// </summary>
        public void GetNewIPAddress_Click(object sender, RoutedEventArgs e)
        {
            if (FinderPlugins == null)
                return;
            _isRetomFindIPAddressEventFire = false;
            // retomFindEvent signals that the device answered. _addressFindEvent signals that the
            // address walk ended, found or not. FindCompliteEvent is set by the barrier after each
            // search round.
            var retomFindEvent = new ManualResetEvent(false);
            var _addressFindEvent = new ManualResetEvent(false);
            var FindCompliteEvent = new AutoResetEvent(false);

            // Called from plugin threads for every reply. Only a reply with the selected device's
            // type and serial and a NET connection counts. Such a reply always sets
            // retomFindEvent, but only the first one, decided under the lock, goes on to the
            // address walk.
            EventHandler<RetomSearchEventHandlerArg> RetomFindEvent = (s2, e2) =>
                {
                    lock (this)
                    {
                        if (e2.RetomReplay.Type == this.SelectedRetom.Type &&
                        e2.RetomReplay.RetomSN == this.SelectedRetom.RetomSN &&
                         e2.RetomReplay.Communication.ConnectionType == ConnectTypeEnum.NET)
                        {
                            retomFindEvent.Set();
                            if (_isRetomFindIPAddressEventFire)
                                return;
                            _isRetomFindIPAddressEventFire = true;
                         }
                        else
                            return;
                    }
                    e2.PingReplay.ClientIPAddress.GetAddressBytes();

                    // The walk works on a copy of the device's own address bytes and accepts only
                    // four-byte addresses.
                    var ip = e2.PingReplay.ClientIPAddress.GetAddressBytes();
                    var mask = e2.PingReplay.ClientNetMask.GetAddressBytes();

                    if (ip.Count() != 4)
                        throw new ArgumentException("Lengths of IP address and subnet mask do not match.");
                    var visited = new HashSet<IPAddress>();
                    for (; ; )
                    {
                        if (ip[3] < 254)
                        {
                            ip[3]++;
                        }
                        else
                        {
                            ip[3] = 3;
                            if (mask[2] < 255 && ((ip[2] + 1) & mask[2]) == 0)
                            {
                               ip[2]++;
                            }
                        }
                        IPAddress newIp = new IPAddress(ip);
                        // The walk has come back to the device's own address or to an address
                        // already tried, so every candidate in the range was tried and none came
                        // back free. The loop stops after telling the user.
                        if (newIp.Equals(e2.PingReplay.ClientIPAddress) || !visited.Add(newIp))
                        {
                            MessageBox.Show(Parent as Window,
                            "Не найдено ни одного свободного IP-адреса. \nОбратитесь к сисемному администратору за помощью.", "Ошибка",
                            MessageBoxButton.OK, MessageBoxImage.Error);

                            break;
                        }
                            

                        // BitConverter packs the candidate and the device's address as four bytes
                        // each into an int. Both are passed to RetomFind.SendARP together with a
                        // six-byte buffer and its length.
                        byte[] macAddr = new byte[6];
                        uint macAddrLen = (uint)macAddr.Length;
                         var WorkingRetom = BitConverter.ToInt32(newIp.GetAddressBytes(), 0);
                         var retomIp2 = BitConverter.ToInt32(e2.PingReplay.ClientIPAddress.GetAddressBytes(), 0);

                        var sendARPValue = RetomFind.SendARP(WorkingRetom, retomIp2, macAddr, ref macAddrLen);

                        // The walk treats these two result codes as a free address. The candidate
                        // and the device's mask and gateway are handed to the UI thread, and the
                        // walk stops. Any other result moves on to the next candidate.
                        if (((int)sendARPValue == 1168) || ((int)sendARPValue == 67))
                        {
                                Dispatcher.BeginInvoke(new Action(() => { NewIPAddress = newIp; NewNetMask = e2.PingReplay.ClientNetMask; NewGWAddress = e2.PingReplay.ClientGatway; }), null);
                            break;
                        }
                    }
                    // Set on both exits of the walk, so the worker's 10-second wait ends as soon
                    // as the result is known.
                    _addressFindEvent.Set();
                };

            // The barrier starts with no participants. The UI thread adds the one slot that the
            // worker signals through, and the worker adds one slot per plugin for each round. The
            // post-phase action runs once the worker and every plugin of the round have signalled.
            var barrier = new Barrier(0, b =>
            {
                Console.WriteLine(
                "Post-Phase action: count={0}, phase={1}",
                 FinderPlugins.Count(), b.CurrentPhaseNumber);
                FindCompliteEvent.Set();

            });

            // Raised by a plugin when its search ends. It signals the current phase and then drops
            // its own slot, so the next round starts again from the worker's single slot.
            EventHandler RetomFindComplite = (s3, e3) =>
                {
                    barrier.SignalAndWait();
                    barrier.RemoveParticipant();
                };

            _addressFindEvent.Reset();

            _isRetomFindIPAddressEventFire = false;
            bool isFind = true;
            barrier.AddParticipant();

            string waitMessage = null;
            if (Parent is FrameworkElement)
                waitMessage = (Parent as FrameworkElement).TryFindResource("BaseWizard_FindEmptyIPAddress_Waite") as string;
            if (string.IsNullOrEmpty(waitMessage))
                waitMessage = "Изменение IP-адреса. Подождите.";

            var waitingPopupWindow = Windows.Controls.WaitingPopup.ShowMessage(Parent as Window, waitMessage, null);

            // Subscribes to every plugin, then runs up to five rounds. In each round every plugin
            // starts a search, the worker waits at the barrier until all searches finish, and a
            // 100 ms wait on retomFindEvent decides whether to stop.
            Thread t = new Thread(delegate()
            {

                foreach (IRetomFinderClient plugin in FinderPlugins)
                {
                    plugin.OnSearchComplite += RetomFindComplite;
                    plugin.OnRetomSearchMessageResive += RetomFindEvent;

                }
                for (var i = 0; i < 5; i++)
                {
                    foreach (IRetomFinderClient plugin in FinderPlugins)
                    {
                        barrier.AddParticipant();
                        plugin.StartSearchRetoms();

                    }
                    barrier.SignalAndWait();

                    isFind = retomFindEvent.WaitOne(100);
                    if (isFind)
                        break;
                }
                // If the device was found, the worker waits up to 10 s for the address walk. In
                // every case it then closes the popup on the UI thread and unsubscribes the
                // handlers.
                if (isFind)
                    _addressFindEvent.WaitOne(10000);
                        Dispatcher.BeginInvoke(new Action((() => { waitingPopupWindow.Close();   })), null);
                     
                        foreach (IRetomFinderClient plugin in FinderPlugins)
                        {
                            plugin.OnSearchComplite -= RetomFindComplite;
                            plugin.OnRetomSearchMessageResive -= RetomFindEvent;
                        }
                    
            });
            t.Start();
            // Blocks until the worker closes the popup. The worker's barrier slot is released only
            // afterwards.
            waitingPopupWindow.ShowDialog();
            barrier.RemoveParticipant();
            // The device did not answer in five rounds. The error text comes from the parent's
            // resources, with built-in fallbacks, and retomFindEvent is reset.
            if (!isFind)
            {
                if (e.RoutedEvent != null)
                    e.Handled = true;
                if (e is CancelRoutedEventArgs)
                    (e as CancelRoutedEventArgs).Cancel = true;  
                string caption = null;
                string message = null;
                if (Parent is FrameworkElement)
                {
                    caption = (Parent as FrameworkElement).TryFindResource("BaseWizard_Error") as string;
                    message = (Parent as FrameworkElement).TryFindResource("BaseWizard_Error_RetomInUnreachable") as string;

                }
                if (string.IsNullOrEmpty(caption))
                    caption = "Ошибка";
                if (string.IsNullOrEmpty(message))
                    message = "РЕТОМ не ответил на запрос.";
                MessageBox.Show(Parent as Window, message, caption,
                    MessageBoxButton.OK, MessageBoxImage.Error);
                retomFindEvent.Reset();
                return;
            }
            // The device answered, but the walk did not report its end within the worker's wait
            // plus another 100 ms.
            if (!_addressFindEvent.WaitOne(100))
            {
                if (e.RoutedEvent != null)
                    e.Handled = true;
                if (e is CancelRoutedEventArgs)
                    (e as CancelRoutedEventArgs).Cancel = true;

                string caption = null;
                string message = null;
                if (Parent is FrameworkElement)
                {
                    caption = (Parent as FrameworkElement).TryFindResource("BaseWizard_Error") as string;
                    message = (Parent as FrameworkElement).TryFindResource("BaseWizard_Error_NotFindEmptyIPAddress") as string;
                    
                }
                if (string.IsNullOrEmpty(caption))
                    caption = "Ошибка";
                if (string.IsNullOrEmpty(message))
                    message = "РЕТОМ не ответил на запрос.";
                MessageBox.Show(Parent as Window, message, caption,
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }


        /// <summary>
        /// Нужен ли мастер выбора Ретома
        /// </summary>
        public bool IsNeedReplaceWizard
        {
            // True only when both devices are set and their types differ.
            get
            {
                if (_replaceRetom == null || _selectedRetom == null) 
                    return false;
                
                if( _replaceRetom.Type == _selectedRetom.Type)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Falls back to a shared static empty list, so bindings never receive null.
        /// </summary>
        public IList<AnalogOutputInfo> RetomAnalogOutputItems
        {
            get
            {
                if (InfoBase != null)
                    return InfoBase.VirtualAnalogOutputChanels;
                return _emptyAnalogOutputList;
            }
        }
        static List<AnalogOutputInfo> _emptyAnalogOutputList = new List<AnalogOutputInfo>();

        /// <summary>
        /// Created lazily on first read when InfoBase is the concrete InfoBase class. Stays null
        /// otherwise.
        /// </summary>
        public IInfo InfoBaseCopy
        {
            get
            {
                if (_infoBaseCopy == null && _infoBase != null && _infoBase is QuaneDor.Info.Base.InfoBase)
                    _infoBaseCopy = new QuaneDor.Info.Base.InfoBase();
                return _infoBaseCopy;
            }
        }

        /// <summary>
        /// Stages a replacement, which requires the copy, the argument, SelectedRetom and
        /// ReplaceRetom to be set. A device already in the copy by GUID is not staged twice.
        /// Otherwise the copy is refilled from the live InfoBase and the replacement is applied to
        /// the copy, leaving InfoBase untouched until DoFinishWizard.
        /// </summary>
        private void AddSelectedRetom(Retom retom)
        {
            if (_infoBaseCopy == null || retom == null) 
                return;
           
                if(_infoBaseCopy.WorkingRetoms.Any(x=>x.GUID.Equals(retom.GUID)))
                    return;
          
            if (SelectedRetom == null || ReplaceRetom == null)
                return;
            ((QuaneDor.Info.Base.InfoBase)_infoBaseCopy).LoadFromInfoBase((QuaneDor.Info.Base.InfoBase)_infoBase);
            AddSelectedRetom(retom, _infoBaseCopy);
        }
        /// <summary>
        /// Puts retom in the place of ReplaceRetom inside infoBase, so ReplaceRetom must be set.
        /// Channels are taken from SelectedRetom, which every caller here passes as retom. A device
        /// already present by type and serial only gets the new communication settings.
        /// </summary>
        private void AddSelectedRetom(Retom retom, IInfo infoBase)
        {

            if (infoBase.WorkingRetoms.Any(x => x.Type == retom.Type && x.RetomSN == retom.RetomSN))
            {
                IEnumerable<Retom> works;
                works = infoBase.WorkingRetoms.Where(x => x.Type == retom.Type && x.RetomSN == retom.RetomSN);
                foreach (Retom w in works)
                {
                    w.Communication.FromXElement(retom.Communication.ToXElement());
                }
                return;
            }
            infoBase.WorkingRetoms.Add(retom);


            // The new device first gets default current and voltage groups, and only then joins
            // the groups the old device belonged to.
            RetomAnalogGroupingExtension.SetDefaultCurrentGroup(retom, DefaultVirtualOutputConfigEnum.None, infoBase);
            RetomAnalogGroupingExtension.SetDefaultVoltageGroup(retom, DefaultVirtualOutputConfigEnum.None, infoBase);
            // For each virtual output group that holds channels of the old device, the new
            // device's output with the same Index joins the group when exactly one output matches.
            // Example: old outputs 1 and 2 in a group bring new outputs 1 and 2 into it. ToArray
            // takes a snapshot of each query because the groups change inside the loop.
            foreach (AnalogOutputInfo chanel in infoBase.VirtualAnalogOutputChanels.Where(x => x.Any(ch => ch.ParentRetom != null && ch.ParentRetom.GUID.Equals(ReplaceRetom.GUID))).ToArray())
            {
                IAnalogInfo[] added = chanel.Where(ch => ch.ParentRetom != null && ch.ParentRetom.GUID.Equals(ReplaceRetom.GUID)).ToArray();
                for (int n = 0; n < added.Length; n++)
                {
                    IAnalogInfo retomChanel = added[n];

                    IEnumerable<AnalogOutputInfo> outInfo = SelectedRetom.RetomAnalogOutputChanels.Where(x => x.Index == retomChanel.Index);
                    if (outInfo.Count() == 1)
                        chanel.Add(outInfo.First());

                }
            }

            // Analog inputs follow the same rule and take over the IsEnabled state of the old
            // channel.
            foreach (AnalogInputInfo chanel in infoBase.VirtualAnalogInputChanels.Where(x => x.Any(ch => ch.ParentRetom != null && ch.ParentRetom.GUID.Equals(ReplaceRetom.GUID))).ToArray())
            {
                IAnalogInfo[] added = chanel.Where(ch => ch.ParentRetom != null && ch.ParentRetom.GUID.Equals(ReplaceRetom.GUID)).ToArray();
                for (int n = 0; n < added.Length; n++)
                {
                    IAnalogInfo retomAnalogInputChanel = added[n];
                    IEnumerable<AnalogInputInfo> inInfo = SelectedRetom.RetomAnalogInputChanels.Where(x => x.Index == retomAnalogInputChanel.Index);
                    if (inInfo.Count() == 1)
                    {
                        AnalogInputInfo temp = inInfo.First();
                        chanel.Add(temp);
                        temp.IsEnabled = retomAnalogInputChanel.IsEnabled;
                    }
                }
            }

            // Digital outputs join as enabled. The old device's channel is taken out of its group
            // whether or not a match was found.
            foreach (DigitalOutputInfo chanel in infoBase.VirtualDigitalOutputs.Where(x => x.Any(ch => ch.ParentRetom != null && ch.ParentRetom.GUID.Equals(ReplaceRetom.GUID))).ToArray())
            {
                DigitalOutputInfo[] added = chanel.Where(ch => ch.ParentRetom != null && ch.ParentRetom.GUID.Equals(ReplaceRetom.GUID)).ToArray();
                for (int n = 0; n < added.Length; n++)
                {
                    DigitalOutputInfo retomDigitalOutputChanel = added[n];
                    IEnumerable<DigitalOutputInfo> outInfo = SelectedRetom.RetomDigitalOutputs.Where(x => x.Index == retomDigitalOutputChanel.Index);
                    if (outInfo.Count() == 1)
                    {
                        DigitalOutputInfo temp = outInfo.First();
                        chanel.Add(temp);
                        temp.IsEnabled = true;
                    }
                    if (retomDigitalOutputChanel.Parent != null)
                        retomDigitalOutputChanel.Parent.Remove(retomDigitalOutputChanel);
                }
            }

            // Digital inputs are handled the same way as digital outputs.
            foreach (DigitalInputInfo chanel in infoBase.VirtualDigitalInputs.Where(x => x.Any(ch => ch.ParentRetom != null && ch.ParentRetom.GUID.Equals(ReplaceRetom.GUID))).ToArray())
            {
                DigitalInputInfo[] added = chanel.Where(ch => ch.ParentRetom != null && ch.ParentRetom.GUID.Equals(ReplaceRetom.GUID)).ToArray();

                for (int n = 0; n < added.Length; n++)
                {
                    DigitalInputInfo retomDigitalInputChanel = added[n];
                    IEnumerable<DigitalInputInfo> outInfo = SelectedRetom.RetomDigitalInputs.Where(x => x.Index == retomDigitalInputChanel.Index);
                    if (outInfo.Count() == 1)
                    {
                        DigitalInputInfo temp = outInfo.First();
                        chanel.Add(temp);
                        temp.IsEnabled = true;
                    }
                    if (retomDigitalInputChanel.Parent != null)
                        retomDigitalInputChanel.Parent.Remove(retomDigitalInputChanel);
                }
            }

            // Finally, every working device with the old device's GUID is removed from infoBase.
            foreach (Retom rrr in infoBase.WorkingRetoms.Where(x => x.GUID.Equals(ReplaceRetom.GUID)).ToArray())
            {
                infoBase.RemoveWorkingRetom(rrr);
            }

        }


        private bool _isReplaceWorkingRetom;
        public bool IsReplaceWorkingRetom
        {
            get { return _isReplaceWorkingRetom; }
            set { if (_isReplaceWorkingRetom != value) { _isReplaceWorkingRetom = value; RaisePropertyChanged("IsReplaceWorkingRetom"); } }
        }

    }
}
