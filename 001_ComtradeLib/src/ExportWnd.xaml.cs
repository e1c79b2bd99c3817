/*
 * A modal dialog for export settings that takes its data from the DataContext set by the caller.
 * Its OK and Cancel buttons decide what ShowDialog returns.
 */
using System.Windows;
using System.Windows.Controls;

using System.Windows.Forms;

namespace ComtradeLib
{
    /// <summary>
    /// Interaction logic for ExportWnd.xaml
    /// </summary>
    public partial class ExportWnd : Window
    {
        public ExportWnd()
        {
            InitializeComponent();
        }

        void OnSelectFileName(object sender, RoutedEventArgs e)
        {
            // Uses the Windows Forms save dialog from this WPF window. The first filter, *.cfg, is
            // preselected, and the previous current directory is restored after the dialog closes.
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
             saveFileDialog1.Filter = "файлы (*.cfg)|*.cfg|все файлы (*.*)|*.*";
             saveFileDialog1.FilterIndex = 1;
             saveFileDialog1.RestoreDirectory = true;

            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Only the text of FileNameTextBlock is changed here. Cancelling leaves it as it
                // was.
                FileNameTextBlock.Text =saveFileDialog1.FileName;

            }
        }

        void OnOK(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it and makes
            // ShowDialog return this value.
            this.DialogResult = true;
        }

        void OnCancel(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
