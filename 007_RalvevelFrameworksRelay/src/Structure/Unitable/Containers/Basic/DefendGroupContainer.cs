/*
 * Root container for one group of protections. FillTemplate marks Settings and Parameters always
 * switchable with common descriptions, then adds a Tests collection and a Defends collection, and
 * SubContainer exposes Defends. The static constructor registers the "DefendGroups" group name
 * that Group reads.
 */
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using System;
using System.ComponentModel;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results;
using Ralvevel.Frameworks.Relay.Globalization;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic
{
    [Description("Group")]
    public class DefendGroupContainer : UniversalGeneralContainer, IUnitableRoot
    {
        static DefendGroupContainer()
        {
            Node.Groups["DefendGroups"] = BaseLocalization.Node.Group.DefendGroups();
        }

        public DefendGroupContainer(string id, LocalString description = null, LocalString descriptionExtended = null, bool? isEditableDefends = null, Type[] defendsType = null)
            : base(id, description, descriptionExtended, isEditableDefends, defendsType)
        {
        }

        /// <summary>
        /// Wraps a single defend type into an array, or passes null when none is given.
        /// </summary>
        public DefendGroupContainer(string id, LocalString description, LocalString descriptionExtended, Boolean? isEditableDefends, Type defendsType)
            : base(id, description, descriptionExtended, isEditableDefends, defendsType == null ? null : new Type[]{defendsType})
        { }

        public override string Group
        {
            get { return Node.Groups["DefendGroups"].GetValue(); }
        }

        public TestCollectionContainer Tests { get; private set; }

        public DefendCollectionContainer Defends { get; private set; }

        public override IUnitable SubContainer
        {
            get { return Defends; }
        }

        protected override void FillTemplate()
        {
            base.FillTemplate();
            Settings.IsAlwaysSwitchable = true;
            Settings.LocalDescription = BaseLocalization.Containers.CommonSettings();
            Parameters.IsAlwaysSwitchable = true;
            Parameters.LocalDescription = BaseLocalization.Containers.CommonParameters();
            // Tests and Defends share _IsEditableSubContainer, but only Defends takes
            // _NodesTypeSubContainer; Tests gets its node types from GetTestsType.
            Tests = new TestCollectionContainer("Tests", BaseLocalization.Tests.Complex(), null, true, _IsEditableSubContainer, GetTestsType());
            Add(Tests);
            Defends = new DefendCollectionContainer("Defends", isEditableContent: _IsEditableSubContainer, nodesType: _NodesTypeSubContainer);
            Add(Defends);
        }

        protected virtual Type[] GetTestsType()
        {
            // Override to allow other test types; by default only IUniversalTestContainer nodes
            // are listed.
            return new Type[] { typeof(IUniversalTestContainer) };
        }
    }
}
