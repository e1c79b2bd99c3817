/*
 * Exposes the first virtual auxiliary DC channel of the shared QuaneDor.Info.Info.RetomInfo object
 * to a view: its magnitude, its bounds, its enabled state and a power command. Getters read
 * straight from that channel and return 0 or false when there is no info object or no channel.
 * Setters write into the channel and then call SendAuxDCSettingsCommand so the new settings are
 * sent on. The view model listens to RetomEvent so that, on connection, the command's CanExecute
 * is evaluated again.
 */
using System;
using System.Linq;
using QuaneDor.Info;
using System.Windows.Input;
using DranoVan.Windows.Base;
using QuaneDor.Driver;
using QuaneDor.Info.Base;
using QuaneDor.Info.ViewModel;

namespace DalriRex.AuxDC.ViewModel
{
    public class AuxDCViewModel : ViewModelBase
    {
        #region Ядро
        private double _auxDCValue;
        private RelayCommand _auxDCPowerCommand;
        /// <summary>
        /// Taken once when the view model is built. If RetomInfo is null at that moment, no event
        /// is subscribed and every property keeps its empty default.
        /// </summary>
        QuaneDor.Info.Info _retominfo = QuaneDor.Info.Info.RetomInfo;
        public AuxDCViewModel()
        {
            if (_retominfo != null)
            {
                _retominfo.RetomEvent += new EventHandler<RetomEventArgs>(_retominfo_RetomEvent);
            }

        }

        /// <summary>
        /// Only the Connect signal is handled. The command is null until AuxDCPowerCommand is first
        /// read, and in that case there is nothing to refresh.
        /// </summary>
        void _retominfo_RetomEvent(object sender, RetomEventArgs e)
        {
            if (e.Signal == RetomStatusEnum.Connect)
            {
                if (_auxDCPowerCommand != null)
                    _auxDCPowerCommand.RaiseCanExecuteChanged();
            }
        }

        
        #endregion

        #region AuxDC
        public double AuxDCValue
        {
            get
            {
                if (_retominfo !=null && _retominfo.VirtualAuxDCChanels != null && _retominfo.VirtualAuxDCChanels.Count > 0)
                   return _retominfo.VirtualAuxDCChanels[0].Magnitude.Value;
                return 0;
                
            }
            set
            {
                // Compared against the channel's current value, so an unchanged value sends no
                // command and raises no notification.
                if (AuxDCValue != value)
                {
                    if (_retominfo != null && _retominfo.VirtualAuxDCChanels != null)
                    {
                        // With no channel the setter returns before notifying, so the view keeps
                        // showing 0.
                        if (_retominfo.VirtualAuxDCChanels.Count <= 0)
                            return;
                        _retominfo.VirtualAuxDCChanels[0].Magnitude.Value = value;
                        _retominfo.RetomCommands.SendAuxDCSettingsCommand();
                    }
                    RaisePropertyChanged("AuxDCValue");
                }

            }
        }

        /// <summary>
        /// Min and Max read the magnitude bounds of the same channel and are 0 when no channel
        /// exists. They raise no change notification of their own.
        /// </summary>
        public double Min
        {
            get
            {
                if (_retominfo != null && _retominfo.VirtualAuxDCChanels != null && _retominfo.VirtualAuxDCChanels.Count > 0)
                   return _retominfo.VirtualAuxDCChanels[0].Magnitude.Min;
                return 0;
            }
        }

        public double Max
        {
            get
            {
                if (_retominfo != null && _retominfo.VirtualAuxDCChanels != null && _retominfo.VirtualAuxDCChanels.Count > 0)
                    return _retominfo.VirtualAuxDCChanels[0].Magnitude.Max;
                return 0;
            }
        }


        public ICommand AuxDCPowerCommand
        {
            get
            {
                if (_auxDCPowerCommand == null)
                {
                    // Created once and cached in the field, so the RetomEvent handler calls
                    // RaiseCanExecuteChanged on the same instance the view holds.
                    _auxDCPowerCommand = new RelayCommand(param => DoAuxDCPowerCommand(), param => CanAuxDCPower);
                }
                return _auxDCPowerCommand;
            }
        }
        public void DoAuxDCPowerCommand()
        {
   
        }

        public bool CanAuxDCPower
        {
            get
            {
                // True only while connected and with at least one channel present.
                if (_retominfo != null && _retominfo.IsConnected && _retominfo.VirtualAuxDCChanels != null && _retominfo.VirtualAuxDCChanels.Count > 0)
                    return true;
                else
                    return false;
            }
        }

        public bool IsPowerOn
        {
            get
            {
                if (_retominfo != null && _retominfo.VirtualAuxDCChanels != null && _retominfo.VirtualAuxDCChanels.Count > 0)
                   return _retominfo.VirtualAuxDCChanels[0].IsEnabled == true;
                return false;
            }
            set
            {
                // Same sequence as AuxDCValue: compare with the current value, write IsEnabled on
                // the first channel, send the settings, then notify.
                if (IsPowerOn != value)
                {
                    if (_retominfo != null && _retominfo.VirtualAuxDCChanels != null)
                    {
                        if (_retominfo.VirtualAuxDCChanels.Count <= 0)
                            return;
                        _retominfo.VirtualAuxDCChanels[0].IsEnabled = value;
                        _retominfo.RetomCommands.SendAuxDCSettingsCommand(); 
                    }
                    RaisePropertyChanged("IsPowerOn");
                }
            }
        }
        #endregion
    }



}
