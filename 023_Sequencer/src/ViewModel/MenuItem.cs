namespace Sequencer.ViewModel
{
    #region Using

    using System.Collections.Generic;
    using System.Windows;

    using Helpers;

    #endregion

    /// <summary>
    /// A view model for each menu item
    /// </summary>
    public class MenuItem : FrameworkElement
    {
        #region Construction

        /// <summary>
        /// Construction
        /// </summary>
        /// <param name="item">Item Text</param>
        public MenuItem(string item)
        {
            Text = item;
            Children = new List<MenuItem>();
            // New items start enabled, and children are added to the list after construction.
            IsEnabled = true;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Item Text
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Sub-Item Children
        /// </summary>
        public List<MenuItem> Children { get; private set; }

        /// <summary>
        /// Command of the item
        /// </summary>
        public RelayCommand Command { get; set; }

        #endregion
    }
}
