/*
 * Edits a GraphView's chart settings, axis bounds and grid steps in place, through properties that
 * read and write the parent view and its ViewModel directly. Each setter marks Modify, asks the
 * view model to rebuild the grid with UpdateGrid, and then raises its own change notification. The
 * constructor first snapshots the chart list, the line settings, the bounds and the grid values
 * into the archive lists and the *Archive properties. Only the constructor writes those snapshots.
 * The constructor needs _parent.ViewModel to be non-null, but it tolerates a null Items.
 */
using System.Collections.Generic;
using System.Linq;
using DranoVan.Windows.Base;

namespace DalriRex.GraphView
{
    /// <summary>
    /// Модель диалога настроек графика. Правит настройки GraphView напрямую; при открытии
    /// запоминает их (archive...), чтобы по "Отмена" SettingsDialog вернул прежние значения.
    /// </summary>
    public class SettingsDialogModel : ViewModelBase
    {
        private GraphView _parent;
        private bool _modify = false;

        /// <summary>
        /// Entries are added in the same order as Charts at construction time, so entry i matches
        /// Charts[i] as it was when the dialog opened.
        /// </summary>
        public List<ArchiveSetting> archive = new List<ArchiveSetting>();
        public List<ArchiveSetting> archiveLineSettings = new List<ArchiveSetting>();

        public SettingsDialogModel(GraphView parent)
        {
            _parent = parent;
            foreach (SettingsModel sm in Charts)
                archive.Add(new ArchiveSetting(sm.Name, sm.Color, sm.Thickness, sm.DashArray, sm.ChartType));
            foreach (SettingsModel sm in LineSettings)
                archiveLineSettings.Add(new ArchiveSetting(sm.Name, sm.Color, sm.Thickness, sm.DashArray, sm.settingType));

            // Items can be null. In that case the five bound archives keep their default of 0.
            ChartBaseInterface items = _parent.Items;
            if (items != null)
            {
                MaxXArchive = items.MaxX;
                MinXArchive = items.MinX;
                MaxYArchive = items.MaxY;
                MinYArchive = items.MinY;
                MaxPolarArchive = items.MaxPolar;
            }
            DecartGridArchive = _parent.ViewModel.PolarInDecart;
            // Only StepAxisX is captured as the grid step. StepAxisY gets no separate archive
            // value.
            GridWidthArchive = _parent.ViewModel.StepAxisX;
        }

        #region Архив
        public double MaxXArchive { get; private set; }
        public double MinXArchive { get; private set; }
        public double MaxYArchive { get; private set; }
        public double MinYArchive { get; private set; }
        public double MaxPolarArchive { get; private set; }
        public bool DecartGridArchive { get; private set; }
        public double GridWidthArchive { get; private set; }
        #endregion

        /// <summary>
        /// Настройки графиков
        /// </summary>
        public List<SettingsModel> Charts { get { return _parent.ViewModel.listSettings; } }
        /// <summary>
        /// Настройки подложки, сетки, осей и цветов выделения
        /// </summary>
        public List<SettingsModel> LineSettings { get { return _parent.ViewModel.listSettingsLines; } }

        /// <summary>
        /// Были изменения, не подтверждённые кнопкой OK
        /// </summary>
        public bool Modify { get { return _modify; } set { if (_modify != value) { _modify = value; RaisePropertyChanged("Modify"); } } }

        /// <summary>
        /// Видимы все графики (true), ни один (false) или часть (null)
        /// </summary>
        public bool? IsChecked
        {
            // An empty list counts as all visible. For example, three charts with ShowItem true,
            // false, true are neither all shown nor all hidden, so the result is null.
            get
            {
                if (Charts.Count == 0 || Charts.All(p => p.ShowItem))
                    return true;
                if (Charts.All(p => !p.ShowItem))
                    return false;
                return null;
            }
        }

        /// <summary>
        /// IsChecked is computed and never stored, so code that changes any chart's ShowItem has to
        /// call this for bindings to read it again.
        /// </summary>
        public void SetIsChecked()
        {
            RaisePropertyChanged("IsChecked");
        }

        #region Границы и сетка
        /// <summary>
        /// IsPolar is false while Items is null.
        /// </summary>
        public bool IsPolar { get { return _parent.Items != null && _parent.Items.isPolar; } }
        /// <summary>
        /// The getters dereference Items without a null check. The setters go through SetBound,
        /// which silently ignores the value when Items is null.
        /// </summary>
        public double MaxX { get { return _parent.Items.MaxX; } set { SetBound(() => _parent.Items.MaxX = value, "MaxX"); } }
        public double MinX { get { return _parent.Items.MinX; } set { SetBound(() => _parent.Items.MinX = value, "MinX"); } }
        public double MaxY { get { return _parent.Items.MaxY; } set { SetBound(() => _parent.Items.MaxY = value, "MaxY"); } }
        public double MinY { get { return _parent.Items.MinY; } set { SetBound(() => _parent.Items.MinY = value, "MinY"); } }
        public double MaxPolar { get { return _parent.Items.MaxPolar; } set { SetBound(() => _parent.Items.MaxPolar = value, "MaxPolar"); } }

        /// <summary>
        /// In polar mode one step serves both axes, so the width is copied into StepAxisY as well.
        /// Both grid setters pass true as the second UpdateGrid argument, while the bounds and
        /// PolarInDecart pass false.
        /// </summary>
        public double GridWidth
        {
            get { return _parent.ViewModel.StepAxisX; }
            set
            {
                _parent.ViewModel.StepAxisX = value;
                if (IsPolar)
                    _parent.ViewModel.StepAxisY = value;
                Modify = true;
                _parent.ViewModel.UpdateGrid(true, true);
                RaisePropertyChanged("GridWidth");
            }
        }

        public double GridHeight
        {
            get { return _parent.ViewModel.StepAxisY; }
            set
            {
                _parent.ViewModel.StepAxisY = value;
                Modify = true;
                _parent.ViewModel.UpdateGrid(true, true);
                RaisePropertyChanged("GridHeight");
            }
        }

        public bool PolarInDecart
        {
            get { return _parent.ViewModel.PolarInDecart; }
            set
            {
                _parent.ViewModel.PolarInDecart = value;
                Modify = true;
                _parent.ViewModel.UpdateGrid(true, false);
                RaisePropertyChanged("PolarInDecart");
            }
        }

        /// <summary>
        /// The null check has to come before set() because every bound lambda dereferences
        /// _parent.Items.
        /// </summary>
        private void SetBound(System.Action set, string name)
        {
            if (_parent.Items == null)
                return;
            set();
            // Ручные границы: автоматический пересчёт их не затирает
            _parent.MaximumCalculation = false;
            // Modify raises its notification only when the value actually changes, so repeated
            // edits notify once.
            Modify = true;
            _parent.ViewModel.UpdateGrid(true, false);
            RaisePropertyChanged(name);
        }
        #endregion
    }
}
