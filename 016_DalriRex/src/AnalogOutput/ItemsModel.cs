/*
 * Holds a group object and its list of analog items for an items control, and raises a change
 * notification when either one is replaced by a different object.
 */
using System.Collections.Generic;
using RetBase.NotifyPropertyChanged;

namespace DalriRex.AnalogOutput
{
    /// <summary>
    /// Modle for ItemsControl
    /// </summary>
    internal class ItemsModel : PropertyChangedBase
    {
        private object _Group;
        private IList<object> _AnalogItems;

        public object Group
        {
            get { return _Group; }
            set { if (_Group != value) { _Group = value; RaisePropertyChanged("Group"); } }
        }

        public IList<object> AnalogItems
        {
            get { return _AnalogItems; }
            // The check compares references, so adding to or removing from the same list raises
            // nothing.
            set { if (_AnalogItems != value) { _AnalogItems = value; RaisePropertyChanged("AnalogItems"); } }
        }
    }
}
