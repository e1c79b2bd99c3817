/*
 * Aggregates the settings editors around one Settings model: FaultSettingsVM, PredModeSettingsVM,
 * ZSettingsVM and TSettingsVM. The first three children have their Changed events subscribed
 * straight to BaseVM.OnChanged, while TSets changes are routed to the separate ChangedTime event.
 * ModelType writes into the model and pushes the value down to FaultSets. LoadFromModel hands each
 * child its part of a new Settings object.
 */
using System;
namespace Sequencer.ViewModel.RLModel
{
    using System.Collections.Generic;
    using Model.RLModel;
    using RetBase.Log;

    /// <summary> Representation of Settings. Model: Settings </summary>
    public class SettingsVM : BaseVM
    {
        /// <summary> Основная модель </summary>
        private Settings _mdl;

        #region Свойства заполнения выпадающих списков

        /// <summary> Тип модели расчета: 0-линия с двусторонним питанием, 1-линия с отпайкой, 2-параллельные линии (1-2), 3-параллельные линии (2-1) </summary>
        private List<string> ModelTypes = new List<string>() { "Линия с двусторонним питанием", "Линия с отпайкой", "Параллельные линии (КЗ  на 'своей' линии)", "Параллельные линии (КЗ  на 'чужой' линии)" };
        #endregion Свойства заполнения выпадающих списков

        /// <summary> Основная модель </summary>
        public Settings Mdl
        {
            get { return _mdl; }
            set { if (_mdl != value) { _mdl = value; RaisePropertyChanged("Mdl"); } }
        }

        /// <summary> Модель для значений </summary>
        public Settings GetMdl { get { return this._mdl; } }

        /// <summary> Возможность задать сопротивление Z0 </summary>
        public bool IsVisibledZf { get { return this._mdl.Model == 1; } }

        /// <summary>
        /// In this class it is raised only from TSets changes, which are kept apart from the
        /// general change path.
        /// </summary>
        public event EventHandler ChangedTime;

        protected void OnChangedTime(object sender, EventArgs e)
        {
            if (this.ChangedTime != null)
                ChangedTime(sender, e);
        }

        #region Поля для View - полноценные моделей/полей/вью-моделей
        /// <summary> Тип модели расчета: 0-линия с двусторонним питанием, 1-линия с отпайкой, 2-параллельные линии (1-2), 3-параллельные линии (2-1) </summary>
        public byte ModelType
        {
            // With no model assigned, the getter reports 0 and the setter ignores every value.
            get { return (this._mdl != null) ? this._mdl.Model : (byte)0; }
            set
            {
                if (this.ModelType != value && this._mdl != null)
                {
                    this._mdl.Model = value;
                    // FaultSets is null until InitializeValues creates it. Its ModelType setter
                    // resets the fault type to 0 and switches between the eight-entry and the
                    // four-entry fault list.
                    if (this.FaultSets != null) this.FaultSets.ModelType = this._mdl.Model;

                    RaisePropertyChanged("IsVisibledZf");
                    base.OnChanged(this, null);
                    RaisePropertyChanged("ModelType");
                }
            }
        }

        /// <summary> Имя типа модели расчета </summary>
        public string ModelTypeString { get { return (this.ModelType < this.ModelTypes.Count) ? this.ModelTypes[this.ModelType] : string.Empty; } }


        private FaultSettingsVM _faultSets;

        public FaultSettingsVM FaultSets
        {
            get { return this._faultSets; }
            set { if (this._faultSets != value) { this._faultSets = value; this.RaisePropertyChanged("FaultSets"); } }
        }

        private PredModeSettingsVM _predModeSets;

        public PredModeSettingsVM PredModeSets
        {
            get { return this._predModeSets; }
            set { if (this._predModeSets != value) { this._predModeSets = value; this.RaisePropertyChanged("PredModeSets"); } }
        }


        private ZSettingsVM _zSets;

        public ZSettingsVM ZSets
        {
            get { return this._zSets; }
            set { if (this._zSets != value) { this._zSets = value; this.RaisePropertyChanged("ZSets"); } }
        }

        private TSettingsVM _tSets;

        public TSettingsVM TSets
        {
            get { return this._tSets; }
            set { if (this._tSets != value) { this._tSets = value; this.RaisePropertyChanged("TSets"); } }
        }


        private string _e1E2ToolTip;

        public string E1E2ToolTip
        {
            get { return this._e1E2ToolTip; }
            set { if (this._e1E2ToolTip != value) { this._e1E2ToolTip = value; this.RaisePropertyChanged("E1E2ToolTip"); } }
        }

        #endregion Поля для View - только полноценные моделей/полей/вью-моделей

        /// <summary> Initialize </summary> 
        public SettingsVM()
        {
            InitializeValues();
        }

        /// <summary> Назначение значений параметров по умолчанию </summary>
        private void InitializeValues()
        {
            // The constructor never assigns _mdl, so this runs with a null model. The getter
            // returns 0, the guard fails and nothing changes, including FaultSets, which does not
            // exist yet.
            this.ModelType = 0;

            this.FaultSets = new FaultSettingsVM();
            // Child changes go through BaseVM.OnChanged, unlike TSets below.
            this.FaultSets.Changed += base.OnChanged;

            this.PredModeSets = new PredModeSettingsVM();
            this.PredModeSets.Changed += base.OnChanged;

            this.ZSets = new ZSettingsVM();
            this.ZSets.Changed += base.OnChanged;

            this.TSets = new TSettingsVM();
            this.TSets.Changed += OnChangedTime;
        }

        /// <summary> Загрузка данных из модели </summary>
        public void LoadFromModel(Settings mdl)
        {
            // An exception, for example from a null mdl, is logged and swallowed. _mdl may already
            // be replaced while the children after the failing step keep their previous data.
            try
            {
                _mdl = mdl;
                // The model type is passed along so FaultSets picks the matching fault list
                // without resetting the fault. Values set inside that load go through the field
                // setters and FaultSettingsVM.OnChanged, so change handling runs during the load.
                this.FaultSets.LoadFromModel(mdl.FtSets, mdl.Model);
                this.PredModeSets.LoadFromModel(mdl.NetSets);
                this.ZSets.LoadFromModel(mdl.ZSets);
                this.TSets.LoadFromModel(mdl.TSets);
                RaisePropertyChanged("IsVisibledZf");
                RaisePropertyChanged("ModelType");
            }
            catch (Exception ex) { Logging.LogWriteException(ex); }
        }
    }
}
