/*
 * Groups four Z_FactorVM children, Zs, Zl, Zq and Zf, each pairing a polar value (Amp and Phase)
 * with an R/X factor, over one ZSettings model. The constructor only builds and configures the
 * children; no model exists until LoadFromModel or the Mdl setter provides one. LoadFromModel
 * hands each child its matching sub-model, and from then on each child copies its own edits into
 * that sub-model, so this class never copies values itself. Child Changed events are wired to the
 * OnChanged inherited from BaseVM, which this class does not override.
 */
using System.ComponentModel;
using System.Windows;
using Sequencer.Core;
using Sequencer.Helpers;
using Sequencer.Model;


namespace Sequencer.ViewModel.RLModel
{
    public class ZSettingsVM : BaseVM
    {
        /// <summary>
        /// Stays null after construction. LoadFromModel is the first point at which the children
        /// are tied to model data.
        /// </summary>
        private Model.RLModel.ZSettings _mdl;
        private Z_FactorVM zs;
        private Z_FactorVM zl;
        private Z_FactorVM zq;
        private Z_FactorVM zf;


        public ZSettingsVM()
        {
            InitializeValues();
        }


        public Model.RLModel.ZSettings Mdl
        {
            get { return _mdl; }
            set
            {
                if (_mdl == value) return;
                _mdl = value;
                RaisePropertyChanged("Mdl");
            }
        }

        public Z_FactorVM Zs
        {
            get { return zs; }
            set
            {
                if (zs == value) return;
                zs = value;
                RaisePropertyChanged("Zs");
            }
        }

        public Z_FactorVM Zl
        {
            get { return zl; }
            set
            {
                if (zl == value) return;
                zl = value;
                RaisePropertyChanged("Zl");
            }
        }

        public Z_FactorVM Zq
        {
            get { return zq; }
            set
            {
                if (zq == value) return;
                zq = value;
                RaisePropertyChanged("Zq");
            }
        }

        public Z_FactorVM Zf
        {
            get { return zf; }
            set
            {
                if (zf == value) return;
                zf = value;
                RaisePropertyChanged("Zf");
            }
        }


        public override string ToString()
        {
            return "ZSettingsVM";
        }

        #region Values

        /// <summary>
        /// Each child gets an amplitude limit of 10000, a phase limit of 90 and factor limits of
        /// 10000. Only Zs also sets an amplitude default of 1.
        /// </summary>
        private void InitializeZs()
        {
            Zs = new Z_FactorVM();

            Zs.Z.Amp.Name = "Zs";
            Zs.Z.Amp.Value = 1;
            Zs.Z.Amp.DefaultVal = 1;
            Zs.Z.Amp.Max = 10000;
            Zs.Z.Phase.Max = 90;

            Zs.Factor.R.Name = "R0/R1";
            Zs.Factor.R.Max = 10000;
            Zs.Factor.X.Name = "X0/X1";
            Zs.Factor.X.Max = 10000;

            // Until LoadFromModel runs, Z_FactorVM drops its child changes because its model is
            // null, so this handler hears nothing from Zs before loading.
            Zs.Changed += OnChanged;
        }

        private void InitializeZl()
        {
            Zl = new Z_FactorVM();


            Zl.Z.Amp.Name = "Zl";
            Zl.Z.Amp.Max = 10000;
            Zl.Z.Amp.Value = 1F;
            Zl.Z.Phase.Max = 90;

            Zl.Factor.R.Name = "R0/R1";
            Zl.Factor.R.Max = 10000;
            Zl.Factor.X.Name = "X0/X1";
            Zl.Factor.X.Max = 10000;

            Zl.Changed += OnChanged;
        }

        private void InitializeZq()
        {
            Zq = new Z_FactorVM();

            Zq.Z.Amp.Name = "Zq";
            Zq.Z.Amp.Max = 10000;
            Zq.Z.Amp.Value = 1;
            Zq.Z.Phase.Max = 90;

            Zq.Factor.R.Name = "R0/R1";
            Zq.Factor.R.Max = 10000;
            Zq.Factor.X.Name = "X0/X1";
            Zq.Factor.X.Max = 10000;

            Zq.Changed += OnChanged;
        }

        private void InitializeZf()
        {
            Zf = new Z_FactorVM();

            Zf.Z.Amp.Name = "Zf";
            Zf.Z.Amp.Max = 10000;
            Zf.Z.Amp.Value = 1;
            Zf.Z.Phase.Max = 90;

            Zf.Factor.R.Name = "R0/R1";
            Zf.Factor.R.Max = 10000;
            Zf.Factor.X.Name = "X0/X1";
            Zf.Factor.X.Max = 10000;

            Zf.Changed += OnChanged;
        }

        private void InitializeValues()
        {
            InitializeZs();
            InitializeZl();
            InitializeZq();
            InitializeZf();
        }
        #endregion

        /// <summary>
        /// The given model and its Zs, Zl, Zq and Zf must be non-null, since each child reads the Z
        /// and Factor parts of its sub-model.
        /// </summary>
        public void LoadFromModel(Model.RLModel.ZSettings mdl)
        {
            _mdl = mdl;
            Zs.LoadFromModel(_mdl.Zs);
            Zl.LoadFromModel(_mdl.Zl);
            Zq.LoadFromModel(_mdl.Zq);
            Zf.LoadFromModel(_mdl.Zf);
        }
    }
}
