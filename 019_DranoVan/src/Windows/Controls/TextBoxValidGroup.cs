/*
 * Keeps, for each group name, the single TextBoxValid currently selected in that group, in static
 * lists shared by the whole process. Every TextBoxValidGroup instance registers itself through a
 * weak reference, so instances exist only to carry change notifications and do not stay alive
 * because of that registration. SetSelected swaps the group's holder and then raises
 * PropertyChanged, named after the group, on every live instance, so bindings can re-read
 * GetSelected. RemoveSelected clears a group only if the given item still holds it.
 */
#region Using Directives

using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;

using RetBase.NotifyPropertyChanged;

#endregion

namespace DranoVan.Windows.Controls
{
    public class TextBoxValidGroup: PropertyChangedBase
     {
        #region Variables
        #region Variables: Private Variables
        /// <summary>
        /// Pairs a group name with its current holder; one entry per name is kept by the lookups
        /// below.
        /// </summary>
        private class stGroups
        {
            public TextBoxValid selected;
            public string strName;
        }
        private static ObservableCollection<stGroups> listGroups = new ObservableCollection<stGroups>();
        private static List<WeakReference> listWeak = new List<WeakReference>();
        #endregion

        #endregion

        #region Constructors
        #region Constructors: Public Constructors

        public TextBoxValidGroup()
        {
            // Collected instances are pruned only here, at construction, before the new one is
            // added.
            listWeak.RemoveAll(w => !w.IsAlive);
            listWeak.Add(new WeakReference(this));
        }

        #endregion

        #endregion

        #region Methods
        #region Methods: Public Methods
        public static void SetSelected(string groupName, TextBoxValid item)
        {
            // Null or empty names are ignored, so SetSelected never creates a group without a
            // name.
            if (String.IsNullOrEmpty(groupName))
            {
                return;
            }
            stGroups joGroup=null;
            foreach (stGroups joPapasha in listGroups)
            {
                if (joPapasha.strName == groupName)
                {
                    joGroup = joPapasha;
                    break;
                }
            }
            if (joGroup == null)
            {
                joGroup = new stGroups();
                listGroups.Add(joGroup);
            }
            else
            {
                // Reselecting the current holder skips the deselect and focus steps but still
                // notifies listeners.
                if (joGroup.selected == item)
                {
                    foreach (WeakReference joRef in listWeak)
                    {
                        TextBoxValidGroup joPupase = joRef.Target as TextBoxValidGroup;
                        if (joPupase != null)
                            joPupase.RaisePropertyChanged(groupName);
                    }
                    return;
                }
                if (joGroup.selected != null)
                {
                    // The previous holder loses its Selected flag before the new item takes over,
                    // e.g. with group "A" held by t1, SetSelected("A", t2) clears t1, stores t2,
                    // focuses t2 and raises "A".
                    joGroup.selected.Selected = false;
                }
            }
            joGroup.selected = item;
            joGroup.strName = groupName;
            // item must be non-null here, or this call throws.
            item.Focus();
            foreach (WeakReference joRef in listWeak)
            {
                TextBoxValidGroup joPupase = joRef.Target as TextBoxValidGroup;
                if (joPupase != null)
                    joPupase.RaisePropertyChanged(groupName);                
            }
        }
        /// <summary>
        /// The group entry stays in the list with a null holder, and a later SetSelected reuses it.
        /// </summary>
        public static void RemoveSelected(string groupName, TextBoxValid item)
        {
            stGroups joGroup = null;
            foreach (stGroups joPapasha in listGroups)
            {
                if (joPapasha.strName == groupName)
                {
                    joGroup = joPapasha;
                    break;
                }
            }
            if (joGroup!=null && joGroup.selected == item)
            {
                joGroup.selected = null;
            }
        }
        /// <summary>
        /// Unknown names yield null, just like a group whose holder was removed.
        /// </summary>
        public static TextBoxValid GetSelected(string groupName)
        {
            if (listGroups.Count == 0)
                return null;
            foreach (stGroups joGroup in listGroups)
            {
                if (joGroup.strName == groupName)
                {
                    return joGroup.selected;
                }
            }
            return null;
        }
        public static void Reset()
        {
            listGroups.Clear();
            listGroups.Clear();
        }
        #endregion
        #endregion
    }
}
