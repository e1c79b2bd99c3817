using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Input;

using Ralvevel.Frameworks.Relay.Collections;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Properties;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results;
using Ralvevel.Frameworks.Relay.Xml;

using NodeIdentifer = Ralvevel.Frameworks.Relay.Structure.Nodable.NodeIdentifer;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units
{
    /// <summary>
    /// A setting that holds a designer (constructor) value and a user value of type T and exposes
    /// whichever applies as Value. The user value is only active when the mode is not constructor,
    /// IsActive is true and IsEditable resolves to true; otherwise the constructor value is shown.
    /// </summary>
    public class Unit<T> : Item<T>, IUnit
    {
        #region Поля

        #region Идентификаторы

        /// <summary>
        /// Идентификатор свойства, указывающего возможность для пользовательского режима
        /// изменять состояние активности для элемента.
        /// </summary>
        private static readonly NodeIdentifer Identifer_IsEditable = new NodeIdentifer("IsEditable");

        /// <summary>
        /// Идентификатор свойства, указывающего недоступность изменения состояния активности для элемента.
        /// </summary>
        private static readonly NodeIdentifer Identifer_IsActiveDisabled = new NodeIdentifer("IsActiveDisabled");

        #endregion
        #region Для св-в IsEditabble и IsActiveDisabled

        /// <summary>
        /// Локализация для свойства IsEditable.
        /// </summary>
        private static readonly LocalString Localization_IsEditable = BaseLocalization.Common.Editable();

        /// <summary>
        /// Локализация для свойства IsActiveDisabled.
        /// </summary>
        private static readonly LocalString Localization_IsActiveDisabled = BaseLocalization.Common.Enabled();

        #endregion
        #region Общее

        /// <summary>
        /// Пустой список шаблонов элементов.
        /// </summary>
        protected static readonly Node[] _EmptyNodeTemplates = new Node[0];

        #endregion  
        #region Инстанции

        /// <summary>
        /// Описывает состояния менеджера.
        /// </summary>
        private UnitableManagerObject _Mode;

        /// <summary>
        /// Обозначает, необходимости ли переводить активность для конструктора и пользователя.
        /// </summary>
        private bool _StayActiveOnDerived = false;

        /// <summary>
        /// Указывает, является ли элемент неактивным.
        /// </summary>
        private bool _IsActiveDisabledField = false;

        /// <summary>
        /// Значение конструктора.
        /// </summary>
        protected Value<T> _ConstructorValue;

        /// <summary>
        /// Значение пользователя.
        /// </summary>
        protected Value<T> _UserValue;

        #endregion
        #region Пользовательские свойства

        /// <summary>
        /// Свойство, указывающее возможность для пользовательского режима
        /// изменять состояние активности для элемента.
        /// </summary>
        private NullableBooleanProperty _IsEditable;

        /// <summary> 
        /// Свойство, указывающее, является ли элемент неактивным.
        /// Если значение данного свойства <see langword="0"/><c> - false</c>,
        /// то элемент будет изменен на активный, при изменении IsActive на неактивный.
        /// <para>Если свойство не участвует в логике, - то данный элемент все равно при изменении IsActive на неактивный, активируется.</para>
        /// Логика данного свойства осуществляется в менеджере интерфейсов.
        /// </summary>
        private BooleanProperty _IsActiveDisabled;

        #endregion  
        #region Обертки

        /// <summary>
        /// Обозначает, обернут ли элемент.
        /// </summary>
        private bool _IsWrapped = false;

        #endregion
        #region Групповые

        /// <summary>
        /// Группа-владелец.
        /// </summary>
        private IUnitableGroup _GroupOwner = null;

        /// <summary>
        /// Хэшкод группы-владельца 
        /// </summary>
        private int _GroupOwnerHashCode = 0;

        #endregion
        #region Состояние

        /// <summary>
        /// Указывает, является ли элемент активным.
        /// </summary>
        private bool _IsActive = true;

        #endregion
        #region События

        /// <summary>
        /// Происходит при переключении активности свойства.
        /// </summary>
        private event EventHandler _IsActiveChanged = delegate { };

        #endregion
        #region Команды

        /// <summary>
        /// Команда сброса.
        /// </summary>
        private ICommand _ResetCommand = null;

        /// <summary>
        /// Команда сброса данных.
        /// </summary>
        private ICommand _ResetDataCommand = null;

        #endregion

        #endregion
        #region Конструкторы

        public Unit()
            : this(null){ }
        /// <summary>
        /// OnInit runs after the base constructor, so PreInit and InitProperties have already
        /// created _Mode, _IsEditable and _IsActiveDisabled before their events are hooked here.
        /// </summary>
        public Unit(string id, LocalString description = null, LocalString descriptionExtended = null, bool isActive = true, T data = default(T))
            : base(id, description, descriptionExtended, data)
        {
            OnInit();

            // Set after OnInit so the active-value switch and IsActiveChanged fire with handlers
            // attached; a false argument immediately swaps Value to the constructor value.
            IsActive = isActive;
        }

        #endregion
        #region Свойства
        #region Групповые

        public IUnitableGroup GroupOwner
        {
            get { return _GroupOwner; }
            set
            {
                if (this.SetPropertyValue("GroupOwner", value, ref _GroupOwner))
                {
                    // The hash is cached together with the owner and announced separately, so
                    // bindings on GroupOwnerHashCode refresh only when the owner actually changes;
                    // a null owner gives 0.
                    _GroupOwnerHashCode = _GroupOwner == null
                        ? 0
                        : _GroupOwner.GetHashCode();

                    OnPropertyChanged("GroupOwnerHashCode");
                }
            }
        }
        public int GroupOwnerHashCode
        {
            get { return _GroupOwnerHashCode; }
        }

        #endregion
        #region Обертки

        /// <summary>
        /// Обозначает, является ли элемент оберткой.
        /// </summary>
        public virtual bool IsWrapper
        {
            get { return false; }
        }
        /// <summary>
        /// Обозначает, обернут ли элемент.
        /// </summary>
        public bool IsWrapped
        {
            get { return _IsWrapped; }
            set { this.SetProperty("IsWrapped", value, ref _IsWrapped); }
        }

        #endregion  
        #region Состояние

        /// <summary>
        /// Описывает состояния менеджера.
        /// </summary>
        public UnitableManagerObject Mode
        {
            get { return _Mode; }
        }
        /// <summary>
        /// Обозначает, необходимости ли переводить активность для конструктора и пользователя.
        /// </summary>
        public bool StayActiveOnDerived
        {
            get { return _StayActiveOnDerived; }
            set { this.SetProperty("StayActiveOnDerived", value, ref _StayActiveOnDerived); }
        }

        #endregion
        #region IUnitableDetails

        /// <summary>
        /// Обозначает, возоможна ли смена типа контента.
        /// </summary>
        public bool CanSwitchContent
        {
            get { return false; }
        }
        /// <summary>
        /// Обозначает, редактируем ли тип контента.
        /// </summary>
        public bool? IsEditableContent
        {
            get { return false; }
            // The setter always throws, even when the value assigned equals the fixed one.
            set { throw new InvalidOperationException("Свойство доступно только для чтения"); }
        }
        /// <summary>
        /// Обозначает, возможен ли фиксированный контент.
        /// </summary>
        public bool CanHasFixedContent
        {
            get { return false; }
        }
        /// <summary>
        /// Обозначает, является ли контент фиксированным.
        /// </summary>
        public bool HasFixedContent
        {
            get { return true; }
            set { throw new InvalidOperationException("Свойство доступно только для чтения"); }
        }

        /// <summary>
        /// Список шаблонов элементов.
        /// </summary>
        public IList<Node> NodeTemplates
        {
            // Every instance returns the same shared empty array, so callers must not try to add
            // to it.
            get { return Unit<T>._EmptyNodeTemplates; }
        }

        #endregion
        #region ValueObjects

        /// <summary>
        /// Обозначает, активен ли элемент.
        /// <para>Свойство предопределено в классе Value, но само свойство IsActive
        /// перенесено в базовый класс, так как данные свойства будут наследоваться,
        /// и соответственно их значения изменяться не будут.</para>
        /// </summary>
        public virtual bool IsActive
        {
            get { return _IsActive; }
            set
            {
                // Mode is re-evaluated before IsActiveChanged is raised, so handlers already see
                // the right value object in Value.
                if (this.SetPropertyValue("IsActive", value, ref _IsActive))
                {
                    OnValueModeChanged();
                    OnIsActiveChanged();
                }
            }
        }

        #endregion

        #region Пользовательские свойства

        /// <summary>
        /// Свойство, указывающее возможность для пользовательского режима
        /// изменять состояние активности для элемента.
        /// </summary>
        public NullableBooleanProperty IsEditable
        {
            get { return _IsEditable; }
        }
        /// <summary>
        /// Свойство, указывающее, является ли элемент неактивным.
        /// </summary>
        public BooleanProperty IsActiveDisabled
        {
            get { return _IsActiveDisabled; }
        }

        #endregion

        #endregion
        #region Методы

        /// <summary>
        /// Генерирует значения по умолчанию.
        /// </summary>
        /// <param name="setData">Обозначает необходимость обновления данных элемента, при генерации значения для шаблонов.</param>
        public virtual void GenerateDefault(bool setData)
        {
        }
        /// <summary>
        /// Задает данные по умолчанию для элемента.
        /// </summary>
        /// <param name="constructor">Сбрасывает данные вида элемента.</param>
        public void ResetData(bool constructor)
        {
            // Only formula sources are refreshed; a Data source keeps its current data untouched.
            if (constructor)
            {
                if (_ConstructorValue.Source == SourceEnum.Formula)
                {
                    // With constructor = true the constructor data is replaced from the
                    // constructor formula data.
                    _ConstructorValue.Data = _ConstructorValue.GetClonedFormulaData();
                }
            }
            else
            {
                if (_UserValue.Source == SourceEnum.Formula)
                {
                    _UserValue.Data = _UserValue.GetClonedFormulaData();
                }
            }
        }

        #region ValueObjects
        #region События

        /// <summary>
        /// Возникает при изменении активности.
        /// </summary>
        public event EventHandler IsActiveChanged
        {
            add { _IsActiveChanged += value; }
            remove { _IsActiveChanged -= value; }
        }

        #endregion
        #endregion

        #endregion

        #region Переопределения
        #region NodeBase

        protected override void PreInit()
        {
            base.PreInit();

            // Менеджер состояний
            _Mode = new UnitableManagerObject(this);
        }

        #region InitProperties

        protected override void InitProperties()
        {
            base.InitProperties();

            // Свойство, указывающее на редактируемость элемента пользователем
            _IsEditable = new NullableBooleanProperty(
                identifer: Unit<T>.Identifer_IsEditable,
                description: Unit<T>.Localization_IsEditable,
                isConstructor: true, data: true);

            // Свойство, указывающее, является ли элемент неактивным.
            _IsActiveDisabled = new BooleanProperty(
                identifer: Unit<T>.Identifer_IsActiveDisabled,
                description: Unit<T>.Localization_IsActiveDisabled,
                data: false);

            // Внедрение свойств в элемент
            AddProperty(
                _IsEditable,
                _IsActiveDisabled);
        }

        #endregion
        #region XSerialzable

        #region SetXml

        protected override void SetRootCurrentXml(XElement element, XSerializableMode mode)
        {
            // The last argument is true in System mode or when the user may change the data
            // source.
            Node.SetRootXml(this, element, mode, mode == XSerializableMode.System || HasEditableDescriptor);
        }

        protected override void SetXmlValueData(XElement element, XSerializableMode mode)
        {
            if (mode == XSerializableMode.System)
            {
                SetValueXml(_ConstructorValue, element, mode);

                // Режим пользователя
                XElement userSource = element.Element("UserSource");
                // A missing UserSource falls back to the constructor source; any text other than
                // "Formula" reads as Data.
                _UserValue.Source = userSource == null
                    ? _ConstructorValue.Source
                    : userSource.GetData<string>(null) == "Formula" ? SourceEnum.Formula : SourceEnum.Data;

                // Данные пользователя
                XElement userData = element.Element("UserData");
                // A missing UserData means the user data equalled the constructor data when saved,
                // so a cloned copy is used to keep the two values from sharing one instance.
                _UserValue.Data = CoerceSetData(
                    userData == null
                    ? _ConstructorValue.GetClonedData()
                    : XMLHelper.FromXmlData<T>(userData)
                    );

                // Формула пользователя
                XElement userFormula = element.Element("UserFormula");
                // A missing UserFormula likewise means the formula matched the constructor one.
                _UserValue.Formula = userFormula != null
                    ? userFormula.GetData<string>()
                    : _ConstructorValue.Formula;
            }
            else
            {
                SetUserXmlValueData(element);
            }
        }
        /// <summary>
        /// Производит считывание xml для данных пользователя.
        /// </summary>
        /// <param name="element"></param>
        protected virtual void SetUserXmlValueData(XElement element)
        {
            // При высчитывании формула, равная значению конструктора, может быть сохранена с аттрибутом Default="True"
            // - в таком случае следует возвращать значение из свойства контруктора, а не оставлять нулевое значение
            XElement defaultFormula = element.Element("Formula");
            // A Formula element carrying Default is a placeholder written by GetUserXmlValueData;
            // its text is refilled from the current constructor formula, so designer formula
            // changes carry over to saved user data.
            if (defaultFormula != null && defaultFormula.Attribute("Default") != null)
                defaultFormula.Value = _ConstructorValue.Formula;

            // Основное считывание
            if (this is IResultUnit)
            {
                SetValueXml(_ConstructorValue, element, XSerializableMode.User);
            }
            else
            {
                SetValueXml(_UserValue, element, XSerializableMode.User);
            }
        }
        public override void SetXml(XElement element, XSerializableMode mode)
        {
            base.SetXml(element, mode);

            bool isActive = XMLHelper.GetAttributeDataOrDefault(element, "IsActive", true);

            // When IsActiveDisabled is on, the field is written directly so no IsActiveChanged or
            // value switch is raised during loading.
            if (_IsActiveDisabledField)
            {
                _IsActive = isActive;
            }
            else
            {
                IsActive = isActive;
            }
        }

        #endregion
        #region GetXml

        protected override XElement GetRootCurentXml(XSerializableMode mode)
        {
            return Node.GetRootXml(this, mode, mode == XSerializableMode.System || HasEditableDescriptor);
        }

        protected override XObject[] GetXmlValueData(XSerializableMode mode)
        {
            // System mode writes the constructor value in full and the user value only as
            // differences; the reader restores each omitted part from the constructor value.
            if (mode == XSerializableMode.System)
            {
                var nodes = new List<XObject>();

                // Режим пользователя
                if (!object.Equals(_ConstructorValue.GetBaseSource(), _UserValue.GetBaseSource()))
                    nodes.Add(new XElement("UserSource", _UserValue.GetBaseSource() == SourceEnum.Formula ? "Formula" : "Data"));

                // Данные пользователя
                if (!EqualsHelper.IsEqualsObjects(_ConstructorValue.Data, _UserValue.Data))
                {
                    nodes.Add(new XElement("UserData", XMLHelper.ToXmlData(_UserValue.Data)));
                }

                // Формула пользователя
                if (!object.Equals(_ConstructorValue.Formula, _UserValue.Formula))
                    nodes.Add(new XElement("UserFormula", _UserValue.Formula));

                // When differences exist, the constructor value is fetched with its third argument
                // false and the diff elements are appended after it.
                if(nodes.Count > 0)
                    return GetValueXml(_ConstructorValue, mode, false).Concat(nodes).ToArray();

                return GetValueXml(_ConstructorValue, mode);
            }
            else
            {
                return GetUserXmlValueData();
            }
        }
        /// <summary>
        /// Производит получение xml для данных пользователя.
        /// </summary>
        protected virtual XObject[] GetUserXmlValueData()
        {
            XObject[] xobjs = GetValueXml(_UserValue, XSerializableMode.User);

            // При высчитывании формула, равная значению конструктора, записывается с аттрибутом Default="True"
            // - в таком случае мы будем безопасно использовать ее при перезагрузке схемы, и сохранит контроль изменений
            // значения конструктора;
            if (!string.IsNullOrEmpty(_UserValue.Formula) && object.Equals(_UserValue.Formula, _ConstructorValue.Formula))
                xobjs.OfType<XElement>().First(x => x.Name == "Formula").ReplaceNodes(new XAttribute("Default", ConvertionHelper.ConvertToString(true)));

            return xobjs;
        }

        public override XElement GetXml(XSerializableMode mode)
        {
            XElement element = base.GetXml(mode);

            // Состояние элемента
            element.SetDataOrDefault(_IsActive, true, "@IsActive");

            return element;
        }

        #endregion

        #endregion
        #region ValueObjects

        /// <summary>
        /// Обозначает, возможно ли изменение типа источника данных для пользователя.
        /// </summary>
        public virtual bool HasEditableDescriptor
        {
            get { return _Mode.IsUserInstanceData(); }
        }
        /// <summary>
        /// Обозначает, является ли источник данных статичным.
        /// </summary>
        public virtual bool IsFixedDataSource
        {
            get { return false; }
        }
        /// <summary>
        /// Обозначает, игнорировать ли базовое значение.
        /// </summary>
        public virtual bool IsIgnoreBaseValue
        {
            get { return false; }
        }

        /// <summary>
        /// Производит инициализацию обектов значения.
        /// </summary>
        /// <param name="data">Данные конструктора.</param>
        protected override void InitValue(T data)
        {
            // The user value is built on top of the constructor value and starts with the
            // constructor value as Value; IsIgnoreBaseValue is read once here, so later overrides
            // changing it have no effect.
            _ConstructorValue = new Value<T>(
                this,
                CoerceSetData(data),
                _DefaultValueData
                );
            _UserValue = new Value<T>(
                _ConstructorValue,
                _DefaultValueData,
                IsFixedDataSource);
            _UserValue.IgnoreBaseValue = IsIgnoreBaseValue;

            SetValueData(_ConstructorValue);
        }

        protected override void OnSetValueDataPart()
        {
            // Writes are allowed in constructor mode or when the user value is active; in any
            // other state they throw.
            if (!_Mode.IsConstructor && !IsUserActiveValue())
                throw new InvalidOperationException("Установка значения для конструктора возможна только в режиме конструктора");
        }

        protected override void SetFormulaFromDerived(string formula)
        {
            // A non-empty derived formula turns the constructor value into a formula and, unless
            // StayActiveOnDerived, deactivates the unit so the constructor value is shown; an
            // empty one reverts to Data with an empty formula and reactivates.
            if (!string.IsNullOrEmpty(formula))
            {
                _ConstructorValue.Formula = formula;
                _ConstructorValue.Source = SourceEnum.Formula;

                if (!StayActiveOnDerived)
                    IsActive = false;
            }
            else
            {
                _ConstructorValue.Source = SourceEnum.Data;
                _ConstructorValue.Formula = "";
                if (!StayActiveOnDerived)
                    IsActive = true;
            }
        }

        public void EvaluateValue(bool? isConstructor, Action<Value<T>> action)
        {
            // The action runs on the raw values with the base link ignored, then the previous flag
            // is restored. The restore is not in a finally block, so an exception in the action
            // leaves IgnoreBaseValue true. Null runs the action on both values, constructor first.
            var ignoreBaseValue = _UserValue.IgnoreBaseValue;
            _UserValue.IgnoreBaseValue = true;

            if (isConstructor == true || isConstructor == null)
                action(_ConstructorValue);

            if (isConstructor == false || isConstructor == null)
                action(_UserValue);

            _UserValue.IgnoreBaseValue = ignoreBaseValue;
        }

        #endregion
        #endregion
        #endregion
        #region Объект

        /// <summary>
        /// Выполняется после конструктора.
        /// </summary>
        private void OnInit()
        {
            // Регистрация событий
            _Mode.PropertyChanged += Mode_PropertyChanged;

            _IsEditable.ValueOutChanged += IsEditable_ValueOutChanged;
            _IsActiveDisabled.ValueOutChanged += IsActiveDisabled_ValueOutChanged;

            // Заметка: Данные свойства должны обязательно переопределяться для списочных элементов.
            // Указываем для нужных свойств, что они не изменяемы в режиме пользователя
            _IsReadOnly = true;

            // Устанавливаем идентификатор для режима ReadOnly
            this.SetIsReadOnlyIdentifer();
        }

        /// <summary>
        /// Устанавливает объект значений.
        /// </summary>
        /// <param name="value">Уставнавливаемый объект значений.</param>
        private void SetValueData(Value<T> value)
        {
            // Reassigning the same object does nothing, so no change notifications are raised.
            if (object.ReferenceEquals(Value, value))
                return;

            var old = Value;
            Value = value;

            // Регистрация событий значения
            if (value != null)
                value.PropertyChangedAction = ValuePropertyChanged;

            if (old != null)
            {
                // Удаление регистрации событий предыдущего значения
                old.PropertyChangedAction = null;

                // Устанавливаем свойства
                if (!object.Equals(old.Source, value.Source))
                    OnPropertyChanged("Source");
                if (!object.Equals(old.Data, value.Data))
                    OnPropertyChanged("Data");
                if (!object.Equals(old.Formula, value.Formula))
                    OnPropertyChanged("Formula");

                // UIX: Вынужденная мера для обновления у элементов элемента Data в формуле
                OnPropertyChanged("FormulaParts");
                OnPropertyChanged("ItemPathCollection");

                // Взываем событие перехода значений
                OnValueOutChanged(null);
            }
        }

        /// <summary>
        /// Устанавливает IsReadOnlyIdentifier.
        /// </summary>
        private void SetIsReadOnlyIdentifer()
        {
            // Read-only identifier follows the lock state of the mode manager.
            this.SetProperty("IsReadOnlyIdentifer", _Mode.IsLocked, ref _IsReadOnlyIdentifer);
        }

        /// <summary>
        /// Обозначает, активен ли пользовательский режим.
        /// </summary>
        /// <returns></returns>
        protected bool IsUserActiveValue()
        {
            return !_Mode.IsConstructor && _IsActive && _IsEditable.ValueOut.Data == true;
        }

        /// <summary>
        /// Возвращает объект значения, соответсвующий текущему состоянию активности элемента.
        /// </summary>
        private Value<T> GetActiveValueObject()
        {
            return IsUserActiveValue() ? _UserValue : _ConstructorValue;
        }
        /// <summary>
        /// Вызывает изменение объекта значений.
        /// </summary>
        private void OnValueObjectChanged()
        {
            SetValueData(GetActiveValueObject());
        }
        /// <summary>
        /// Вызывает событие при изменении режимов - IsConstructor и IsActive.
        /// </summary>
        protected virtual void OnValueModeChanged()
        {
            OnValueObjectChanged();
        }

        /// <summary> 
        /// Вызывает событие при переключении активности свойства.
        /// </summary>
        protected virtual void OnIsActiveChanged()
        {
            _IsActiveChanged(this, EventArgs.Empty);
        }

        #region События

        /// <summary>
        /// Происходит при изменении свойства в менеджере состояний.
        /// </summary>
        private void Mode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsConstructor":
                    OnValueModeChanged();
                    break;

                case "IsLocked":
                    SetIsReadOnlyIdentifer();
                    break;
            }
        }

        /// <summary>
        /// Вызывает событие при переходе значения.
        /// <para>Происходит при активации/озактивации свойства Editable.</para>
        /// </summary>
        private void IsEditable_ValueOutChanged(object sender, ValueOutArgs e)
        {
            OnValueModeChanged();
        }
        /// <summary>
        /// Вызывает событие при переходе значения.
        /// <para>Происходит при активации/озактивации свойства IsActiveDisabled.</para>
        /// </summary>
        private void IsActiveDisabled_ValueOutChanged(object sender, ValueOutArgs e)
        {
            // IsActive is virtual and may depend on the disabled flag, so it is sampled before and
            // after the field changes and notifications go out only when the visible result
            // differs.
            bool isActive = IsActive;
            _IsActiveDisabledField = (bool)e.ValueOut.Data;
            bool isNewActive = IsActive;

            if (isActive != isNewActive)
            {
                OnPropertyChanged("IsActive");
                OnIsActiveChanged();
            }
        }

        #endregion

        #region Команды

        /// <summary>
        /// Команда сброса.
        /// </summary>
        public ICommand ResetCommand
        {
            get
            {
                return _ResetCommand = _ResetCommand ?? new RelayCommand(p => ResetCommandEval());
            }
        }
        /// <summary>
        /// Команда сброса.
        /// </summary>
        protected virtual void ResetCommandEval()
        {
            // Both branches copy formula, source and data from the constructor value but in
            // opposite order; which field is set first matters for whatever the value raises while
            // switching source.
            if (_UserValue.Source == SourceEnum.Data)
            {
                _UserValue.Formula = _ConstructorValue.Formula;
                _UserValue.Source = _ConstructorValue.GetBaseSource();
                _UserValue.Data = _ConstructorValue.GetClonedData();
            }
            else
            {
                _UserValue.Data = _ConstructorValue.GetClonedData();
                _UserValue.Source = _ConstructorValue.GetBaseSource();
                _UserValue.Formula = _ConstructorValue.Formula;
            }
        }
        /// <summary>
        /// Команда сброса данных.
        /// </summary>
        public ICommand ResetDataCommand
        {
            get
            {
                // A non-bool command parameter, including null, resets from the constructor value.
                return _ResetDataCommand = _ResetDataCommand ?? new RelayCommand(p => ResetData(p is bool ? (bool)p : true));
            }
        }

        #endregion

        #endregion
    }
}
