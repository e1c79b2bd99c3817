using System.Windows;

namespace Sequencer.View
{
    /// <summary>
    /// Окно объекта испытаний: дерево узлов TestObjectManager.Instance.Container.
    /// </summary>
    public partial class TestObjectWnd : Window
    {
        public TestObjectWnd()
        {
            InitializeComponent();
        }

        private void OnClose(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
