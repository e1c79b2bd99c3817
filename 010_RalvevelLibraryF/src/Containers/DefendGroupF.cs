/*
 * Defines the exported "Group" container for the F category, with default id "GroupF", which holds
 * DefendF items in Defends. Its template adds the shared frequency and time tolerances, the input
 * contact collection, the base voltage, and the no-load and pause times, built by the same
 * LibraryFactory calls that DefendF uses with derived formulas. These units have no derived
 * formula of their own, so their values are set at group level. GenerateDefaultItems seeds Defends
 * with a DefendF.
 */
using Ralvevel.Library;
using Ralvevel.Library.F.Containers;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;

namespace Ralvevel.Library.F.Containers
{
    [System.ComponentModel.Category("F")]
    [System.ComponentModel.Description("Group")]
    [Export(typeof(Frameworks.Relay.Structure.Nodable.Node))]
    public partial class DefendGroupF : DefendGroupContainer
    {
        /// <summary>
        /// Passes "GroupF" as the default id and true for isEditableDefends.
        /// </summary>
        public DefendGroupF() : this("GroupF", null, null, true) { }

        public DefendGroupF(string id, LocalString description = null, LocalString descriptionExtended = null, bool? isEditableDefends = null)
            : base(id, description, descriptionExtended, isEditableDefends) { }

        #region Template

        protected override void FillTemplate()
        {
            // The base template runs first so that Settings, Parameters and the rating and
            // transformer sources exist before units are appended.
            base.FillTemplate();

            LibraryHelper.AddUnit<Frameworks.Relay.Structure.Unitable.Units.Basic.SeparateUnit>(Settings, LibraryFactory.Group.Tolerances, null);
            // Frequency and time tolerances are added through AddToleranceUnit, while DefendF adds
            // its own with AddUnit plus a derived formula.
            LibraryHelper.AddToleranceUnit(Settings, LibraryFactory.F.Tolerance(), null);
            LibraryHelper.AddToleranceUnit(Settings, LibraryFactory.T.Tolerance(), null);

            LibraryHelper.AddUnit<Frameworks.Relay.Structure.Unitable.Units.Basic.SeparateUnit>(Settings, LibraryFactory.Group.OutContacts, null);
            LibraryHelper.AddUnit<Frameworks.Relay.Structure.Unitable.Units.Basic.InContactCollectionUnit>(Settings, LibraryFactory.Contacts.InCollection(), null);

            LibraryHelper.AddUnit<Frameworks.Relay.Structure.Unitable.Units.Basic.SeparateUnit>(Parameters, LibraryFactory.Group.AnalogValues, null);
            // The voltage default is LibraryFFactory.UDefault, the same value DefendF and
            // FBaseTest use for their U units.
            LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.Base(null, true, LibraryFFactory.UDefault), RatingU, TransformerU, null);
            LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.F.NL(), RatingF, null, null);
            LibraryHelper.AddUnit<Frameworks.Relay.Structure.Unitable.Units.Basic.SeparateUnit>(Parameters, LibraryFactory.Group.Times, null);
            LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.NL(), RatingT, null, null);
            LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.Pause(), RatingT, null, null);
        }

        protected override void GenerateDefaultItems(bool setData)
        {
            // Generates one default DefendF in Defends, passing true where DefendF passes false
            // for its tests.
            UnitableContainer.GenerateDefault(Defends, true, setData, typeof(DefendF));
        }

        #endregion
    }
}
