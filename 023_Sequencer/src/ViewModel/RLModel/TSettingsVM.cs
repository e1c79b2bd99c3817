/*
 * Exposes a time settings model as two editable FieldVM fields, TPred and TSC, shown as T1 and T2.
 * The constructor creates a fresh model and builds both fields with OnChanged subscribed, so edits
 * are copied into the model's TPred and TSC. LoadFromModel adopts another model and pushes its
 * values back into the fields. Values pass unchanged in both directions, with no conversion.
 */
using System.Windows;
using Sequencer.Core;
using Sequencer.Helpers;
using Sequencer.Model;
using Sequencer.Model.RLModel;

namespace Sequencer.ViewModel.RLModel
{
    public class TSettingsVM : BaseVM
    {
        private Model.RLModel.TSettings _mdl;
        private FieldVM tPred;
        private FieldVM tSC;
        private FieldVM tProcess;


        public TSettingsVM()
        {
            _mdl = new Model.RLModel.TSettings();
            InitializeValues();
        }


        public Model.RLModel.TSettings Mdl
        {
            get { return _mdl; }
            set
            {
                if (_mdl == value) return;
                _mdl = value;
                RaisePropertyChanged("Mdl");
            }
        }

        public FieldVM TPred
        {
            get { return tPred; }
            set
            {
                if (tPred == value) return;
                tPred = value;
                RaisePropertyChanged("TPred");
            }
        }

        public FieldVM TSC
        {
            get { return tSC; }
            set
            {
                if (tSC == value) return;
                tSC = value;
                RaisePropertyChanged("TSC");
            }
        }

        public FieldVM TProcess
        {
            get { return tProcess; }
            set
            {
                if (tProcess == value) return;
                tProcess = value;
                RaisePropertyChanged("TProcess");
            }
        }

        /// <summary>
        /// The original sender and event args are forwarded to the base, so listeners see the
        /// individual FieldVM rather than this object. SWSettingsVM and Z_FactorVM forward
        /// themselves as sender instead.
        /// </summary>
        protected override void OnChanged(object sender, System.EventArgs e)
        {

            if (sender == TPred)
            {
                _mdl.TPred = TPred.Value;
            }
            if (sender == TSC)
            {
                _mdl.TSC = TSC.Value;
            }

            base.OnChanged(sender, e);
        }

        public override string ToString()
        {
            // Returns "TimesVM" rather than the class name, so anything that displays or compares
            // this object by its string form sees that text.
            return "TimesVM";
        }

        #region Values

        private void InitializeTPredValues()
        {
            // Only Max is given as a bound here: 10 for T1 and 1000 for T2. The lower bound is
            // whatever FieldVM starts with.
            TPred = new FieldVM
            {
                Name = "T1",
                Value = 0.1,
                DefaultVal = 0.1,
                Max = 10,
                Increment = 0.1,
                Measurment = "с",
                ToolTip = "Время до аварии"
            };

            TPred.Changed += OnChanged;
        }

        private void InitializeTSCValues()
        {
            TSC = new FieldVM
            {
                Name = "T2",
                Value = 0.2,
                DefaultVal = 0.2,
                Max = 1000,
                Increment = 0.1,
                Measurment = "с",
                ToolTip = "Время после аварии"
            };

            TSC.Changed += OnChanged;
        }


        private void InitializeValues()
        {
            InitializeTPredValues();
            InitializeTSCValues();
        }
        #endregion

        public void LoadFromModel(Model.RLModel.TSettings mdl)
        {
            // The model is assigned before the values, so any change events raised while loading
            // write into the new model.
            _mdl = mdl;
            TPred.Value = mdl.TPred;
            TSC.Value = mdl.TSC;
        }
    }
}
