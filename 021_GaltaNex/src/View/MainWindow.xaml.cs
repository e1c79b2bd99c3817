/*
 * Code-behind for the shell's main window that hands closing and program shutdown to its view
 * model and shows message boxes on the UI thread. The constructor captures a scheduler for the UI
 * thread; ShowMessage uses it to run the box there and blocks the caller until the box returns.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using QuaneDor;
using DranoVan.Windows.Core;

namespace GaltaNex.View
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DranoVan.Windows.MainWindow
    {
        private TaskScheduler m_Ui;
        public override Assembly Assembly
        {
            get
            {
                // Returns the assembly that defines the runtime type, which is the subclass's
                // assembly if this window is derived from.
                return Assembly.GetAssembly(GetType());
            }
        }

        
        public MainWindow()
        {
            InitializeComponent();
            // Must run on the UI thread, because ShowMessage later queues work on the context
            // captured here.
            m_Ui = TaskScheduler.FromCurrentSynchronizationContext();
            // При закрытии оболочки закрываются запущенные из неё программы.
            Closing += (sender, e) =>
            {
                if (MainViewModel is ViewModel.MainWindowViewModel)
                    ((ViewModel.MainWindowViewModel)MainViewModel).MainWindow_Closing(sender, e);
            };
        }

        internal bool CloseAllPrograms()
        {
            // Returns false when the view model is of another type, without trying to close
            // anything.
            return MainViewModel is ViewModel.MainWindowViewModel && ((ViewModel.MainWindowViewModel)MainViewModel).CloseAllRunningProgramm();
        }
        

        internal MessageBoxResult ShowMessage(string messageText, string caption, MessageBoxButton button, MessageBoxImage icon, Action<MessageBoxResult> action)
        {
            MessageBoxResult result = MessageBoxResult.None;
            Task<MessageBoxResult> ui =
                Task<MessageBoxResult>.Factory.StartNew(
                    () =>
                    {
                        result = DranoVan.Windows.Core.MessageBox.Show(this, messageText, caption, button, icon);
                        return result;
                    }
                    , CancellationToken.None
                    , TaskCreationOptions.None
                    , m_Ui );
            // Blocks the calling thread until the message box is closed, so the action below
            // always sees the user's answer.
            ui.Wait();
            if (action!=null)
                action.Invoke(result);

            return ui.Result;
        }

        

        
    }
}
