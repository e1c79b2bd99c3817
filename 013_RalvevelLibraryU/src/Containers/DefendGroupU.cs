/*
 * Defines an exported "U" group container node that builds its settings and parameters template,
 * fills its defends with default DefendU items and reports the test types it works with.
 * FillTemplate runs the base template first and then adds its own units under section markers; the
 * pause time unit's editability follows a formula on the test algorithm unit.
 */
namespace Ralvevel.Library.U.Containers
{
    using Ralvevel.Frameworks.Relay.Structure.Nodable;
    using Ralvevel.Frameworks.Relay.Models.Enums;
    using Ralvevel.Frameworks.Relay.Models.Tolerances;
    using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers;
    using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
    using Ralvevel.Frameworks.Relay.Structure.Unitable.Properties;
    using Ralvevel.Frameworks.Relay.Structure.Unitable.Units;
    using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
    using Ralvevel.Library.U.Tests;
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Composition;

    [Export(typeof(Node))]
    [Description("Group")]
    [Category("U")]
    public partial class DefendGroupU : DefendGroupContainer
    {
        #region F&C

        /// <summary>
        /// The default constructor uses the id "GroupU", no descriptions, and turns editable
        /// defends on.
        /// </summary>
        public DefendGroupU()
            : this("GroupU", null, null, true)
        { }

        public DefendGroupU(string id, LocalString description = null, LocalString descriptionExtended = null, bool? isEditableDefends = null)
            : base(id, description, descriptionExtended, isEditableDefends)
        { }

        #endregion

        protected override void FillTemplate()
        { 
            // The base template runs first, so its units are in place before the units below are
            // added.
            base.FillTemplate();
            // SeparateUnit entries taken from LibraryFactory.Group mark the analog values,
            // tolerances, out contacts, mode and times sections in Settings and Parameters.
            LibraryHelper.AddUnit<SeparateUnit>(Settings, LibraryFactory.Group.AnalogValues);
            LibraryHelper.AddNumericUnit(Settings, LibraryFactory.F.Base(), RatingF);
            LibraryHelper.AddUnit<SeparateUnit>(Settings, LibraryFactory.Group.Tolerances);
            LibraryHelper.AddToleranceUnit(Settings, LibraryFactory.U.Tolerance(), TransformerU);
            LibraryHelper.AddToleranceUnit(Settings, LibraryFactory.T.Tolerance());
            LibraryHelper.AddToleranceUnit(Settings, LibraryFactory.U.ToleranceTU());
            LibraryHelper.AddToleranceUnit(Settings, LibraryFactory.Kr.Tolerance());

            LibraryHelper.AddUnit<SeparateUnit>(Settings, LibraryFactory.Group.OutContacts);
            LibraryHelper.AddUnit<InContactCollectionUnit>(Settings, LibraryFactory.Contacts.InCollection());

            LibraryHelper.AddUnit<SeparateUnit>(Parameters, LibraryFactory.Group.Mode);
            // The test algorithm unit is kept so that the pause unit's formula below can refer to
            // it.
            var test = LibraryHelper.AddUnit<EnumUnit>(Parameters, LibraryFactory.Mode.TestAlgorithm());
            LibraryHelper.AddUnit<SeparateUnit>(Parameters, LibraryFactory.Group.AnalogValues);

            LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.Check(), RatingI, TransformerI);
            LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Phi.UI());

            LibraryHelper.AddUnit<SeparateUnit>(Parameters, LibraryFactory.Group.Times);
            LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.NL(), RatingT);
            var pauzeUnit =LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.Pause(), RatingT);
            // When the test algorithm value equals 'NoPause', the pause unit's IsEditable becomes
            // null; for any other value it becomes true.
            pauzeUnit.IsEditable.SetFormula(test, " == 'NoPause' ? null : true");
        }

        protected override void GenerateDefaultItems(bool setData)
        {
            // Default entries in Defends are generated as DefendU items, and setData is passed
            // through unchanged.
            GenerateDefault(Defends, true, setData, typeof(DefendU));
        }

        protected override Type[] GetTestsType()
        {
            // Two test types are reported: the GroupUBaseTest class and the
            // IUniversalTestContainer interface.
            return new[] { typeof(GroupUBaseTest), typeof(IUniversalTestContainer) };
        }
    }
}
