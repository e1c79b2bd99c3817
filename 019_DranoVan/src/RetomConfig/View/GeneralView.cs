using System.Windows;
using System.Windows.Controls;

namespace DranoVan.RetomConfig.View
{
    /// <summary>
    /// Page of the configuration dialog with the working devices. LoadDefaultGroups tells
    /// whether removing a device puts the default channel groups back.
    /// </summary>
    public class GeneralView : ContentControl
    {
        public static readonly DependencyProperty LoadDefaultGroupsProperty =
            DependencyProperty.Register("LoadDefaultGroups", typeof(bool), typeof(GeneralView), new PropertyMetadata(true));

        public bool LoadDefaultGroups
        {
            get { return (bool)GetValue(LoadDefaultGroupsProperty); }
            set { SetValue(LoadDefaultGroupsProperty, value); }
        }
    }
}
