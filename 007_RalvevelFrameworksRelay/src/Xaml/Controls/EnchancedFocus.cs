/*
 * Attached properties that make an element a focus scope which pulls focus into itself. Enabling
 * it queues work at Loaded priority. That work focuses the control under the mouse, opening a
 * combo box or replaying a left mouse-down on anything else. When Tab is held or nothing is hit,
 * it focuses the first or last focusable descendant instead, then hooks the lost-focus,
 * lost-keyboard-focus and key-down handlers. Disabling removes those handlers and hooks
 * IsKeyboardFocusWithinChanged, so the element focuses itself when focus enters it. Setting
 * IsClickEnabled to false anywhere between a hit and the scope stops click focusing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Ralvevel.Frameworks.Relay.Xaml.Controls
{
    public static class EnchancedFocus
    {
        /// <summary>
        /// Defaults to true, and the callback fires only on an actual change, so setting true on an
        /// element still at its default does nothing.
        /// </summary>
        public static readonly DependencyProperty IsFocusScopeProperty =
            DependencyProperty.RegisterAttached("IsFocusScope", typeof(bool), typeof(EnchancedFocus), new UIPropertyMetadata(true, IsFocusScopeChanged));

        public static bool GetIsFocusScope(UIElement element)
        {
            return (bool)element.GetValue(IsFocusScopeProperty);
        }

        public static void SetIsFocusScope(UIElement element, bool value)
        {
            element.SetValue(IsFocusScopeProperty, value);
        }

        static void IsFocusScopeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var item = sender as UIElement;
            if (item == null) return;

            if((bool)e.NewValue)
            {
                // Loaded priority runs after pending render work, so hit testing and descendant
                // lookup see the laid-out tree.
                item.Dispatcher.BeginInvoke(
                    new Action(() =>
                        {
                            FocusManager.SetIsFocusScope(item, true);

                            Control hitTarget = null;
                            // A held Tab key at this moment means focus arrived by keyboard
                            // navigation rather than by a click.
                            var byKeyboard = Keyboard.IsKeyDown(Key.Tab);
                            if (!byKeyboard)
                            {
                                if (item.IsMouseOver && TryGetHitControl(item, out hitTarget))
                                {
                                    hitTarget.Focus();
                                    if (hitTarget is ComboBox)
                                    {
                                        (hitTarget as ComboBox).IsDropDownOpen = true;
                                    }
                                    else
                                    {
                                        // A synthetic left MouseDown routed from the hit control
                                        // lets it react as if it had been clicked directly.
                                        hitTarget.RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, MouseButton.Left)
                                        {
                                            RoutedEvent = Mouse.MouseDownEvent,
                                            Source = hitTarget
                                        });
                                    }
                                }
                                else
                                {
                                    // With no usable control under the mouse, entry is treated
                                    // like keyboard entry.
                                    byKeyboard = true;
                                }
                            }

                            if (byKeyboard)
                            {
                                // Only Modifiers exactly equal to Shift picks the last descendant,
                                // as Shift+Tab enters from the end; Ctrl+Shift, for example, still
                                // picks the first.
                                hitTarget = Keyboard.Modifiers == ModifierKeys.Shift ?
                                                GetFocusableElements(item).LastOrDefault() : GetFocusableElements(item).FirstOrDefault();
                                if (hitTarget != null)
                                {
                                    hitTarget.Focus();
                                }
                            }

                            if (hitTarget is TextBoxBase)
                            {
                                (hitTarget as TextBoxBase).SelectAll();
                            }

                            item.LostFocus += new RoutedEventHandler(item_LostFocus);
                            // Drops the self-focusing handler that the disabled branch adds, so
                            // the two modes never both react to focus.
                            item.IsKeyboardFocusWithinChanged -= item_IsKeyboardFocusWithinChanged;
                            item.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(item_LostKeyboardFocus);
                            item.KeyDown += new KeyEventHandler(item_KeyDown);
                        }),
                    DispatcherPriority.Loaded, null);
            }
            else
            {
                var f = item as FrameworkElement;
                // On an element that is not loaded, the handlers stay as they are, but the
                // self-focus handler below is still attached.
                if (f != null && f.IsLoaded)
                {
                    FocusManager.SetFocusedElement(item, null);
                    FocusManager.SetIsFocusScope(item, false);
                    item.LostFocus -= new RoutedEventHandler(item_LostFocus);
                    item.KeyDown -= new KeyEventHandler(item_KeyDown);
                    item.LostKeyboardFocus -= new KeyboardFocusChangedEventHandler(item_LostKeyboardFocus);
                }

                item.IsKeyboardFocusWithinChanged += new DependencyPropertyChangedEventHandler(item_IsKeyboardFocusWithinChanged);
            }
        }

        /// <summary>
        /// Written by hitTestResultBehavior during the synchronous HitTest call and read right
        /// after it returns.
        /// </summary>
        static HitTestResult hitTestResult;
        static bool TryGetHitControl(UIElement item, out Control hitTarget)
        {
            hitTestResult = null;
            try
            {
                // The callback stops at the first visible UIElement hit, so the topmost visible
                // visual under the mouse wins.
                VisualTreeHelper.HitTest(item, null, hitTestResultBehavior,
                    new PointHitTestParameters(Mouse.GetPosition(item)));
                if (hitTestResult == null)
                {
                    hitTarget = null;
                    return false;
                }

                hitTarget = XamlHelper.FindParent<Control>(hitTestResult.VisualHit, true);
                // Climbs through parent controls until one is focusable or the scope itself is
                // reached.
                while (hitTarget != null && hitTarget != item && !IsFocusableControl(hitTarget))
                {
                    hitTarget = XamlHelper.FindParent<Control>(hitTarget, false);
                }

                if (!CheckIsClickEnabled(item, hitTarget))
                    hitTarget = null;

                // False when the climb ended at the scope, found nothing, or was blocked by
                // IsClickEnabled.
                return hitTarget != null && hitTarget != item && IsFocusableControl(hitTarget);
            }
            catch
            {
                // Any exception during hit testing simply means no click target.
                hitTarget = null;
                return false;
            }
        }

        static HitTestResultBehavior hitTestResultBehavior(HitTestResult result)
        {
            var element = result.VisualHit as UIElement;
            if (element != null && element.IsVisible)
            {
                hitTestResult = result;
                return HitTestResultBehavior.Stop;
            }
            return HitTestResultBehavior.Continue;
        }

        static IEnumerable<Control> GetFocusableElements(DependencyObject item)
        {
            // The order of this sequence decides which descendant counts as first or last on Tab
            // entry.
            return XamlHelper.FindVisualChildrens<Control>(item).Where(x => IsFocusableControl(x));
        }

        static bool IsFocusableControl(Control item)
        {
            // A control qualifies only if it is focusable, a tab stop, visible and hit-test
            // visible.
            return item.Focusable && item.IsTabStop && item.IsVisible && item.IsHitTestVisible;
        }


        static void item_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift)
                {
                    var item = sender as UIElement;
                    // Shift+Tab on the first focusable child moves focus out of the scope
                    // backwards, at ContextIdle so it runs after the current key handling.
                    if (GetFocusableElements(item).FirstOrDefault() == FocusManager.GetFocusedElement(sender as DependencyObject))
                    {
                        item.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            item.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                        }), DispatcherPriority.ContextIdle, null);
                    }
                }
            }
        }

        static void item_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // When focus would move from a child to its own Window, the child takes focus back,
            // keeping it inside the scope.
            if (e.OldFocus is DependencyObject && Window.GetWindow(e.OldFocus as DependencyObject) == e.NewFocus)
                e.OldFocus.Focus();
            return;
        }

        static void item_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue) 
                (sender as UIElement).Focus();
        }

        static void item_LostFocus(object sender, RoutedEventArgs e)
        {
            var item = sender as UIElement;
            var focused = FocusManager.GetFocusedElement(item);
            // Only a remembered text box or button is cleared, together with keyboard focus, so it
            // is not restored later.
            if (focused is TextBoxBase || focused is ButtonBase)
            {
                FocusManager.SetFocusedElement(item, null);
                Keyboard.ClearFocus();
            }
        }

        #region IsClickEnabled

        public static readonly DependencyProperty IsClickEnabledProperty =
            DependencyProperty.RegisterAttached("IsClickEnabled", typeof(bool), typeof(EnchancedFocus), new UIPropertyMetadata(true));

        public static bool GetIsClickEnabled(UIElement element)
        {
            return (bool)element.GetValue(IsClickEnabledProperty);
        }

        public static void SetIsClickEnabled(UIElement element, bool value)
        {
            element.SetValue(IsClickEnabledProperty, value);
        }

        /// <summary>
        /// Walks visual parents from the hit up to, but not including, the owner. The first false
        /// blocks the click; a null hit returns true.
        /// </summary>
        static bool CheckIsClickEnabled(UIElement owner, UIElement hitTarget)
        {
            DependencyObject obj = hitTarget;
            while (obj != null && obj != owner)
            {
                if (!(bool)obj.GetValue(IsClickEnabledProperty)) return false;

                obj = VisualTreeHelper.GetParent(obj);
            }
            return true;
        }
        #endregion
    }
}
