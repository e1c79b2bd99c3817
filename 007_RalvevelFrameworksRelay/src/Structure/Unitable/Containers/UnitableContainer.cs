using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.ComponentModel;
using System.Windows.Input;

using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Xml;
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Nodable.Paths;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Markup;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Properties;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers
{
    /// <summary>
    /// Абстрактный класс, определяющий контейнер (группу) единиц.
    /// </summary>
    public abstract class UnitableContainer : Node, IUnitableGroupManager, IDesignerNode, IUnitableMarkupContainer, IUnitable
    {
        /// <summary>
        /// Поле для признака возможности переключения контента.
        /// </summary>
        private bool _CanSwitchContent;

        /// <summary>
        /// Поле признака возможности редактирования контента.
        /// </summary>
        private Nullable<bool> _IsEditableContent;

        /// <summary>
        /// Поле признака возможности редактирования вложенного контейнера.
        /// </summary>
        protected Nullable<bool> _IsEditableSubContainer;

        /// <summary>
        /// Поле, определяющее типы узлов контейнера для вложенного в него через подстановку контейнера.
        /// </summary>
        protected Type[] _NodesTypeSubContainer;

        /// <summary>
        /// Поле для флага событийно определяемого статуса активности.
        /// </summary>
        private bool _IsActiveDisabledField;

        /// <summary>
        /// Поле, определяющее признак активности.
        /// </summary>
        private bool _IsActive = true;

        /// <summary>
        /// Поле, определяющее статус раскрытости содержимого (ветви) данной единицы. 
        /// По умолчанию - <see langword="true"/>.
        /// </summary>
        private bool _IsOpen = true;

        /// <summary>
        /// Поле, хранящее данные о режиме работы единицы.
        /// </summary>
        protected UnitableManagerObject _Mode;

        /// <summary>
        /// Поле, определяющее признак обернутости элемента.
        /// </summary>
        private bool _IsWrapped;

        /// <summary>
        /// Поле, хранящее данные о родительской группе.
        /// </summary>
        private IUnitableGroup _GroupOwner;

        /// <summary>
        /// Поле, хранящее данные о хэш-коде группы.
        /// </summary>
        private int _GroupOwnerHashCode;

        /// <summary>
        /// Поле, определяющее признак использования значений по умолчанию при сбросе набора данных контейнера на стандартные значения.
        /// </summary>
        protected bool _IsDefaultResetData = true;

        /// <summary>
        /// Поле для события <see cref="IsActiveChanged"/>.
        /// </summary>
        private EventHandler _IsActiveChanged;

        /// <summary>
        /// Команда разворачивания всех вложенных подузлов узла.
        /// </summary>
        private ICommand _ExpandAllCommand;

        /// <summary>
        /// Команда сброса данных содержимого (поддерева) данной единицы.
        /// </summary>
        private ICommand _ResetDataCommand;

        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        public UnitableContainer() : this(null) { }
        /// <summary>
        /// Конструктор для задания идентификатора, данных описателей, возможности переключения контента, 
        /// типов возможных подузлов и типов возможных подузлов вложенного контейнера.
        /// </summary>
        /// <param name="id">Идентификатор контейнера.</param>
        /// <param name="description">Описание.</param>
        /// <param name="descriptionExtended">Расширенное описание.</param>
        /// <param name="canSwitchContent">Признак возможности переключения контента 
        /// (приоритет данного значения признака все служебные проверки; не совместно с isEditableContent и isEditableSubContainer).</param>
        /// <param name="isEditableContent">Исходное значение признака редактируемости контента 
        /// (только при canSwitchContent = true; если значение null - изначально контейнер содержит вложенный контейнер).</param>
        /// <param name="isEditableSubContainer">Исходное значение признака редактируемости вложенного контейнера 
        /// (только при canSwitchContent = true и isEditableContent = null).</param>
        /// <param name="nodesType">Типы возможных подузлов.</param>
        /// <param name="subContainerNodesType">Типы возможных подузлов вложенного контейнера.</param>
        public UnitableContainer(string id,
                LocalString description = null,
                LocalString descriptionExtended = null,
                bool canSwitchContent = false,
                Nullable<bool> isEditableContent = false,
                Nullable<bool> isEditableSubContainer = false,
                Type[] nodesType = null,
                Type[] subContainerNodesType = null) : base(id, description, descriptionExtended, nodesType, 8)
        {
            this.Version = "1.0.0";

            this.Designer = new DesignerData(this);

            this._CanSwitchContent = canSwitchContent;
            this._IsEditableContent = isEditableContent;
            this._IsEditableSubContainer = isEditableSubContainer;

            this._NodesTypeSubContainer = subContainerNodesType;

            this.Markup = new UnitableMarkup();
            this.MarkupTemplateManager = new UnitableMarkupTemplateManager(this);

            this.DataParameters = new UnitableDataParameters();

            // Mode is created in PreInit, which this code relies on having run inside the base
            // constructor; otherwise Mode would be null here.
            this.Mode.PropertyChanged += this.Mode_PropertyChanged;
            // Sets IsReadOnlyIdentifer once from the initial lock state; after this,
            // Mode_PropertyChanged keeps it in step whenever IsLocked changes.
            this.SetIsReadOnlyIdentifer();

            this.OnBeforeFillTemplate();
            // The template hooks run last in the constructor, after Markup, MarkupTemplateManager,
            // DataParameters and the Mode handler exist, so overrides may use them. They run
            // before any derived constructor body, so derived fields set there are not yet
            // assigned inside these hooks.
            this.FillTemplate();
            this.OnTemplateFilled();
        }

        /// <summary>
        /// Разметка внешнего вида окна активизации элемента при работе в графическом режиме.
        /// </summary>
        public UnitableMarkup Markup { get; private set; }

        /// <summary>
        /// Родительская группа.
        /// </summary>
        public IUnitableGroup GroupOwner
        {
            get { return this._GroupOwner; }
            set
            {
                if (this.SetPropertyValue(nameof(this.GroupOwner), value, ref this._GroupOwner))
                {
                    // The hash code is cached so that GroupOwnerHashCode can be read and bound
                    // without touching the group; it is 0 when there is no owner, and its change
                    // is raised only when the owner really changes.
                    this._GroupOwnerHashCode = (this._GroupOwner == null) ? 0 : this._GroupOwner.GetHashCode();
                    this.OnPropertyChanged(nameof(this.GroupOwnerHashCode));
                }
            }
        }
        /// <summary>
        /// Хэш-код родительской группы.
        /// </summary>
        public int GroupOwnerHashCode { get { return this._GroupOwnerHashCode; } }

        /// <summary>
        /// Вложенный контейнер данной единицы.
        /// </summary>
        public virtual IUnitable SubContainer
        {
            // By default the container is its own sub-container; derived types that wrap another
            // unit override this.
            get { return this; }
        }

        /// <summary>
        /// Версия исходного набора данных.
        /// </summary>
        public string Version { get; protected set; }

        /// <summary>
        /// Статус раскрытости содержимого (ветви) данной единицы. 
        /// По умолчанию - <see langword="true"/>.
        /// </summary>
        public bool IsOpen
        {
            get { return this._IsOpen; }
            set { this.SetProperty(nameof(this.IsOpen), value, ref this._IsOpen); }
        }

        /// <summary>
        /// Параметры набора данных.
        /// </summary>
        public UnitableDataParameters DataParameters { get; private set; }

        /// <summary>
        /// Менеджер шаблонов операции графической разметки.
        /// </summary>
        public UnitableMarkupTemplateManager MarkupTemplateManager { get; private set; }

        /// <summary>
        /// Данные дизайнера.
        /// </summary>
        public DesignerData Designer { get; private set; }

        /// <summary>
        /// Признак, определяющий, является ли данная единица обертывающей -> оборачивает ли она вложенную единицу.
        /// </summary>
        public virtual bool IsWrapper { get { return false; } }
        /// <summary>
        /// Признак, определяющий, является ли данная единица обернутой.
        /// </summary>
        public bool IsWrapped
        {
            get { return this._IsWrapped; }
            set { this.SetProperty(nameof(this.IsWrapped), value, ref this._IsWrapped); }
        }

        /// <summary>
        /// Типы возможных вложенных узлов текущего контейнера.
        /// </summary>
        public IList<Node> NodeTemplates { get { return this.GetNodeTemplates(); } }

        /// <summary>
        /// Признак возможности переключения контента.
        /// </summary>
        public bool CanSwitchContent
        {
            get { return this._CanSwitchContent; }
        }
        /// <summary>
        /// Признак возможности редактирования контента.
        /// </summary>
        public Nullable<bool> IsEditableContent
        {
            get { return this._IsEditableContent; }
            set
            {
                // IsEditableContent can change only when content switching was allowed at
                // construction and the unit is in constructor mode; any other set throws, even
                // when the value would not change.
                if (this.CanSwitchContent && this.Mode.IsConstructor)
                {
                    // OnIsEditableContentChanged fires only when the stored value actually
                    // changes, so setting the same value again does not rebuild content.
                    if (this.SetPropertyValue(nameof(this.IsEditableContent), value, ref this._IsEditableContent))
                    { this.OnIsEditableContentChanged(value); }
                }
                else
                { throw new InvalidOperationException("Установка свойства возможна только для элементов с переключаемым контентом в режиме конструктора."); }
            }
        }

        /// <summary>
        /// Признак, определяющий, является ли данная единица активной (доступной для работы) или нет.
        /// </summary>
        public bool IsActive
        {
            // IsActive reads false whenever the derived IsActiveDisabled is true, but the stored
            // _IsActive is kept, so the earlier state comes back once the flag clears.
            get { return !this._IsActiveDisabledField && this._IsActive; }
            set
            {
                // While IsActiveDisabled is true the setter throws instead of storing the value;
                // SetXml writes _IsActive directly in that case for this reason.
                if (!this._IsActiveDisabledField)
                { if (SetPropertyValue(nameof(this.IsActive), value, ref this._IsActive)) { this.OnIsActiveChanged(); } }
                else
                { throw new System.InvalidOperationException("Установка свойства IsActive возможна только при значении свойства IsActiveDisabled в false"); }
            }
        }

        #region Container Properties

        /// <summary>
        /// Свойство, определяющее описание контейнера.
        /// </summary>
        private StringProperty ContainerDescription { get; set; }
        /// <summary>
        /// Свойство, определяющее расширенное описание контейнера.
        /// </summary>
        private StringProperty ContainerDescriptionExtended { get; set; }
        /// <summary>
        /// Свойство, определяющее комплексное описание контейнера.
        /// </summary>
        private StringProperty ContainerDescriptionComplex { get; set; }

        /// <summary>
        /// Идентификатор редактируемости единицы.
        /// </summary>
        private static readonly NodeIdentifer Identifer_IsEditable = new NodeIdentifer(nameof(IsEditable));
        /// <summary>
        /// Each property pairs a static identifier with a localized name; the identifier is taken
        /// from the property name, so renaming a property also changes its identifier.
        /// </summary>
        private static readonly LocalString Localization_IsEditable = BaseLocalization.Common.Editable();
        /// <summary>
        /// Свойство редактируемости элемента.
        /// </summary>
        public NullableBooleanProperty IsEditable { get; private set; }

        /// <summary>
        /// Идентификатор доступности по полю активности.
        /// </summary>
        private static readonly NodeIdentifer Identifer_IsActiveDisabled = new NodeIdentifer(nameof(IsActiveDisabled));
        /// <summary>
        /// The display name is the localized "enabled" text although the property means that the
        /// unit cannot be active.
        /// </summary>
        private static readonly LocalString Localization_IsActiveDisabled = BaseLocalization.Common.Enabled();
        /// <summary>
        /// Свойство, определяющее, что элемент не может быть активным.
        /// </summary>
        public BooleanProperty IsActiveDisabled { get; private set; }

        /// <summary>
        /// Идентификатор описания единицы.
        /// </summary>
        private static readonly NodeIdentifer Identifer_ContainerDescription = new NodeIdentifer(nameof(ContainerDescription));
        private static readonly LocalString Localization_ContainerDescription = BaseLocalization.Common.Description();
        /// <summary>
        /// Идентификатор расширенного описания единицы.
        /// </summary>
        private static readonly NodeIdentifer Identifer_ContainerDescriptionExtended = new NodeIdentifer(nameof(ContainerDescriptionExtended));
        private static readonly LocalString Localization_ContainerDescriptionExtended = BaseLocalization.Common.DescriptionExtended();
        /// <summary>
        /// Идентификатор комплексного описания единицы.
        /// </summary>
        private static readonly NodeIdentifer Identifer_ContainerDescriptionComplex = new NodeIdentifer(nameof(ContainerDescriptionComplex));
        private static readonly LocalString Localization_ContainerDescriptionComplex = BaseLocalization.Common.DescriptionComplex();
        #endregion

        /// <summary>
        /// Режим работы единицы.
        /// </summary>
        public UnitableManagerObject Mode { get { return this._Mode; } }

        /// <summary>
        /// Метод сброса данных на значения по умолчанию.
        /// </summary>
        /// <param name="constructor">При <see langword="false"/> - устанавливается только значение данных, <see langword="true"/> - устанавливается и IsEdit.</param>
        public void ResetData(bool constructor)
        { this.OfType<IUnitable>().ForEach(x => { x.ResetData(constructor); }); }

        /// <summary>
        /// Метод генерации содержимого по умолчанию.
        /// </summary>
        public void GenerateDefault(bool setData = true)
        {
            // Generation runs inside Mode.Evaluate with false. Items are added without resetting
            // their data, and then, if requested, the whole subtree is reset once in constructor
            // mode.
            Mode.Evaluate(false, () =>
            {
                this.GenerateDefaultItems(false);
                if (setData) { ResetData(true); }
            });
        }

        /// <summary>
        /// Обработчик изменения состояния активности.
        /// Используется для синхронизации общего состояния активности.
        /// </summary>
        public event EventHandler IsActiveChanged { add { this._IsActiveChanged += value; } remove { this._IsActiveChanged -= value; } }

        /// <summary>
        /// Метод обновления статуса группы в данной единице контейнере.
        /// </summary>
        public void UpdateGroupManager()
        {
            // Marks only the first group that reports IsActiveGroup as the first active group and
            // clears the mark on every other group, so exactly one group or none carries it.
            // Non-group children are skipped.
            var firstActiveFound = false;
            int l = this.Count;
            for (int i = 0; i < l; i++)
            {
                IUnitableGroup ug = this[i] as IUnitableGroup;
                if (ug != null)
                {
                    if (!firstActiveFound && ug.IsActiveGroup)
                    {
                        firstActiveFound = true;
                        ug.IsFirstActiveGroup = true;
                    }
                    else
                    { ug.IsFirstActiveGroup = false; }
                }
            }
        }

        #region Protected methods

        /// <summary>
        /// Перегружаемый метод предварительной инициализации единицы.
        /// </summary>
        protected override void PreInit()
        {
            base.PreInit();

            // Mode is built here, before InitProperties and the constructor body, because the
            // constructor subscribes to it and other code reads it during setup.
            this._Mode = new UnitableManagerObject(this);
        }

        /// <summary>
        /// Метод, переопределяемый для выполнения операций инициализации элементов контейнера.
        /// </summary>
        protected override void InitProperties()
        {
            base.InitProperties();

            // IsEditable is a nullable value, and a null output is what IsSibling uses to exclude
            // a unit from sibling lists.
            this.IsEditable = new NullableBooleanProperty(Identifer_IsEditable, Localization_IsEditable, null, true, true, true);

            this.IsActiveDisabled = new BooleanProperty(Identifer_IsActiveDisabled, Localization_IsActiveDisabled, null, false, true, true);
            // The handler stores the computed output in _IsActiveDisabledField, so a formula bound
            // to IsActiveDisabled switches activity without calling the IsActive setter.
            this.IsActiveDisabled.ValueOutChanged += this.IsActiveDisabled_ValueOutChanged;

            // The description properties are initialised from the current node values here and are
            // then kept in step by the two OnDescription...ChangedSuccefully overrides.
            this.ContainerDescription = new StringProperty(Identifer_ContainerDescription, Localization_ContainerDescription, null, this.Description);
            this.ContainerDescriptionExtended = new StringProperty(Identifer_ContainerDescriptionExtended, Localization_ContainerDescriptionExtended, null, this.DescriptionExtended);
            this.ContainerDescriptionComplex = new StringProperty(Identifer_ContainerDescriptionComplex, Localization_ContainerDescriptionComplex, null, this.GetComplexDescription());

            this.AddProperty(this.IsEditable, this.IsActiveDisabled,
                this.ContainerDescription, this.ContainerDescriptionExtended, this.ContainerDescriptionComplex);
        }

        /// <summary>
        /// Перегружаемый метод обработки успешного изменения значения
        /// свойства описания единицы.
        /// </summary>
        protected override void OnDescriptionChangedSuccefully()
        {
            base.OnDescriptionChangedSuccefully();

            this.ContainerDescription.Data = this.Description;
            // The complex description depends on both descriptions, so it is rebuilt whenever
            // either one changes.
            this.ContainerDescriptionComplex.Data = this.GetComplexDescription();
        }
        /// <summary>
        /// Перегружаемый метод обработки успешного изменения значения
        /// свойства расширенного описания единицы.
        /// </summary>
        protected override void OnDescriptionExtendedChangedSuccefully()
        {
            base.OnDescriptionExtendedChangedSuccefully();

            this.ContainerDescriptionExtended.Data = this.DescriptionExtended;
            this.ContainerDescriptionComplex.Data = this.GetComplexDescription();
        }

        /// <summary>
        /// Перегружаемый метод, проверяющий возможность проведения операции над узлами.
        /// </summary>
        /// <param name="oldItems">Исходнуе узлы.</param>
        /// <param name="newItems">Итоговые узлы.</param>
        /// <returns>Возвращает null, если операция возможна, или строку с описанием причины её невозможности.</returns>
        protected override string ValidateOperation(Node[] oldItems, Node[] newItems)
        {
            string s = base.ValidateOperation(oldItems, newItems);
            if (String.IsNullOrEmpty(s))
            {
                // Проверки для удаления
                if (oldItems.Length > 0)
                {
                    // Removal is refused when any unit among the old items is locked. Checks are
                    // made only when the base validation passed, and the first error found is
                    // returned.
                    if (oldItems.OfType<IUnitable>().Any(x => x.Mode.IsLocked)) { s = "Невозможно удалить заблокированный объект"; }
                }
            }
            return s;
        }

        /// <summary>
        /// Метод обновления локализации локализуемого объекта.
        /// </summary>
        public override void UpdateLocalization()
        {
            base.UpdateLocalization();

            this.MarkupTemplateManager.UpdateLocalization();
        }

        /// <summary>
        /// Перегружаемый метод, получающий xml корневого представления из текущего состояния объекта.
        /// </summary>
        /// <param name="element">Корневое представление.</param>
        protected override void SetRootCurrentXml(XElement element, XSerializableMode mode)
        {
            // The full root form is used in System mode, for user instance data, or for a root
            // container; otherwise the reduced form is used. GetRootCurentXml applies the same
            // rule so that saving and loading match.
            SetRootXml(this, element, mode, mode == XSerializableMode.System || this.Mode.IsUserInstanceData() || this.Parent == null);
        }

        /// <summary>
        /// Перегружаемый метод задания состояния объекта из xml
        /// <para>Вслучае успеха сохраняет переданное представление в поле элемента.</para>
        /// </summary>
        /// <param name="element">Поддерево элемента хранения информации c представлением текущего контейнера.</param>
        public override void SetXml(XElement element, XSerializableMode mode)
        {
            // IsEditableContent is read from XML only in System mode and only for switchable
            // units; it is written to the field directly, because the property setter would throw
            // outside constructor mode and would also fire the change hook.
            if (mode == XSerializableMode.System && this.CanSwitchContent)
            { this._IsEditableContent = element.GetAttributeDataOrDefault<Nullable<bool>>("IsEditableContent", null); }
            // Mode flags are stored only on the root container, so nested containers keep whatever
            // Mode holds; they are read before base.SetXml so that children load under the root's
            // settings.
            if (this.Parent == null)
            {
                this.Mode.IsPlainMode = element.GetAttributeDataOrDefault<Nullable<bool>>("IsPlainMode", null);
                this.Mode.IsPrimaryValue = element.GetAttributeDataOrDefault<bool>("IsPrimaryValue", false);
                this.Mode.IsExtendedValueLogic = element.GetAttributeDataOrDefault<bool>("IsExtendedValueLogic", false);
            }

            base.SetXml(element, mode);

            // A missing IsOpen or IsActive attribute means true. This matches GetXml, which leaves
            // out attributes that hold the default.
            this.IsOpen = element.GetAttributeDataOrDefault<bool>("IsOpen", true);
            var temp = element.GetAttributeDataOrDefault<bool>("IsActive", true);
            // When activity is disabled by formula, the stored value is restored quietly; the
            // public setter would throw in that state.
            if (this._IsActiveDisabledField) { this._IsActive = temp; }
            else { this.IsActive = temp; }

            // Markup and MarkupTemplateManager receive the child element even when it is missing,
            // so a null element must be handled on their side. Designer, by contrast, is read only
            // when its element exists.
            this.Markup.SetXml(element.Element("Markup"));
            this.MarkupTemplateManager.SetXml(element.Element("MarkupTemplateManager"));
            this.DataParameters.ActiveTest = element.GetDataOrDefault<string>("DataParameters_ActiveTest", null);

            var designer = element.Element("Designer");
            if (designer != null)
            { this.Designer.SetXml(designer, mode); }

            // User-mode XML loads into the user values, which a root left in constructor mode would
            // hide behind the constructor values; the root takes the mode it was read in, as
            // UnitableContainerManager sets it.
            if (this.Parent == null)
            { this.Mode.IsConstructor = mode == XSerializableMode.System; }
        }

        /// <summary>
        /// Перегружаемый метод, получающий корневое состояние объекта в xml.
        /// </summary>
        /// <returns>Возвращает состояние объекта в xml.</returns>
        protected override XElement GetRootCurentXml(XSerializableMode mode)
        {
            return GetRootXml(this, mode, mode == XSerializableMode.System || this.Mode.IsUserInstanceData() || this.Parent == null);
        }

        /// <summary>
        /// Перегружаемый метод получения состояния объекта в xml.
        /// </summary>
        /// <returns>Возвращает состояние объекта в xml.</returns>
        public override XElement GetXml(XSerializableMode mode)
        {
            XElement element = base.GetXml(mode);

            if (this.Parent == null)
            {
                // Version and the Mode flags are written only for the root, mirroring SetXml.
                element.SetData(this.Version, "@Version");
                element.SetDataOrDefault(this.Mode.IsPlainMode, null, "@IsPlainMode");
                element.SetDataOrDefault(this.Mode.IsPrimaryValue, false, "@IsPrimaryValue");
                element.SetDataOrDefault(this.Mode.IsExtendedValueLogic, false, "@IsExtendedValueLogic");
            }

            element.SetDataOrDefault(this.IsOpen, true, "@IsOpen");
            // The raw _IsActive is saved rather than IsActive, so a formula-disabled state is not
            // stored as inactive.
            element.SetDataOrDefault(this._IsActive, true, "@IsActive");

            element.Add(this.Markup.GetXml("Markup"));
            element.Add(this.MarkupTemplateManager.GetXml());
            element.SetDataOrDefault(this.DataParameters.ActiveTest, null, "DataParameters_ActiveTest");

            element.Add(this.Designer.GetXml(mode));
            // This is written with the same System-mode and switchable check as SetXml, so the
            // attribute is read back under the same conditions it is saved. A null value is left
            // out, and on load it also comes back as null.
            if (mode == XSerializableMode.System && this.CanSwitchContent)
            { element.SetDataOrDefault(this.IsEditableContent, null, "@IsEditableContent"); }
            return element;
        }

        /// <summary>
        /// Метод получения комплексного описания.
        /// </summary>
        /// <returns>Возвраящет строку комплексного описания.</returns>
        private string GetComplexDescription()
        {
            // For example, Description "A" with DescriptionExtended "B" gives "[A] B"; with an
            // empty extended description the result is just "A".
            if (!String.IsNullOrEmpty(this.DescriptionExtended)) { return "[" + this.Description + "] " + this.DescriptionExtended; }
            return this.Description;
        }

        /// <summary>
        /// Метод, вызываемый при изменении значения признака возможности редактирования контента.
        /// </summary>
        /// <param name="value">Значение признака редактирования.</param>
        protected virtual void OnIsEditableContentChanged(Nullable<bool> value)
        { }

        /// <summary>
        /// Метод, определяющий значение свойства IsReadOnlyIdentifer
        /// для заблокированного объекта.
        /// </summary>
        private void SetIsReadOnlyIdentifer()
        { this.SetProperty(nameof(this.IsReadOnlyIdentifer), this.Mode.IsLocked, ref this._IsReadOnlyIdentifer); }

        /// <summary>
        /// Метод добавления копии указанной единицы в текущую на следующий элемент.
        /// </summary>
        /// <param name="node">Единица копирования.</param>
        /// <param name="setData">Вызвать ли сброс набора данных вставляемого узла в стандартные значения.</param>
        /// <returns>Возвращает добавленную единицу.</returns>
        protected virtual Node AddClone(Node node, bool setData)
        {
            // The clone is inserted by the base command. A container gets its default content at
            // once, and setData decides whether its data is reset too.
            var unitable = base.AddCloneCommandEval(node);
            if (unitable is UnitableContainer) { ((UnitableContainer)unitable).GenerateDefault(setData); }
            return unitable;
        }

        /// <summary>
        /// Статический метод генерации набора единиц по умолчанию.
        /// </summary>
        /// <param name="container">Контейнер для генерации.</param>
        /// <param name="isOpen">Устанавливаемый признак открытости.</param>
        /// <param name="setData">Вызвать ли сброс набора данных вставляемого узла в стандартные значения.</param>
        /// <param name="defaultTypes">Типы единиц, используемых для генерации, в порядке приоритета.</param>
        protected static void GenerateDefault(UnitableContainer container, Nullable<bool> isOpen, bool setData, params Type[] defaultTypes)
        {
            // Advanced containers are regenerated only when the visual mode is advanced.
            if (!container.IsAdvanced || UnitableMode.Visual.IsAdvanced)
            {
                // A null IsEditableContent counts as editable here, so content that holds a
                // sub-container is regenerated too; only an explicit false skips it.
                if (container.IsEditableContent.GetValueOrDefault(true))
                {
                    // Existing children are always removed before generation; if no template
                    // matches and there are no templates, the container stays empty.
                    container.Clear();

                    bool anyTemplateMatched = false;
                    // Every default type that has a template gets one clone, in the order given;
                    // the first template is used only when none matched.
                    foreach (var defaultType in defaultTypes)
                    {
                        var t = container.NodeTemplates.FirstOrDefault(x => x.GetType() == defaultType);
                        if (t != null)
                        {
                            container.AddClone(t, setData);
                            anyTemplateMatched = true;
                        }
                    }
                    if (!anyTemplateMatched)
                    {
                        var t = container.NodeTemplates.FirstOrDefault();
                        if (t != null) { container.AddClone(t, setData); }
                    }
                    // A null isOpen leaves the open state of each new container as it was created.
                    if (isOpen.HasValue) { container.OfType<UnitableContainer>().ForEach(x => { x.IsOpen = isOpen.Value; }); }
                }
            }
        }

        /// <summary>
        /// Метод генерации содержимого контейнера по умолчанию.
        /// </summary>
        /// <param name="setData">Вызвать ли сброс набора данных вставляемого узла в стандартные значения.</param>
        protected virtual void GenerateDefaultItems(bool setData)
        { }

        /// <summary>
        /// One shared empty array is returned by default, so callers must not try to add to the
        /// result.
        /// </summary>
        protected static readonly Node[] _EmptyNodeTemplates = new Node[0];
        /// <summary>
        /// Метод получения типов возможных вложенных узлов текущего контейнера.
        /// </summary>
        /// <returns>Возвращает типы возможных вложенных узлов текущего контейнера.</returns>
        protected virtual IList<Node> GetNodeTemplates()
        { return _EmptyNodeTemplates; }

        protected override Type GetNodesBaseType()
        { return typeof(IUnitable); }

        /// <summary>
        /// Метод, вызываемый для выполнения операций до заполнения шаблона единицы.
        /// </summary>
        protected virtual void OnBeforeFillTemplate()
        { }

        /// <summary>
        /// Метод заполнения инициализационного шаблона.
        /// </summary>
        protected virtual void FillTemplate()
        { }

        /// <summary>
        /// Метод, вызываемый после заполнения шаблона единицы.
        /// </summary>
        protected virtual void OnTemplateFilled()
        { }
        #endregion

        #region Event methods

        /// <summary>
        /// Метод, просещивающий узел для определения того,
        /// является ли он группировочным для данного.
        /// </summary>
        /// <param name="node">Проверяемый узел.</param>
        /// <returns>Возвращает <see langword="true"/>, если узел является групивочным для данного,
        /// иначе возвращает <see langword="false"/>.</returns>
        private static bool IsSibling(Node node)
        {
            var unitable = node as IUnitable;
            // A unit takes part in sibling navigation only when its IsEditable output is not null;
            // any node that is not a unit always does.
            if (unitable != null) { return unitable.IsEditable.ValueOut.Data != null; }
            return true;
        }

        /// <summary>
        /// Метод, вызываемый при изменении состояния активности. Используется
        /// для синхронизации общего состояния активности.
        /// </summary>
        private void OnIsActiveChanged()
        {
            if (this._IsActiveChanged != null) { this._IsActiveChanged(this, EventArgs.Empty); }
        }

        /// <summary>
        /// Обработчик изменения состояния режима работы контейнера.
        /// </summary>
        /// <param name="sender">Отправитель изменения.</param>
        /// <param name="e">Данные изменения.</param>
        protected virtual void Mode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        { if (e.PropertyName == "IsLocked") { this.SetIsReadOnlyIdentifer(); } }

        /// <summary>
        /// Обработчик изменения выходного значения состояния IsActiveDisabled через вычисляемую зависимость.
        /// </summary>
        /// <param name="sender">Отправитель события.</param>
        /// <param name="e">Данные события.</param>
        private void IsActiveDisabled_ValueOutChanged(object sender, ValueOutArgs e)
        {
            // The change of IsActive is raised only when the effective value flips; for example,
            // disabling a unit that is already inactive raises nothing.
            var last = this.IsActive;
            this._IsActiveDisabledField = (bool)e.ValueOut.Data;
            if (last != this.IsActive) { this.OnPropertyChanged(nameof(this.IsActive)); this.OnIsActiveChanged(); }
        }
        #endregion

        #region Base override

        /// <summary>
        /// Метод получения коллекции братских узлов (с фильтром статус активности).
        /// </summary>
        /// <param name="context">Контекст получения братских узлов.</param>
        /// <param name="upside">Направление поиска с учетом положения переданного узла в списке группы братских узлов.
        /// <para><see langword="true"/> - Выше узла контекста.</para>
        /// <para><see langword="false"/> - Ниже узла контекста.</para></param>
        /// <returns>Возвращает список братских узлов.</returns>
        protected override IEnumerable<Node> GetElementSiblingCollection(Node context, bool upside)
        {
            // When the context itself is not a sibling, none are returned; otherwise nodes that
            // are not siblings are filtered out of the base result.
            if (!IsSibling(context)) { return new Node[0]; }
            return base.GetElementSiblingCollection(context, upside).Where(x => IsSibling(x));
        }
        #endregion

        #region Add Clone Command

        /// <summary>
        /// Sealed so that every clone made through the command goes through AddClone, with its data
        /// reset to defaults.
        /// </summary>
        protected sealed override Node AddCloneCommandEval(object obj) { return this.AddClone(obj as Node, true); }
        protected override bool AddCloneCommandEvalEnabled(object obj)
        {
            if (!base.AddCloneCommandEvalEnabled(obj)) { return false; }
            var unitable = obj as IUnitable;
            if (unitable != null)
            {
                string active = unitable.IsActiveDisabled.DerivedFormula;
                if (!String.IsNullOrEmpty(active))
                {
                    var parent = GetDerivedParent(this);
                    if (parent != null)
                    {
                        // The IsActiveDisabled formula is evaluated against the derived parent
                        // with "[@]" removed; a true result blocks the clone. An invalid result, a
                        // result that is not bool, or no parent allows it.
                        var o = ItemFormula.CalculateFormula(parent, active.Replace("[@]", ""));
                        if (o.IsValid)
                        {
                            var value = o.Data; if (value is bool) { return !(bool)value; }
                        }
                    }
                }
            }
            return true;
        }
        #endregion

        #region Unitable Commands

        #region Expand All Command (Unitables)

        public ICommand ExpandAllCommand
        {
            get
            {
                // The command is created lazily once and cached, so bindings always get the same
                // instance.
                this._ExpandAllCommand = this._ExpandAllCommand ?? new RelayCommand(param => { this.ExpandAllCommandCommandEval(); });
                return this._ExpandAllCommand;
            }
        }
        private void ExpandAllCommandCommandEval()
        {
            var unitables = this.EnumerateContent(false).OfType<UnitableContainer>().ToArray();
            // This toggles the whole subtree: if any container below is closed, all are opened; if
            // all are open, all are closed. The container itself is passed as false to
            // EnumerateContent.
            bool expand = unitables.Any(x => !x.IsOpen);
            unitables.ForEach(x => { x.IsOpen = expand; });
        }

        #endregion

        #region ResetData Command

        /// <summary>
        /// Команда сброса данных на значения по умолчанию.
        /// Если параметр - false - IsEditable элементов не устанавливать.
        /// </summary>
        public ICommand ResetDataCommand
        {
            get
            {
                // Any parameter that is not a bool, including null, counts as true, which means a
                // constructor reset that also sets IsEdit.
                this._ResetDataCommand = this._ResetDataCommand ?? new RelayCommand(param => ResetData((param is bool) ? (bool)param : true));
                return this._ResetDataCommand;
            }
        }
        #endregion

        #region ItemFilter

        /// <summary>
        /// Фильтр - исключает контейнер проверок.
        /// </summary>
        public Predicate<Object> ItemFilter_TestContainerInvert
        { get { return new Predicate<System.Object>((Object node) => { return !(node is ITestContainer); }); } }
        /// <summary>
        /// Фильтр - исключает контейнер груп.
        /// </summary>
        public Predicate<Object> ItemFilter_UnitContainerInvert
        { get { return new Predicate<System.Object>((Object node) => { return !(node is UnitContainer); }); } }
        /// <summary>
        /// Фильтр - проябливает только контейнеры груп.
        /// </summary>
        public Predicate<Object> ItemFilter_UnitContainer
        { get { return new Predicate<System.Object>((Object node) => { return node is UnitContainer; }); } }

        /// <summary>
        /// Фильтр активных элементов.
        /// </summary>
        public Predicate<Object> ItemFilter_IsActive
        { get { return new Predicate<System.Object>(delegate(Object node) { IUnitable unitable = node as IUnitable; return unitable != null && unitable.IsActive; }); } }
        /// <summary>
        /// Фильтр для вывода группировок элементов с обновлением своего состояния.
        /// </summary>
        public Predicate<Object> ItemFilter_Grouped
        {
            get
            {
                // Used as a view filter, this has a side effect: each group is refreshed through
                // UpdateGroup while it is being hidden.
                return new Predicate<Object>(delegate(Object node)
                {
                    if (node is IUnitableGroup)
                    {
                        ((IUnitableGroup)node).UpdateGroup();
                        return false;
                    }
                    return true;
                });
            }
        }
        #endregion
        #endregion
    }
}
