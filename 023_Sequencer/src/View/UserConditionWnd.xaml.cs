/*
 * Window whose code only loads its XAML layout.
 */
using System.Windows;

namespace Sequencer.View
{
    public partial class UserConditionWnd : Window
    {
        public UserConditionWnd()
        {
            InitializeComponent();
        }
    }
}
