/*
 * Mirrors a PredModeSettings model as four editable fields: frequency, voltage, current and an
 * angle in degrees. Each field's Changed event lands in OnChanged. OnChanged copies that field's
 * value into the model, converting the angle with Account.GtoR, and then hands the event to
 * BaseVM.OnChanged. LoadFromModel works the other way: it writes the fields' backing values
 * directly, so loading does not write back into the model.
 */
namespace Sequencer.ViewModel.RLModel
{
    using System;
    using Model.RLModel;
    using Core;

    public class PredModeSettingsVM : BaseVM
    {
        #region Поля Model

        /// <summary>
        /// Created by the constructor and replaced by LoadFromModel. Field edits write into
        /// whichever object is held here at the time.
        /// </summary>
        private PredModeSettings _mdl;

        #endregion Поля Model

        #region Поля для View - только полноценные моделей/полей/вью-моделей
        private FieldVM _freq;

        private FieldVM _up;

        private FieldVM _ip;

        private FieldVM _fip;
        #endregion Поля для View - только полноценные моделей/полей/вью-моделей

        /// <summary> Основная модель </summary>
        public PredModeSettings Mdl
        {
            get { return _mdl; }
            set { if (_mdl != value) { _mdl = value; RaisePropertyChanged("Mdl"); } }
        }

        /// <summary> Частота сети </summary>
        public FieldVM Freq
        {
            get { return this._freq; }
            set { if (this._freq != value) { this._freq = value; this.RaisePropertyChanged("Freq"); } }
        }

        /// <summary> Переходное норм-ое напряжения в амплитудных значениях </summary>
        public FieldVM Up
        {
            get { return this._up; }
            set { if (this._up != value) { this._up = value; this.RaisePropertyChanged("Up"); } }
        }

        /// <summary> Переходное норм-ое ток в амплитудных значениях </summary>
        public FieldVM Ip
        {
            get { return this._ip; }
            set { if (this._ip != value) { this._ip = value; this.RaisePropertyChanged("Ip"); } }
        }

        /// <summary> Угол сдвига по фазе между переходными нормальными составляющими напряжения и тока </summary>
        public FieldVM Fip
        {
            get { return this._fip; }
            set { if (this._fip != value) { this._fip = value; this.RaisePropertyChanged("Fip"); } }
        }

        /// <summary> Initialize </summary> 
        public PredModeSettingsVM()
        {
            _mdl = new PredModeSettings();
            InitializeValues();
        }

        #region Initialization values

        /// <summary> Инициализация полей стуктуры частоты </summary>
        private void InitializeFreqValues()
        {
            this.Freq = new FieldVM()
            {
                Name = "F",
                Measurment = "Гц",
                Value = 50,
                DefaultVal = 50,
                Min = 45,
                Max = 65,
                ToolTip = "Частота"
            };

            // The handler is subscribed after the initializer, so the default Value of 50 was set
            // before OnChanged was attached. The defaults are therefore not copied into the model,
            // which keeps its own initial values until a field is edited.
            this.Freq.Changed += OnChanged;
        }

        /// <summary> Инициализация полей стуктуры напряжения </summary>
        private void InitializeUpValues()
        {
            // No Min is given, so the parameterless FieldVM constructor leaves it at 0, with
            // format "0.000" and increment 1.
            this.Up = new FieldVM()
            {
                Name = "Up",
                Measurment = "В",
                Value = 100,
                DefaultVal = 100,
                Max = 1000
            };

            this.Up.Changed += OnChanged;
        }

        /// <summary> Инициализация полей стуктуры тока </summary>
        private void InitializeIpValues()
        {
            this.Ip = new FieldVM()
            {
                Name = "Ip",
                Measurment = "A",
                Value = 1,
                DefaultVal = 1,
                Min = 0.001,
                Max = 1000
            };

            this.Ip.Changed += OnChanged;
        }

        /// <summary> Инициализация полей стуктуры фи </summary>
        private void InitializeFipValues()
        {
            // The angle is shown in degrees from -360 to 360. The model holds it after
            // Account.GtoR, and loading converts it back with Account.RtoG.
            this.Fip = new FieldVM()
            {
                Name = "φp",
                Measurment = "º",
                Value = 80,
                DefaultVal = 80,
                Min = -360,
                Max = 360,
                FormatString = "0.00"
            };

            this.Fip.Changed += OnChanged;
        }

        /// <summary> Назначение значений параметров по умолчанию </summary>
        private void InitializeValues()
        {
            this.InitializeFreqValues();
            this.InitializeUpValues();
            this.InitializeIpValues();
            this.InitializeFipValues();
        }
        #endregion Initialization values

        /// <summary> Загрузка данных из модели </summary>
        public void LoadFromModel(PredModeSettings mdl)
        {
            this._mdl = mdl;
            // Writing _value instead of Value skips the setter's equality check and its OnChanged
            // call, so the reload does not reach this object's OnChanged or write back into the
            // model. Raising Value by hand still refreshes the bound view, even when the value is
            // unchanged.
            this.Freq._value = mdl.Freq;
            this.Freq.RaisePropertyChanged("Value");
            this.Up._value = mdl.Up;
            this.Up.RaisePropertyChanged("Value");
            this.Ip._value = mdl.Ip;
            this.Ip.RaisePropertyChanged("Value");

            this.Fip._value = Account.RtoG(mdl.Fip);
            this.Fip.RaisePropertyChanged("Value");
        }

        /// <summary> Метод загрузки в модель из вью модели </summary>
        protected override void OnChanged(object sender = null, EventArgs e = null)
        {
            // Only the field that matches the sender by reference is copied. Any other sender
            // copies nothing but is still passed on.
            if (sender == this.Freq)
                this._mdl.Freq = this.Freq.Value;

            if (sender == this.Up)
                this._mdl.Up = this.Up.Value;

            if (sender == this.Ip)
                this._mdl.Ip = this.Ip.Value;

            if (sender == this.Fip)
                this._mdl.Fip = Account.GtoR(this.Fip.Value);

            // The original sender and arguments are passed on unchanged, so the FieldVM that
            // changed is the sender, not this object.
            base.OnChanged(sender, e);
        }

        /// <summary> To string for debugging. </summary>
        public override string ToString() { return "NetSettingsVM"; }
    }
}
