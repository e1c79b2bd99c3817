using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using RetBase.Tools;
using DranoVan.Tools;
using DranoVan.Windows.Base;

namespace DranoVan.Windows
{
    /// <summary>
    /// Main window of a program. It makes the program's view model, found in the window's
    /// assembly as "&lt;WindowName&gt;ViewModel" or else as the assembly's MainWindowViewModel, sets
    /// it as DataContext and the view model's Parent, restores the window's place from the
    /// settings and saves them on close. Its template (Themes/Generic.xaml) shows the menu, the
    /// window's own content and the status bar.
    /// </summary>
    public class MainWindow : Window, IMainWindow
    {
        private ViewModelBase _viewModel;
        protected LocalizationClass RetLocalization;
        protected StyleClass RetStyle;

        static MainWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MainWindow), new FrameworkPropertyMetadata(typeof(MainWindow)));
        }

        public MainWindow()
        {
            if (DesignMode.IsInDesignMode)
                return;

            // The framework's strings (menu, toolbar, status bar, dialogs) in the current language.
            Resources.MergedDictionaries.Add(new SharedResourceDictionary
            {
                Source = new Uri("/DranoVan;component/Resources/ru-RU/LocalizationDictionary.ru-RU.xaml", UriKind.Relative)
            });
            // The program's own strings (window title, captions, messages), switched with the
            // language like the framework's.
            if (Assembly != typeof(MainWindow).Assembly)
                Resources.MergedDictionaries.Add(new SharedResourceDictionary
                {
                    Source = new Uri("/" + Assembly.GetName().Name + ";component/Resources/ru-RU/LocalizationDictionary.ru-RU.xaml", UriKind.Relative)
                });

            Type vmType = FindViewModelType();
            if (vmType != null)
            {
                _viewModel = (ViewModelBase)Activator.CreateInstance(vmType);
                _viewModel.Parent = this;
                DataContext = _viewModel;
            }

            SourceInitialized += (sender, e) =>
            {
                if (MainViewModel != null)
                    MainViewModel.LoadSettings(this);
            };
            Loaded += (sender, e) =>
            {
                if (SplashApplication.Current != null)
                    SplashApplication.Current.MainWindowLoadedException();
            };
        }

        /// <summary>
        /// The view model of this window's program: "&lt;WindowName&gt;ViewModel" in the window's
        /// assembly, else the one non-abstract MainWindowViewModel there.
        /// </summary>
        private Type FindViewModelType()
        {
            Type[] types;
            try
            {
                types = GetType().Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                types = ex.Types.Where(t => t != null).ToArray();
            }
            var candidates = types.Where(t => !t.IsAbstract && typeof(ViewModelBase).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null).ToList();
            return candidates.FirstOrDefault(t => t.Name == GetType().Name + "ViewModel")
                ?? candidates.FirstOrDefault(t => typeof(MainWindowViewModel).IsAssignableFrom(t));
        }

        /// <summary>
        /// View model of the program, when it is a MainWindowViewModel.
        /// </summary>
        public MainWindowViewModel MainViewModel
        {
            get { return _viewModel as MainWindowViewModel; }
        }

        /// <summary>
        /// Assembly of the program this window belongs to.
        /// </summary>
        public virtual Assembly Assembly
        {
            get { return GetType().Assembly; }
        }

        protected override void OnInitialized(EventArgs e)
        {
            RetLocalization = new LocalizationClass(this.Resources);
            RetStyle = new StyleClass(this.Resources);
            RetLocalization.LoadLanguage();

            base.OnInitialized(e);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!e.Cancel && MainViewModel != null)
                MainViewModel.SaveSettings(this);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            if (_viewModel != null)
            {
                _viewModel.Dispose();
                _viewModel = null;
            }
        }
    }
}
