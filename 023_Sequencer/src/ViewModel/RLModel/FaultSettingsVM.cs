namespace Sequencer.ViewModel.RLModel
{
    using System.Collections.Generic;
    using Model.RLModel;
    using Core;    //!! только для Account.GtoR(obj)
    using System;

    /// <summary>
    /// View model over one FaultSettings object: every setter writes straight into _mdl and then
    /// raises Changed, so the model is always current and no separate save step exists.
    /// </summary>
    public class FaultSettingsVM : BaseVM
    {
        /// <summary> Свойство соединения/развертывание из Модели </summary>
        private FaultSettings _mdl;

        #region Свойства заполнения выпадающих списков

        /// <summary> Тип модели расчета: 0-две линий, 1-линия с отпайкой, 2-параллельные линии(1-2), 3-параллельные линии 2-1 </summary>
        private byte _modelType = 0;

        /// <summary> Типы повреждений : МФ, ДФ, ОФ, ДФЗ, качания, асинхрон, обрыв, включение нагрузки </summary>
        private List<string> faultTypes1;

        /// <summary> Типы повреждений в параллельных линиях : МФ, ДФ, ОФ, ДФЗ </summary>
        private List<string> faultTypes2;

        /// <summary> Типы фаз для трехфазного КЗ: A-B-C </summary>
        private List<string> faultPhases1;

        /// <summary> Типы фаз для двухфазного КЗ: A-B, B-C, C-A </summary>
        private List<string> faultPhases2;

        /// <summary> Типы фаз для однофазного КЗ: A-N, B-N, C-N </summary>
        private List<string> faultPhases3;

        /// <summary> Типы фаз для двухфазного КЗ на землю: A-B-N, B-C-N, C-A-N </summary>
        private List<string> faultPhases4;

        /// <summary> Типы фаз для обрыва провода: A, B, C </summary>
        private List<string> faultPhases5;

        /// <summary> Тип дуги: без дуги, с дугой</summary>
        private byte _rArcType = 0;

        #endregion Свойства заполнения выпадающих списков   

        #region Public поля ViewModel

        #region ... только для Get methods

        /// <summary> Все типы повреждений  </summary>
        private List<string> _faults;
        /// <summary> Все типы повреждений  </summary>
        public List<string> Faults
        {
            get { return this._faults; }
            set { if (this._faults != value) { this._faults = value; this.RaisePropertyChanged("Faults"); } }
        }

        /// <summary> Все типы фаз  </summary>
        private List<string> _faultPhases;
        /// <summary> Все типы фаз  </summary>
        public List<string> FaultPhases
        {
            get { return this._faultPhases; }
            set { if (this._faultPhases != value) { this._faultPhases = value; this.RaisePropertyChanged("FaultPhases"); } }
        }


        #endregion ... только для Get methods

        #region ... только для Get methods
        /// <summary> Все типы дуги  </summary>
        private List<string> _rArcTypes;
        /// <summary> Все типы дуги  </summary>
        public List<string> RArcTypes
        {
            get { return this._rArcTypes; }
            set { if (this._rArcTypes != value) { this._rArcTypes = value; this.RaisePropertyChanged("RArcTypes"); } }
        }
        #endregion ... только для Get methods

        #region Поля моделей представлений
        /// <summary> Место повреждения в линии 1 в процентах от 0% до 100% </summary>
        private FieldVM _l1;
        /// <summary> Место повреждения в линии 1 в процентах от 0% до 100% </summary>
        public FieldVM L1
        {
            get { return this._l1; }
            set { if (this._l1 != value) { this._l1 = value; this.RaisePropertyChanged("L1"); } }
        }

        /// <summary> Место повреждения в линии 2 в процентах от 0% до 100% </summary>
        private FieldVM _l2;
        /// <summary> Место повреждения в линии 2 в процентах от 0% до 100% </summary>
        public FieldVM L2
        {
            get { return this._l2; }
            set { if (this._l2 != value) { this._l2 = value; this.RaisePropertyChanged("L2"); } }
        }

        /// <summary> Угол возникновения повреждения </summary>
        private FieldVM _wclos;
        /// <summary> Угол возникновения повреждения </summary>
        public FieldVM Wclos
        {
            get { return this._wclos; }
            set { if (this._wclos != value) { this._wclos = value; this.RaisePropertyChanged("Wclos"); } }
        }

        /// <summary> Значение сопротивления при возникновении дуги </summary>
        private FieldVM _rArc;
        /// <summary> Значение сопротивления при возникновении дуги </summary>
        public FieldVM RArc
        {
            get { return this._rArc; }
            set { if (this._rArc != value) { this._rArc = value; this.RaisePropertyChanged("RArc"); } }
        }

        /// <summary> Параметры внешнего набора Кзн(t), Up(t), Uf(t), delF(t) </summary>
        private SWSettingsVM _swSets;
        /// <summary> Параметры внешнего набора Кзн(t), Up(t), Uf(t), delF(t) </summary>
        public SWSettingsVM SWSets
        {
            get { return this._swSets; }
            set { if (this._swSets != value) { this._swSets = value; this.RaisePropertyChanged("SWSets"); } }
        }

        /// <summary> Параметры асинхронного хода </summary>
        private AMovSettingsVM _aMovSets;
        /// <summary> Параметры асинхронного хода </summary>
        public AMovSettingsVM AMovSets
        {
            get { return this._aMovSets; }
            set { if (this._aMovSets != value) { this._aMovSets = value; this.RaisePropertyChanged("AMovSets"); } }
        }

        /// <summary> Сопротивление в месте повреждения </summary>
        private PolarVM _zp;
        /// <summary> Сопротивление в месте повреждения </summary>
        public PolarVM Zp
        {
            get { return this._zp; }
            set { if (this._zp != value) { this._zp = value; this.RaisePropertyChanged("Zp"); } }
        }


        #endregion Поля для View - полноценные моделей/полей/вью-моделей

        #region Поля для View

        /// <summary> Возможность задать место повреждения на линии 1 </summary>
        public bool IsVisibledL1 { get { return this._modelType > 1 || this._mdl.Fault < 4; } }


        /// <summary> Возможность задать сопротивление земли </summary>
        public bool IsVisibledZf { get { return this._modelType == 1; } }

        #endregion Поля для View

        #region Поле Model

        public FaultSettings Mdl
        {
            get { return _mdl; }
            set { if (_mdl != value) { _mdl = value; RaisePropertyChanged("Mdl"); } }
        }

        #endregion Поле Model

        #endregion Public поля ViewModel
        
        /// <summary> Тип модели расчета: 0-две линий, 1-линия с отпайкой, 2-параллельные линии(1-2), 3-параллельные линии 2-1 </summary>
        public byte ModelType
        {
            get { return _modelType; }
            set
            {
                if (_modelType != value)
                {
                    _modelType = value;
                    ResetFaultTypes();
                    RaisePropertyChanged("IsVisibledZf");
                    RaisePropertyChanged("IsVisibledL1");
                    RaisePropertyChanged("ModelType");
                }
            }
        }

        /// <summary> Visibled: Возможность задать сопротивление дуги </summary>
        public bool IsVisibledRArc { get { return this._mdl.Fault < 4 && this._rArcType == 1; } }

        #region Повреждения параметры

        private byte GetFaultType
        {
            get
            {
                // Fault codes 4 to 7 (swing, asynchronous run, broken phase, load switch-on) map
                // to FaultType 8 to 11; for example Fault 5 gives FaultType 9.
                if (this._mdl.Fault > 3)
                    return (byte)(_mdl.Fault + 4);
                else if (!this.IsVisibledRArc)
                    return _mdl.Fault;
                else
                    return (byte)(_mdl.Fault + 4);
            }
        }

        /// <summary> Тип повреждения: 0-MФ, 1-ДФ, 2-ОФ, 3-ДФЗ, 4-Качания, 5-Асинхронный режим, 6-Обрыв ровода, 7-Включение нагрузки </summary>
        public byte Fault
        {
            get { return this._mdl.Fault; }
            set
            {
                // The comparison reads _mdl.Fault, so the setter does nothing when the model
                // already holds the value, and the phase list and FaultType are then left as they
                // are.
                if (Fault != value)
                {
                    this._mdl.Fault = value;
                    // FaultType has to be recomputed after Fault is stored, because GetFaultType
                    // reads both the new Fault and the arc visibility.
                    this._mdl.FaultType = GetFaultType;
                    // The phase list depends on the fault kind, and with raising on it also resets
                    // FaultPhase to 0, so an old index cannot point into the wrong list.
                    ResetFaultPhases();

                    RaisePropertyChanged("IsVisibledFaultPhases");
                    RaisePropertyChanged("IsVisibledArc");
                    RaisePropertyChanged("IsVisibledRArc");
                    RaisePropertyChanged("IsVisibledSwing");
                    RaisePropertyChanged("IsVisibledAMov");
                    RaisePropertyChanged("IsVisibledRMS");
                    RaisePropertyChanged("IsVisibledZp");
                    RaisePropertyChanged("IsVisibledL1");

                    OnChanged(this);
                    RaisePropertyChanged("Fault");
                }
            }
        }

        /// <summary> Имя типа повреждения: "Однофазное КЗ на землю" и т.д. </summary>
        public string FaultString { get { return (this.Fault < this.Faults.Count) ? this.Faults[this.Fault] : string.Empty; } }

        /// <summary> Фаза(ы) возникновения повреждения: при Fault = 0, 1, 2, 3 равен 0, 1, 2 или 3 соответственно
        /// <br/>при Fault = 6 может принимать значение 0 - А, 1 - В, 2 - С </summary>
        public byte FaultPhase
        {
            get { return this._mdl.FaultPhase; }
            set
            {
                if (this.FaultPhase != value)
                {
                    this._mdl.FaultPhase = value;
                    OnChanged(this);
                    RaisePropertyChanged("FaultPhase");
                }
            }
        }

        /// <summary> Имя фазы повреждения </summary>
        public string FaultPhaseString { get { return (this.FaultPhase < this.FaultPhases.Count) ? this.FaultPhases[this.FaultPhase] : string.Empty; } }

        /// <summary> Возможность задать тип фазы </summary>
        public bool IsVisibledFaultPhases { get { return this._mdl.Fault < 4 || this._mdl.Fault == 6; } }


        /// <summary> Тип дуги: 0-отсутствует, 1-с дугой </summary>
        public byte RArcType
        {
            get { return _rArcType; }
            set
            {
                if (_rArcType != value)
                {
                    this._rArcType = value;

                    // The arc flag is written before FaultType is recomputed, because GetFaultType
                    // reads the arc type through IsVisibledRArc.
                    _mdl.IsEnabledRArc = _rArcType == 1;
                    this._mdl.FaultType = this.GetFaultType;

                    RaisePropertyChanged("IsVisibledRArc");
                    OnChanged(this);
                    RaisePropertyChanged("RArcType");
                }
            }
        }

        /// <summary> Имя типа дуги </summary>
        public string RArcTypeString { get { return (this.RArcType < this.RArcTypes.Count) ? this.RArcTypes[this.RArcType] : string.Empty; } }
        #endregion Повреждения параметры

        #region Visibled

        /// <summary> Visibled: Возможность задать параметры дуги </summary>
        public bool IsVisibledArc { get { return this._mdl.Fault < 4; } }


        /// <summary> Visibled: Возможность задать параметры качаний </summary>
        public bool IsVisibledSwing { get { return this._mdl.Fault == 4; } }

        /// <summary> Visibled: Возможность задать параметры асинхронного хода </summary>
        public bool IsVisibledAMov { get { return this._mdl.Fault == 5; } }

        /// <summary> Визуализация границ действия ступеней </summary>
        public bool IsVisibledRMS { get { return this._mdl.Fault == 4 || this._mdl.Fault == 5; } }

        /// <summary> Visibled: Возможность задать сопротивление в месте повреждения </summary>
        public bool IsVisibledZp { get { return this._mdl.Fault == 7; } }
        #endregion Visibled

        /// <summary> Initialize </summary> 
        public FaultSettingsVM()
        {
            _mdl = new FaultSettings();
            InitializeStrArrays();
            InitializeValues();
        }

        /// <summary> Метод загрузки в модель из вью модели </summary>
        protected override void OnChanged(object sender = null, EventArgs e = null)
        {
            // Every child field calls this with itself as sender; the reference comparison picks
            // which single model value to copy. Calls from this class's own setters pass this and
            // copy nothing.
            if (sender == this.L1)
                this._mdl.L1 = this.L1.Value;

            if (sender == this.L2)
                this._mdl.L2 = this.L2.Value;

            // The screen shows degrees while the model stores radians, so the angle is converted
            // on the way in; LoadFromModel converts back with RtoG.
            if (sender == this.Wclos)
                this._mdl.Wclos = Account.GtoR(this.Wclos.Value);

            if (sender == this.RArc)
                this._mdl.RArc = this.RArc.Value;

            if (sender == this.Zp)
                this._mdl.Zp = this.Zp.Mdl;

            // The sender is always replaced by this, so listeners further up see this view model
            // as the source and never the inner field.
            base.OnChanged(this, null);
        }

        /// <summary> To string for debugging. </summary>
        public override string ToString() { return "FaultSettingsVM"; }

        /// <summary> Инициализация строковых массивов </summary>
        private void InitializeStrArrays()
        {
            this.faultTypes1 = new List<string>() { "Трехфазное КЗ", "Двухфазное КЗ", "Однофазное КЗ на землю", "Двухфазное КЗ на землю", "Качания", "Асинхронный ход", "Обрыв фазы", "Включение нагрузки" };
            this.faultTypes2 = new List<string>() { "Трехфазное КЗ", "Двухфазное КЗ", "Однофазное КЗ на землю", "Двухфазное КЗ на землю"};
            this.faultPhases1 = new List<string>() { "A-B-C" };
            this.faultPhases2 = new List<string>() { "A-B", "B-C", "C-A" };
            this.faultPhases3 = new List<string>() { "A-N", "B-N", "C-N" };
            this.faultPhases4 = new List<string>() { "A-B-N", "B-C-N", "C-A-N" };
            this.faultPhases5 = new List<string>() { "A", "B", "C" };
            this.RArcTypes = new List<string>() { "Без дуги", "С дугой" };
        }
        /// <summary> Инициализация поля L1 (50%) </summary>
        private void InitializeL1()
        {
            this.L1 = new FieldVM()
            {
                Name = "L",
                Value = 50, DefaultVal = 50,
                Min = -0.001, Max = 100,
                Measurment = "%",
                ToolTip = "Место повреждения",
                FormatString = "0.00"
            };
            
            this.L1.Changed += OnChanged;
        }

        /// <summary> Инициализация поля L2 (50%) </summary>
        private void InitializeL2()
        {
            this.L2 = new FieldVM()
            {
                Name = "L2",
                Value = 50, DefaultVal = 50,
                Min = 0, Max = 100,
                Measurment = "%",
                ToolTip = "Место повреждения на отпайке",
                FormatString = "0.00"
            };

            this.L2.Changed += OnChanged;
        }

        /// <summary> Инициализация поля угла повреждения (0°) </summary>
        private void InitializeWclos()
        {
            this.Wclos = new FieldVM()
            {
                Name = "φ",
                Value = 0, DefaultVal = 0,
                Min = -360, Max = 360,
                Measurment = "°",
                ToolTip = "Угол повреждения",
                FormatString = "0.00"
            };

            this.Wclos.Changed += OnChanged;
        }

        /// <summary> Инициализация поля сопротивления дуги (10 Ом) </summary>
        private void InitializeRArc()
        {
            this.RArc = new FieldVM()
            {
                Name = "Rдуги",
                Value = 10, DefaultVal = 10,
                Min = 0, Max = 10000,
                Measurment = "Ом"
            };

            this.RArc.Changed += OnChanged;
        }

        /// <summary> Инициализация поля сопротивления в месте повреждения </summary>
        private void InitializeZp()
        {
            this.Zp = new PolarVM();
            this.Zp.Amp.Name = "Zp1";
            this.Zp.Amp.Max = 10000;
            this.Zp.Amp.Value = 1;
            this.Zp.Phase.Max = 360;
            this.Zp.Changed += OnChanged;
        }


        /// <summary> Назначение значений параметров по умолчанию </summary>
        private void InitializeValues()
        {
            // Fault is set before the fields exist; this works because ResetFaultPhases and
            // OnChanged with sender this do not touch L1, Wclos or the other fields.
            this.ModelType = 0;
            this.Faults = this._modelType == 0 ? this.faultTypes1 : this.faultTypes2;
            this.Fault = 0;
            ResetFaultPhases();
            this.FaultPhase = 0;

            this.InitializeL1();
            this.InitializeL2();
            this.InitializeWclos();
            this.InitializeRArc();

            this.SWSets = new SWSettingsVM();
            this.SWSets.Changed += OnChanged;

            this.AMovSets = new AMovSettingsVM();
            this.AMovSets.Changed += OnChanged;

            this.InitializeZp();
        }

        /// <summary> Загрузка данных из модели </summary>
        public void LoadFromModel(FaultSettings mdl, byte modelType)
        {
            // Only the backing field is replaced, so the model type changes here without the reset
            // that the ModelType setter would do (ResetFaultTypes would set Fault back to 0).
            _mdl = mdl;
            _modelType = modelType;

            // The list is chosen before Fault is assigned so that FaultString indexes the list for
            // this model type.
            this.Faults = this._modelType == 0 ? this.faultTypes1 : this.faultTypes2;
            this.Fault = mdl.Fault;

            // No raise here: raising would also reset FaultPhase to 0, and the next line loads the
            // stored phase instead.
            ResetFaultPhases(false);
            this.FaultPhase = mdl.FaultPhase;
            this.L1.Value = mdl.L1;
            this.L2.Value = mdl.L2;

            this.Wclos.Value = Account.RtoG(mdl.Wclos);
            // The backing field is set directly so the RArcType setter does not run again and
            // overwrite IsEnabledRArc or FaultType while loading.
            this._rArcType = mdl.IsEnabledRArc ? (byte)1 : (byte)0;
            this.RArc.Value = this._mdl.RArc;
            this.SWSets.LoadFromModel(mdl.SW);
            this.AMovSets.LoadFromModel(mdl.AMov);

            this.Zp.LoadFromModel(this._mdl.Zp);

            // This runs last, once Fault and the arc flag both come from mdl, so the stored
            // FaultType agrees with them.
            this._mdl.FaultType = this.GetFaultType;

            RaisePropertyChanged("Mdl"); RaisePropertyChanged("ModelType"); RaisePropertyChanged("IsVisibledZf"); RaisePropertyChanged("IsVisibledL1");
            RaisePropertyChanged("Fault"); RaisePropertyChanged("FaultPhase"); RaisePropertyChanged("RArcType"); RaisePropertyChanged("IsVisibledFaultPhases");
            RaisePropertyChanged("IsVisibledArc"); RaisePropertyChanged("IsVisibledRArc"); RaisePropertyChanged("IsVisibledSwing");
            RaisePropertyChanged("IsVisibledAMov"); RaisePropertyChanged("IsVisibledRMS"); RaisePropertyChanged("IsVisibledZp");
        }


        /// <summary> Сбросить тип повреждения до первоначального значения </summary>
        private void ResetFaultTypes()
        {
            // Fault is reset to 0 because faultTypes2 has only the four short-circuit kinds; codes
            // 4 to 7 would have no entry in it.
            this.Fault = 0;
            this.Faults = this._modelType == 0 ? this.faultTypes1 : this.faultTypes2;
            ResetFaultPhases();
        }

        /// <summary> Сбросить фазу повреждения до первоначального значения </summary>
        private void ResetFaultPhases(bool isRaise = true)
        {
            switch (this._mdl.Fault)
            {
                case 0:
                    this.FaultPhases = this.faultPhases1;
                    break;
                case 1:
                    this.FaultPhases = this.faultPhases2;
                    break;
                case 2:
                    this.FaultPhases = this.faultPhases3;
                    break;
                case 3:
                    this.FaultPhases = this.faultPhases4;
                    break;
                case 6:
                    this.FaultPhases = this.faultPhases5;
                    break;
                // Swing, asynchronous run and load switch-on have no phase choice, so the list is
                // empty and FaultPhaseString gives an empty string.
                default:
                    this.FaultPhases = new List<string>();
                    break;
            }

            if (isRaise)
            {
                RaisePropertyChanged("FaultPhases");
                this.FaultPhase = 0;
                RaisePropertyChanged("FaultPhase");
            }
        }
    }
}
