/*
 * Settings tile of the shell: running it executes the main window's ShellSettingsCommand when that
 * window's DataContext is an IShellViewModel and CanExecute allows. Title and icon are looked up
 * in the main window's resources on each read.
 */
namespace GaltaNex.ViewModel
{
    #region

    using System.Windows;
    using System.Windows.Controls;

    using DranoVan.Windows;

    #endregion

    /// <summary>
    /// Плитка настроек оболочки: открывает окно настроек (SettingsWindow) главного окна.
    /// </summary>
    internal class SettingsPlugin : ShellPlugin
    {
        /// <summary>
        /// The application run.
        /// </summary>
        public override void ApplicationRun()
        {
            var shell = Application.Current.MainWindow.DataContext as IShellViewModel;
            if (shell != null && shell.ShellSettingsCommand.CanExecute(null))
            {
                shell.ShellSettingsCommand.Execute(null);
            }
        }

        /// <summary>
        ///     Заголовок програмы
        /// </summary>
        public override object ApplicationTitle
        {
            get
            {
                // If the key is missing, TryFindResource returns null and the Russian fallback
                // title is shown instead.
                return Application.Current.MainWindow.TryFindResource("Plugin_Shell_Settings_Title") ?? "Настройки оболочки";
            }
        }

        /// <summary>
        ///     Иконка програмы
        /// </summary>
        public override object ApplicationIcon
        {
            get
            {
                // Each read builds a new Image; if the key is missing, the cast of null succeeds
                // and Source stays null.
                return new Image()
                    {
                        Source =
                            (System.Windows.Media.ImageSource)
                            Application.Current.MainWindow.TryFindResource("Plugin_Settings")
                    };
            }
        }
    }
}
