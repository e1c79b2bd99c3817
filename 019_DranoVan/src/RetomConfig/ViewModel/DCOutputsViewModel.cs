/*
 * Drives the auxiliary DC output tab, whose two commands send a device's auxiliary DC channel
 * state and magnitude to the hardware. Both find the output's parent device and call
 * ChangeRetomAuxSettings. That method looks the device up in the global info by GUID and asks for
 * confirmation when it is missing or disconnected. It can then reload and push the configuration,
 * and finally queues the settings write through RetomCommands.ConnectCommand. A flag guards the
 * switch command so that a second request is ignored until the first one finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneDor.Info;
using System.Windows.Input;
using DranoVan.Windows.Base;
using RetBase.Log;
using QuaneDor.Info.Base;
using QuaneDor.Info.RetomCommands;
using Xceed.Wpf.Toolkit;
using System.Windows.Controls;
using System.Windows;
using DranoVan.Threading.Communication.Base;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;

namespace DranoVan.RetomConfig.ViewModel
{
    /// <summary>
    /// ViewModel Tab Класс "DC-выход"
    /// </summary>
    public class DCOutputsViewModel : InfoModelViewModel
    {
        #region Fields

        RelayCommand _switchONCheckedCommand;
        RelayCommand _valueChangeCommand;

        /// <summary>
        /// Флаг предотвращает повторное выполнение команды включения вспомогательного источника постоянного тока
        /// </summary>
        bool _isSwitchONCheckedCommand;

        #endregion Fields

        #region Implementation - properties

        public override IInfo InfoModel
        {
            get { return base.InfoModel; }
        }

        /// <summary>
        /// Unlike the Items lists of the other tabs, this returns null while no model is loaded.
        /// </summary>
        public IList<Retom> WorkingRetomList
        {
            get
            {
                if (_retominfomodel != null)
                    return _retominfomodel.WorkingRetoms;
                return null;
            }
        }

        #endregion Implementation - properties

        #region Implementation - SwitchONChecked

        public void SwitchONChecked(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Выбор канала
        /// </summary>
        public ICommand SwitchONCheckedCommand
        {
            get
            {
                if (_switchONCheckedCommand == null)
                    _switchONCheckedCommand = new RelayCommand(param =>
                    {
                        // The lock makes testing and setting the flag one atomic step, so two
                        // quick executions cannot both get through.
                        lock (this)
                        {
                            if (_isSwitchONCheckedCommand)
                                return;
                            else
                                _isSwitchONCheckedCommand = true;
                        }
                        // An unmatched parameter or a missing parent device clears the flag
                        // before returning, so later switch requests are not blocked.
                        this.DoSwitchONCheckedCommand(param);
                    }, param =>
                    {
                        return this.CanSwitchONCheckedCommand(param);
                    });
                return _switchONCheckedCommand;
            }
        }

        /// <summary>
        /// Runs after the guard flag is set and accepts only an analog output whose parent device
        /// is known.
        /// </summary>
        public void DoSwitchONCheckedCommand(object parameter)
        {
            var _parameter = parameter as AnalogOutputInfo;
            if (_parameter == null)
            {
                _isSwitchONCheckedCommand = false;
                return;
            }
            #region Действия не контролируемые на уровне Model

            var _parentRetom = _parameter.ParentRetom;
            if (_parentRetom == null)
            {
                _isSwitchONCheckedCommand = false;
                return;
            }
            #endregion Действия не контролируемые на уровне Model
            ChangeRetomAuxSettings(_parentRetom);
        }

        /// <summary>
        /// Always executable; repeated runs are stopped by the flag instead.
        /// </summary>
        public bool CanSwitchONCheckedCommand(object parameter)
        {
            return true;
        }
        #endregion Implementation - SwitchONChecked

        #region Implementation - ValueChange

        public ICommand ValueChangeCommand
        {
            get
            {
                if (_valueChangeCommand == null)
                    _valueChangeCommand = new RelayCommand(param => this.DoValueChangeCommand(param), param => this.CanValueChangeCommand(param));
                return _valueChangeCommand;
            }
        }

        public void DoValueChangeCommand(object parameter)
        {
            var _parameter = parameter as AnalogOutputInfo;
            if (_parameter == null)
                return;
            var _parentRetom = _parameter.ParentRetom;
            if (_parentRetom != null)
                if (_parameter.IsEnabled == true)
                {
                    ChangeRetomAuxSettings(_parentRetom);
                }
        }

        /// <summary>
        /// Enabled only for an analog output whose IsEnabled equals true, and DoValueChangeCommand
        /// checks the same condition again before sending.
        /// </summary>
        public bool CanValueChangeCommand(object parameter)
        {
            var _parameter = parameter as AnalogOutputInfo;
            if (_parameter == null)
                return false;
            return _parameter.IsEnabled == true;
        }

        #endregion Implementation - ValueChange

        #region Managment privte methods

        private void ChangeRetomAuxSettings(Retom retom)
        {
            // Works on the global info instance, not on the view model's field of the same name.
            var _retominfomodel = QuaneDor.Info.Info.GetInfo();
            #region _retom <- retom
            if (retom == null)
                return;
            // The channel is taken from the passed device before that device is replaced by the
            // working-list instance. The later writes use this channel's IsEnabled and Magnitude.
            var chanel = retom.RetomAuxDCChanels.First();
            Retom _retom = null;
            try
            {
                // Single throws when no working device, or more than one, has this GUID; the catch
                // then leaves _retom null and retom unchanged.
                _retom = _retominfomodel.WorkingRetoms.Single(p => p.GUID == retom.GUID);
                retom = _retom;
            }
            catch
            {
            }
            #endregion _retom <- retom

            #region Pre confirm send to device
            // Confirmation is asked only when the device is not in the working list or its driver
            // is disconnected. It also needs the model to be an InfoBase and the view model to
            // have a Parent to look resources up from; otherwise execution goes straight to the
            // command below.
            if (_retom == null || !retom.Driver.IsConnected)
                if (InfoModel is InfoBase && this.Parent != null)
                {
                    var querystring = (((FrameworkElement)this.Parent).FindResource("DCOutputs_AlertMessage_SwitchON_MessageBox_Text") as string);
                    var querytitle = (((FrameworkElement)this.Parent).FindResource("DCOutputs_AlertMessage_SwitchON_MessageBox_Title") as string);
                    // The %N% placeholder becomes the serial number, so 1234 gives №1234; a serial
                    // of zero or less removes the placeholder.
                    if (retom.RetomSN > 0)
                        querystring = querystring.Replace("%N%", ("№" + retom.RetomSN.ToString()));
                    else
                        querystring = querystring.Replace("%N%", "");

                    var _messageBoxResult = MessageBox.Show(null, querystring,
                        querytitle, MessageBoxButton.OKCancel, MessageBoxImage.Question);
                    if (_messageBoxResult == MessageBoxResult.OK)
                    {
                        // The current model is serialized once and reused both to reload the
                        // global info and to send to the client.
                        var xElement = (InfoModel as InfoBase).ToXElement();
                        if (_retom == null)
                        {
                            // LoadValue stays set only while FromXElement runs; the device lookup
                            // is then tried again.
                            ValueAttribute.LoadValue = true;
                            _retominfomodel.FromXElement(xElement);
                            ValueAttribute.LoadValue = false;

                            try
                            {
                                _retom = _retominfomodel.WorkingRetoms.Single(p => p.GUID == retom.GUID);
                                retom = _retom;
                            }
                            catch
                            {
                            }
                        }
                        try
                        {
                            // Sending is skipped when no client is connected, and errors are only
                            // logged, so the settings write below still runs.
                            if (_retominfomodel.Client != null && _retominfomodel.Client.IsConnected)
                                _retominfomodel.Client.SetRetomConfig(xElement);
                        }
                        catch (Exception ex)
                        {
                            Logging.LogWriteException(ex);
                        }
                    }
                    else
                    {
                        // Cancelling turns the channel off and clears the guard without contacting
                        // the device.
                        chanel.IsEnabled = false;
                        _isSwitchONCheckedCommand = false;
                        return;
                    }
                }
            #endregion Pre confirm send to device

            try
            {
                // The success callback writes the settings only if the driver is connected at that
                // moment, then clears the guard. The failure callback switches to the UI thread
                // through Invoke, turns the channel off, logs the error and shows it together with
                // its inner exception's message.
                _retominfomodel.RetomCommands.ConnectCommand(param =>
                    {
                        if(retom.Driver.IsConnected)
                            retom.Driver.SetAuxDCSettings(chanel.IsEnabled == true, chanel.Magnitude.Value);
                        _isSwitchONCheckedCommand = false;
                    }, ex =>
                        {
                            Invoke(new Action(() =>
                                {
                                    chanel.IsEnabled = false;
                                    Logging.LogWriteException(ex);
                                    MessageBox.Show(null, string.Format("{0}:\n{1}", ex.Message, ex.InnerException.Message),
                                        ex.Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                                    _isSwitchONCheckedCommand = false;
                                }));
                        });
            }
            catch (BasePoolException poolEx)
            {
                // Pool exceptions thrown by ConnectCommand itself are handled the same way: the
                // channel is turned off, a message is shown and the guard is cleared.
                chanel.IsEnabled = false;
                MessageBox.Show(null, poolEx.Message, poolEx.ExceptionTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
                _isSwitchONCheckedCommand = false;
            }
            catch (InfoException ex)
            {
                chanel.IsEnabled = false;
                MessageBox.Show(null, ex.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                _isSwitchONCheckedCommand = false;
            }
        }

        #endregion Managment privte methods
    }
}
