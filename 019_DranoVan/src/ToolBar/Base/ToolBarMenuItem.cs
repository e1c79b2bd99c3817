using System.Windows;
using System.Windows.Controls;

namespace DranoVan.ToolBar.Base
{
    /// <summary>
    /// Top menu item of the MainToolBar for one MainToolBarMenuItemsEnum value. It is named
    /// "ToolBar_MenuItem_&lt;value&gt;", and its header is the localized string of that name.
    /// </summary>
    public class ToolBarMenuItem : MenuItem
    {
        public static readonly DependencyProperty MenuItemTypeProperty =
            DependencyProperty.Register("MenuItemType", typeof(MainToolBarMenuItemsEnum), typeof(ToolBarMenuItem),
            new PropertyMetadata(MainToolBarMenuItemsEnum.File, OnMenuItemTypeChanged));

        public ToolBarMenuItem()
        {
            SetName(MenuItemType);
        }

        public MainToolBarMenuItemsEnum MenuItemType
        {
            get { return (MainToolBarMenuItemsEnum)GetValue(MenuItemTypeProperty); }
            set { SetValue(MenuItemTypeProperty, value); }
        }

        private static void OnMenuItemTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ToolBarMenuItem)d).SetName((MainToolBarMenuItemsEnum)e.NewValue);
        }

        private void SetName(MainToolBarMenuItemsEnum type)
        {
            Name = "ToolBar_MenuItem_" + type;
            SetResourceReference(HeaderProperty, Name);
        }
    }
}
