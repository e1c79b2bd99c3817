using System.Windows;
using System.Windows.Controls;

using Microsoft.Win32;

using QuaneDor.Info;
using QuaneDor;
using RetOscilloscope.ViewModel;
using RetOscilloscope.Properties;
using DranoVan.DockingControl;
using DranoVan.Windows;


namespace RetOscilloscope.View
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DranoVan.Windows.MainWindow
    {
        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="MainWindow"/> class.
        /// </summary>
        public MainWindow()
        {
           // The window only loads its XAML. Its content and bindings come through the view model
           // that is set as its Parent.
           InitializeComponent();
        }

        #endregion
    }
}
