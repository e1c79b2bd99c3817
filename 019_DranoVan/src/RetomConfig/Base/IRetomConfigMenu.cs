/*
 * Contract for a Retom config view that offers its menu items as a bindable, observable list.
 */
using System.Collections.ObjectModel;
using System.Windows;

namespace DranoVan.RetomConfig.Base
{
    public interface IRetomConfigMenu
    {
        #region Property

        /// <summary>
        /// Bound menus update as items are added to or removed from this collection.
        /// </summary>
        ObservableCollection<UIElement> MenuItems { get; }

        #endregion

    }
}
