/*
 * Acts as a multi-value converter with two modes and also exposes a command. With two bound
 * values, Convert reports whether both refer to the same AnalogRange. With three, it packs the
 * first value as an IAnalogInfo and the second as an AnalogRange into a tuple. SetRangeCommand
 * takes exactly that tuple as its parameter and writes the range into the channel's SelectedRange.
 * Each Convert overwrites the cached fields, so they hold only the values from the last call.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using QuaneDor.Info.Base;
using DranoVan.Windows.Base;

// ReSharper disable once CheckNamespace

namespace DranoVan.RetomConfig.Converters {
    using System;
    using System.Windows;
    using System.Windows.Data;

    using DranoVan.Windows;
    using DranoVan.Windows.Base;

    public class IsSelectedRangeConverter:Freezable,IMultiValueConverter,INotifyPropertyChanged {
        private QuaneDor.Info.Base.AnalogRange _currentRangeBase;
        private IAnalogInfo _selectedRangeBase;
        private RelayCommand _setRangeCommand;

        public IsSelectedRangeConverter() { }

        public object Target {
            get { return GetValue(TargetProperty); }
            set { SetValue(TargetProperty, value); }
        }

        public static readonly DependencyProperty TargetProperty =
            DependencyProperty.Register("Target", typeof(object), typeof(IsSelectedRangeConverter), null);

        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        private void FirePropertyChanged(string propertyName) {
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Overrides of Freezable

        protected override Freezable CreateInstanceCore() {
            return new IsSelectedRangeConverter();
        }

        #endregion

        #region Implementation of IMultiValueConverter

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (values.Count() == 2) {
                var analogRange = values[0] as QuaneDor.Info.Base.AnalogRange;
                _currentRangeBase = values[1] as QuaneDor.Info.Base.AnalogRange;

                // Both sides are cast with as, so a value that is not a range becomes null before
                // the comparison.
                return _currentRangeBase == analogRange;
            }

            if (values.Count() == 3) {
                _selectedRangeBase = values[0] as IAnalogInfo;
                _currentRangeBase = values[1] as QuaneDor.Info.Base.AnalogRange;

                // The third bound value is not read here, but a change in it still re-runs the
                // MultiBinding.
                return new Tuple<IAnalogInfo, AnalogRange>(_selectedRangeBase, _currentRangeBase);
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) {
            // One-way only: a binding must not push values back through this converter.
            throw new NotSupportedException();
        }

        #endregion

        public ICommand SetRangeCommand {
            get {
                // Created on first access and reused afterwards.
                return this._setRangeCommand ?? (
                       this._setRangeCommand = new RelayCommand((param)=> { DoSetRangeCommand(param); })
                );
            }
        }

        private void DoSetRangeCommand(object param) {
            // The cast throws unless param is the tuple built in three-value mode, and a null
            // Item1 throws on the assignment.
            var objects = (Tuple<IAnalogInfo, QuaneDor.Info.Base.AnalogRange>)param;
            objects.Item1.SelectedRange = objects.Item2;
        }
    }
}
