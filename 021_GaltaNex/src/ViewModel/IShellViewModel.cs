using System.Windows.Input;

namespace GaltaNex.ViewModel
{
    /// <summary>
    /// Оболочка для плагинов, которые открывают её окна (SettingsPlugin - настройки оболочки).
    /// </summary>
    public interface IShellViewModel
    {
        ICommand ShellSettingsCommand { get; }
    }
}
