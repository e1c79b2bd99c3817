/*
 * Main window code-behind: the base window is constructed first, then the XAML content is loaded.
 */
using System.ComponentModel.Composition;
using RetBase.Programms;

namespace RetAuxDC.View
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DranoVan.Windows.MainWindow {
        public MainWindow() : base() {
            this.InitializeComponent();
        }
    }
}
