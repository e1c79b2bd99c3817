/*
 * User control that builds its own FaultPopupViewModel, gives it a back-reference through Parent,
 * and uses it as DataContext; a DataContext set later from outside replaces it.
 */
using System.Windows;
using System.Windows.Controls;
using DranoVan.Windows.Controls.ViewModel;

namespace DranoVan.Windows.Controls
{
    public class FaultPopup : UserControl
    {
        static FaultPopup()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(FaultPopup), new FrameworkPropertyMetadata(typeof(FaultPopup)));
        }

        public FaultPopup()
        {
            var viewModel = new FaultPopupViewModel();
            viewModel.Parent = this;
            this.DataContext = viewModel;
        }
    }
}
