/*
 * Binds a ToggleButton to whether a device's digital input belongs to a virtual input group. The
 * DataContext supplies a tuple of the virtual input, the device input and an advanced-mode flag.
 * InitDataContext reads it on attach and on every DataContext change, sets the checked and enabled
 * state, and subscribes to the group's changes. The button's command runs DoCommand, which moves
 * the device input into or out of the group to match the new checked state.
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


namespace DranoVan.RetomConfig.Base.DigitalInput
{
    public class IsChecedCommandBehavior : Behavior<ToggleButton>
    {

        private static IsCheckedConverter _converter=new IsCheckedConverter();
        /// <summary>
        /// Wraps DoCommand; the command parameter is passed along but DoCommand does not use it.
        /// </summary>
        private RelayCommand _command;
        private DigitalInputInfo _virtualDiscreteInput;
        private DigitalInputInfo _retomDiscreteInput;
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
            // Detaching from the previous group first keeps the behavior listening to at most one
            // group across DataContext changes.
            if (_virtualDiscreteInput != null)
                _virtualDiscreteInput.CollectionChanged -= _virtualDiscreteInput_CollectionChanged;
            if (value is Tuple<object, object, object>)
            {
                Tuple<object, object, object> repeater = (Tuple<object, object, object>)value;
                _virtualDiscreteInput = repeater.Item1 as DigitalInputInfo;
                _retomDiscreteInput = repeater.Item2 as DigitalInputInfo;
                // Item3 must be a boxed bool; any other value, including null, makes this cast
                // throw.
                _isAdvancedMode = (bool)repeater.Item3;

                if (_virtualDiscreteInput != null && _retomDiscreteInput != null)
                {
                    // The button is checked when the device input's current parent is this virtual
                    // input, compared by GUID.
                    AssociatedObject.IsChecked = _retomDiscreteInput.Parent != null &&
                                      _virtualDiscreteInput.GUID.Equals(_retomDiscreteInput.Parent.GUID);
                    _virtualDiscreteInput.CollectionChanged += _virtualDiscreteInput_CollectionChanged;
                    AssociatedObject.IsEnabled = _isAdvancedMode;
                }
            }
            else
            {
                _virtualDiscreteInput = null;
                _retomDiscreteInput = null;
            }
        }

        void _virtualDiscreteInput_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Refreshes from whether this virtual input still holds the device input.
            if (_virtualDiscreteInput != null && _retomDiscreteInput != null)
            {
                AssociatedObject.IsChecked = _virtualDiscreteInput.Contains(_retomDiscreteInput);
            }
        }

        public void DoCommand(Object param)
        {
            // ToggleButton flips IsChecked before running its command, so this is the new state.
            // An indeterminate null counts as unchecked.
            var val = AssociatedObject.IsChecked ?? false;
            
            

            if (_virtualDiscreteInput != null && _retomDiscreteInput != null)
            {
                // Removing the device input from its current parent first keeps it from sitting in
                // two groups at once.
                if (_retomDiscreteInput.Parent != null)
                    _retomDiscreteInput.Parent.Remove(_retomDiscreteInput);
                if (val)
                {
                    // The group keeps at most one input per device. If it holds input A of a
                    // device and input B of the same device is checked, A is removed before B is
                    // added. ToList copies the matches so removal does not disturb the
                    // enumeration.
                    var list = _virtualDiscreteInput.Where(x => x.ParentRetom.Equals(_retomDiscreteInput.ParentRetom)).ToList();
                    foreach (DigitalInputInfo discrInpInfo in list)
                    {
                        _virtualDiscreteInput.Remove(discrInpInfo);
                    }
                    _virtualDiscreteInput.Add(_retomDiscreteInput);
                    _retomDiscreteInput.IsEnabled = true;
                }
            }
            else
            {
                _retomDiscreteInput = AssociatedObject.DataContext as DigitalInputInfo;
                if (_retomDiscreteInput != null)
                {
                    if (val)
                    {

                        // When the context is a plain DigitalInputInfo with no virtual group,
                        // checking is reverted. Unchecking still detaches the input from its
                        // parent.
                        AssociatedObject.IsChecked = false;
                    }
                    else
                    {
                        if (_retomDiscreteInput.Parent != null)
                            _retomDiscreteInput.Parent.Remove(_retomDiscreteInput);
                    }
                }
            }
        }
    }
}
