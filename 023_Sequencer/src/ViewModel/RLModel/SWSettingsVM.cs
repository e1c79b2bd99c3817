/*
 * Exposes a settings model as four editable FieldVM fields for T, MaxE1E2Angle, Tau1 and Tau2,
 * each with its own default, range and unit. The constructor creates a fresh model and builds the
 * fields with OnChanged subscribed to each field's Changed event, so an edit flows from the field
 * into the matching model property. LoadFromModel runs the other way: it adopts a given model and
 * pushes its values into the fields. The angle is the only value converted on the way, through
 * GtoR into the model and RtoG out of it.
 */
using System.Windows;
using Sequencer.Core;
using Sequencer.Helpers;
using Sequencer.Model;
using Sequencer.Model.RLModel;


namespace Sequencer.ViewModel.RLModel
{
    public class SWSettingsVM : BaseVM
    {
        /// <summary>
        /// OnChanged copies edits into this model. LoadFromModel replaces it directly, bypassing
        /// the Mdl setter, so that replacement raises no "Mdl" notification.
        /// </summary>
        private Model.RLModel.SWSettings _mdl;
        private FieldVM t;
        private FieldVM _maxE1E2Angle;
        private FieldVM tau1;
        private FieldVM tau2;


        public SWSettingsVM()
        {
            _mdl = new Model.RLModel.SWSettings();
            InitializeValues();
        }


        public Model.RLModel.SWSettings Mdl
        {
            get { return _mdl; }
            set
            {
                if (_mdl == value) return;
                _mdl = value;
                RaisePropertyChanged("Mdl");
            }
        }

        public FieldVM T
        {
            get { return t; }
            set
            {
                if (t == value) return;
                t = value;
                RaisePropertyChanged("T");
            }
        }

        public FieldVM MaxE1E2Angle
        {
            get { return _maxE1E2Angle; }
            set
            {
                if (_maxE1E2Angle == value) return;
                _maxE1E2Angle = value;
                RaisePropertyChanged("MaxE1E2Angle");
            }
        }

        public FieldVM Tau1
        {
            get { return tau1; }
            set
            {
                if (tau1 == value) return;
                tau1 = value;
                RaisePropertyChanged("Tau1");
            }
        }

        public FieldVM Tau2
        {
            get { return tau2; }
            set
            {
                if (tau2 == value) return;
                tau2 = value;
                RaisePropertyChanged("Tau2");
            }
        }

        /// <summary>
        /// Routes a change from one of the four fields into the matching model property,
        /// identifying the field by reference comparison with the sender. A sender that matches
        /// none of them only forwards the notification.
        /// </summary>
        protected override void OnChanged(object sender, System.EventArgs e)
        {
            if (sender == T)
            {
                _mdl.T = T.Value;
            }
            if (sender == MaxE1E2Angle)
            {
                // The field holds the angle as entered, with a "°" unit and a range of 1 to 180.
                // GtoR converts it before storing, and LoadFromModel applies RtoG on the way back.
                _mdl.MaxE1E2Angle = MaxE1E2Angle.Value.GtoR();
            }
            if (sender == Tau1)
            {
                _mdl.Tau1 = Tau1.Value;
            }
            if (sender == Tau2)
            {
                _mdl.Tau2 = Tau2.Value;
            }

            // The notification is re-raised with this view model as sender and null event args, so
            // listeners see the settings object rather than the individual field.
            base.OnChanged(this, null);
        }

        public override string ToString()
        {
            return "SWSettingsVM";
        }

        #region Values

        private void InitializeTValues()
        {
            // Defaults to 1 within 0.001 to 1000 in steps of 0.1. Its lower bound stays above
            // zero, while Tau1 and Tau2 may be 0.
            T = new FieldVM
            {
                Name = "T",
                Value = 1,
                DefaultVal = 1,
                Min = 0.001,
                Max = 1000,
                Increment = 0.1,
                Measurment = "с",
                ToolTip = "Период качаний"
            };

            T.Changed += OnChanged;
        }

        private void InitializeMaxE1E2AngleValues()
        {
            MaxE1E2Angle = new FieldVM
            {
                Name = "φмакс",
                Measurment = "°",
                Value = 90,
                DefaultVal = 90,
                Min = 1,
                Max = 180,
                FormatString = "0.00",
                ToolTip = "Максимальный угол размаха между векторами E1 и E2"
            };

            MaxE1E2Angle.Changed += OnChanged;
        }

        private void InitializeTau1Values()
        {
            Tau1 = new FieldVM
            {
                Name = "τ1",
                Value = 0,
                DefaultVal = 0,
                Min = 0,
                Max = 10000,
                Increment = 0.1,
                Measurment = "с",
                ToolTip = "Коэффициент затухания для входа качания"
            };

            Tau1.Changed += OnChanged;
        }

        private void InitializeTau2Values()
        {
            Tau2 = new FieldVM
            {
                Name = "τ2",
                Value = 5,
                DefaultVal = 5,
                Min = 0,
                Max = 10000,
                Increment = 0.1,
                Measurment = "с",
                ToolTip = "Коэффициент затухания для окончания качаний"
            };

            Tau2.Changed += OnChanged;
        }
        
        /// <summary>
        /// Runs from the constructor, so all four fields exist before LoadFromModel or OnChanged
        /// dereference them.
        /// </summary>
        private void InitializeValues()
        {
            InitializeTValues();
            InitializeMaxE1E2AngleValues();
            InitializeTau1Values();
            InitializeTau2Values();
        }

        #endregion

        public void LoadFromModel(SWSettings mdl)
        {
            // The model is assigned before the field values are set. Any Changed event the fields
            // raise during loading therefore writes into the new model rather than the old one.
            _mdl = mdl;
            T.Value = mdl.T;
            MaxE1E2Angle.Value = mdl.MaxE1E2Angle.RtoG();
            Tau1.Value = mdl.Tau1;
            Tau2.Value = mdl.Tau2;
        }
    }
}
