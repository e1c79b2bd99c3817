/*
 * Represents one entry of a multi-select combo box: an arbitrary Content object plus a selection
 * flag and an IsAdded flag. Changing IsSelected first fires the plain IsSelectedChange event and
 * then a PropertyChanged notification, so listeners of either kind learn of each real change.
 */
#region Using Directives

using System;

using RetBase.NotifyPropertyChanged;


#endregion

namespace DranoVan.Windows.Controls
{
    public class MultiSelectComboBoxNode:PropertyChangedBase
    {
        #region Variables
        #region Variables: Private Variables
        private bool _isSelected;
        private bool _isAdded;
        /// <summary>
        /// Raised only from the IsSelected setter, and only when the value actually flips, with
        /// empty EventArgs.
        /// </summary>
        public event EventHandler IsSelectedChange;
        #endregion

        #endregion

        #region Properties
        #region Properties: Public Properties
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Assigning the current value again does nothing, so neither the event nor
                // PropertyChanged fires.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    if (IsSelectedChange != null)
                    {
                        IsSelectedChange(this, new EventArgs());
                    }
                    RaisePropertyChanged("IsSelected");
                }
            }
        }
        private object content;
        public object Content
        {
            get { return content; }
            set
            {
                // Content is typed object, so this is a reference comparison: two separately boxed
                // equal values still count as a change and notify.
                if (content != value)
                {
                    content = value;
                    RaisePropertyChanged("Content");
                }
            }
        }
        /// <summary>
        /// Unlike the other properties, this setter raises no change notification.
        /// </summary>
        [NoMagic]
        public bool IsAdded
        {
            get { return _isAdded; }
            set { _isAdded = value; }
        }

        #endregion

        #endregion

        #region Constructors
        #region Constructors: Public Constructors

        public MultiSelectComboBoxNode()
        {

        }

        #endregion

        #endregion
    }
}
