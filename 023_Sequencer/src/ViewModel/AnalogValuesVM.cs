/*
 * Holds one view model per kind of analog-value bank (independent, fault, harmonic, four
 * constant-impedance variants, symmetrical components, line model and Comtrade) over a single
 * AnalogValues model. It exposes the channels of whichever bank the integer data type selects.
 * LoadFromModel must run first: it stores the model, fills the backing fields without
 * notifications, and builds a view model for each bank the model holds, subscribing to its events.
 * Changing DataType writes the choice into the model and creates the selected bank on demand.
 * Child Changed events go into OnChanged so the AnalogChannels binding refreshes, fault-type and
 * equality events are re-raised to outside subscribers, and GetMdl writes every bank back into the
 * same model object.
 */
using Sequencer.Model;
using RetBase.Log;
using QuaneDor.Info;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sequencer.ViewModel
{
    /// <summary>
    /// VM для контейнера вывода аналоговых значений
    /// </summary>
    public class AnalogValuesVM : BaseVM
    {
        /// <summary>
        /// Current time value. LoadFromModel writes it without a notification, and the Time setter
        /// passes it on to the harmonic bank and to the line-model settings.
        /// </summary>
        double _time;

        /// <summary>
        /// Независимые аналоговые величины
        /// </summary>
        IndependetValuesVM _independentValues;

        /// <summary>
        /// Аналоговые величины при КЗ
        /// </summary>
        FaultValuesVM _faultValues;

        /// <summary>
        /// Параметры гармоник
        /// </summary>
        HarmonicValuesVM _harmonicValues;

        /// <summary>
        /// Comtrade параметры
        /// </summary>
        ComtradeAnalogValuesVM _comtradeValues;

        /// <summary>
        /// Константный Zизм
        /// </summary>
        ZIConstValuesVM _zIConstValues;

        /// <summary>
        /// Константный Zуст
        /// </summary>
        ZUConstValuesVM _zUConstValues;

        /// <summary>
        /// Константный Zизм_пер
        /// </summary>
        ZPerIConstValuesVM _zPerIConstValues;

        /// <summary>
        /// Константный Zуст_пер
        /// </summary>
        ZPerUConstValuesVM _zPerUConstValues;

        /// <summary>
        /// Симметричные составляющие
        /// </summary>
        SymCompValuesVM _symCompValues;

        /// <summary>
        /// Параметры модели линии
        /// </summary>
        RLModelSettingsVM _rlModelValues;

        /// <summary>
        /// Model shared with the banks. LoadFromModel must assign it before IsExpanded, DataType,
        /// GetMdl or any Add...WithTest call, because all of them dereference it.
        /// </summary>
        AnalogValues _mdl;
        bool _isExpanded;
        /// <summary>
        /// Selected bank, stored as the integer value of an emBankType member and compared against
        /// those casts throughout the class.
        /// </summary>
        int _dataType;


        public double Time
        {
            get { return _time; }
            // Equal values are ignored. A new value goes to the line-model settings whenever that
            // chain exists. The harmonic bank and the Time notification are updated only while the
            // Harmonics bank is selected, so in any other mode no Time notification is raised.
            set
            {
                if (_time != value)
                {
                    _time = value;
                    // Each link down to TSets is null-checked, so a line model without settings or
                    // time sets does not receive the time and no exception occurs.
                    if (RLModelValues != null && RLModelValues.Settings != null && RLModelValues.Settings.TSets != null) RLModelValues.Settings.TSets.TSC.Value = _time;
                    if (_dataType == (int)emBankType.Harmonics)
                    {
                        if (HarmonicValues != null) HarmonicValues.Time = _time;
                        RaisePropertyChanged("Time");
                    }

                }
            }
        }

        /// <summary>
        /// Параметры промежутков определения аналоговых величин
        /// </summary>
        ProcessParametersVM procParams;
        /// <summary>
        /// The setter only stores and notifies; SetProcessParams is the method that also pushes the
        /// parameters into the impedance banks.
        /// </summary>
        public ProcessParametersVM ProcParams
        {
            get { return procParams; }
            set
            {
                if (procParams != value)
                {
                    procParams = value;
                    RaisePropertyChanged("ProcParams");
                }
            }
        }

        public IndependetValuesVM IndependentValues
        {
            get { return _independentValues; }
            set
            {
                if (_independentValues != value)
                {
                    _independentValues = value;
                    RaisePropertyChanged("IndependentValues");
                }
            }
        }
        public FaultValuesVM FaultValues
        {
            get { return _faultValues; }
            set
            {
                if (_faultValues != value)
                {
                    _faultValues = value;
                    RaisePropertyChanged("FaultValues");
                }
            }
        }
        public HarmonicValuesVM HarmonicValues
        {
            get { return _harmonicValues; }
            set
            {
                if (_harmonicValues != value)
                {
                    _harmonicValues = value;
                    RaisePropertyChanged("HarmonicValues");
                }
            }
        }
        public ComtradeAnalogValuesVM ComtradeValues
        {
            get { return _comtradeValues; }
            set
            {
                if (_comtradeValues != value)
                {
                    _comtradeValues = value;
                    RaisePropertyChanged("ComtradeValues");
                }
            }
        }
        public ZIConstValuesVM ZIConstValues
        {
            get { return _zIConstValues; }
            set
            {
                if (_zIConstValues != value)
                {
                    _zIConstValues = value;
                    RaisePropertyChanged("ZIConstValues");
                }
            }
        }
        public ZUConstValuesVM ZUConstValues
        {
            get { return _zUConstValues; }
            set
            {
                if (_zUConstValues != value)
                {
                    _zUConstValues = value;
                    RaisePropertyChanged("ZUConstValues");
                }
            }
        }
        public ZPerIConstValuesVM ZPerIConstValues
        {
            get { return _zPerIConstValues; }
            set
            {
                if (_zPerIConstValues != value)
                {
                    _zPerIConstValues = value;
                    RaisePropertyChanged("ZPerIConstValues");
                }
            }
        }
        public ZPerUConstValuesVM ZPerUConstValues
        {
            get { return _zPerUConstValues; }
            set
            {
                if (_zPerUConstValues != value)
                {
                    _zPerUConstValues = value;
                    RaisePropertyChanged("ZPerUConstValues");
                }
            }
        }
        public SymCompValuesVM SymCompValues
        {
            get { return _symCompValues; }
            set
            {
                if (_symCompValues != value)
                {
                    _symCompValues = value;
                    RaisePropertyChanged("SymCompValues");
                }
            }
        }
        public RLModelSettingsVM RLModelValues
        {
            get { return _rlModelValues; }
            set
            {
                if (_rlModelValues != value)
                {
                    _rlModelValues = value;
                    RaisePropertyChanged("RLModelValues");
                }
            }
        }
        /// <summary>
        /// Channel list built by SetNullChannels from the independent bank's null-value channels.
        /// AnalogChannels and ProtChannels fall back to it for any data type without its own case.
        /// </summary>
        List<AnalogChannelVM> nullChannels;
        public List<AnalogChannelVM> NullChannels
        {
            get { return nullChannels; }
            set
            {
                if (nullChannels != value)
                {
                    nullChannels = value;
                    RaisePropertyChanged("NullChannels");
                }
            }
        }
        public List<AnalogChannelVM> AnalogChannels
        {
            // Returns the live channel list of the selected bank, not a copy. Harmonics, Comtrade
            // and any unrecognised value fall through to NullChannels. The selected bank must be
            // loaded: the DataType setter creates a missing bank for every listed type except
            // Independent, so the independent bank has to come from the model.
            get
            {
                switch (_dataType)
                {
                    case (int)emBankType.Independent: return _independentValues.Channels;
                    case (int)emBankType.Fault: return _faultValues.Channels;
                    case (int)emBankType.ZIConst: return _zIConstValues.Channels;
                    case (int)emBankType.ZUConst: return _zUConstValues.Channels;
                    case (int)emBankType.ZPerIConst: return _zPerIConstValues.Channels;
                    case (int)emBankType.ZPerUConst: return _zPerUConstValues.Channels;
                    case (int)emBankType.SymComp: return _symCompValues.Channels;
                    case (int)emBankType.RLModel: return _rlModelValues.Channels;
                    default: return NullChannels;
                }

            }
        }


        /// <summary>
        /// Преобразует аналоговые каналы в тип ProtAnalogChannel
        /// </summary>
        public List<ProtAnalogChannel> ProtChannels
        {
            // Unlike AnalogChannels, this switch has Harmonics and Comtrade cases. Each call
            // builds a new list of new ProtAnalogChannel objects from name, amplitude, angle and
            // frequency, so changing the result leaves the banks untouched.
            get
            {
                switch (_dataType)
                {
                    case (int)emBankType.Independent: return
                            _independentValues.Channels.Select(ch => new ProtAnalogChannel(ch.Name, ch.Amp, ch.Angle, ch.Freq)).ToList();

                    case (int)emBankType.Fault: return _faultValues.Channels.Select(ch => new ProtAnalogChannel(ch.Name, ch.Amp, ch.Angle, ch.Freq)).ToList();

                    case (int)emBankType.Harmonics: return _harmonicValues.Channels.Select(ch => new ProtAnalogChannel(ch.Name, ch.Amp, ch.Angle, ch.Freq)).ToList();

                    // Comtrade channels carry the same fixed text in all three value slots in
                    // place of amplitude, angle and frequency; only the name is taken from the
                    // channel.
                    case (int)emBankType.Comtrade: return _comtradeValues.Channels.Select(ch => new ProtAnalogChannel(ch.Name, "выборки", "выборки", "выборки")).ToList();

                    case (int)emBankType.ZIConst: return _zIConstValues.Channels.Select(ch => new ProtAnalogChannel(ch.Name, ch.Amp, ch.Angle, ch.Freq)).ToList();

                    case (int)emBankType.ZUConst: return _zUConstValues.Channels.Select(ch => new ProtAnalogChannel(ch.Name, ch.Amp, ch.Angle, ch.Freq)).ToList();

                    case (int)emBankType.ZPerIConst: return _zPerIConstValues.Channels.Select(ch => new ProtAnalogChannel(ch.Name, ch.Amp, ch.Angle, ch.Freq)).ToList();

                    case (int)emBankType.ZPerUConst: return _zPerUConstValues.Channels.Select(ch => new ProtAnalogChannel(ch.Name, ch.Amp, ch.Angle, ch.Freq)).ToList();

                    case (int)emBankType.SymComp: return _symCompValues.Channels.Select(ch => new ProtAnalogChannel(ch.Name, ch.Amp, ch.Angle, ch.Freq)).ToList();

                    case (int)emBankType.RLModel: return _rlModelValues.Channels.Select(ch => new ProtAnalogChannel(ch.Name, ch.Amp, ch.Angle, ch.Freq)).ToList();

                    default: return NullChannels.Select(ch => new ProtAnalogChannel(ch.Name, ch.Amp, ch.Angle, ch.Freq)).ToList();
                }
            }

        }


        public AnalogValues Mdl
        {
            // The setter replaces the reference and notifies but does not rebuild the bank view
            // models; LoadFromModel is the path that does both.
            get { return _mdl; }
            set
            {
                if (_mdl != value)
                {
                    _mdl = value;
                    RaisePropertyChanged("Mdl");
                }
            }
        }

        public AnalogValues GetMdl
        {
            get
            {
                // Writes each non-null bank's own GetMdl result into the stored model and returns
                // that same object, so the caller and this view model share it. A null bank leaves
                // the model's earlier value in place, and the Comtrade bank is not written back
                // here.
                if (IndependentValues != null) _mdl.IndependendValues = IndependentValues.GetMdl;
                if (FaultValues != null) _mdl.FaultValues = FaultValues.GetMdl;
                if (HarmonicValues != null) _mdl.HarmonicValues = HarmonicValues.GetMdl;
                if (ZIConstValues != null) _mdl.ZIConstValues = ZIConstValues.GetMdl;
                if (ZUConstValues != null) _mdl.ZUConstValues = ZUConstValues.GetMdl;
                if (ZPerIConstValues != null) _mdl.ZPerIConstValues = ZPerIConstValues.GetMdl;
                if (ZPerUConstValues != null) _mdl.ZPerUConstValues = ZPerUConstValues.GetMdl;
                if (SymCompValues != null) _mdl.SymCompValues = SymCompValues.GetMdl;
                if (RLModelValues != null) _mdl.RLModValues = RLModelValues.GetMdl;
                return _mdl;

            }
        }


        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    // Mirrored into the model at once, so the expanded state is already there when
                    // GetMdl returns the model.
                    _mdl.IsExpanded = value;
                    RaisePropertyChanged("IsExpanded");
                }
            }
        }


        /// <summary>
        /// Тип данных - после изменения необходимо обновить AnalogValues
        /// </summary>
        /// 
        public int DataType
        {
            get { return _dataType; }
            set
            {
                if (_dataType != value)
                {
                    // Order matters: _dataType must hold the new value before
                    // AddNewAnalogValuesWithTest, whose switch reads it to pick the bank to
                    // create. That bank must exist before the AnalogChannels notification makes
                    // views read channels from it. Example: switching from Independent to Fault
                    // with no fault bank creates a FaultValues model, loads its view model, then
                    // raises AnalogChannels and DataType.
                    _dataType = value;
                    _mdl.DataType = value;

                    AddNewAnalogValuesWithTest();
                    RaisePropertyChanged("AnalogChannels");
                    RaisePropertyChanged("DataType");
                }
            }
        }

        public void SetProcessParams(ProcessParametersVM procParams)
        {
            // Stores the parameters with a notification, then hands them to each loaded impedance
            // bank. After a bank takes them, OnChanged is called only if that bank is the selected
            // one and reports an active one-phase fault. The four checks compare _dataType with
            // four different types, so at most one call happens per invocation.
            ProcParams = procParams;

            if (ZIConstValues != null)
            {
                ZIConstValues.SetProcessParams(procParams);
                if (_dataType == (int)emBankType.ZIConst && ZIConstValues.IsActiveOnePhaseFault)
                    OnChanged();
            }
            if (ZUConstValues != null)
            {
                ZUConstValues.SetProcessParams(procParams);
                if (_dataType == (int)emBankType.ZUConst && ZUConstValues.IsActiveOnePhaseFault)
                    OnChanged();
            }
            if (ZPerIConstValues != null)
            {
                ZPerIConstValues.SetProcessParams(procParams);
                if (_dataType == (int)emBankType.ZPerIConst && ZPerIConstValues.IsActiveOnePhaseFault)
                    OnChanged();
            }
            if (ZPerUConstValues != null)
            {
                ZPerUConstValues.SetProcessParams(procParams);
                if (_dataType == (int)emBankType.ZPerUConst && ZPerUConstValues.IsActiveOnePhaseFault)
                    OnChanged();
            }
        }


        /// <summary>
        /// Устанавливает выбор нулевых каналов.
        /// </summary>
        void SetNullChannels(AnalogValues mdl)
        {
            try
            {
                // Builds the null channel list without touching the live independent bank. A new
                // IndependetValues is made from the model's independent values, its Channels are
                // replaced by its NullValueChannels, and the result is loaded into a separate view
                // model whose channels become NullChannels.
                IndependetValuesVM tValues = new IndependetValuesVM();
                if (tValues != null)
                {
                    IndependetValues tMdl = new IndependetValues(mdl.IndependendValues);
                    tMdl.Channels = tMdl.NullValueChannels;
                    tValues.LoadFromModel(tMdl);
                }

                NullChannels = tValues.Channels;
            }
            catch (System.Exception ex)
            {
                // Any exception is logged and not rethrown, so NullChannels keeps its previous
                // value and the caller continues.
                Logging.LogWriteException(ex);
            }
        }

        /// <summary>
        /// DataType.NOMINAL
        /// </summary>
        void LoadIndependetValuesFromModel(IndependetValues mdl)
        {
            // A null model clears the field without a notification. Otherwise a new view model is
            // built and loaded, and its Changed event is wired to OnChanged, so edits inside this
            // bank refresh AnalogChannels. Each call makes a fresh instance that replaces the
            // previous one.
            if (mdl == null) { _independentValues = null; return; }
            _independentValues = new IndependetValuesVM();
            if (_independentValues != null)
            {
                _independentValues.LoadFromModel(mdl);
                _independentValues.Changed += OnChanged;
                RaisePropertyChanged("IndependentValues");
            }
            return;
        }


        /// <summary>
        /// DataType.FAULT
        /// </summary>
        void LoadFaultValuesFromModel(FaultValues mdl)
        {

            // Same pattern as the independent loader, but the fault bank also routes its
            // equality-flag and fault-type events to this class's forwarders.
            if (mdl == null) { _faultValues = null; return; }
            _faultValues = new FaultValuesVM();
            if (_faultValues != null)
            {
                _faultValues.LoadFromModel(mdl);
                _faultValues.IsEqualsIUFaultsChanged += OnIsEqualsIUFaultsChanged;
                _faultValues.TypeChanged += OnFaultTypeChanged;
                _faultValues.Changed += OnChanged;
                RaisePropertyChanged("FaultValues");
            }
            return;

        }


        /// <summary>
        /// DataType.HARM
        /// </summary>
        void LoadHarmonicValuesFromModel(HarmonicValues mdl, double time)
        {
            // The harmonic bank is loaded with the time argument, not with the stored _time.
            if (mdl == null) { _harmonicValues = null; return; }
            _harmonicValues = new HarmonicValuesVM();
            if (_harmonicValues != null)
            {
                _harmonicValues.LoadFromModel(mdl, time);
                _harmonicValues.Changed += OnChanged;
                RaisePropertyChanged("HarmonicValues");
            }
            return;

        }



        /// <summary>
        /// DataType.ZIIZM
        /// </summary>
        void LoadZIConstValuesFromModel(ZIConstValues mdl)
        {
            // The four impedance loaders share one pattern, and each wires its bank's
            // FaultTypeChanged to its own forwarder, so subscribers can tell which impedance bank
            // changed type by the event they hold.
            if (mdl == null) { _zIConstValues = null; return; }
            _zIConstValues = new ZIConstValuesVM();
            if (_zIConstValues != null)
            {
                _zIConstValues.LoadFromModel(mdl);
                _zIConstValues.FaultTypeChanged += OnZIConstFaultTypeChanged;
                _zIConstValues.Changed += OnChanged;
                RaisePropertyChanged("ZIConstValues");
            }
            return;

        }



        /// <summary>
        /// DataType.ZIUST
        /// </summary>
        void LoadZUConstValuesFromModel(ZUConstValues mdl)
        {
            if (mdl == null) { _zUConstValues = null; return; }
            _zUConstValues = new ZUConstValuesVM();
            if (_zUConstValues != null)
            {
                _zUConstValues.LoadFromModel(mdl);
                _zUConstValues.FaultTypeChanged += OnZUConstFaultTypeChanged;
                _zUConstValues.Changed += OnChanged;
                RaisePropertyChanged("ZUConstValues");
            }
            return;

        }

        /// <summary>
        /// DataType.ZPERIIZM
        /// </summary>
        void LoadZPerIConstValuesFromModel(ZPerIConstValues mdl)
        {
            if (mdl == null) { _zPerIConstValues = null; return; }
            _zPerIConstValues = new ZPerIConstValuesVM();
            if (_zPerIConstValues != null)
            {
                _zPerIConstValues.LoadFromModel(mdl);
                _zPerIConstValues.FaultTypeChanged += OnZPerIConstFaultTypeChanged;
                _zPerIConstValues.Changed += OnChanged;
                RaisePropertyChanged("ZPerIConstValues");
            }
            return;

        }



        /// <summary>
        /// DataType.ZPERIUST
        /// </summary>
        void LoadZPerUConstValuesFromModel(ZPerUConstValues mdl)
        {
            if (mdl == null) { _zPerUConstValues = null; return; }
            _zPerUConstValues = new ZPerUConstValuesVM();
            if (_zPerUConstValues != null)
            {
                _zPerUConstValues.LoadFromModel(mdl);
                _zPerUConstValues.FaultTypeChanged += OnZPerUConstFaultTypeChanged;
                _zPerUConstValues.Changed += OnChanged;
                RaisePropertyChanged("ZPerUConstValues");
            }
            return;

        }

        /// <summary>
        /// Loads all four constant-impedance banks from the model in a fixed order; each loader
        /// handles a null bank on its own, so one missing bank does not stop the others.
        /// </summary>
        void LoadZValuesFromModel(AnalogValues mdl)
        {
            LoadZIConstValuesFromModel(mdl.ZIConstValues);
            LoadZUConstValuesFromModel(mdl.ZUConstValues);
            LoadZPerIConstValuesFromModel(mdl.ZPerIConstValues);
            LoadZPerUConstValuesFromModel(mdl.ZPerUConstValues);

        }

        /// <summary>
        /// DataType.SYMCOMP
        /// </summary>
        void LoadSymCompValues(SymCompValues mdl)
        {
            // Only the Changed event is wired for this bank; it has no fault-type event here.
            if (mdl == null) { _symCompValues = null; return; }
            _symCompValues = new SymCompValuesVM();
            if (_symCompValues != null)
            {
                _symCompValues.LoadFromModel(mdl);
                _symCompValues.Changed += OnChanged;
                RaisePropertyChanged("SymCompValues");
            }
            return;

        }

        void LoadRLModelValues(RLModelSettings mdl)
        {
            // Unlike the other loaders, this one keeps an existing line-model view model and
            // reloads it in place; a new instance is created only when none exists, and a null
            // model clears it.
            if (mdl == null) { _rlModelValues = null; return; }
            if (_rlModelValues == null) _rlModelValues = new RLModelSettingsVM();
            if (_rlModelValues != null)
            {
                _rlModelValues.LoadFromModel(mdl);
                _rlModelValues.Changed += OnChanged;
                RaisePropertyChanged("RLModelValues");
            }
        }

        public void LoadFromModel(AnalogValues mdl, double time)
        {
            // Backing fields are set directly, so no notifications fire for these four values and
            // the DataType setter's bank creation does not run; only the banks present in the
            // model get view models. Each loader raises its own notification for a non-null bank.
            _mdl = mdl;
            _time = time;
            _dataType = mdl.DataType;
            _isExpanded = mdl.IsExpanded;
            
            LoadIndependetValuesFromModel(mdl.IndependendValues);

            LoadFaultValuesFromModel(mdl.FaultValues);

            LoadHarmonicValuesFromModel(mdl.HarmonicValues, time);

            LoadZValuesFromModel(mdl);

            LoadSymCompValues(mdl.SymCompValues);

            LoadRLModelValues(mdl.RLModValues);

            // Null channels are built last, from the model's independent values.
            SetNullChannels(mdl);
        }

        /// <summary>
        /// DataType.Fault
        /// </summary>
        void AddFaultValuesWithTest()
        {
            // Runs only when the fault view model is absent. A new model bank is built from the
            // stored model's Retom, stored on the model so GetMdl and any other holder of the
            // model see it, then loaded into a view model.
            if (_faultValues == null)
            {
                _mdl.FaultValues = new FaultValues(_mdl.Retom);
                LoadFaultValuesFromModel(_mdl.FaultValues);
            }
        }

        /// <summary>
        /// DataType.HARM
        /// </summary>
        void AddHarmonicValuesWithTest()
        {
            // Same on-demand pattern for the harmonic bank, loaded with the stored time.
            if (_harmonicValues == null)
            {
                _mdl.HarmonicValues = new HarmonicValues(_mdl.Retom);
                LoadHarmonicValuesFromModel(_mdl.HarmonicValues, _time);
            }

        }

        void AddZIConstValuesWithTest()
        {
            // The impedance, symmetrical-component and line-model banks below follow the same
            // on-demand pattern, each creating only its own bank.
            if (_zIConstValues == null)
            {
                _mdl.ZIConstValues = new ZIConstValues(_mdl.Retom);
                LoadZIConstValuesFromModel(_mdl.ZIConstValues);
            }
        }

        void AddZUConstValuesWithTest()
        {
            if (_zUConstValues == null)
            {
                _mdl.ZUConstValues = new ZUConstValues(_mdl.Retom);
                LoadZUConstValuesFromModel(_mdl.ZUConstValues);
            }
        }

        void AddZPerIConstValuesWithTest()
        {
            if (_zPerIConstValues == null)
            {
                _mdl.ZPerIConstValues = new ZPerIConstValues(_mdl.Retom);
                LoadZPerIConstValuesFromModel(_mdl.ZPerIConstValues);
            }
        }

        void AddZPerUConstValuesWithTest()
        {
            if (_zPerUConstValues == null)
            {
                _mdl.ZPerUConstValues = new ZPerUConstValues(_mdl.Retom);
                LoadZPerUConstValuesFromModel(_mdl.ZPerUConstValues);
            }
        }


        void AddSymCompValuesWithTest()
        {
            if (_symCompValues == null)
            {
                _mdl.SymCompValues = new SymCompValues(_mdl.Retom);
                LoadSymCompValues(_mdl.SymCompValues);
            }
        }

        void AddRLModelValuesWithTest()
        {
            if (_rlModelValues == null)
            {
                _mdl.RLModValues = new RLModelSettings(_mdl.Retom);

                // The new line model starts with TPred 0 and TSC equal to the current time; both
                // are set on the model before loading, so the view model reads these values.
                _mdl.RLModValues.Settings.TSets.TPred = 0;
                _mdl.RLModValues.Settings.TSets.TSC = _time;

                LoadRLModelValues(_mdl.RLModValues);
            }
        }

        /// <summary>
        /// DataType.NOMINAL, FAULT, HARM
        /// Определяет следует  ли добавить новые Аналоговые величины.
        /// </summary>
        void AddNewAnalogValuesWithTest()
        {
            // Has no Independent or Comtrade case, so those banks are never created here; an
            // unknown value does nothing.
            switch (_dataType)
            {
                case (int)emBankType.Fault:
                    AddFaultValuesWithTest();
                    break;
                case (int)emBankType.Harmonics:
                    AddHarmonicValuesWithTest();
                    break;
                case (int)emBankType.ZIConst:
                    AddZIConstValuesWithTest();
                    break;
                case (int)emBankType.ZUConst:
                    AddZUConstValuesWithTest();
                    break;
                case (int)emBankType.ZPerIConst:
                    AddZPerIConstValuesWithTest();
                    break;
                case (int)emBankType.ZPerUConst:
                    AddZPerUConstValuesWithTest();
                    break;
                case (int)emBankType.SymComp:
                    AddSymCompValuesWithTest();
                    break;
                case (int)emBankType.RLModel:
                    AddRLModelValuesWithTest();
                    break;
            }



        }

        #region ComtradeEvent
        /// <summary>
        /// Every child bank's Changed event ends here. The AnalogChannels notification is raised
        /// before the base handler runs, so views re-read the channel list on any edit.
        /// </summary>
        protected override void OnChanged(object sender, System.EventArgs e)
        {
            RaisePropertyChanged("AnalogChannels");
            base.OnChanged(sender, e);
        }
        #endregion

        #region DataKoefEvent
        public event EventHandler DataTypeChanged;
        /// <summary>
        /// Re-raises with the original sender and arguments; with no subscribers it does nothing.
        /// </summary>
        protected void OnDataTypeChanged(object sender, EventArgs e)
        {
            if (DataTypeChanged != null)
            {
                DataTypeChanged(sender, e);
            }
        }
        #endregion

        #region SetInTripEvent
        /// <summary>
        /// Событие ставит/снимает признак равенства токов начала и конца в КЗ
        /// </summary>
        public event EventHandler IsEqualsIUFaultsChanged;
        /// <summary>
        /// Wired to the fault bank in LoadFaultValuesFromModel; subscribers receive the fault bank
        /// as sender, not this object.
        /// </summary>
        private void OnIsEqualsIUFaultsChanged(object sender, EventArgs e)
        {
            if (IsEqualsIUFaultsChanged != null)
            {
                IsEqualsIUFaultsChanged(sender, e);
            }
        }
        #endregion


        #region FaultTypeChanged
        /// <summary>
        /// Событие возникает при смене типа КЗ
        /// </summary>
        public event EventHandler FaultTypeChanged;
        /// <summary>
        /// Wired to the fault bank's TypeChanged; the fault bank stays the sender.
        /// </summary>
        protected void OnFaultTypeChanged(object sender, EventArgs e)
        {
            if (FaultTypeChanged != null)
            {
                FaultTypeChanged(sender, e);
            }
        }
        #endregion

        #region ZIConstFaultTypeChanged
        /// <summary>
        /// ZIConst: Событие возникает при смене типа КЗ
        /// </summary>
        public event EventHandler ZIConstFaultTypeChanged;
        /// <summary>
        /// Wired to the ZIConst bank's FaultTypeChanged and passes that bank as sender.
        /// </summary>
        protected void OnZIConstFaultTypeChanged(object sender, EventArgs e)
        {
            if (ZIConstFaultTypeChanged != null)
            {
                ZIConstFaultTypeChanged(sender, e);
            }
        }
        #endregion


        #region ZUConstFaultTypeChanged
        /// <summary>
        /// ZUConst: Событие возникает при смене типа КЗ
        /// </summary>
        public event EventHandler ZUConstFaultTypeChanged;
        /// <summary>
        /// Wired to the ZUConst bank's FaultTypeChanged and passes that bank as sender.
        /// </summary>
        protected void OnZUConstFaultTypeChanged(object sender, EventArgs e)
        {
            if (ZUConstFaultTypeChanged != null)
            {
                ZUConstFaultTypeChanged(sender, e);
            }
        }
        #endregion


        #region ZPerIConstFaultTypeChanged
        /// <summary>
        /// ZPerIConst: Событие возникает при смене типа КЗ
        /// </summary>
        public event EventHandler ZPerIConstFaultTypeChanged;
        /// <summary>
        /// Wired to the ZPerIConst bank's FaultTypeChanged and passes that bank as sender.
        /// </summary>
        protected void OnZPerIConstFaultTypeChanged(object sender, EventArgs e)
        {
            if (ZPerIConstFaultTypeChanged != null)
            {
                ZPerIConstFaultTypeChanged(sender, e);
            }
        }
        #endregion


        #region ZPerUConstFaultTypeChanged
        /// <summary>
        /// ZPerUConst: Событие возникает при смене типа КЗ
        /// </summary>
        public event EventHandler ZPerUConstFaultTypeChanged;
        /// <summary>
        /// Wired to the ZPerUConst bank's FaultTypeChanged and passes that bank as sender.
        /// </summary>
        protected void OnZPerUConstFaultTypeChanged(object sender, EventArgs e)
        {
            if (ZPerUConstFaultTypeChanged != null)
            {
                ZPerUConstFaultTypeChanged(sender, e);
            }
        }
        #endregion


        /// <summary>
        /// Passes the channel description to every non-null bank, not just the selected one,
        /// including the Comtrade bank, which gets a value only through its public setter.
        /// </summary>
        public void ResetAnalogChannelNamesFromRetom(VirtualAnalogOutputInfo vCh)
        {
            if (_independentValues != null) _independentValues.ResetAnalogChannelNamesFromRetom(vCh);
            if (_faultValues != null) _faultValues.ResetAnalogChannelNamesFromRetom(vCh);
            if (_comtradeValues != null) _comtradeValues.ResetAnalogChannelNamesFromRetom(vCh);
            if (_harmonicValues != null) _harmonicValues.ResetAnalogChannelNamesFromRetom(vCh);
            if (_zIConstValues != null) _zIConstValues.ResetAnalogChannelNamesFromRetom(vCh);
            if (_zUConstValues != null) _zUConstValues.ResetAnalogChannelNamesFromRetom(vCh);
            if (_zPerIConstValues != null) _zPerIConstValues.ResetAnalogChannelNamesFromRetom(vCh);
            if (_zPerUConstValues != null) _zPerUConstValues.ResetAnalogChannelNamesFromRetom(vCh);
            if (_symCompValues != null) _symCompValues.ResetAnalogChannelNamesFromRetom(vCh);
            if (_rlModelValues != null) _rlModelValues.ResetAnalogChannelNamesFromRetom(vCh);
        }

    }

}
