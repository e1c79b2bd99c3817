namespace Sequencer.ViewModel.RLModel
{
    /// <summary>
    /// One numeric input with its name, unit, limits and format. Min and Max are only stored here
    /// and never enforced on Value.
    /// </summary>
    public class FieldVM : BaseVM
    {
        /// <summary> Значение параметра </summary>
        public double _value;

        /// <summary> Имя параметра </summary>
        private string _name;

        /// <summary> Единица измерения параметра </summary>
        private string _measurment;

        /// <summary> Подсказка для параметра </summary>
        private string _toolTip;


        /// <summary> Минимально возможное значение параметра </summary>
        private double _min;

        /// <summary> Максимально возможное значение параметра </summary>
        private double _max;

        /// <summary> Дефолтное значение параметра </summary>
        private double _defaultVal;

        /// <summary> Инкремент </summary>
        private double _increment;

        /// <summary> Флаг активного состояния </summary> 
        private bool _isEnabled;


        /// <summary> Формат строки, отображающей значения </summary>
        private string _formatString;

        #region Конструкторы

        /// <summary>
        /// Defaults are 0 to 100 with step 1 and value 0; object initializers then override
        /// whichever of these they set.
        /// </summary>
        public FieldVM() : this(0, 0, 100, 1) { }

        public FieldVM(double val, double min, double max, double increment = 1)
        {
            this.Value = val;
            this.Min = min;
            this.Max = max;
            this.DefaultVal = 0;
            this.Increment = increment;
            this.FormatString = "0.000";
            this.IsEnabled = true;
        }
        #endregion Конструкторы

        #region Public свойства

        /// <summary> Имя параметра </summary>
        public string Name
        {
            get { return this._name; }
            set { if (this._name != value) { this._name = value; RaisePropertyChanged("Name"); } }
        }

        /// <summary> Единица измерения параметра </summary>
        public string Measurment
        {
            get { return this._measurment; }
            set { if (this._measurment != value) { this._measurment = value; RaisePropertyChanged("Measurment"); } }
        }

        /// <summary> Подсказка для параметра </summary>
        public string ToolTip
        {
            get { return this._toolTip; }
            set { if (this._toolTip != value) { this._toolTip = value; RaisePropertyChanged("ToolTip"); } }
        }        


        /// <summary> Значение параметра </summary>
        public double Value
        {
            get { return this._value; }
            // Changed is raised only when the value really changes, so assigning the same number
            // never writes to the model.
            set { if (this._value != value) { this._value = value; RaisePropertyChanged("Value"); OnChanged(this, null); }}
        }

        /// <summary> Минимально возможное значение параметра </summary>
        public double Min
        {
            get { return this._min; }
            set { if (this._min != value) { this._min = value; RaisePropertyChanged("Min"); } }
        }

        /// <summary> Максимально возможное значение параметра </summary>
        public double Max
        {
            get { return this._max; }
            set { if (this._max != value) { this._max = value; RaisePropertyChanged("Max"); } }
        }

        /// <summary> Дефолтное значение параметра </summary>
        public double DefaultVal
        {
            get { return this._defaultVal; }
            set { if (this._defaultVal != value) { this._defaultVal = value; RaisePropertyChanged("DefaultVal"); } }
        }

        /// <summary> Инкремент </summary>
        public double Increment
        {
            get { return this._increment; }
            set { if (this._increment != value) { this._increment = value; RaisePropertyChanged("Increment"); } }
        }

        /// <summary> Флаг активного состояния </summary>
        public bool IsEnabled
        {
            get { return this._isEnabled; }
            set { if (this._isEnabled != value) { this._isEnabled = value; RaisePropertyChanged("IsEnabled"); } }
        }

        /// <summary> Формат строки, отображающей значения </summary>
        public string FormatString
        {
            get { return this._formatString; }
            set { if (this._formatString != value) { this._formatString = value; RaisePropertyChanged("FormatString"); } }
        }

        #endregion Public свойства

        /// <summary> To string for debugging. </summary>
        public override string ToString()
        {
            return string.Format("Name={0}, Value={1}, Min={2}, Max={3}", Name, _value, Min, Max);
        }
    }
}
