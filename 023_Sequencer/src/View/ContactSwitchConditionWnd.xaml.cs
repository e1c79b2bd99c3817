/*
 * Window whose code only loads its XAML layout.
 */
using System.Windows;

namespace Sequencer.View
{
    public partial class ContactSwitchConditionWnd : Window
    {
        public ContactSwitchConditionWnd()
        {
            InitializeComponent();
        }
    }
}
