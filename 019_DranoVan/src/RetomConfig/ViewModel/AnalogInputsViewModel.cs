/*
 * Backs the analog input tab by specializing the generic channel-group view model for
 * VirtualAnalogInputInfo and adding a per-channel enable toggle and oscilloscope settings. Every
 * member reads or writes the shared _retominfomodel inherited from the base, and each one has a
 * fallback for when that model is null: an empty list, -1, false, or no action. Commands are
 * created on first access and then reused, so bindings always receive the same instance.
 */
using DranoVan;
using DranoVan.Windows;
using DranoVan.RetomConfig.Base;
using DranoVan.RetomConfig.ViewModel;
using QuaneDor.Info;
using QuaneDor.Info.Extensions;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DranoVan.Windows.Base;
using System.Windows.Controls.Primitives;
using QuaneDor.Info.Base;

namespace DranoVan.RetomConfig.ViewModel
{
   #region View Model for AI Tab

   public class AnalogInputsViewModel : ChanelsBaseViewModel<VirtualAnalogInputInfo>
   {
      /// <summary>
      /// Returned by Items when no model is loaded, so bindings get an empty list rather than null;
      /// the same instance is shared by every AnalogInputsViewModel.
      /// </summary>
      private static List<AnalogInputInfo> _emptyList = new List<AnalogInputInfo>();

      public AnalogInputsViewModel()
      {
      }

      #region Methods

      #region Disable or enable analog input chanel.

      private RelayCommand _isEnabledChanelCommand;
      public ICommand IsEnabledChanelCommand
      {
         get
         {
            if (_isEnabledChanelCommand == null)
            {
               _isEnabledChanelCommand =
                   new RelayCommand(
                       param => this.DoIsEnabledChanel(param),
                       param => this.CanIsEnabledChanel);
            }
            return _isEnabledChanelCommand;
         }
      }

      /// <summary>
      /// Flips IsEnabled on the channel passed as the command parameter, and ignores any parameter
      /// that is not a VirtualAnalogInputInfo, including null.
      /// </summary>
      public void DoIsEnabledChanel(object parameter)
      {
         VirtualAnalogInputInfo chanel = parameter as VirtualAnalogInputInfo;
         if (chanel == null)
            return;
         chanel.IsEnabled = !chanel.IsEnabled;
      }

      public bool CanIsEnabledChanel
      {
         get
         {
            return true;
         }
      }
      #endregion Disable or enable analog input chanel.
      #region Oscilloscope

      private RelayCommand _oscilloscopeEnableCommand;
      public ICommand OscilloscopeEnableCommand
      {
         get
         {
            if (_oscilloscopeEnableCommand == null)
            {
               _oscilloscopeEnableCommand =
                   new RelayCommand(
                       param => this.DoOscilloscopeEnableCommand(param));
            }
            return _oscilloscopeEnableCommand;
         }
      }

      /// <summary>
      /// The parameter must be a boxed bool, because the unboxing cast accepts nothing else; the
      /// value is written straight to the model, and nothing happens if no model is loaded.
      /// </summary>
      public void DoOscilloscopeEnableCommand(object paremeters)
      {
         bool isOn = (bool)paremeters;
         if (_retominfomodel != null)
            _retominfomodel.IsOscilloscopeOn = isOn;
      }

        public double OscilloscopeTime
        {
            get
            {
               // -1 tells callers that no model is loaded, so no oscilloscope time exists.
               if (_retominfomodel == null)
                  return -1;
                return _retominfomodel.OscilloscopeTime;
            }
        }

        public bool? IsOscilloscopeOn
        {
            get
            {
               if (_retominfomodel == null)
                  return false;
                return _retominfomodel.IsOscilloscopeOn;
            }
            set
            {
                // The comparison goes through the getter, so with no model the current value reads
                // as false; setting false then does nothing, and setting any other value returns
                // without raising a change.
                if (IsOscilloscopeOn != value)
                {
                   if (_retominfomodel == null)
                      return;
                    _retominfomodel.IsOscilloscopeOn = value;
                    RaisePropertyChanged("IsOscilloscopeOn");
                }
            }
        }

      #endregion Oscilloscope.

      #endregion Methods

      #region Properties

      public override IInfo InfoModel { get { return base.InfoModel; } }

      /// <summary>
      /// Exposes the model's VirtualAnalogInputChanels list itself, so any change made through
      /// Items alters the model directly.
      /// </summary>
      public IList<AnalogInputInfo> Items
      {
         get
         {
            if(_retominfomodel != null)
               return _retominfomodel.VirtualAnalogInputChanels;
            return _emptyList;
         }
      }

      #endregion Properties
   }
   #endregion View Model for AI AI Tab
}
