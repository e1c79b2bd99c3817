/*
 * Pairs a PolarVM Z and a ComplexVM Factor over one Z_Factor model and forwards their changes into
 * it. Both children are created in the constructor with OnChanged subscribed. The model is private
 * and set only by LoadFromModel, which also loads each child from its own part.
 */
using System.Windows;
using Sequencer.Core;
using Sequencer.Helpers;
using Sequencer.Model;



namespace Sequencer.ViewModel.RLModel
{
    public class Z_FactorVM : BaseVM
    {
        private PolarVM z;
        private ComplexVM factor;


        public Z_FactorVM()
        {
            Z = new PolarVM();
            Z.Changed += OnChanged;

            Factor = new ComplexVM();
            Factor.Changed += OnChanged;
        }

        private Model.RLModel.Z_Factor Mdl { get; set; }

        public PolarVM Z
        {
            get { return z; }
            set
            {
                if (z == value) return;
                z = value;
                RaisePropertyChanged("Z");
            }
        }

        public ComplexVM Factor
        {
            get { return factor; }
            set
            {
                if (factor == value) return;
                factor = value;
                RaisePropertyChanged("Factor");
            }
        }

        protected override void OnChanged(object sender, System.EventArgs e)
        {
            // Before LoadFromModel there is no model, so child edits are neither stored nor
            // forwarded to listeners.
            if (Mdl == null) return;

            if (sender == Z)
            {
                // The child's whole Mdl object is assigned to the model, not its individual
                // values.
                Mdl.Z = Z.Mdl;
            }

            if (sender == Factor)
            {
                Mdl.Factor = Factor.Mdl;
            }

            base.OnChanged(this, e);
        }

        public void LoadFromModel(Model.RLModel.Z_Factor mdl)
        {
            Mdl = mdl;
            Z.LoadFromModel(mdl.Z);
            Factor.LoadFromModel(mdl.Factor);
        }
    }
}
