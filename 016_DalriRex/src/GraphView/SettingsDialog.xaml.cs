/*
 * Provides the code-behind for a modal dialog that edits a GraphView's series styles, line styles,
 * axis limits, grid step and axis font. The dialog builds a SettingsDialogModel from the parent
 * GraphView, and the style combo boxes push their selections into that model's Charts and
 * LineSettings entries while raising its Modify flag. Button_Click_2 copies the model's archive,
 * archiveLineSettings and axis archive values back onto the parent's view model and items, then
 * closes with a false result. The Closing handler calls that same method when unsaved changes
 * exist and the user answers No. The font button edits the parent's axis resources directly, with
 * no archive step.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DalriRex.GraphView
{
    /// <summary>
    /// Interaction logic for SettingsDialog.xaml
    /// </summary>
    public partial class SettingsDialog : DranoVan.Windows.RetWindow
    {

        /// <summary>
        /// Only the GraphView overload sets _parent and _viewModel, and every handler below reads
        /// both.
        /// </summary>
        GraphView _parent;
        SettingsDialogModel _viewModel;

        public SettingsDialog()
        {
            InitializeComponent();
        }
        public SettingsDialog(GraphView _parent)
        {
            InitializeComponent();
            this._parent = _parent;
            if (_viewModel == null)
                _viewModel = new SettingsDialogModel(_parent);
        }

        public SettingsDialogModel ViewModel
        {
            get { return _viewModel; }
        }
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Clearing Modify before setting DialogResult matters: setting DialogResult closes the
            // window, and RetWindow_Closing_1 would otherwise ask about saving.
            _viewModel.Modify = false;
            this.DialogResult = true;
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            int j = 0;
            bool is_modify = false;
            // archive is matched to listSettings by position, so the two lists must be in the same
            // order and listSettings must be at least as long.
            foreach (ArchiveSetting archSett in _viewModel.archive)
            {
                is_modify = false;
                if (_parent.ViewModel.listSettings[j].DashArray != archSett.DashArray)
                {
                    _parent.ViewModel.listSettings[j].DashArray = archSett.DashArray;
                    is_modify = true;
                }

                if (_parent.ViewModel.listSettings[j].Thickness != archSett.Thikness)
                {
                    _parent.ViewModel.listSettings[j].Thickness = archSett.Thikness;
                    is_modify = true;
                }
                // Brushes are compared by their string form plus Opacity, so two brushes count as
                // equal when both agree, even if they are different objects.
                if (_parent.ViewModel.listSettings[j].Color.ToString() != archSett.Brush.ToString() || _parent.ViewModel.listSettings[j].Color.Opacity != archSett.Brush.Opacity)
                {
                    _parent.ViewModel.listSettings[j].Color = archSett.Brush;
                    is_modify = true;
                }
                if (_parent.ViewModel.listSettings[j].ChartType != archSett.Type)
                {
                    _parent.ViewModel.listSettings[j].ChartType = archSett.Type;
                    is_modify = true;
                }
                // updateItems runs once per changed series, and only when at least one of the four
                // properties differed.
                if (is_modify)
                {
                    _parent.ViewModel.updateItems(j);
                }
                j++;
            }

            j = 0;
            // archiveLineSettings is matched to listSettingsLines by index in the same way. This
            // loop assigns the differing values but calls updateItems for no entry.
            foreach (ArchiveSetting archSett in _viewModel.archiveLineSettings)
            {
                is_modify = false;

                if (_parent.ViewModel.listSettingsLines[j].DashArray != archSett.DashArray)
                {
                    _parent.ViewModel.listSettingsLines[j].DashArray = archSett.DashArray;
                }

                if (_parent.ViewModel.listSettingsLines[j].Thickness != archSett.Thikness)
                {
                    _parent.ViewModel.listSettingsLines[j].Thickness = archSett.Thikness;
                }
                if (_parent.ViewModel.listSettingsLines[j].Color.ToString() != archSett.Brush.ToString() || _parent.ViewModel.listSettingsLines[j].Color.Opacity != archSett.Brush.Opacity)
                {
                    _parent.ViewModel.listSettingsLines[j].Color = archSett.Brush;
                }
                if (_parent.ViewModel.listSettingsLines[j].ChartType != archSett.Type)
                {
                    _parent.ViewModel.listSettingsLines[j].ChartType = archSett.Type;
                }
                j++;
            }


            // axis_update has three states: null means nothing changed and UpdateGrid is skipped.
            // False means only limits or the grid mode changed. True means the grid step changed,
            // and it wins over false because the step checks come last. For example, a new MaxX
            // plus a new step ends as true.
            bool? axis_update = null;
            if (_parent.Items.isPolar)
            {
                axis_update = null;
                if (_parent.Items.MaxPolar != ViewModel.MaxPolarArchive)
                {
                    _parent.Items.MaxPolar = ViewModel.MaxPolarArchive;
                    axis_update = false;
                }
                if (_parent.ViewModel.PolarInDecart != ViewModel.DecartGridArchive)
                {
                    _parent.ViewModel.PolarInDecart = ViewModel.DecartGridArchive;
                    axis_update = false;
                }
                // In polar mode one archived grid width drives both axis steps, so only StepAxisX
                // is compared.
                if (_parent.ViewModel.StepAxisX != ViewModel.GridWidthArchive)
                {
                    _parent.ViewModel.StepAxisX = ViewModel.GridWidthArchive;
                    _parent.ViewModel.StepAxisY = ViewModel.GridWidthArchive;
                    axis_update = true;
                }
                if (axis_update != null)
                    _parent.ViewModel.UpdateGrid(true, (bool)axis_update);
            }
            else
            {
                axis_update = null; 
                if (_parent.Items.MaxX != ViewModel.MaxXArchive)
                {
                    _parent.Items.MaxX = ViewModel.MaxXArchive;
                    axis_update = false;
                }
                if (_parent.Items.MaxY != ViewModel.MaxYArchive)
                {
                    _parent.Items.MaxY = ViewModel.MaxYArchive;
                    axis_update = false;
                }
                if (_parent.Items.MinX != ViewModel.MinXArchive)
                {
                    _parent.Items.MinX = ViewModel.MinXArchive;
                    axis_update = false;
                }
                if (_parent.Items.MinY != ViewModel.MinYArchive)
                {
                    _parent.Items.MinY = ViewModel.MinYArchive;
                    axis_update = false;
                }
                if (_parent.ViewModel.PolarInDecart != ViewModel.DecartGridArchive)
                {
                    _parent.ViewModel.PolarInDecart = ViewModel.DecartGridArchive;
                    axis_update = false;
                }
                // In Cartesian mode each axis step is compared separately against the same
                // archived width, so either one differing forces true.
                if (_parent.ViewModel.StepAxisX != ViewModel.GridWidthArchive)
                {
                    _parent.ViewModel.StepAxisX = ViewModel.GridWidthArchive;
                    axis_update = true;
                }
                if (_parent.ViewModel.StepAxisY != ViewModel.GridWidthArchive)
                {
                    _parent.ViewModel.StepAxisY = ViewModel.GridWidthArchive;
                    axis_update = true ;
                }
                if (axis_update != null)
                    _parent.ViewModel.UpdateGrid(true, (bool)axis_update);
            }




            // Modify is cleared before DialogResult for the same reason as in Button_Click_1, so
            // closing does not prompt again.
            _viewModel.Modify = false;
            this.DialogResult = false;

        }

        private void RetWindow_Closing_1(object sender, CancelEventArgs e)
        {
            if (_viewModel.Modify)
            {
                // Answering No sends the archived values back onto the parent through
                // Button_Click_2. Answering Yes leaves the edits already made on the parent in
                // place.
                if (MessageBox.Show("Сохранить изменения?", "Сохранение изменений", MessageBoxButton.YesNo) == MessageBoxResult.No)
                {
                    Button_Click_2(null,null);
                }
            }
        }

        private void cbStyle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The combo box Tag holds the int index of its series in Charts. A Tag that is not an
            // int makes the unboxing cast throw.
            _viewModel.Charts[(int)((ComboBox)sender).Tag].setDashComboItem((ComboBoxItem)((ComboBox)sender).SelectedItem);
            _viewModel.Modify = true;
        }
        private void cbStyle2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This passes the same Tag index on to setDashComboItem2 along with the chosen item.
            _viewModel.LineSettings[(int)((ComboBox)sender).Tag].setDashComboItem2((ComboBoxItem)((ComboBox)sender).SelectedItem, (int)((ComboBox)sender).Tag);
            _viewModel.Modify = true;
        }

        private void cbStyle_Loaded(object sender, RoutedEventArgs e)
        {
            // Each item's content must be a Canvas whose first child is a Line. The match is done
            // by comparing the dash pattern's string form with the stored DashArray.
            int j = (int)((ComboBox)sender).Tag;
            foreach (ComboBoxItem combobIt in ((ComboBox)sender).Items)
            {
                var c = (Canvas)combobIt.Content;
                var l = (Line)c.Children[0];
                if (l.StrokeDashArray.ToString() == _parent.ViewModel.listSettings[j].DashArray.ToString())
                {
                    ((ComboBox)sender).SelectedItem = combobIt;
                    break;
                }
            }
            ((ComboBox)sender).SelectionChanged += cbStyle_SelectionChanged;
        }
        private void cbStyle2_Loaded(object sender, RoutedEventArgs e)
        {
            int j = (int)((ComboBox)sender).Tag;
            // Background entries return before subscribing, so their combo box never reports
            // changes to the model.
            if (_parent.ViewModel.listSettingsLines[j].settingType == SettingsModel.SettingType.Background)
                return;

            foreach (ComboBoxItem combobIt in ((ComboBox)sender).Items)
            {
                var c = (Canvas)combobIt.Content;
                var l = (Line)c.Children[0];


                // The null check covers entries with no DashArray; then no item is preselected.
                if (_parent.ViewModel.listSettingsLines[j].DashArray != null && l.StrokeDashArray.ToString() == _parent.ViewModel.listSettingsLines[j].DashArray.ToString())
                {
                    ((ComboBox)sender).SelectedItem = combobIt;
                    break;
                }
            }
            ((ComboBox)sender).SelectionChanged += cbStyle2_SelectionChanged;
        }
        


        #region chart style combobox
        private void cbViewStyle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A Tag that is still null, as during template setup before binding, would make the
            // int cast throw, so such events are ignored.
            if (((ComboBox)sender).Tag == null) return;
            _viewModel.Charts[(int)((ComboBox)sender).Tag].setSelViewIndex(((ComboBox)sender).SelectedIndex);
            _viewModel.Modify = true;
        }

        private void cbViewStyle_Loaded(object sender, RoutedEventArgs e)
        {
            ((ComboBox)sender).SelectionChanged += cbViewStyle_SelectionChanged;
        }
        #endregion

        #region axis FontDialog and fontsize editing
        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            // The Windows Forms FontDialog needs System.Drawing types. So the parent's resources
            // must hold a System.Drawing.FontFamily under AxisFontFamily, a boxed float under
            // AxisFontSize and a System.Drawing.Color under AxisForeground, or the casts throw.
            System.Windows.Forms.FontDialog fD = new System.Windows.Forms.FontDialog();
            fD.ShowColor = true;
            System.Drawing.Font ft = new System.Drawing.Font((System.Drawing.FontFamily)this._parent.Resources["AxisFontFamily"],
                                                 (float)this._parent.Resources["AxisFontSize"],
                                                 AxisDrawingFontStyle());
            ft = new System.Drawing.Font(ft, AxisDrawingFontStyle());
            fD.Font = ft;

            fD.Color = (System.Drawing.Color)this._parent.Resources["AxisForeground"];

            if (fD.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Size and family go back in their System.Drawing forms, while weight and style
                // are stored as WPF values. This is why AxisDrawingFontStyle must accept both
                // forms on the next opening.
                _parent.Resources["AxisFontSize"] = fD.Font.Size;
                _parent.Resources["AxisFontFamily"] = fD.Font.FontFamily;
                _parent.Resources["AxisFontWeight"] = fD.Font.Bold ? FontWeights.Bold : FontWeights.Regular;
                _parent.Resources["AxisFontStyle"] = fD.Font.Italic ? FontStyles.Italic : FontStyles.Normal;
                _parent.Resources["AxisForeground"] = fD.Color;
            }
        }

        /// <summary>
        /// Returns a stored System.Drawing.FontStyle directly. Otherwise it builds one from the WPF
        /// style and weight resources. For example, Italic style with Bold weight gives Italic |
        /// Bold, and missing or Normal values give Regular.
        /// </summary>
        private System.Drawing.FontStyle AxisDrawingFontStyle()
        {
            object style = this._parent.Resources["AxisFontStyle"];
            if (style is System.Drawing.FontStyle)
                return (System.Drawing.FontStyle)style;
            object weight = this._parent.Resources["AxisFontWeight"];
            System.Drawing.FontStyle result = System.Drawing.FontStyle.Regular;
            if (style is FontStyle && (FontStyle)style != FontStyles.Normal)
                result |= System.Drawing.FontStyle.Italic;
            if (weight is FontWeight && (FontWeight)weight == FontWeights.Bold)
                result |= System.Drawing.FontStyle.Bold;
            return result;
        }

        private bool IsTextAllowed(string text)
        {
            // Accepts only digit or control characters. An empty string passes because TrueForAll
            // holds over no elements. Char.IsDigit also accepts decimal digits from other scripts.
            return Array.TrueForAll<Char>(text.ToCharArray(), delegate(Char c)
            {
                return Char.IsDigit(c) || Char.IsControl(c);
            });
        }

        private void PreviewTextInputHandler(object sender, TextCompositionEventArgs e)
        {
            // Marking the event handled stops the typed text from reaching the box.
            e.Handled = !IsTextAllowed(e.Text);
        }

        private void PastingHandler(object sender, DataObjectPastingEventArgs e)
        {
            // Pasted data with no string form is cancelled outright. String data is cancelled when
            // any character fails IsTextAllowed.
            if (e.DataObject.GetDataPresent(typeof(System.String)))
            {
                String text = (String)e.DataObject.GetData(typeof(System.String));
                if (!IsTextAllowed(text))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }


        #endregion
    }
}
