/*
 * Ties a ToggleButton to whether a device's digital output belongs to a virtual output group. The
 * DataContext is a tuple of the virtual output, the device output and an advanced-mode flag.
 * InitDataContext reads it on attach and after each DataContext change, sets the checked and
 * enabled state, and listens for changes to the group. Clicking runs DoCommand, which moves the
 * device output into or out of the group to match the new checked state.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using DranoVan.RetomConfig.Converters.BinaryInputsConverters;
using DranoVan.Windows.Base;


namespace DranoVan.RetomConfig.Base.DigitalOutput
{
    public class IsChecedCommandBehavior : Behavior<ToggleButton>
    {

        private static IsCheckedConverter _converter=new IsCheckedConverter();
        /// <summary>
        /// Wraps DoCommand; the parameter it receives is not used there.
        /// </summary>
        private RelayCommand _command;
        private DigitalOutputInfo _virtualDiscreteOutput;
        private DigitalOutputInfo _retomDiscreteOutput;
        private bool _isAdvancedMode;

        public IsChecedCommandBehavior()
        {
            _command = new RelayCommand(param => DoCommand(param));
        }

        protected override void OnAttached()
        {
            AssociatedObject.Command = _command;

            AssociatedObject.DataContextChanged += (sender, e) => InitDataContext(e.NewValue);
            InitDataContext(AssociatedObject.DataContext);

            base.OnAttached();
        }

        private void InitDataContext(object value)
        {
            // Unsubscribing from the previous group first ensures only the current group's changes
            // update this button.
            if (_virtualDiscreteOutput != null)
                _virtualDiscreteOutput.CollectionChanged -= _virtualDiscreteOutput_CollectionChanged;
            if (value is Tuple<object, object, object>)
            {
                Tuple<object, object, object> repeater = (Tuple<object, object, object>)value;
                _virtualDiscreteOutput = repeater.Item1 as DigitalOutputInfo;
                _retomDiscreteOutput = repeater.Item2 as DigitalOutputInfo;
                // Item3 must be a boxed bool; null or any other type makes this cast throw.
                _isAdvancedMode = (bool)repeater.Item3;

                if (_virtualDiscreteOutput != null && _retomDiscreteOutput != null)
                {
                    // The button is checked when the device output's parent is this virtual
                    // output, matched by GUID.
                    AssociatedObject.IsChecked = _retomDiscreteOutput.Parent != null &&
                                      _virtualDiscreteOutput.GUID.Equals(_retomDiscreteOutput.Parent.GUID);
                    _virtualDiscreteOutput.CollectionChanged += _virtualDiscreteOutput_CollectionChanged;
                    AssociatedObject.IsEnabled = _isAdvancedMode;
                }
            }
            else
            {
                _virtualDiscreteOutput = null;
                _retomDiscreteOutput = null;
            }
        }

        void _virtualDiscreteOutput_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Refreshes from whether this virtual output still holds the device output.
            if (_virtualDiscreteOutput != null && _retomDiscreteOutput != null)
            {
                AssociatedObject.IsChecked = _virtualDiscreteOutput.Contains(_retomDiscreteOutput);
            }
        }

        public void DoCommand(Object param)
        {
            // By the time the command runs, ToggleButton has already toggled IsChecked, so this is
            // the new state. An indeterminate null counts as unchecked.
            var val = AssociatedObject.IsChecked ?? false;
            
            

            if (_virtualDiscreteOutput != null && _retomDiscreteOutput != null)
            {
                // The device output is detached from any current parent first, so it is never in
                // two groups at once.
                if (_retomDiscreteOutput.Parent != null)
                    _retomDiscreteOutput.Parent.Remove(_retomDiscreteOutput);
                if (val)
                {
                    // The group holds at most one output per device. Checking output B of a device
                    // that already has output A in the group removes A, then adds B. ToList
                    // snapshots the matches so removal is safe during the loop.
                    var list = _virtualDiscreteOutput.Where(x => x.ParentRetom.Equals(_retomDiscreteOutput.ParentRetom)).ToList();
                    foreach (DigitalOutputInfo discrInpInfo in list)
                    {
                        _virtualDiscreteOutput.Remove(discrInpInfo);
                    }
                    _virtualDiscreteOutput.Add(_retomDiscreteOutput);
                    _retomDiscreteOutput.IsEnabled = true;
                }
            }
            else
            {
                _retomDiscreteOutput = AssociatedObject.DataContext as DigitalOutputInfo;
                if (_retomDiscreteOutput != null)
                {
                    if (val)
                    {

                        // Without a virtual group, a plain DigitalOutputInfo context cannot become
                        // checked, so the toggle is undone. Unchecking still detaches the output
                        // from its parent.
                        AssociatedObject.IsChecked = false;
                    }
                    else
                    {
                        if (_retomDiscreteOutput.Parent != null)
                            _retomDiscreteOutput.Parent.Remove(_retomDiscreteOutput);
                    }
                }
            }
        }
    }
}
