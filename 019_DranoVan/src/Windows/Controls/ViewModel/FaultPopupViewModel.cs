/*
 * View model for a popup that lists faults reported by a Retom device. The constructor subscribes
 * to the RetomFaults event of the shared Info instance. Each event is handed to the UI thread,
 * where the list of localized fault lines is cleared and rebuilt from the power, connection and
 * channel flags of the event and its sender, and the popup is then made visible. CloseCommand only
 * collapses the popup again and leaves the list as it is until the next event.
 */
using QuaneDor.Driver;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using QuaneDor.Resources;
using RetBase.Log;
using DranoVan.Windows.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using System.Globalization;

namespace DranoVan.Windows.Controls.ViewModel
{
    public class FaultPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Created as an ObservableCollection, so each Clear and Add raises a collection change for
        /// bound views.
        /// </summary>
        private IList<String> _faultsString;
        private ILanguageResource _resources;
        private ICommand _closeCommand;

        private Visibility visibility;
        /// <summary>
        /// Starts Collapsed, becomes Visible on each fault event and goes back to Collapsed in
        /// DoCloseCommand. Assigning the value it already has raises no notification.
        /// </summary>
        public Visibility Visibility
        {
            get { return visibility; }
            set
            {
                if (visibility != value)
                {
                    visibility = value;
                    RaisePropertyChanged("Visibility");
                }
            }
        }

        private bool isFault;
        public bool IsFault 
        {
            get
            {
                return isFault;
            }
            set
            {
                if (isFault != value)
                {
                    isFault = value;
                    RaisePropertyChanged("IsFault");
                }
            }
        }

        private Info _retomInfo = Info.GetInfo();
        public FaultPopupViewModel()
        {
            this.Visibility = Visibility.Collapsed;
            _retomInfo.RetomFaults += new EventHandler<RetomFaultArgs>(_retomInfo_RetomFaults);
            _faultsString = new ObservableCollection<string>();
        }

        public IList<String> FaultsString
        {
            get
            {
                return _faultsString;
            }
        }

        /// <summary>
        /// Events whose sender is not a Retom are dropped. The work runs through Dispatcher.Invoke
        /// on the Parent element, which blocks the raising thread until the UI thread has rebuilt
        /// the list; the collection is bound to the UI and has to be changed on that thread.
        /// </summary>
        void _retomInfo_RetomFaults(object sender, RetomFaultArgs e)
        {
            Retom retom = sender as Retom;
            if (retom == null) return;
            ((FrameworkElement)Parent).Dispatcher.Invoke(new Action(() =>
            {
                // Resources are fetched again on every event. Every line below formats one
                // resource string with the device name and serial number, both derived from
                // retom.Type and retom.RetomSN.
                _resources = LanguageResource.GetResource(null);
                if (_faultsString == null)
                {
                    _faultsString = new ObservableCollection<string>();
                }
                else
                {
                    // Clearing first makes the list show only the faults of the latest event, not
                    // the faults of earlier ones added to them.
                    _faultsString.Clear();
                }

                // Each set power or connection flag adds one line, in this order: AuxDC, Overheat,
                // Shutdown, Over14A, Over20A, then TimeOut. Several flags in one event give
                // several lines.
                if (e.Power.AuxDC)
                {
                    _faultsString.Add(String.Format(_resources.Logging_Driver_Fault_Power_AuxDC,
                                                    LanguageResource.GetNameByType(_resources, retom.Type),
                                                    LanguageResource.GetSerialNumberByType(_resources, retom.Type, retom.RetomSN)));
                }

                if (e.Power.Overheat)
                {
                    _faultsString.Add(String.Format(_resources.Logging_Driver_Fault_Power_Overheat,
                                                    LanguageResource.GetNameByType(_resources, retom.Type),
                                                    LanguageResource.GetSerialNumberByType(_resources, retom.Type, retom.RetomSN)));
                }

                if (e.Power.Shutdown)
                {
                    _faultsString.Add(String.Format(_resources.Logging_Driver_Fault_Power_Shutdown,
                                                    LanguageResource.GetNameByType(_resources, retom.Type),
                                                    LanguageResource.GetSerialNumberByType(_resources, retom.Type, retom.RetomSN)));
                }

                if (e.Power.Over14A)
                {
                    _faultsString.Add(String.Format(_resources.Logging_Driver_Fault_Power_Over14A,
                                                    LanguageResource.GetNameByType(_resources, retom.Type),
                                                    LanguageResource.GetSerialNumberByType(_resources, retom.Type, retom.RetomSN)));
                }

                if (e.Power.Over20A)
                {
                    _faultsString.Add(String.Format(_resources.Logging_Driver_Fault_Power_Over20A,
                                                    LanguageResource.GetNameByType(_resources, retom.Type),
                                                    LanguageResource.GetSerialNumberByType(_resources, retom.Type, retom.RetomSN)));
                }

                if (e.Connect.TimeOut)
                {
                    _faultsString.Add(String.Format(_resources.Logging_Driver_Fault_Connect_TimeOut,
                                                    LanguageResource.GetNameByType(_resources, retom.Type),
                                                    LanguageResource.GetSerialNumberByType(_resources, retom.Type, retom.RetomSN)));
                }

                // Channel faults are read from the device, not from the event: RetomChanelStatus
                // is tested with a bitwise AND for each status bit. For a set bit, the line also
                // gets a third format argument: the names of the analog output channels that carry
                // that bit, joined with "; ", for example "A; B" when two channels are overloaded.
                if (((int)retom.RetomChanelStatus & (int)AnalogChanelStatusEnum.Overload) > 0)
                {
                    _faultsString.Add(String.Format(_resources.Logging_Driver_Fault_Chanel_Overload,
                                                    LanguageResource.GetNameByType(_resources, retom.Type),
                                                    LanguageResource.GetSerialNumberByType(_resources, retom.Type, retom.RetomSN),
                                                    String.Join("; ", retom.RetomAnalogOutputChanels.Where(chanel => ((int)chanel.ChanelStatus & (int)AnalogChanelStatusEnum.Overload) > 0).Select(chanel => chanel.Name))));
                }

                if (((int)retom.RetomChanelStatus & (int)AnalogChanelStatusEnum.Overheat) > 0)
                {
                    _faultsString.Add(String.Format(_resources.Logging_Driver_Fault_Chanel_Overheat,
                        LanguageResource.GetNameByType(_resources, retom.Type),
                        LanguageResource.GetSerialNumberByType(_resources, retom.Type, retom.RetomSN),
                        String.Join("; ", retom.RetomAnalogOutputChanels.Where(chanel => ((int)chanel.ChanelStatus & (int)AnalogChanelStatusEnum.Overheat) > 0).Select(chanel => chanel.Name))));
                }

                if (((int)retom.RetomChanelStatus & (int)AnalogChanelStatusEnum.ExternVoltage) > 0)
                {
                    _faultsString.Add(String.Format(_resources.Logging_Driver_Fault_Chanel_ExternVoltage,
                        LanguageResource.GetNameByType(_resources, retom.Type),
                        LanguageResource.GetSerialNumberByType(_resources, retom.Type, retom.RetomSN),
                        String.Join("; ", retom.RetomAnalogOutputChanels.Where(chanel => ((int)chanel.ChanelStatus & (int)AnalogChanelStatusEnum.ExternVoltage) > 0).Select(chanel => chanel.Name))));
                }

                if (((int)retom.RetomChanelStatus & (int)AnalogChanelStatusEnum.Shutdown) > 0)
                {
                    _faultsString.Add(String.Format(_resources.Logging_Driver_Fault_Chanel_Shutdown,
                        LanguageResource.GetNameByType(_resources, retom.Type),
                        LanguageResource.GetSerialNumberByType(_resources, retom.Type, retom.RetomSN),
                        String.Join("; ", retom.RetomAnalogOutputChanels.Where(chanel => ((int)chanel.ChanelStatus & (int)AnalogChanelStatusEnum.Shutdown) > 0).Select(chanel => chanel.Name))));
                }
                
                // The popup is shown even when no flag was set; the list is then empty. An
                // exception thrown while changing Visibility is logged and does not stop the
                // notification below.
                try
                {
                    Visibility = Visibility.Visible;
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                }

                // Raised on top of the collection's own change events so that bindings read the
                // FaultsString property again.
                RaisePropertyChanged("FaultsString");
            }));
        }

        /// <summary>
        /// Created on first access, and the same RelayCommand is returned after that; its parameter
        /// is ignored.
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                    _closeCommand = new RelayCommand((param => DoCloseCommand()));
                return _closeCommand;
            }
        }

        /// <summary>
        /// Derived view models can override this; here it only hides the popup and keeps the fault
        /// list.
        /// </summary>
        public virtual void DoCloseCommand()
        {
            Visibility = Visibility.Collapsed;
        }
    }
}
