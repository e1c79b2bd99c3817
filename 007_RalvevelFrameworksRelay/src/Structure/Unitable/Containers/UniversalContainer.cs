/*
 * Provides the base for testable containers: InitProperties gets a test manager from the
 * overridable GetTestManager and exposes its valid, error and empty counters and its date as
 * read-only properties. The container subscribes to the manager's change events, so those
 * properties are refreshed whenever the manager reports new values. It also creates the Scheme
 * unit, the SchemeTemplates group (attached as a ghost) and a SchemeManager bound to this
 * container. XML saving writes a Schemes element, holding the selected scheme id and the template
 * group, only for a container with no parent. Loading reads that element back before the base load
 * runs.
 */
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Models.Schemes;
using Ralvevel.Frameworks.Relay.Numeric;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Properties;
using Ralvevel.Frameworks.Relay.Xml;
using System;
using System.Xml.Linq;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers
{
    public abstract class UniversalContainer : UnitableSwitchableContainer, ITestableContainer
    {
        /// <summary>
        /// Static identifiers and localized labels are shared by every instance, so each
        /// container's properties use the same names.
        /// </summary>
        private static readonly NodeIdentifer Identifer_TestManager = new NodeIdentifer("TestManager");
        private static readonly NodeIdentifer Identifer_CounterValid = new NodeIdentifer("CounterValid");
        private static readonly NodeIdentifer Identifer_CounterError = new NodeIdentifer("CounterError");
        private static readonly NodeIdentifer Identifer_CounterEmpty = new NodeIdentifer("CounterEmpty");
        private static readonly NodeIdentifer Identifer_DateHM = new NodeIdentifer("DateHM");
        private static readonly NodeIdentifer Identifer_DateDMY = new NodeIdentifer("DateDMY");

        private static readonly LocalString Localization_CounterValid = BaseLocalization.Tests.ValidSym();
        private static readonly LocalString Localization_CounterError = BaseLocalization.Tests.ErrorSym();
        private static readonly LocalString Localization_CounterEmpty = BaseLocalization.Tests.EmptySym();
        private static readonly LocalString Localization_DateHM = BaseLocalization.Tests.DateHM();
        private static readonly LocalString Localization_DateDMY = BaseLocalization.Tests.DateDMY();

        public NumericProperty CounterValid { get; private set; }
        public NumericProperty CounterError { get; private set; }
        public NumericProperty CounterEmpty { get; private set; }

        public StringProperty DateHM { get; private set; }
        public StringProperty DateDMY { get; private set; }

        /// <summary>
        /// Set only by SetXml from the Selected attribute; it keeps its previous value when a
        /// loaded Schemes element has no such attribute.
        /// </summary>
        public String SchemeSelectedId
        {
            get;
            private set;
        }

        /// <summary>
        /// Holds whatever GetTestManager returned; subclasses may also replace it through the
        /// protected setter.
        /// </summary>
        public TestManagerBase TestManager { get; protected set; }

        public SchemeGroup SchemeTemplates { get; private set; }
        public SchemeManagerObject SchemeManager { get; private set; }

        public Units.Basic.SchemeUnit Scheme { get; private set; }

        #region Конструкторы

        public UniversalContainer() : this(null, null, null, false) { }

        public UniversalContainer(string id, LocalString description = null, LocalString descriptionExtended = null, bool canSwitchContent = false,
                                    Boolean? isEditableContent = false, Boolean? isEditableSubContainer = false,
                                    Type[] nodesType = null, Type[] subContainerNodesType = null)
            : base(id, description, descriptionExtended, canSwitchContent, isEditableContent, isEditableSubContainer, nodesType, subContainerNodesType) { }

        #endregion

        /// <summary>
        /// The test manager is obtained first because the counter properties are seeded with its
        /// current counter values and its events are wired here.
        /// </summary>
        protected override void InitProperties()
        {
            base.InitProperties();

            TestManager = GetTestManager(Identifer_TestManager);

            // Добавляем свойство VALID
            CounterValid = new NumericProperty(Identifer_CounterValid, Localization_CounterValid, null, TestManager.CounterValid, false, false, true);

            // Добавляем свойство ERROR
            CounterError = new NumericProperty(Identifer_CounterError, Localization_CounterError, null, TestManager.CounterError, false, false, true);

            // Добавляем свойство EMPTY
            CounterEmpty = new NumericProperty(Identifer_CounterEmpty, Localization_CounterEmpty, null, TestManager.CounterEmpty, false, false, true);

            // Both date properties start with null data and get text only when DateChanged fires.
            DateHM = new StringProperty(Identifer_DateHM, Localization_DateHM, null, null, false, false, true);
            DateDMY = new StringProperty(Identifer_DateDMY, Localization_DateDMY, null, null, false, false, true);

            TestManager.CountersChanged += TestManager_CountersChanged;
            TestManager.DateChanged += TestManager_DateChanged;

            AddProperty(TestManager, CounterValid, CounterError, CounterEmpty, DateDMY, DateHM);

            // SchemeTemplates is attached as a ghost, not as a normal property, and SchemeManager
            // is created last with this container as its owner.
            Scheme = new Units.Basic.SchemeUnit("Scheme");
            SchemeTemplates = new SchemeGroup();

            AddGhost(SchemeTemplates);

            SchemeManager = new SchemeManagerObject(this);
        }

        /// <summary>
        /// Override to supply a different manager type; the default creates a TestableManagerObject
        /// tied to this container.
        /// </summary>
        protected virtual TestManagerBase GetTestManager(NodeIdentifer nodeIdentifer)
        { return new TestableManagerObject(nodeIdentifer, this); }
        #region Сохранение и загрузка данных

        /// <summary>
        /// The Schemes element is written only when Parent is null. The Selected attribute is left
        /// out when nothing is selected, because LINQ to XML ignores null content.
        /// </summary>
        public override XElement GetXml(XSerializableMode mode)
        {
            var element = base.GetXml(mode);

            if (Parent == null)
                element.Add(new XElement("Schemes",
                    (SchemeManager.DataSelected != null ? new XAttribute("Selected", SchemeManager.DataSelected.Id) : null),
                    ConvertionHelper.ConvertToXElement(SchemeTemplates)
                    ));

            return element;
        }

        /// <summary>
        /// Schemes is read before base.SetXml. The templates are cleared and refilled from the
        /// SchemeGroup child; if there is no Schemes element, the existing templates and
        /// SchemeSelectedId are kept.
        /// </summary>
        public override void SetXml(XElement element, XSerializableMode mode)
        {
            var schemes = element.Element("Schemes");

            if (schemes != null)
            {
                var selected = schemes.Attribute("Selected");

                if (selected != null)
                    SchemeSelectedId = selected.Value;

                SchemeTemplates.Clear();
                SchemeGroupTypeConverter.FillFromXml(schemes.Element("SchemeGroup"), SchemeTemplates);
            }

            base.SetXml(element, mode);
        }

        #endregion

        #region Управление

        /// <summary>
        /// Copies all three counters on any change, not only the one that changed.
        /// </summary>
        private void TestManager_CountersChanged(object sender, EventArgs e)
        {
            CounterValid.Data = TestManager.CounterValid;
            CounterError.Data = TestManager.CounterError;
            CounterEmpty.Data = TestManager.CounterEmpty;
        }

        /// <summary>
        /// Formats the manager date as day.month.four-digit-year and 24-hour hours:minutes; the
        /// colon becomes the current culture's time separator. Both strings are empty when Date has
        /// no value.
        /// </summary>
        private void TestManager_DateChanged(object sender, EventArgs e)
        {
            DateDMY.Data = TestManager.Date.HasValue ? TestManager.Date.Value.ToString("dd.MM.yyyy") : String.Empty;
            DateHM.Data = TestManager.Date.HasValue ? TestManager.Date.Value.ToString("HH:mm") : String.Empty;
        }
        #endregion
    }
}
