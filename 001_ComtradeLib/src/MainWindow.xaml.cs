/*
 * Loads a user-chosen file into a Comtrade object kept in a field, and later writes it out again
 * through the export dialog. Export does nothing until an import has created that object. The
 * export handler copies the object's name, format and processing time into ExportParams, shows
 * ExportWnd over it, and stores only if the dialog returns true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace ComtradeLib
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void OnImportComtrade(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();

            openFileDialog1.Filter = "файлы (*.cfg)|*.cfg|файлы (*.dat)|*.dat|все файлы (*.*)|*.*";
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.RestoreDirectory = true;

            if(openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                cmt = new Comtrade();
                if(cmt !=null)
                {
                    // Only the path comes from the user. The other arguments are fixed values
                    // passed on to Load.
                    cmt.Load(openFileDialog1.FileName, null, 0.0, -1.0, 10000.0);
                }
            }
        }

        /// <summary>
        /// Holds the most recent import. Each import replaces it, and export reads it.
        /// </summary>
        Comtrade cmt;

        private void OnExportComtrade(object sender, RoutedEventArgs e)
        {
            if(cmt == null)
                return;

            ExportParams expParams = new ExportParams();

            expParams.FileName = cmt.FileName;
            expParams.IsAscii = cmt.IsAscii;
            // MaxTime and StopTime both take the processing time, so the window runs from the
            // default StartTime of 0.0 up to it. SampleRate is not copied and starts at 5000.
            expParams.MaxTime = cmt.ProcessTime;
            expParams.StopTime = cmt.ProcessTime;

            ExportWnd exprtWnd = new ExportWnd();
            // expParams becomes the dialog's data context, and the values it holds after the
            // dialog closes are what Store receives.
            exprtWnd.DataContext = expParams;
            if(exprtWnd.ShowDialog()==true)
            {
                if (cmt != null)
                {
                    // The last argument is always true here.
                    cmt.Store(expParams.FileName, expParams.SampleRate, expParams.IsAscii, true);
                }
            }
        }
    }
}
