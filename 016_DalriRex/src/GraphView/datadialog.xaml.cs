/*
 * Shows the points of one chart series in a modal window. The constructor picks axis captions from
 * the parent view's Items, using polar or Cartesian fallbacks. It then copies the series' points,
 * under the series lock, into a DataDialogModel. TextX and TextY pass the captions through from
 * that model, and the button sets DialogResult.
 */
using DranoVan.Windows;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DalriRex.GraphView
{
    /// <summary>
    /// Логика взаимодействия для DataDialog.xaml
    /// </summary>
    public partial class DataDialog : RetWindow
    {
        private GraphView _parent;
        /// <summary>
        /// Position of the shown series in the parent view model's Series.Children; the constructor
        /// uses it to find the series whose points are copied.
        /// </summary>
        public int index_in_charts;
        public DataDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Номер данных для которых вызывается окно данных
        /// </summary>
        public DataDialog(GraphView _parent, IList<PointEx> points, string chartname, int index_in_charts)
        {
            InitializeComponent();
            this._parent = _parent;
            this.index_in_charts = index_in_charts;
            // A freshly constructed dialog has no model yet, so this always creates one bound to
            // the parent view and this series index.
            if (_viewModel == null)
            {
                _viewModel = new DataDialogModel(_parent, index_in_charts);
            }
            // Items is null-checked in both branches; a null Items gives the Cartesian captions
            // "X" and "Y".
            if (_parent.Items != null && _parent.Items.isPolar)
            {
                _viewModel.TextX = _parent.Items.DenotationX != null && _parent.Items.DenotationX.Trim().Length != 0 ? _parent.Items.DenotationXPolar : "r";
                _viewModel.TextY = _parent.Items.DenotationY != null && _parent.Items.DenotationY.Trim().Length != 0 ? _parent.Items.DenotationYPolar : "φ";
            }
            else
            {
                // A caption made only of spaces trims to length 0 and counts as missing:
                // DenotationX of "  " gives "X".
                _viewModel.TextX = _parent.Items != null && _parent.Items.DenotationX != null && _parent.Items.DenotationX.Trim().Length != 0 ? _parent.Items.DenotationX : "X";
                _viewModel.TextY = _parent.Items != null && _parent.Items.DenotationY != null && _parent.Items.DenotationY.Trim().Length != 0 ? _parent.Items.DenotationY : "Y";
            }

            _viewModel.GraphName = chartname;
            IList<PointEx> m_lines = null;
            // PointCollection is read and copied with ToList while holding the series' _syncLock,
            // so the dialog gets its own list that later additions to the series do not change; a
            // series with no collection leaves Items null.
            lock (((DrawingSeries)_parent.ViewModel.Series.Children[index_in_charts])._syncLock)
            {
                if (((DrawingSeries)_parent.ViewModel.Series.Children[index_in_charts]).PointCollection != null)
                {
                    m_lines = ((DrawingSeries)_parent.ViewModel.Series.Children[index_in_charts]).PointCollection.ToList();
                }
            }
            _viewModel.Items = m_lines;
        }

        DataDialogModel _viewModel;
        public DataDialogModel ViewModel
        {
            get { return _viewModel; }
        }

        /// <summary>
        /// Setting DialogResult to true reports acceptance to whoever opened the dialog with
        /// ShowDialog.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        public string TextX
        {
            get { return _viewModel.TextX; }
        }

        public string TextY
        {
            get { return _viewModel.TextY; }
        }

        public string TextGraphic
        {
            get { return "aa"; }
        }
    }
}
