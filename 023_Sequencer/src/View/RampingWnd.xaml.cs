/*
 * Window whose code only loads its XAML layout.
 */
using System.Windows;

namespace Sequencer.View
{
    public partial class RampingWnd : Window
    {
        public RampingWnd()
        {
            InitializeComponent();
        }
    }
}
