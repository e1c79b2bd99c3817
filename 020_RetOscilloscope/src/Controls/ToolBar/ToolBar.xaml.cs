/*
 * Code-behind for the toolbar. The constructor only calls InitializeComponent, which builds the
 * elements declared in ToolBar.xaml.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using DranoVan.DockingControl;

namespace RetOscilloscope.Controls.ToolBar
{
    /// <summary>
    /// Логика взаимодействия для ToolBar.xaml
    /// </summary>
    public partial class ToolBar : LocalizationControl
    {
        public ToolBar()
        {
            InitializeComponent();
        }
    }
}
