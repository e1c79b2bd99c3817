/*
 * View model for one bank. It wraps a Bank model and edits it in place: simple properties write
 * straight to the model. Five child view models (analog values, COMTRADE values, switch
 * conditions, output contact conditions and state assessment) are created in LoadFromModel, and
 * GetMdl copies them back into the model. LoadFromModel must run before any model-backed property
 * is read, because those properties dereference _mdl. Each child's Changed event goes through
 * OnChanged, and their specific events are raised again as the bank's own events, so owners need
 * to subscribe to this object only.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using QuaneDor.Info;
using Sequencer.Model;

namespace Sequencer.ViewModel
{
    /// <summary>
    /// Банк (состояние теста): аналоговые значения, значения COMTRADE, условия выхода из банка,
    /// условия срабатывания выходных контактов и оценка состояния.
    /// </summary>
    public class BankVM : BaseVM
    {
        /// <summary>
        /// _mdl stays null until LoadFromModel or Mdl is set, and until then the model-backed
        /// properties throw.
        /// </summary>
        public BankVM()
        {
        }

        Bank _mdl;
        /// <summary>
        /// The setter only swaps the model reference. Unlike LoadFromModel, it does not rebuild the
        /// child view models, which keep pointing at their old data.
        /// </summary>
        public Bank Mdl
        {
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
        /// <summary>
        /// Записывает состояние дочерних view-model в модель и возвращает её.
        /// </summary>
        public Bank GetMdl
        {
            // Reading this property has side effects: each model section whose child view model
            // exists is overwritten with that child's GetMdl result. Sections whose child is null
            // keep the values already in the model.
            get
            {
                if (_analogValues != null) _mdl.AnalogValues = _analogValues.GetMdl;
                if (_comtradeValues != null) _mdl.ComtradeValues = _comtradeValues.GetMdl;
                if (_switchConditions != null) _mdl.SwitchConditions = _switchConditions.GetMdl;
                if (_outContConditions != null) _mdl.OutContactsConditions = _outContConditions.GetMdl;
                if (_stateAssessment != null) _mdl.StateAssessment = _stateAssessment.GetMdl;
                return _mdl;
            }
        }

        #region Properties
        public int Index
        {
            get { return _mdl.Index; }
            set
            {
                // StateAssessment's BankIndex is kept equal to the bank index. IndexPlusOne is
                // notified too, because it is derived from Index.
                if (Index != value)
                {
                    _mdl.Index = value;
                    if (_stateAssessment != null) _stateAssessment.BankIndex = value;
                    RaisePropertyChanged("Index");
                    RaisePropertyChanged("IndexPlusOne");
                }
            }
        }
        /// <summary>
        /// Номер банка для показа (с 1)
        /// </summary>
        public int IndexPlusOne
        {
            // For example, Index 0 is shown as bank 1.
            get { return Index + 1; }
        }
        public string Name
        {
            get { return _mdl.Name; }
            set
            {
                if (Name != value)
                {
                    _mdl.Name = value;
                    // Title is always set to the same value as Name. Renaming raises NameChanged,
                    // but unlike the other edits it does not report through OnChanged.
                    _mdl.Title = value;
                    RaisePropertyChanged("Name");
                    OnEvent(NameChanged);
                }
            }
        }
        public bool IsEnabled
        {
            get { return _mdl.IsEnabled; }
            set
            {
                if (IsEnabled != value)
                {
                    _mdl.IsEnabled = value;
                    RaisePropertyChanged("IsEnabled");
                    OnEvent(EnabledChanged);
                    // The edit is reported through BaseVM's OnChanged, the same handler the child
                    // view models' Changed events are wired to.
                    OnChanged(this, null);
                }
            }
        }
        bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged("IsSelected");
                    // SelectedChanged is raised only when the bank becomes selected, not when it
                    // is deselected.
                    if (value) OnEvent(SelectedChanged);
                }
            }
        }
        /// <summary>
        /// Длительность банка (сек)
        /// </summary>
        public double Time
        {
            get { return _mdl.Time; }
            set
            {
                // The values are compared exactly as doubles, so any different value is written
                // and reported.
                if (Time != value)
                {
                    _mdl.Time = value;
                    RaisePropertyChanged("Time");
                    OnChanged(this, null);
                }
            }
        }
        /// <summary>
        /// Тип банка (emBankType); меняет тип данных аналоговых значений
        /// </summary>
        public int Type
        {
            get { return _mdl.Type; }
            set
            {
                if (Type != value)
                {
                    _mdl.Type = value;
                    // Passes the new type on to the analog values. The opposite direction, from
                    // the analog values to the bank, is the DataTypeChanged handler set up in
                    // LoadFromModel.
                    if (_analogValues != null)
                        _analogValues.DataType = value;
                    RaisePropertyChanged("Type");
                    OnEvent(TypeChanged);
                    OnChanged(this, null);
                }
            }
        }
        public bool ContinueAngle
        {
            get { return _mdl.ContinueAngle; }
            set
            {
                if (ContinueAngle != value)
                {
                    _mdl.ContinueAngle = value;
                    RaisePropertyChanged("ContinueAngle");
                    OnChanged(this, null);
                }
            }
        }

        AnalogValuesVM _analogValues;
        public AnalogValuesVM AnalogValues
        {
            get { return _analogValues; }
            set { if (_analogValues != value) { _analogValues = value; RaisePropertyChanged("AnalogValues"); } }
        }
        ComtradeValuesVM _comtradeValues;
        public ComtradeValuesVM ComtradeValues
        {
            get { return _comtradeValues; }
            set { if (_comtradeValues != value) { _comtradeValues = value; RaisePropertyChanged("ComtradeValues"); } }
        }
        SwitchConditionsVM _switchConditions;
        public SwitchConditionsVM SwitchConditions
        {
            get { return _switchConditions; }
            set { if (_switchConditions != value) { _switchConditions = value; RaisePropertyChanged("SwitchConditions"); } }
        }
        OutContactConditionsVM _outContConditions;
        public OutContactConditionsVM OutContConditions
        {
            get { return _outContConditions; }
            set { if (_outContConditions != value) { _outContConditions = value; RaisePropertyChanged("OutContConditions"); } }
        }
        StateAssessmentVM _stateAssessment;
        public StateAssessmentVM StateAssessment
        {
            get { return _stateAssessment; }
            set { if (_stateAssessment != value) { _stateAssessment = value; RaisePropertyChanged("StateAssessment"); } }
        }

        /// <summary>
        /// Параметры банка для протокола
        /// </summary>
        public Block Protocol
        {
            get
            {
                // For example, Index 2, Name "Fault", Type 1 and Time 0.5 give "3. Fault: " plus
                // entry 1 of AnalogValueModes, then ", 0.500 c". A Type outside the list's range,
                // such as 7, is printed as the number "7".
                return new Paragraph(new Run(string.Format("{0}. {1}: {2}, {3:0.000} c",
                    IndexPlusOne, Name, Type < AnalogValueModes.Count && Type >= 0 ? AnalogValueModes[Type] : Type.ToString(), Time)));
            }
        }
        #endregion

        #region Events
        public event EventHandler NameChanged;
        public event EventHandler EnabledChanged;
        public event EventHandler SelectedChanged;
        public event EventHandler TypeChanged;
        public event EventHandler StateAssesmentChanged;
        public event EventHandler ComtradeFilesChanged;
        public event EventHandler FaultTypeChanged;
        public event EventHandler IsEqualsIUFaultsChanged;
        public event EventHandler ZIConstFaultTypeChanged;
        public event EventHandler ZUConstFaultTypeChanged;
        public event EventHandler ZPerIConstFaultTypeChanged;
        public event EventHandler ZPerUConstFaultTypeChanged;

        /// <summary>
        /// Events with no subscribers are skipped. The sender is always this bank and the event
        /// args are null.
        /// </summary>
        void OnEvent(EventHandler handler)
        {
            if (handler != null)
                handler(this, null);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Инициализация из модели: модель правится на месте.
        /// </summary>
        public void LoadFromModel(Bank mdl)
        {
            // The model is not copied; each later edit changes the caller's Bank instance.
            _mdl = mdl;

            _analogValues = new AnalogValuesVM();
            // The analog values also get the bank duration, not only the values.
            _analogValues.LoadFromModel(mdl.AnalogValues, mdl.Time);
            _analogValues.Changed += OnChanged;
            // This writes _mdl.Type directly, not through the Type setter. That avoids pushing the
            // type back into the analog values and does not call OnChanged.
            _analogValues.DataTypeChanged += (s, e) => { _mdl.Type = _analogValues.DataType; RaisePropertyChanged("Type"); OnEvent(TypeChanged); };
            _analogValues.FaultTypeChanged += (s, e) => OnEvent(FaultTypeChanged);
            _analogValues.IsEqualsIUFaultsChanged += (s, e) => OnEvent(IsEqualsIUFaultsChanged);
            _analogValues.ZIConstFaultTypeChanged += (s, e) => OnEvent(ZIConstFaultTypeChanged);
            _analogValues.ZUConstFaultTypeChanged += (s, e) => OnEvent(ZUConstFaultTypeChanged);
            _analogValues.ZPerIConstFaultTypeChanged += (s, e) => OnEvent(ZPerIConstFaultTypeChanged);
            _analogValues.ZPerUConstFaultTypeChanged += (s, e) => OnEvent(ZPerUConstFaultTypeChanged);

            _comtradeValues = new ComtradeValuesVM();
            _comtradeValues.LoadFromModel(mdl.ComtradeValues);
            _comtradeValues.Changed += OnChanged;
            _comtradeValues.FilesChaged += (s, e) => OnEvent(ComtradeFilesChanged);

            _switchConditions = new SwitchConditionsVM();
            _switchConditions.LoadFromModel(mdl.SwitchConditions);
            _switchConditions.Changed += OnChanged;

            _outContConditions = new OutContactConditionsVM(true);
            _outContConditions.LoadFromModel(mdl.OutContactsConditions);
            _outContConditions.Changed += OnChanged;

            // Оценка состояния анализирует интервалы событий переключения на этот банк.
            _stateAssessment = new StateAssessmentVM { BankIndex = mdl.Index };
            _stateAssessment.LoadFromModel(mdl.StateAssessment);
            // A state assessment change raises both its own event and the general change
            // notification.
            _stateAssessment.Changed += (s, e) => { OnEvent(StateAssesmentChanged); OnChanged(this, null); };

            // An empty property name tells WPF bindings that all properties may have changed, so
            // the whole view refreshes after a reload.
            RaisePropertyChanged(string.Empty);
        }

        public void SetProcessParams(ProcessParametersVM procParams)
        {
            if (_analogValues != null)
                _analogValues.SetProcessParams(procParams);
        }

        /// <summary>
        /// GetMdl first writes all pending child edits into the model. The same analog values
        /// instance then reloads from it with the current Time, so its subscriptions stay in place.
        /// </summary>
        public void RecalcRMSValues()
        {
            if (_analogValues != null)
                _analogValues.LoadFromModel(GetMdl.AnalogValues, Time);
        }

        public void ResetAnalogChannelNamesFromRetom(VirtualAnalogOutputInfo vCh)
        {
            if (_analogValues != null)
                _analogValues.ResetAnalogChannelNamesFromRetom(vCh);
        }

        public void ResetBinaryInputNamesFromRetom(VirtualDigitalInputInfo vCh)
        {
            // Binary input names appear in both the switch conditions and the output contact
            // conditions. Output names, in the next method, only appear in the latter.
            if (_switchConditions != null)
                _switchConditions.ResetBinaryChannelNamesFromRetom(vCh);
            if (_outContConditions != null)
                _outContConditions.ResetBinaryInputNamesFromRetom(vCh);
        }

        public void ResetBinaryOutputNamesFromRetom(VirtualDigitalOutputInfo vCh)
        {
            if (_outContConditions != null)
                _outContConditions.ResetBinaryOutputNamesFromRetom(vCh);
        }
        #endregion
    }
}
