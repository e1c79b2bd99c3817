/*
 * Dialog window; OnOK sets DialogResult to true, which closes the window when it is shown with
 * ShowDialog.
 */
using System.Windows;

namespace Sequencer.View
{
    public partial class CommentsWnd : Window
    {
        public CommentsWnd()
        {
            InitializeComponent();
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
