/*
 * Presents one complex value as two editable fields, a magnitude and an angle in degrees. Editing
 * either field rebuilds the complex value in OnChanged and passes the change on with this object
 * as sender. LoadFromModel splits a given complex value back into the two fields.
 */
namespace Sequencer.ViewModel.RLModel
{
    using System;
    using System.Numerics;
    using Core;

    public class PolarVM: BaseVM
    {
        #region Поля Model

        private Complex _mdl;

        #endregion Поля Model

        #region Поля для View - только полноценные моделей/полей/вью-моделей
        private bool _isEnabled;

        private FieldVM _amp;

        private FieldVM _phase;
        #endregion Поля для View - только полноценные моделей/полей/вью-моделей

        /// <summary> Основная модель </summary>
        public Complex Mdl
        {
            get { return _mdl; }
            set { if (_mdl != value) { _mdl = value; RaisePropertyChanged("Mdl"); } }
        }

        public FieldVM Amp
        {
            get { return this._amp; }
            set { if (this._amp != value) { this._amp = value; this.RaisePropertyChanged("Amp"); } }
        }

        public FieldVM Phase
        {
            get { return this._phase; }
            set { if (this._phase != value) { this._phase = value; this.RaisePropertyChanged("Phase"); } }
        }

        public bool IsEnabled
        {
            get { return this._isEnabled; }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    // Toggling also sets both child fields. The null checks let it run while a
                    // child field is unset.
                    if (this.Amp != null) this.Amp.IsEnabled = this._isEnabled;
                    if (this.Phase != null) this.Phase.IsEnabled = this._isEnabled;
                    RaisePropertyChanged("IsEnabled");
                }
            }
        }

        /// <summary> Initialize </summary> 
        public PolarVM()
        {
            this.Amp = new FieldVM() { Name = "Z", Measurment ="Ом"};
            this.Amp.Changed += OnChanged;
            this.Phase = new FieldVM(0, 0, 360, 1) { Measurment="º", FormatString="0.00"};
            this.Phase.Changed += OnChanged;
            IsEnabled = true;
        }

        /// <summary> Метод загрузки в модель из вью модели </summary>
        protected override void OnChanged(object sender = null, EventArgs e = null)
        {
            // Both fields are read on every call, whichever one changed. The degree value goes
            // through Account.GtoR because FromPolarCoordinates takes radians. The model is
            // written to the backing field directly, so no Mdl notification is raised.
            this._mdl = Complex.FromPolarCoordinates(this.Amp.Value, Account.GtoR(this.Phase.Value));
            base.OnChanged(this, e);
        }

        /// <summary> Загрузка данных из модели </summary>
        public void LoadFromModel(Complex mdl)
        {
            // Amp and Phase are set through their Value setters, not their backing fields as
            // PredModeSettingsVM does. For 3+4i, Amp becomes 5 and Phase about 53.13.
            // Complex.Phase lies in (-π, π], so Phase falls in (-180, 180].
            this._mdl = mdl;
            this.Amp.Value = mdl.Magnitude;
            this.Phase.Value = mdl.Phase * 180 / Math.PI;
        }
    }
}
