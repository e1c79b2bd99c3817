/*
 * Wraps one analog channel and exposes its vector colour, stored as a brush in the parent
 * VectorView's resource dictionary under ColorName. Setting a new brush writes the resource, flags
 * the open dialog's model as modified if one exists, and redraws through updateItems. The command
 * opens a Windows Forms colour picker seeded with the current colour and assigns the choice back
 * through Color.
 */
using System.Windows.Input;
using System.Windows.Media;
using DranoVan.Windows.Base;
using RetBase.Sequencer;

namespace DalriRex.VectorView
{
    /// <summary>
    /// Цвет вектора одного канала. Цвет хранится в ресурсах VectorView под именем
    /// getNameColorResource(Identifier, Type); его смена перерисовывает диаграмму.
    /// </summary>
    public class SettingsModel : ViewModelBase
    {
        private VectorView _parent;
        private IAnalogChanel _channel;
        private RelayCommand _changeItemColorCommand;

        public SettingsModel(IAnalogChanel channel, VectorView parent)
        {
            _channel = channel;
            _parent = parent;
        }

        public string Name { get { return _channel.Name; } }

        public string ColorName { get { return VectorViewModel.getNameColorResource(_channel.Identifier, _channel.Type); } }

        public SolidColorBrush Color
        {
            // This is null when the resource is missing or is not a SolidColorBrush.
            get { return _parent.Resources[ColorName] as SolidColorBrush; }
            set
            {
                // SolidColorBrush uses reference equality, so a new brush with the same colour
                // still counts as a change and triggers a redraw.
                if (Color != value)
                {
                    _parent.Resources[ColorName] = value;
                    // The dialog is null when no settings dialog is open, and then only the
                    // resource and the redraw are updated.
                    if (_parent.ViewModel.dialog != null && _parent.ViewModel.dialog.ViewModel != null)
                        _parent.ViewModel.dialog.ViewModel.Modify = true;
                    _parent.ViewModel.updateItems();
                    RaisePropertyChanged("Color");
                }
            }
        }

        /// <summary>
        /// Выбор цвета вектора
        /// </summary>
        public ICommand ChangeItemColorCommand
        {
            get { return _changeItemColorCommand ?? (_changeItemColorCommand = new RelayCommand(OnChangeItemColorExecute)); }
        }

        public void OnChangeItemColorExecute(object parameter)
        {
            // A missing brush falls back to black as the picker's starting colour.
            SolidColorBrush c = Color ?? Brushes.Black;
            System.Windows.Forms.ColorDialog dlg = new System.Windows.Forms.ColorDialog();
            dlg.AllowFullOpen = true;
            dlg.Color = System.Drawing.Color.FromArgb(c.Color.A, c.Color.R, c.Color.G, c.Color.B);
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                Color = new SolidColorBrush(System.Windows.Media.Color.FromRgb(dlg.Color.R, dlg.Color.G, dlg.Color.B));
        }
    }
}
