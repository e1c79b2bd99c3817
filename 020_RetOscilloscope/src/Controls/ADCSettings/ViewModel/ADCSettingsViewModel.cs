/*
 * Holds the ADC settings shown by ADCSettingsView: the sampling frequency, the update and latch
 * times with their allowed ranges, and the lists of selected analog and digital inputs. The timing
 * values are dependency properties that start at NaN. Their callbacks snap the sampling frequency
 * to a multiple of 50 and make the latch time the lower bound of the update time. The two
 * SelectionChanged handlers copy a list control's removed and added items into the bound selection
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using RetBase.Tools;
using QuaneDor;
using QuaneDor.Info;
using DranoVan.Windows.Base;

namespace RetOscilloscope.Controls.ADCSettings.ViewModel
{
    internal class ADCSettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Set through Parent, which casts the assigned object to ADCSettingsView. Assigning a
        /// non-null object of another type throws InvalidCastException.
        /// </summary>
        private ADCSettingsView _parent;

        /// <summary>
        /// The NaN default means "not set yet". OnSamplingFreqChanging skips rounding when either
        /// the old or the new value is NaN, so the first real value assigned is kept exactly as
        /// given.
        /// </summary>
        public static readonly DependencyProperty SamplingFreqProperty =
                    DependencyProperty.RegisterAttached("SamplingFreq", typeof(double),
                                                        typeof(ADCSettingsViewModel),
                                                        new PropertyMetadata(Double.NaN,
                                                                             OnSamplingFreqChanging));

        public double SamplingFreq
        {
            get { return (double)GetValue(SamplingFreqProperty); }
            set
            {
                if (this.SamplingFreq != value)
                {
                    // SetValue runs the change callback before returning. Any rounding it applies
                    // is therefore already stored when RaisePropertyChanged lets listeners read
                    // the value.
                    SetValue(ADCSettingsViewModel.SamplingFreqProperty, value);
                    RaisePropertyChanged("SamplingFreq");
                }
            }
        }

        public static readonly DependencyProperty UpdateTimeValueProperty =
            DependencyProperty.RegisterAttached("UpdateTimeValue", typeof(double),
                                                typeof(ADCSettingsViewModel),
                                                new PropertyMetadata(Double.NaN,
                                                                     OnUpdateTimeValueChanging));

        public double UpdateTimeValue
        {
            get { return (double)GetValue(UpdateTimeValueProperty); }
            set
            {
                if (this.UpdateTimeValue != value)
                {
                    SetValue(ADCSettingsViewModel.UpdateTimeValueProperty, value);
                    RaisePropertyChanged("UpdateTimeValue");
                }
            }
        }

        /// <summary>
        /// Each change to this value resets MinUpdateTimeValue and may pull UpdateTimeValue up to
        /// it. See OnLatchTimeValueChanging.
        /// </summary>
        public static readonly DependencyProperty LatchTimeValueProperty =
            DependencyProperty.RegisterAttached("LatchTimeValue", typeof(double),
                                                typeof(ADCSettingsViewModel),
                                                new PropertyMetadata(Double.NaN,
                                                                     OnLatchTimeValueChanging));

        public double LatchTimeValue
        {
            get { return (double)GetValue(LatchTimeValueProperty); }
            set
            {
                if (this.LatchTimeValue != value)
                {
                    SetValue(ADCSettingsViewModel.LatchTimeValueProperty, value);
                    RaisePropertyChanged("LatchTimeValue");
                }
            }
        }

        /// <summary>
        /// Registered without a change callback, so only replacing the whole list raises
        /// PropertyChanged, through the setter. Edits made by SelectedAnalogInputs_SelectionChanged
        /// do not.
        /// </summary>
        public static readonly DependencyProperty SelectedAnalogInputProperty =
            DependencyProperty.Register("SelectedAnalogInput", typeof(IList<AnalogInputInfo>), typeof(ADCSettingsViewModel));

        public IList<AnalogInputInfo> SelectedAnalogInput
        {
            get { return (IList<AnalogInputInfo>)GetValue(SelectedAnalogInputProperty); }
            set
            {
                if (this.SelectedAnalogInput != value)
                {
                    SetValue(ADCSettingsViewModel.SelectedAnalogInputProperty, value);
                    RaisePropertyChanged("SelectedAnalogInput");
                }
            }
        }

        public static readonly DependencyProperty SelectedDigitalInputProperty =
            DependencyProperty.Register("SelectedDigitalInput", typeof(IList<DigitalInputInfo>), typeof(ADCSettingsViewModel));

        public IList<DigitalInputInfo> SelectedDigitalInput
        {
            get { return (IList<DigitalInputInfo>)GetValue(SelectedDigitalInputProperty); }
            set
            {
                if (this.SelectedDigitalInput != value)
                {
                    SetValue(ADCSettingsViewModel.SelectedDigitalInputProperty, value);
                    RaisePropertyChanged("SelectedDigitalInput");
                }
            }
        }

        /// <summary>
        /// The range bounds are plain fields with change notification. The constructor gives them
        /// their starting values, and the latch callback moves the update minimum.
        /// </summary>
        private double _minUpdateTimeValue;
        public double MinUpdateTimeValue
        {
            get { return _minUpdateTimeValue; }
            set
            {
                if (_minUpdateTimeValue != value)
                {
                    _minUpdateTimeValue = value;
                    RaisePropertyChanged("MinUpdateTimeValue");
                }
            }
        }

        private double _maxUpdateTimeValue;
        public double MaxUpdateTimeValue
        {
            get { return _maxUpdateTimeValue; }
            set
            {
                if (_maxUpdateTimeValue != value)
                {
                    _maxUpdateTimeValue = value;
                    RaisePropertyChanged("MaxUpdateTimeValue");
                }
            }
        }

        private double _minLatchTimeValue;
        public double MinLatchTimeValue
        {
            get { return _minLatchTimeValue; }
            set
            {
                if (_minLatchTimeValue != value)
                {
                    _minLatchTimeValue = value;
                    RaisePropertyChanged("MinLatchTimeValue");
                }
            }
        }

        private double _maxLatchTimeValue;
        public double MaxLatchTimeValue
        {
            get { return _maxLatchTimeValue; }
            set
            {
                if (_maxLatchTimeValue != value)
                {
                    _maxLatchTimeValue = value;
                    RaisePropertyChanged("MaxLatchTimeValue");
                }
            }
        }

        public override object Parent
        {
            get { return _parent; }
            set
            {
                if (_parent != value)
                {
                    _parent = (ADCSettingsView)value;
                    // SamplingFreq is announced as well, so bindings read it again whenever a
                    // different view is attached.
                    this.RaisePropertyChanged("SamplingFreq");
                    this.RaisePropertyChanged("Parent");
                }
            }
        }

        /// <summary>
        /// The latch range starts at 0..1 and the update range at 5..100. The first latch change
        /// replaces the update minimum of 5 with the latch value.
        /// </summary>
        public ADCSettingsViewModel()
        {
            MinLatchTimeValue = 0;
            MaxLatchTimeValue = 1;

            MinUpdateTimeValue = 5;
            MaxUpdateTimeValue = 100;
        }

        /// <summary>
        /// Rounds the sampling frequency to a multiple of 50, in the direction opposite to the
        /// change. A fraction of 50 no larger than GlobalConstants.epsilon counts as already exact.
        /// The SetValue here runs this callback again, but the rounded value divides exactly and
        /// stops the recursion.
        /// </summary>
        private static void OnSamplingFreqChanging(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ADCSettingsViewModel model = sender as ADCSettingsViewModel;

            if (model == null)
            {
                return;
            }

            double oldVal = (double)e.OldValue;
            double newVal = (double)e.NewValue;

            if (double.IsNaN(oldVal) || double.IsNaN(newVal))
            {
                return;
            }

            // On a decrease the value rounds up. For example, 1000 to 930 gives 930 / 50 = 18.6,
            // then (18 + 1) * 50 = 950. On an increase it rounds down. For example, 1000 to 1070
            // gives 21.4, then 21 * 50 = 1050.
            if (oldVal > newVal)
            {
                double d1 = newVal / 50;

                if (d1 - Math.Truncate(d1) > GlobalConstants.epsilon)
                {
                    sender.SetValue(e.Property, (Math.Truncate(d1) + 1) * 50);
                }
            }
            else
            {
                double d1 = newVal / 50;

                if (d1 - Math.Truncate(d1) > GlobalConstants.epsilon)
                {
                    sender.SetValue(e.Property, Math.Truncate(d1) * 50);
                }
            }

        }

        /// <summary>
        /// Casts the old and new values and changes nothing else. UpdateTimeValue is not held
        /// within MinUpdateTimeValue..MaxUpdateTimeValue here. Only the latch callback raises it.
        /// </summary>
        private static void OnUpdateTimeValueChanging(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ADCSettingsViewModel model = sender as ADCSettingsViewModel;

            if (model == null)
            {
                return;
            }

            double oldVal = (double)e.OldValue;
            double newVal = (double)e.NewValue;
        }

        /// <summary>
        /// The latch time becomes the lower bound for the update time. While UpdateTimeValue is
        /// still NaN, both comparisons below are false and it stays NaN.
        /// </summary>
        private static void OnLatchTimeValueChanging(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ADCSettingsViewModel model = sender as ADCSettingsViewModel;

            if (model == null)
            {
                return;
            }

            double oldVal = (double)e.OldValue;
            double newVal = (double)e.NewValue;

            model.MinUpdateTimeValue = newVal;

            // An update time below the new minimum is raised to it. For example, latch 0.8 with
            // update 0.5 sets update to 0.8 through the setter, which raises PropertyChanged.
            if (model.MinUpdateTimeValue > model.UpdateTimeValue)
            {
                model.UpdateTimeValue = model.MinUpdateTimeValue;
            }

            // An update time less than epsilon above the latch time is set to the latch time
            // exactly. This goes through SetValue directly, so no PropertyChanged for
            // UpdateTimeValue is raised from this line.
            if ((model.UpdateTimeValue - newVal) < GlobalConstants.epsilon)
            {
                model.SetValue(UpdateTimeValueProperty, newVal);
            }
        }

        /// <summary>
        /// Mirrors a list control's selection into SelectedAnalogInput, removing before adding.
        /// Contains&lt;object&gt; prevents duplicates and skips removing items that are not
        /// present. Items that are not AnalogInputInfo reach Add and Remove as null. A null list
        /// ignores the event.
        /// </summary>
        public void SelectedAnalogInputs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectedAnalogInput == null)
            {
                return;
            }

            foreach (object removedItem in e.RemovedItems)
            {
                if (SelectedAnalogInput.Contains<object>(removedItem))
                {
                    SelectedAnalogInput.Remove(removedItem as AnalogInputInfo);
                }
            }

            foreach (object addedItem in e.AddedItems)
            {
                if (!SelectedAnalogInput.Contains<object>(addedItem))
                {
                    SelectedAnalogInput.Add(addedItem as AnalogInputInfo);
                }
            }
        }

        /// <summary>
        /// Mirrors a list control's selection into SelectedDigitalInput by the same rules as the
        /// analog handler. When the list is observable, each Add and Remove here raises
        /// CollectionChanged for any subscriber.
        /// </summary>
        public void SelectedDigitalInputs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectedDigitalInput == null)
            {
                return;
            }

            foreach (object removedItem in e.RemovedItems)
            {
                if (SelectedDigitalInput.Contains<object>(removedItem))
                {
                    SelectedDigitalInput.Remove(removedItem as DigitalInputInfo);
                }
            }

            foreach (object addedItem in e.AddedItems)
            {
                if (!SelectedDigitalInput.Contains<object>(addedItem))
                {
                    SelectedDigitalInput.Add(addedItem as DigitalInputInfo);
                }
            }
        }
    }
}
