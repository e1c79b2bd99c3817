using System.Windows;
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
        }

        public SeqVM ViewModel { get; private set; }
    }
}
