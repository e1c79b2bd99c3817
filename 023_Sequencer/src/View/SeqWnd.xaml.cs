using System.Windows;
using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Sequencer.ViewModel;

namespace Sequencer.View
{
    /// <summary>
    /// Окно редактора последовательности: самостоятельный запуск (SeqVM()) или вызов из другой
    /// программы (SeqWnd(true, vm)).
    /// </summary>
    public partial class SeqWnd : Window
    {
        public SeqWnd() : this(false, new SeqVM())
        {
        }

        public SeqWnd(bool isCallFromExternalProgramm, SeqVM viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;
            ViewModel.IsCallFromExternalProgramm = isCallFromExternalProgramm;
            ViewModel.Parent = this;
            DataContext = ViewModel;
            ViewModel.CloseWindowEventHandler += (sender, e) => Close();
            Closing += (sender, e) => ViewModel.OnExit(e);
            ViewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "IsTestObjectWindowOpen")
                    UpdateTestObjectWindow();
            };
        }

        private TestObjectWnd _testObjectWnd;

        /// <summary>
        /// Opens the test object window while IsTestObjectWindowOpen is set; closing it clears the
        /// property. The window edits TestObjectManager.Instance, which the archive is saved from.
        /// </summary>
        private void UpdateTestObjectWindow()
        {
            if (ViewModel.IsTestObjectWindowOpen)
            {
                if (_testObjectWnd != null)
                {
                    _testObjectWnd.Activate();
                    return;
                }
                _testObjectWnd = new TestObjectWnd { Owner = this, DataContext = TestObjectManager.Instance };
                _testObjectWnd.Closed += (sender, e) =>
                {
                    _testObjectWnd = null;
                    ViewModel.IsTestObjectWindowOpen = false;
                };
                _testObjectWnd.Show();
            }
            else if (_testObjectWnd != null)
                _testObjectWnd.Close();
        }

        public SeqVM ViewModel { get; private set; }
    }
}
