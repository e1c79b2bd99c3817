/*
 * Turns a ToggleButton into a switch that puts one hardware analog channel into a virtual channel
 * or takes it out. The DataContext is expected to be a tuple of the virtual channel, the hardware
 * channel and an advanced-mode flag. The behavior caches these, sets the initial check state and
 * watches the virtual channel so the check follows its contents. Clicks reach DoCommand through a
 * RelayCommand, which moves the hardware channel between virtual channels.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using DranoVan.RetomConfig.Converters.BinaryInputsConverters;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;
using DranoVan.Windows.Base;
using QuaneDor.Info.ViewModel;
using QuaneDor.Info;
using QuaneDor.Info.Base;

namespace DranoVan.RetomConfig.Base.AnalogInputsBase {
    public class IsChecedCommandBehavior : Behavior<ToggleButton> {
        public IsChecedCommandBehavior() {
            _command = new RelayCommand((param) => this.DoCommand(param));
            
        }

        protected override void OnAttached() {
            this.AssociatedObject.Command = _command;
            // The DataContext is read again on every change; handlers attached on the earlier
            // context are removed first.
            this.AssociatedObject.DataContextChanged += (sender, e) => this.InitDataContext(e.NewValue);
            InitDataContext(this.AssociatedObject.DataContext);

            base.OnAttached();
        }

        private void InitDataContext(object value) {
            if (_virtualAnalogChanel != null) {
                _virtualAnalogChanel.CollectionChanged -= _virtualAnalogChanel_CollectionChanged;
                _virtualAnalogChanel.PropertyChanged -= _virtualAnalogChanel_PropertyChanged;
            }
            // This test matches only a Tuple whose three type arguments are all object. A tuple
            // built with narrower types goes to the else branch, which clears both cached
            // channels.
            if (value is Tuple<Object, Object, Object>) {
                var dataContext = (Tuple<Object, Object, object>)value;
                _virtualAnalogChanel = dataContext.Item1 as AnalogInfo;
                _retomAnalogChanel = dataContext.Item2 as AnalogInfo;
                // Item3 must be a boxed bool, or this cast throws.
                _isAdvancedMode = (bool)dataContext.Item3;
                if (_virtualAnalogChanel != null && _retomAnalogChanel != null) {
                    this.AssociatedObject.IsChecked = _virtualAnalogChanel == _retomAnalogChanel.Parent;
                    _virtualAnalogChanel.CollectionChanged += _virtualAnalogChanel_CollectionChanged;
                    _virtualAnalogChanel.PropertyChanged += _virtualAnalogChanel_PropertyChanged;
                    // The button is enabled only in advanced mode. If either channel is missing,
                    // IsEnabled keeps its earlier value.
                    this.AssociatedObject.IsEnabled = _isAdvancedMode;
                }
            } else {
                _virtualAnalogChanel = null;
                _retomAnalogChanel = null; 
            }

        }

        void _virtualAnalogChanel_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            // A SourceType change re-applies the cached mode, and other property changes are
            // ignored.
            if (e.PropertyName.Equals("SourceType")) {
                this.AssociatedObject.IsEnabled = _isAdvancedMode;
            }
        }

        void _virtualAnalogChanel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            // Refreshes from whether this virtual channel still holds the channel.
            if (_virtualAnalogChanel != null && _retomAnalogChanel != null) {
                this.AssociatedObject.IsChecked = _virtualAnalogChanel.Contains(_retomAnalogChanel);
            }
        }

        QuaneDor.Info.ViewModel.AnalogInfo _virtualAnalogChanel;
        QuaneDor.Info.ViewModel.AnalogInfo _retomAnalogChanel;
        private bool _isAdvancedMode;

        public void DoCommand(object param) {
            // ToggleButton flips IsChecked before it runs its command, so true here means the user
            // has just checked the button.
            var vrtualChanelNotSelected = this.AssociatedObject.IsChecked == true;
            if (_virtualAnalogChanel != null && _retomAnalogChanel != null) {
                //если родителем данного RermomAnalogChanel является один из наших виртуальных каналов, то удаляем его оттуда  
                if (_retomAnalogChanel.Parent != null) {
                    _retomAnalogChanel.Parent.Remove(_retomAnalogChanel);
                }
                //отмечен ли чекбокс
                if (vrtualChanelNotSelected) {
                    if (_retomAnalogChanel is AnalogInputInfo) {
                        var old = _virtualAnalogChanel
                            .Where(x => x.ParentRetom.Equals(_retomAnalogChanel.ParentRetom)).ToList();
                        foreach (var analogInfo in old) {
                            _virtualAnalogChanel.Remove(analogInfo);
                        }
                    }
                    _virtualAnalogChanel.Add(_retomAnalogChanel);
                    _retomAnalogChanel.IsEnabled = true;
                }
            } else {
                // Without the tuple context, the DataContext may be the hardware channel alone,
                // and it has no virtual channel to join. A check is therefore undone, and an
                // uncheck only detaches the channel from its current parent.
                _retomAnalogChanel = this.AssociatedObject.DataContext as QuaneDor.Info.ViewModel.AnalogInfo;
                if (_retomAnalogChanel != null) {
                    if (vrtualChanelNotSelected) {
                        this.AssociatedObject.IsChecked = false;
                    } else {
                        if (_retomAnalogChanel.Parent != null) {
                            _retomAnalogChanel.Parent.Remove(_retomAnalogChanel);
                        }
                    }
                }
            }
        }
        private RelayCommand _command;
        private static IsCheckedConverter _converter = new IsCheckedConverter();
    }
}
