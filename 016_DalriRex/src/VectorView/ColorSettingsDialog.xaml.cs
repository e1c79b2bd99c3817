/*
 * Shows the vector colour and scale dialog. It builds its model from the VectorView before
 * InitializeComponent and assigns the DataContext afterwards. The model only forwards the parent's
 * listSettings and view model to bindings, and both are null without a parent. The OK handler
 * clears Modify and closes the dialog with a true result.
 */
using System.Collections.Generic;
using System.Windows;
using DranoVan.Windows.Base;

namespace DalriRex.VectorView
{
    /// <summary>
    /// Диалог цветов векторов и ручного масштаба векторной диаграммы
    /// </summary>
    public partial class ColorSettingsDialog : DranoVan.Windows.RetWindow
    {
        private ColorSettingsDialogModel _viewModel;

        public ColorSettingsDialog(VectorView parent)
        {
            _viewModel = new ColorSettingsDialogModel(parent);
            InitializeComponent();
            DataContext = _viewModel;
        }

        public ColorSettingsDialogModel ViewModel { get { return _viewModel; } }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Modify is cleared first so that the confirmed state is recorded before the dialog
            // closes.
            _viewModel.Modify = false;
            DialogResult = true;
        }
    }

    /// <summary>
    /// Модель диалога: настройки цветов каналов и масштабы тока и напряжения
    /// </summary>
    public class ColorSettingsDialogModel : ViewModelBase
    {
        private VectorView _parent;
        private bool _modify;

        public ColorSettingsDialogModel(VectorView parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// SettingsModel.Color sets this to true through the parent's dialog reference whenever a
        /// vector colour changes.
        /// </summary>
        public bool Modify { get { return _modify; } set { if (_modify != value) { _modify = value; RaisePropertyChanged("Modify"); } } }

        public List<SettingsModel> Settings { get { return _parent == null ? null : _parent.ViewModel.listSettings; } }

        public VectorViewModel Vector { get { return _parent == null ? null : _parent.ViewModel; } }
    }
}
