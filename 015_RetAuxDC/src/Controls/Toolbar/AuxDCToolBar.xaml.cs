/*
 * Code-behind for the aux DC toolbar; its constructor only loads the XAML content.
 */
using DranoVan.DockingControl;

namespace RetAuxDC.Controls.Toolbar
{
    public partial class AuxDCToolBar : LocalizationControl
    {
        public AuxDCToolBar()
        {
            this.InitializeComponent();
        }
    }
}
