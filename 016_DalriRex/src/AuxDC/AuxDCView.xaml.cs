/*
 * Code-behind for a dockable panel whose only work is loading its XAML layout in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using DranoVan.DockingControl;


namespace DalriRex.AuxDC
{
    /// <summary>
    /// Interaction logic for AuxDCView.xaml
    /// </summary>
    public partial class AuxDCView : DockingControl
    {
        public AuxDCView()
        {
            InitializeComponent();
        }
    }



}
