/*
 * Root container for a terminal, holding a Tests collection and a DefendGroups collection, with
 * DefendGroups as SubContainer. It also offers DefendsCompositeCollection, a CompositeCollection
 * that joins the Defends collection of every DefendGroupContainer into one flat list for binding.
 * The constructor calls Init, which subscribes to DefendGroups changes and builds that composite,
 * so DefendGroups must already exist when the constructor body runs.
 */
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Data;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic
{
    [Export(typeof(Node))]
    [Description("Terminal")]
    public class TerminalContainer : UniversalGeneralContainer, IUnitableRoot
    {
        static TerminalContainer()
        {
            Node.Groups["Terminals"] = BaseLocalization.Node.Group.Terminals();
        }

        public TerminalContainer() : this(null) { }

        public TerminalContainer(string id, LocalString description = null, LocalString descriptionExtended = null, bool? isEditableGroups = true)
            : base(id, description ?? BaseLocalization.Containers.Terminal(), descriptionExtended, isEditableGroups)
        {
            Init();
        }

        public override string Group
        {
            get { return Node.Groups["Terminals"].GetValue(); }
        }

        /// <summary>
        /// Defaults to false, whereas DefendContainer starts with true.
        /// </summary>
        bool _IsFixedSchema;

        public TestCollectionContainer Tests { get; private set; }

        public DefendGroupCollectionContainer DefendGroups { get; private set; }

        /// <summary>
        /// Коллекция всех защит - производная от Defends каждого DefundGroupContainer
        /// </summary>
        public CompositeCollection DefendsCompositeCollection { get; private set; }

        public override IUnitable SubContainer
        {
            get { return DefendGroups; }
        }

        protected override void FillTemplate()
        {
            base.FillTemplate();
            Settings.IsAlwaysSwitchable = true;
            Settings.LocalDescription = BaseLocalization.Containers.CommonSettings();
            Parameters.IsAlwaysSwitchable = true;
            Parameters.LocalDescription = BaseLocalization.Containers.CommonParameters();
            Parameters.IsAlwaysSwitchable = true;
            // Tests uses the complex-tests description and the node types from GetTestsType, which
            // subclasses can override; both collections take their editability from
            // _IsEditableSubContainer.
            Tests = new TestCollectionContainer("Tests", BaseLocalization.Tests.Complex(), null, true, _IsEditableSubContainer, GetTestsType());
            Add(Tests);
            DefendGroups = new DefendGroupCollectionContainer("Groups", isEditableContent: _IsEditableSubContainer);
            Add(DefendGroups);
        }

        protected virtual Type[] GetTestsType()
        {
            return new Type[] { typeof(IUniversalTestContainer) };
        }

        #region Инициализация

        void Init()
        {            
            DefendGroups.CollectionChanged += DefendGroups_CollectionChanged;
            UpdateDefensCompositeCollection();
        }
        
        void UpdateDefensCompositeCollection()
        {
            // Reuses the existing instance by clearing it instead of replacing it, so anything
            // bound to DefendsCompositeCollection keeps the same object. Each group then adds one
            // CollectionContainer over its Defends, and nodes that are not DefendGroupContainer
            // are skipped.
            if (DefendsCompositeCollection == null)
                DefendsCompositeCollection = new CompositeCollection();
            else
                DefendsCompositeCollection.Clear();
            foreach (var item in DefendGroups.OfType<DefendGroupContainer>())
                DefendsCompositeCollection.Add(new CollectionContainer() { Collection = item.Defends });
        }

        void DefendGroups_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }
        #endregion

        public bool IsFixedSchema
        {
            get { return _IsFixedSchema; }
            set { SetProperty("IsFixedSchema", value, ref _IsFixedSchema); }
        }
    }
}
