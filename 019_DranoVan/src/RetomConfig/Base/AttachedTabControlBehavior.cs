/*
 * Selects the first visible TabItem of a TabControl when it loads, if the attached flag is true at
 * that moment. A flag change on a control that is not yet loaded registers a Loaded handler and
 * records it in a static dictionary, so one control is not subscribed twice. After loading, an
 * Unloaded handler removes both handlers and the dictionary entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DranoVan.RetomConfig.Base
{
    /// <summary>
    /// Attached behavior for TabControl trigger the first select tab event
    /// </summary>
    class AttachedTabControlBehavior
    {
        public static readonly DependencyProperty AttachedAutoSelectTabProperty;
        /// <summary>
        /// Holds controls that have a pending Loaded handler; an entry lasts until that control
        /// unloads.
        /// </summary>
        private static Dictionary<TabControl, RoutedEventHandler> _eventDictionary;

        static AttachedTabControlBehavior()
        {
            _eventDictionary = new Dictionary<TabControl, RoutedEventHandler>();

            if (AttachedAutoSelectTabProperty == null)
            {
                AttachedAutoSelectTabProperty =
                    DependencyProperty.RegisterAttached("AttachedAutoSelectTab", typeof(bool), typeof(AttachedTabControlBehavior),
                    new UIPropertyMetadata(false, OnAttachedAutoSelectTabPropertyChanged));
            }
        }


        private static void OnAttachedAutoSelectTabPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var tabControl = dependencyObject as TabControl;
            if (tabControl == null)
                return;
  
            RoutedEventHandler newEventLoad = null;
            newEventLoad = new RoutedEventHandler((sender, args) =>
            {
                // The flag is read at load time rather than taken from the change event, so a
                // value switched back to false before loading selects nothing.
                bool autoSelect = AttachedTabControlBehavior.GetAttachedAutoSelectTab(tabControl);
                if (autoSelect)
                {
                    foreach (object i in tabControl.Items)
                    {
                        // Non-TabItem entries are skipped. Example: items [hidden tab A, visible
                        // tab B, visible tab C] select B.
                        if (i is TabItem && ((TabItem)i).Visibility == Visibility.Visible)
                        {
                            ((TabItem)i).IsSelected = true;
                            break;
                        }
                    }
                }

                RoutedEventHandler newEventUnload = null;
                // Unloading detaches both handlers and clears the entry, so a later flag change
                // can register again.
                newEventUnload = new RoutedEventHandler((sender2, args2) =>
                {
                    tabControl.Loaded -= newEventLoad;
                    tabControl.Unloaded -= newEventUnload;
                    _eventDictionary.Remove(tabControl);
                });
                tabControl.Unloaded += newEventUnload;
            });

            // A control that is already loaded gets no handler, so a flag change then selects
            // nothing; a pending handler covers later changes because it reads the flag itself.
            if (!tabControl.IsLoaded && !_eventDictionary.Keys.Contains(tabControl))
            {
                _eventDictionary.Add(tabControl, newEventLoad);
                tabControl.Loaded += newEventLoad;
            }
        }

        public static bool GetAttachedAutoSelectTab(DependencyObject tabControl)
        {
            return (bool)tabControl.GetValue(AttachedTabControlBehavior.AttachedAutoSelectTabProperty);
        }

        public static void SetAttachedAutoSelectTab(DependencyObject tabControl, bool value)
        {
            tabControl.SetValue(AttachedTabControlBehavior.AttachedAutoSelectTabProperty, value);
        }
   
    }
    
}
