/*
 * Code-behind for an about window. The constructor sets a view model built from the given assembly
 * as DataContext before InitializeComponent, so bindings already find it while the XAML loads. OK
 * closes the window, and both link handlers pass the absolute URI to the shell.
 */
using System;
using System.Reflection;

namespace DranoVan.AboutBox {
    public partial class AboutBox : Windows.RetWindow {
        public AboutBox(Assembly assembly = null) {
            var viewModel = new AboutBoxViewModel(assembly);
            DataContext = viewModel;
            InitializeComponent();
        }

        private void buttonOK_Click(object sender, System.Windows.RoutedEventArgs e) {
            Close();
        }

        private void Hyperlink_RequestNavigate_web(object sender, System.Windows.Navigation.RequestNavigateEventArgs e) {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        private void Hyperlink_RequestNavigate_mail(object sender, System.Windows.Navigation.RequestNavigateEventArgs e) {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
    }
}
