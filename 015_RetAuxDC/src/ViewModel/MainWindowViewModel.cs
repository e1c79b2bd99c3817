/*
 * Drives the auxiliary DC outputs of the working retoms from the main window, keeping its state in
 * the _retomInfo object it inherits. It mirrors the retom list for binding, enables the virtual
 * aux DC channels in Start and disables them in Stop, and pushes each value change to a connected
 * client as XML and to the connected retom drivers. The constructor first brings channel state in
 * line with the hardware and only then subscribes to InfoChangeEvent. Start and Stop detach that
 * handler while they change channels and attach it again at the end.
 */
using QuaneDor.Info;
using QuaneDor.Info.Base;
using QuaneDor.Info.ViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;
using RetBase.NotifyPropertyChanged;
using DranoVan.Windows.Base;
using DranoVan.RetomConfig.View;
using System.Windows.Input;

namespace RetAuxDC.ViewModel {
    public class MainWindowViewModel : DranoVan.Windows.MainWindowViewModel {
        /// <summary>
        /// File commands are not supported by this window; each of the four overrides throws
        /// NotImplementedException when called.
        /// </summary>
        public override void FileNew() { throw new NotImplementedException(); }

        public override void FileOpen() { throw new NotImplementedException(); }

        public override void FileSave() { throw new NotImplementedException(); }

        public override void FileSaveAs() { throw new NotImplementedException(); }

        #region public IList<Retom> Retoms
        /// <summary>
        /// Created on the first read of Retoms and kept in step with WorkingRetoms after that.
        /// </summary>
        private ObservableCollectionEx<Retom> _retoms;

        public IList<Retom> Retoms {
            get {
                if (_retoms == null) {
                    // Seeded with the current working retoms; the handler below then applies later
                    // adds, removes and resets through this.Invoke.
                    _retoms = new ObservableCollectionEx<Retom>(_retomInfo.WorkingRetoms);
                    _retomInfo.WorkingRetoms.CollectionChanged += (sender, e) => {
                        this.Invoke(() => {
                            switch (e.Action) {
                                case NotifyCollectionChangedAction.Add: {
                                        _retoms.AddRange(e.NewItems);
                                        break;
                                    }

                                case NotifyCollectionChangedAction.Remove: {
                                        _retoms.RemoveRange(e.OldItems);
                                        break;
                                    }

                                // A Reset carries no item lists, so the mirror is emptied by
                                // removing every item it holds.
                                case NotifyCollectionChangedAction.Reset: {
                                        _retoms.RemoveRange(_retoms);
                                        break;
                                    }
                            }
                        });
                    };
                }
                return this._retoms;
            }
        } 
        #endregion

        /// <summary>
        /// Runs once before any instance is created, so ValueAttribute.LoadValue is already true
        /// when the first view model is built.
        /// </summary>
        static MainWindowViewModel() {
            ValueAttribute.LoadValue = true;
        }

        #region Construct/Destruct
        
        public MainWindowViewModel() : base() {
            this.CanDemoModeControl = true;

            _retomInfo.GetLowLevelInit();

            // isRun ends true only when every virtual channel is in Run; an empty channel list
            // also leaves it true.
            bool isRun = true;
            foreach (AnalogOutputInfo item in _retomInfo.VirtualAuxDCChanels) {
                isRun &= item.ChanelStatus == AnalogChanelStatusEnum.Run;
            }

            if (isRun) {
                this.IsRetomRunning = true;
            }

            // For example, with three channels where two are in Run and one is stopped, isRun is
            // false, both running channels get IsEnabled = false, and a single settings command
            // goes out after the loop.
            if (!isRun) {
                bool isEnableChanged = false;
                foreach (AnalogOutputInfo item in _retomInfo.VirtualAuxDCChanels) {
                    if (item.ChanelStatus == AnalogChanelStatusEnum.Run) {
                        item.IsEnabled = false;
                        isEnableChanged = true;
                    }
                }

                if (isEnableChanged) {
                    _retomInfo.RetomCommands.SendAuxDCSettingsCommand();
                }
            }

            // Attached only after the startup changes above have been made.
            _retomInfo.InfoChangeEvent += new EventHandler<QuaneDor.Info.Base.InfoEventArgs>(_retomInfo_InfoChangeEvent);
        }
        #endregion

        /// <summary>
        /// Handles two kinds of change from _retomInfo: a status change of the retoms' aux DC
        /// outputs updates IsRetomRunning, and a Value change on an aux DC channel is pushed to the
        /// client and to the relevant retom drivers.
        /// </summary>
        private void _retomInfo_InfoChangeEvent(object sender, QuaneDor.Info.Base.InfoEventArgs e) {
            if (e.InfoChangeType == InfoChangeEventEnum.WorkingRetoms
                && e.PropertyName == "AuxDCOutputsStatus") {

                // With one retom, its status decides directly; with several, the statuses are ORed
                // together and IsRetomRunning is true only when the combined value equals Run.
                // With no working retoms, IsRetomRunning is left unchanged.
                if (_retomInfo.WorkingRetoms.Count == 1) {
                    this.IsRetomRunning = _retomInfo.WorkingRetoms[0].AuxDCOutputsStatus == AnalogChanelStatusEnum.Run;
                }
                else if (_retomInfo.WorkingRetoms.Count > 0) {
                    AnalogChanelStatusEnum retval = _retomInfo.WorkingRetoms[0].AuxDCOutputsStatus;
                    foreach (Retom item in _retomInfo.WorkingRetoms) {
                        retval |= item.AuxDCOutputsStatus;
                    }

                    this.IsRetomRunning = retval == AnalogChanelStatusEnum.Run;
                }
            }

            if ((int)e.InfoChangeType == (int)InfoChangeEventEnum.AuxDCValueChange
                && e.PropertyName.Equals("Value")) {

                // The parent AnalogInfo of the changed value decides which retoms receive the new
                // setting.
                AnalogData pa = e.Sender as AnalogData;
                if (pa != null && pa.Parent != null) {
                    AnalogInfo i = pa.Parent;

                    if (i != null) {
                        // Without its own retom, i is walked as a collection of channels, and each
                        // member's retom gets i's enable flag and magnitude, not the member's; the
                        // client push repeats once per member.
                        if (i.ParentRetom == null) {
                            //По всем ретомам нужно установить значения
                            foreach (IAnalogInfo item in i) {
                                Retom parentRetom = item.ParentRetom;
                                SendAuxDCChanelsToClient();

                                if (i.IsEnabled.GetValueOrDefault() && parentRetom.Driver.IsConnected) {
                                    parentRetom.Driver.SetAuxDCSettings(i.IsEnabled.GetValueOrDefault(), i.Magnitude.Value);
                                }
                            }
                        }
                        else {
                            Retom parentRetom = i.ParentRetom;

                            SendAuxDCChanelsToClient();

                            // The driver is written only while the channel is enabled and the
                            // driver is connected, so a disabled channel sends nothing to the
                            // hardware here.
                            if (i.IsEnabled.GetValueOrDefault() && parentRetom.Driver.IsConnected) {
                                parentRetom.Driver.SetAuxDCSettings(i.IsEnabled.GetValueOrDefault(), i.Magnitude.Value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends the aux DC channels to the server when the client is there and connected.
        /// </summary>
        private void SendAuxDCChanelsToClient() {
            // Builds a RetomInfo element marked as a Settings change, with WithValue set to
            // "True", holding the serialized form of each non-null virtual aux DC channel; nothing
            // is sent when there is no client or it is not connected.
            if (_retomInfo.Client != null && _retomInfo.Client.IsConnected) {
                _retomInfo.Client.SetRetomConfig(
                    new XElement("RetomInfo",
                        new XAttribute("InfoChangeType", InfoChangeEventEnum.Settings.ToString()),
                        new XAttribute("WithValue", true.ToString()),
                        new XElement("AuxDCChanels", _retomInfo.VirtualAuxDCChanels.Where(ichanel => ichanel != null).Select(ichanel => ichanel.Serialize()))));
            }
        }

        #region public override void Start()
        public override void Start() {
            // Removal works with a fresh delegate because delegates over the same method and
            // instance compare equal.
            _retomInfo.InfoChangeEvent -= new EventHandler<QuaneDor.Info.Base.InfoEventArgs>(_retomInfo_InfoChangeEvent);

            // The action given to the base Start enables every virtual channel and sends the
            // settings to the client and to the hardware, but only while power is on; with power
            // off, no channel is touched.
            this.Start(param => {
                if (_retomInfo.IsPowerOn) {
                    //Задание напряжения
                    foreach (AnalogOutputInfo item in _retomInfo.VirtualAuxDCChanels) {
                        item.IsEnabled = true;
                    }

                    SendAuxDCChanelsToClient();

                    _retomInfo.RetomCommands.SendAuxDCSettingsCommand();
                }
            });

            // Reattached here, so the single subscription made by the constructor is restored.
            _retomInfo.InfoChangeEvent += new EventHandler<QuaneDor.Info.Base.InfoEventArgs>(_retomInfo_InfoChangeEvent);
        }
        #endregion

        #region public override void Stop()
        public override void Stop() {
            // Uses the same detach-and-reattach pattern as Start around the channel changes.
            _retomInfo.InfoChangeEvent -= new EventHandler<QuaneDor.Info.Base.InfoEventArgs>(_retomInfo_InfoChangeEvent);

            // Unlike Start, disabling is unconditional and happens even with power off; the client
            // and the hardware are told afterwards, and IsRetomRunning is then cleared.
            foreach (AnalogOutputInfo item in _retomInfo.VirtualAuxDCChanels) {
                item.IsEnabled = false;
            }

            SendAuxDCChanelsToClient();

            _retomInfo.RetomCommands.SendAuxDCSettingsCommand();

            IsRetomRunning = false;
            _retomInfo.InfoChangeEvent += new EventHandler<QuaneDor.Info.Base.InfoEventArgs>(_retomInfo_InfoChangeEvent);
        }
        #endregion

        #region public override bool HardwareSettings()
        public override bool HardwareSettings() {
            // Delegates to the base overload with the current running state, the Fastening tab and
            // a fixed true.
            return HardwareSettings(this.IsRetomRunning, RetomConfigTabContent.Fastening, true);
        }
        #endregion

        #region protected override void OnRetomEvent(object sender, QuaneDor.Driver.RetomEventArgs e)
        /// <summary>
        /// The body is empty and base is not called, so retom driver events get no handling from
        /// this view model.
        /// </summary>
        protected override void OnRetomEvent(object sender, QuaneDor.Driver.RetomEventArgs e) {
        }
        #endregion

        #region public bool CanStart
        private bool _canStart;

        /// <summary>
        /// Признак возможности выполнения команды Start
        /// </summary>
        public override bool CanStart {
            get {
                return _canStart;
            }
            protected set {
                // PropertyChanged is raised only on a real change, so assigning the same value
                // again sends no notification.
                if (_canStart != value) {
                    _canStart = value;
                    RaisePropertyChanged("CanStart");
                }
            }
        }
        #endregion

        #region public IList<AnalogOutputInfo> Items
        /// <summary>
        /// Each read returns a new list copied from the virtual channels; adding or removing items
        /// in it does not change _retomInfo.
        /// </summary>
        public IList<AnalogOutputInfo> Items => new List<AnalogOutputInfo>(_retomInfo.VirtualAuxDCChanels);
        #endregion

        #region Command DataChangeCommand
        private ICommand _dataChangeCommand;

        public ICommand DataChangeCommand {
            get {
                // Built once on first read and reused; CanDataChangeCommand always returns true,
                // so the command is always enabled.
                if (_dataChangeCommand == null ) {
                    _dataChangeCommand = new RelayCommand((param) => DoDataChangeCommand(param), 
                        (param) => CanDataChangeCommand(param));
                }
                return _dataChangeCommand;
            }
        }

        /// <summary>
        /// A parameter that is not an AnalogOutputInfo, null included, sends the whole working
        /// retom list to a connected client and stops there; a channel parameter is pushed to the
        /// client and, while enabled, written to its connected retom driver.
        /// </summary>
        public void DoDataChangeCommand(object parameter) {
            AnalogOutputInfo chanel = parameter as AnalogOutputInfo;
            if (chanel == null) {
                //По всем ретомам нужно установить значения
                if (_retomInfo.Client != null && _retomInfo.Client.IsConnected) {
                    _retomInfo.Client.SetRetomConfig(
                        new XElement("RetomInfo",
                            new XAttribute("InfoChangeType", InfoChangeEventEnum.WorkingRetoms.ToString()),
                            new XAttribute("WithValue", true.ToString()),
                            new XElement("WorkingRetoms", _retomInfo.WorkingRetoms.Serialize())));
                }
                return;
            }

            Retom parentRetom = chanel.ParentRetom;
            // A channel with no retom or no driver is ignored entirely, so not even the client is
            // updated.
            if (parentRetom == null || parentRetom.Driver == null) {
                return;
            }

            SendAuxDCChanelsToClient();

            if (chanel.IsEnabled.GetValueOrDefault() && parentRetom.Driver.IsConnected) {
                parentRetom.Driver.SetAuxDCSettings(chanel.IsEnabled.GetValueOrDefault(), chanel.Magnitude.Value);
            }
        }

        public bool CanDataChangeCommand(object parameter) {
            return true;
        }
        #endregion

        #region protected override void Dispose(bool disposing)
        protected override void Dispose(bool disposing) {
            // Outputs are stopped and driver connections closed only while a run is in progress;
            // base.Dispose runs in every case.
            if (this.IsRetomRunning) {
                this.Stop();

                foreach (var item in _retomInfo.WorkingRetoms) {
                    if (item.IsDriver) {
                        item.DriverDisconnect();
                    }
                }
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
