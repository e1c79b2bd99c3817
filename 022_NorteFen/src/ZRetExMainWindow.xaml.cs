using System.ComponentModel.Composition;
using DranoVan.Windows;

namespace NorteFen
{
    /// <summary>
    /// Interaction logic for ZRetExMainWindow.xaml
    /// </summary>
    public partial class ZRetExMainWindow : MainWindow
    {
        /// <summary>
        /// конструктор
        /// </summary>
        public ZRetExMainWindow ()
        {
            // Loads the XAML; the window's content comes from the shared MainWindow base.
            InitializeComponent();
        }
    }
}
