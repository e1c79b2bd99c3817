/*
 * Builds a horizontal row for one device: a text bound to the view model's Retom, then one
 * ItemsControl for each channel group. The bindings resolve against a private
 * RetomChanelsStatusViewModel that is set as DataContext, and the Retom property reads and writes
 * that view model directly.
 */
using System.Windows.Controls;
using System.Windows.Data;
using QuaneDor.Info;

namespace DranoVan.StatusBar.ViewModel
{
    /// <summary>
    /// Status of one device's channels in the status bar: its name and the channel groups of
    /// its RetomChanelsStatusViewModel.
    /// </summary>
    public class RetomChanelsStatus : ContentControl
    {
        private readonly RetomChanelsStatusViewModel _viewModel = new RetomChanelsStatusViewModel();

        public RetomChanelsStatus()
        {
            _viewModel.Parent = this;
            DataContext = _viewModel;

            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            var name = new TextBlock();
            name.SetBinding(TextBlock.TextProperty, new Binding("Retom"));
            panel.Children.Add(name);
            // Each string is a property path on the view model, and the lists follow the name in
            // this order.
            foreach (string group in new[] { "ChanelsGR1", "ChanelsGR2", "ChanelsGRAuxDC" })
            {
                var list = new ItemsControl();
                list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(group));
                panel.Children.Add(list);
            }
            Content = panel;
        }

        public Retom Retom
        {
            get { return _viewModel.Retom; }
            set { _viewModel.Retom = value; }
        }
    }
}
