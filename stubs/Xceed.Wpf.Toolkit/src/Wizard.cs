// Stand-in for Xceed.Wpf.Toolkit.Wizard (Xceed's WPF toolkit): an items control of WizardPage
// items that shows one page at a time, with Back, Next, Finish and Cancel buttons.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
    public class Wizard : ItemsControl
    {
        public static readonly RoutedCommand NextCommand = new RoutedCommand("Next", typeof(Wizard));
        public static readonly RoutedCommand BackCommand = new RoutedCommand("Back", typeof(Wizard));
        public static readonly RoutedCommand FinishCommand = new RoutedCommand("Finish", typeof(Wizard));
        public static readonly RoutedCommand CancelCommand = new RoutedCommand("Cancel", typeof(Wizard));

        public static readonly DependencyProperty CurrentPageProperty =
            DependencyProperty.Register("CurrentPage", typeof(WizardPage), typeof(Wizard), new PropertyMetadata(null));

        public WizardPage CurrentPage
        {
            get { return (WizardPage)GetValue(CurrentPageProperty); }
            set { SetValue(CurrentPageProperty, value); }
        }

        public event RoutedEventHandler Finish;
        public event RoutedEventHandler Cancel;

        static Wizard()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Wizard), new FrameworkPropertyMetadata(typeof(Wizard)));
        }

        public Wizard()
        {
            CommandBindings.Add(new CommandBinding(NextCommand, (s, e) => Move(1), (s, e) => e.CanExecute = CanMove(1)));
            CommandBindings.Add(new CommandBinding(BackCommand, (s, e) => Move(-1), (s, e) => e.CanExecute = CanMove(-1)));
            CommandBindings.Add(new CommandBinding(FinishCommand, (s, e) => Close(Finish, true),
                (s, e) => e.CanExecute = CurrentPage != null && CurrentPage.CanFinish));
            CommandBindings.Add(new CommandBinding(CancelCommand, (s, e) => Close(Cancel, false)));
            Loaded += (s, e) => { if (CurrentPage == null && Items.Count > 0) CurrentPage = Items[0] as WizardPage; };
        }

        private bool CanMove(int step)
        {
            int index = Items.IndexOf(CurrentPage) + step;
            if (index < 0 || index >= Items.Count)
                return false;
            // Back is never blocked by the page here, while the toolkit's pages also have
            // CanSelectPreviousPage to gate going back.
            return step < 0 || CurrentPage == null || CurrentPage.CanSelectNextPage;
        }

        private void Move(int step)
        {
            if (CanMove(step))
                CurrentPage = Items[Items.IndexOf(CurrentPage) + step] as WizardPage;
        }

        private void Close(RoutedEventHandler handler, bool result)
        {
            handler?.Invoke(this, new RoutedEventArgs());
            Window window = Window.GetWindow(this);
            if (window != null && window.IsLoaded)
            {
                try { window.DialogResult = result; }
                catch (InvalidOperationException) { window.Close(); }
            }
        }
    }
}
