/*
 * Lets a settings page view model hold a reference back to the main window view model.
 */
using System.Windows;
using RetBase.NotifyPropertyChanged;
using DranoVan.Windows;
using static RetBase.Programms.ApplicationPluginConstants;
using DranoVan.Windows.Base;
using NorteFen;

namespace GaltaNex.ViewModel.SettingsPage
{
    internal interface IPageViewModel
    {
        MainWindowViewModel BaseViewModel { get; set; }
    }
}
