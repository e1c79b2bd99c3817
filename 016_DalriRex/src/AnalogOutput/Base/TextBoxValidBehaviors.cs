/*
 * WPF behavior for TextBoxValid controls that resets them to a default value on demand. Each
 * attached behavior subscribes to one static ResetEvent; ResetTextBoxValid raises it, and every
 * subscriber calls ResetValue on its own text box. ResetValue picks the default from the box's
 * Tag. For analog, impedance or power data it prefers 0, a phase angle or GlobalConstants.Freq
 * when that value lies inside the item's Min to Max range widened by epsilon, and otherwise uses
 * Min. With no recognized Tag it uses the box's MinValue, or 0 when MinValue is NaN.
 */
using static DalriRex.AnalogOutput.ViewModel.AnalogItem;
using static DalriRex.AnalogOutput.ViewModel.ImpendanceItem;
using static DalriRex.AnalogOutput.ViewModel.PowerItem;
using QuaneDor.Info.Base;
using QuaneDor.Info.ViewModel;
using RetBase.Tools;
using DranoVan.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interactivity;
using AnalogData = DalriRex.AnalogOutput.ViewModel.AnalogItem.AnalogData;
namespace DalriRex.AnalogOutput.Base
{
    public class TextBoxValidBehaviors : Behavior<TextBoxValid>
    {
        /// <summary>
        /// CanReset defaults to false; the static Get/Set pairs below are the attached-property
        /// accessors used from XAML.
        /// </summary>
        public static readonly DependencyProperty CanResetProperty =
            DependencyProperty.RegisterAttached("CanReset", typeof(Boolean),
                typeof(TextBoxValidBehaviors), new PropertyMetadata(false));

        /// <summary>
        /// Changes to ResetAction and Action go to ResetEventPropertyChangedCallback, and changes
        /// to Item go to ItemPropertyChangedCallback; both bodies are empty, so a change only
        /// stores the value.
        /// </summary>
        public static readonly DependencyProperty ResetActionProperty =
            DependencyProperty.RegisterAttached("ResetAction", typeof(IList<Action>),
                typeof(TextBoxValidBehaviors), new PropertyMetadata(null, ResetEventPropertyChangedCallback));

        public static readonly DependencyProperty ActionProperty =
            DependencyProperty.RegisterAttached("Action", typeof(Action),
                typeof(TextBoxValidBehaviors), new PropertyMetadata(null, ResetEventPropertyChangedCallback));

        public static readonly DependencyProperty ItemProperty =
            DependencyProperty.RegisterAttached("Item", typeof(object),
                typeof(TextBoxValidBehaviors), new PropertyMetadata(null, ItemPropertyChangedCallback));

        /// <summary>
        /// Static, so one event is shared by every behavior instance in the process; it keeps each
        /// subscribed handler, and through it the behavior and its text box, referenced until
        /// OnDetaching removes it.
        /// </summary>
        private static event EventHandler ResetEvent;

        /// <summary>
        /// Kept in a field so OnDetaching can remove the exact delegate added in OnAttached; a
        /// fresh lambda there would be a different delegate and -= would remove nothing.
        /// </summary>
        private EventHandler _resetHandler;

        public static void SetCanReset(DependencyObject element, bool value)
        {
            element.SetValue(CanResetProperty, value);
        }

        public static bool GetCanReset(DependencyObject element)
        {
            return (bool)element.GetValue(CanResetProperty);
        }

        public static void SetResetAction(DependencyObject element, IList<Action> value)
        {
            element.SetValue(ResetActionProperty, value);
        }

        public static IList<Action> GetResetAction(DependencyObject element)
        {
            return (IList<Action>)element.GetValue(ResetActionProperty);
        }

        public static void SetAction(DependencyObject element, Action value)
        {
            element.SetValue(ActionProperty, value);
        }

        public static Action GetAction(DependencyObject element)
        {
            return (Action)element.GetValue(ActionProperty);
        }

        public static void SetItem(DependencyObject element, Object value)
        {
            element.SetValue(ItemProperty, value);
        }

        public static Object GetItem(DependencyObject element)
        {
            return element.GetValue(ItemProperty);
        }
        protected override void OnAttached()
        {
            // Ignores sender and args and resets whatever AssociatedObject is when the event
            // fires.
            _resetHandler = (s, e) => ResetValue(AssociatedObject);
            ResetEvent += _resetHandler;
            base.OnAttached();
        }

        protected override void OnDetaching()
        {
            // Unsubscribing here is what stops later ResetTextBoxValid calls from reaching this
            // behavior.
            ResetEvent -= _resetHandler;
            base.OnDetaching();
        }

        /// <summary>
        /// The three 'as' casts each yield null when Tag is another type, and the if/else chain
        /// checks AnalogData first, then ImpendanceAnalogData, then AnalogPowerData. A Tag of a
        /// matching type with a null Parent fails its test and falls through to the MinValue
        /// fallback at the end.
        /// </summary>
        internal static void ResetValue(TextBoxValid textBox)
        {
            // Null, read-only or hidden boxes are left as they are, so a reset only changes
            // editable boxes that are currently visible.
            if (textBox == null || textBox.IsReadOnly || !textBox.IsVisible) return;

            var analogData = textBox.Tag as AnalogData;
            var ImpendanceAnalogData = textBox.Tag as ImpendanceAnalogData;
            var anelogPowerData = textBox.Tag as AnalogPowerData;
            
            if (analogData != null && analogData.Parent != null)
            {
                // The rule used throughout: the preferred value is taken when Min - epsilon <
                // value < Max + epsilon, otherwise Min. Example: Min -10 and Max 10 give 0; Min 1
                // and Max 5 give 1, because 1 - epsilon is not below 0 for any epsilon under 1.
                if (analogData.Parent.Magnitude == analogData)
                {
                   
                        if (analogData.Min - GlobalConstants.epsilon < 0 && analogData.Max + GlobalConstants.epsilon > 0)
                        {
                            textBox.Value = 0;
                            return;
                        
                    }

                    textBox.Value = analogData.Min;
                }
                else if (analogData.Parent.Phase == analogData)
                {
                    // Phase defaults are radians chosen from SH and VirtualType. Under Singl, AN,
                    // BN and CN, PahseB prefers -2π/3 (about -2.094) and PahseC prefers 2π/3
                    // (about 2.094). Under AB the PahseC item prefers π/2 (about 1.571), and under
                    // BC and CA the PahseA item prefers π/2. Pahse0, PahseA and the matching line
                    // type prefer 0.
                    switch (analogData.Parent.SH)
                    {
                        case  ShortCircuitEnum.Singl:
                        case ShortCircuitEnum.AN:
                        case ShortCircuitEnum.BN:
                        case ShortCircuitEnum.CN:
                            // The inner switches have no default case, so a VirtualType without a
                            // case leaves Value unchanged; for example, under AB a PahseA item is
                            // not touched.
                            switch (analogData.Parent.VirtualType)
                            {
                                case VirtualTypeEnum.PahseA:
                                case VirtualTypeEnum.Pahse0:
                                           if (analogData.Min - GlobalConstants.epsilon < 0 && analogData.Max + GlobalConstants.epsilon > 0)
                                           {
                                               textBox.Value = 0;
                                               return;
                                           }

                                           textBox.Value = analogData.Min;
                                           break;
                                case VirtualTypeEnum.PahseB:
                                           if (analogData.Min - GlobalConstants.epsilon < -Math.PI * 2 / 3 && analogData.Max + GlobalConstants.epsilon > -Math.PI * 2 / 3)
                                           {
                                               textBox.Value = -Math.PI * 2 / 3;
                                               return;
                                           }

                                           textBox.Value = analogData.Min;
                                           break;
                                case VirtualTypeEnum.PahseC:
                                           if (analogData.Min - GlobalConstants.epsilon < Math.PI * 2 / 3 && analogData.Max + GlobalConstants.epsilon > Math.PI * 2 / 3)
                                           {
                                               textBox.Value = Math.PI * 2 / 3;
                                               return;
                                           }

                                           textBox.Value = analogData.Min;
                                           break;
                            }

                            break;
                        case ShortCircuitEnum.AB:
                            switch (analogData.Parent.VirtualType)
                            {
                                case VirtualTypeEnum.Pahse0:
                                case VirtualTypeEnum.LineAB:
                                           if (analogData.Min - GlobalConstants.epsilon < 0 && analogData.Max + GlobalConstants.epsilon > 0)
                                           {
                                               textBox.Value = 0;
                                               return;
                                           }

                                           textBox.Value = analogData.Min;
                                           break;
                                case VirtualTypeEnum.PahseC:
                                           if (analogData.Min - GlobalConstants.epsilon < Math.PI / 2 && analogData.Max + GlobalConstants.epsilon > Math.PI / 2)
                                           {
                                               textBox.Value = Math.PI / 2;
                                               return;
                                           }

                                           textBox.Value = analogData.Min;
                                           break;
                            }

                            break;
                        case ShortCircuitEnum.BC:
                            switch (analogData.Parent.VirtualType)
                            {
                                case VirtualTypeEnum.Pahse0:
                                case VirtualTypeEnum.LineBC:
                                           if (analogData.Min - GlobalConstants.epsilon < 0 && analogData.Max + GlobalConstants.epsilon > 0)
                                           {
                                               textBox.Value = 0;
                                               return;
                                           }

                                           textBox.Value = analogData.Min;
                                           break;
                                case VirtualTypeEnum.PahseA:
                                           if (analogData.Min - GlobalConstants.epsilon < Math.PI / 2 && analogData.Max + GlobalConstants.epsilon > Math.PI / 2)
                                           {
                                               textBox.Value = Math.PI / 2;
                                               return;
                                           }

                                           textBox.Value = analogData.Min;
                                           break;
                            }

                            break;
                        case ShortCircuitEnum.CA:
                            switch (analogData.Parent.VirtualType)
                            {
                                case VirtualTypeEnum.Pahse0:
                                case VirtualTypeEnum.LineCA:
                                           if (analogData.Min - GlobalConstants.epsilon < 0 && analogData.Max + GlobalConstants.epsilon > 0)
                                           {
                                               textBox.Value = 0;
                                               return;
                                           }

                                           textBox.Value = analogData.Min;
                                           break;
                                case VirtualTypeEnum.PahseA:
                                           if (analogData.Min - GlobalConstants.epsilon < Math.PI / 2 && analogData.Max + GlobalConstants.epsilon > Math.PI / 2)
                                           {
                                               textBox.Value = Math.PI / 2;
                                               return;
                                           }

                                           textBox.Value = analogData.Min;
                                           break;
                            }

                            break;
                        // Any SH value without a case above uses the 0 rule and ignores
                        // VirtualType.
                        default:
                             if (analogData.Min - GlobalConstants.epsilon < 0 && analogData.Max + GlobalConstants.epsilon > 0)
                                    {
                                        textBox.Value = 0;
                                        return;
                                    }

                                    textBox.Value = analogData.Min;
                                    break;
                    }

                }
                else if (analogData.Parent.Freq == analogData)
                {
                 
                        // Frequency prefers GlobalConstants.Freq under the same widened-range
                        // test, otherwise Min.
                        if (analogData.Min - GlobalConstants.epsilon < GlobalConstants.Freq && analogData.Max + GlobalConstants.epsilon > GlobalConstants.Freq)
                        {
                            textBox.Value = GlobalConstants.Freq;
                            return;
                        
                    }

                    textBox.Value = analogData.Min;
                
                }

                // Also reached when analogData is none of its parent's Magnitude, Phase or Freq;
                // Value is then left unchanged.
                return;
            
        }else if (ImpendanceAnalogData != null && ImpendanceAnalogData.Parent != null)
            {
                // Checked in order: the parent's own magnitude and phase prefer 0, any of the
                // parent, current or voltage frequencies prefers GlobalConstants.Freq, then the
                // current and voltage magnitude and phase prefer 0. A data item matching none of
                // these is left unchanged.
                if (ImpendanceAnalogData.Parent.Magnitude == ImpendanceAnalogData || ImpendanceAnalogData.Parent.Phase == ImpendanceAnalogData)
                {
                    if (ImpendanceAnalogData.Min - GlobalConstants.epsilon < 0 && ImpendanceAnalogData.Max + GlobalConstants.epsilon > 0)
                    {
                        textBox.Value = 0;
                        return;
                
                    }

                    textBox.Value = ImpendanceAnalogData.Min;
                }
                else if (ImpendanceAnalogData.Parent.Freq == ImpendanceAnalogData ||
                         ImpendanceAnalogData.Parent.Current.Freq == ImpendanceAnalogData ||
                         ImpendanceAnalogData.Parent.Voltage.Freq == ImpendanceAnalogData)
                {
                    if (ImpendanceAnalogData.Min - GlobalConstants.epsilon < GlobalConstants.Freq && ImpendanceAnalogData.Max + GlobalConstants.epsilon > GlobalConstants.Freq)
                    {
                        textBox.Value = GlobalConstants.Freq;
                        return;
                
                    }

                    textBox.Value = ImpendanceAnalogData.Min;
                }
                else if (ImpendanceAnalogData.Parent.Current.Magnitude == ImpendanceAnalogData ||
                         ImpendanceAnalogData.Parent.Current.Phase == ImpendanceAnalogData ||
                         ImpendanceAnalogData.Parent.Voltage.Magnitude == ImpendanceAnalogData ||
                         ImpendanceAnalogData.Parent.Voltage.Phase == ImpendanceAnalogData)
                {
                    if (ImpendanceAnalogData.Min - GlobalConstants.epsilon < 0 && ImpendanceAnalogData.Max + GlobalConstants.epsilon > 0)
                    {
                        textBox.Value = 0;
                        return;
                
                    }

                    textBox.Value = ImpendanceAnalogData.Min;
                }
            }else  if (anelogPowerData != null && anelogPowerData.Parent != null)
            {
                // Power items follow the same order as impedance items, with the parent's real
                // power also preferring 0.
                if (anelogPowerData.Parent.Magnitude == anelogPowerData || anelogPowerData.Parent.Phase == anelogPowerData||
                    anelogPowerData.Parent.RealPower == anelogPowerData||anelogPowerData.Parent.RealPower == anelogPowerData)
                {
                    if (anelogPowerData.Min - GlobalConstants.epsilon < 0 && anelogPowerData.Max + GlobalConstants.epsilon > 0)
                    {
                        textBox.Value = 0;
                        return;
                
                    }

                    textBox.Value = anelogPowerData.Min;
                }
                else if (anelogPowerData.Parent.Freq == anelogPowerData ||
                         anelogPowerData.Parent.Current.Freq == anelogPowerData ||
                         anelogPowerData.Parent.Voltage.Freq == anelogPowerData)
                {
                    if (anelogPowerData.Min - GlobalConstants.epsilon < GlobalConstants.Freq && anelogPowerData.Max + GlobalConstants.epsilon > GlobalConstants.Freq)
                    {
                        textBox.Value = GlobalConstants.Freq;
                        return;
                
                    }

                    textBox.Value = anelogPowerData.Min;
                }
                else if (anelogPowerData.Parent.Current.Magnitude == anelogPowerData ||
                         anelogPowerData.Parent.Current.Phase == anelogPowerData ||
                         anelogPowerData.Parent.Voltage.Magnitude == anelogPowerData ||
                         anelogPowerData.Parent.Voltage.Phase == anelogPowerData)
                {
                    if (anelogPowerData.Min - GlobalConstants.epsilon < 0 && anelogPowerData.Max + GlobalConstants.epsilon > 0)
                    {
                        textBox.Value = 0;
                        return;
                
                    }

                    textBox.Value = anelogPowerData.Min;
                }
            }
           
            else
            {
                // Reached when Tag is not one of the three data types or its data has no Parent;
                // no range test is applied, and a NaN MinValue gives 0.
                if (double.IsNaN(textBox.MinValue))
                {
                    textBox.Value = 0;
                }
                else
                {
                    textBox.Value = textBox.MinValue;
                }
            }
        }
        
        public static void ResetEventPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public static void ItemPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Raises the shared event with a null sender, so every attached behavior resets its box
        /// synchronously on the calling thread. The handlers read and set WPF properties, so call
        /// this from the thread that owns those controls. With no behavior attached the event is
        /// null and the call does nothing.
        /// </summary>
        public static void ResetTextBoxValid()
        {
            ResetEvent?.Invoke(null, new EventArgs());
        }
    }
}
