/*
 * Shell settings dialog: the constructor merges the shell's ru-RU strings, applies the current
 * language, builds the view and binds a view model tied to the main window's view model.
 * SaveSettings serializes that view model, then writes the shell's global settings XML.
 */
using System;
using System.Windows;
using DranoVan.Tools;
using GaltaNex.ViewModel;

namespace GaltaNex.View
{
    /// <summary>
    /// Настройки оболочки: автообновление (адрес сервера, проверка сервера), шаблоны оформления,
    /// перезапуск.
    /// </summary>
    public partial class SettingsWindow : Window
    {
        private readonly SettingsWindowViewModel _viewModel;

        internal SettingsWindow(MainWindowViewModel shell)
        {
            // The shell's own strings, switched to the current language like the main window's.
            Resources.MergedDictionaries.Add(new DranoVan.Windows.SharedResourceDictionary
            {
                Source = new Uri("/GaltaNex;component/Resources/ru-RU/LocalizationDictionary.ru-RU.xaml", UriKind.Relative)
            });
            new LocalizationClass(Resources).LoadLanguage();
            InitializeComponent();
            _viewModel = new SettingsWindowViewModel { Parent = this };
            _viewModel.BaseViewModel = shell;
            DataContext = _viewModel;
        }

        /// <summary>
        /// Записывает настройки окна в общие настройки оболочки и сохраняет их файл.
        /// </summary>
        internal void SaveSettings()
        {
            _viewModel.Serialize();
            MainWindowViewModel shell = _viewModel.BaseViewModel;
            // Without the shell or its settings element nothing is written, though Serialize has
            // already run; CreateDirectory does nothing if the folder exists, and Save overwrites
            // the file.
            if (shell != null && shell.GlobalSettingsXElement != null)
            {
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(shell.AppGlobalSettingsPath));
                shell.GlobalSettingsXElement.Save(shell.AppGlobalSettingsPath);
            }
        }

        private void ServerName_GotFocus(object sender, RoutedEventArgs e)
        {
            _viewModel.ServerName_TextBox_GotFocus(sender, e);
        }

        private void ServerName_LostFocus(object sender, RoutedEventArgs e)
        {
            _viewModel.ServerName_TextBox_LostFocus(sender, e);
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // On a window shown with ShowDialog, setting DialogResult closes it and makes
            // ShowDialog return true.
            DialogResult = true;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // base.OnClosed raises Closed first, so its handlers run before the view model is
            // disposed.
            _viewModel.Dispose();
        }
    }
}
