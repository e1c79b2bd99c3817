using System;
using System.ComponentModel;
using System.ComponentModel.Composition;

using Ret = Ralvevel.Frameworks.Relay;

using System.Linq.Expressions;
using Ralvevel.Library.I.Tests;
using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Library.I.Containers
{
    [Category("I")]
    [Description("Group")]
    [Export(typeof(Ret.Structure.Nodable.Node))]
    public partial class DefendGroupI : Ret.Structure.Unitable.Containers.Basic.DefendGroupContainer
    {
        /// <summary>
        /// The default identity is "GroupI", with no descriptions and isEditableDefends set to
        /// true.
        /// </summary>
        public DefendGroupI() : this("GroupI", null, null, true)
        { }

        public DefendGroupI(string id, LocalString description = null, LocalString descriptionExtended = null, bool? isEditableDefends = null)
            : base(id, description, descriptionExtended, isEditableDefends)
        { }

        protected override void FillTemplate()
        {
            base.FillTemplate();

            // Each Group.* separator unit is added just before the units of its section. RatingF,
            // RatingU and TransformerU are passed along with their factory definitions, whose
            // third arguments are 50, 1, 70 and 180.
            LibraryHelper.AddUnit<Ret.Structure.Unitable.Units.Basic.SeparateUnit>(this.Settings, LibraryFactory.Group.AnalogValues);
            LibraryHelper.AddNumericUnit            (this.Settings, LibraryFactory.F.Base(null, false, 50), this.RatingF);
            LibraryHelper.AddNumericUnit            (this.Settings, LibraryFactory.U.PowerDirection(null, true, 1), this.RatingU, this.TransformerU);
            LibraryHelper.AddNumericUnit            (this.Settings, LibraryFactory.Phi.MCh(null, true, 70));
            LibraryHelper.AddNumericUnit            (this.Settings, LibraryFactory.Phi.Sector(null, true, 180));

            LibraryHelper.AddUnit<Ret.Structure.Unitable.Units.Basic.SeparateUnit>(Settings, LibraryFactory.Group.Tolerances);
            LibraryHelper.AddToleranceUnit(Settings, LibraryFactory.I.Tolerance(null, true, null), TransformerI);
            LibraryHelper.AddToleranceUnit(Settings, LibraryFactory.T.Tolerance(null, true, null));
            LibraryHelper.AddToleranceUnit(Settings, LibraryFactory.I.ToleranceTI(null, true, null));
            LibraryHelper.AddToleranceUnit(Settings, LibraryFactory.Kr.Tolerance(null, false, null));
            LibraryHelper.AddToleranceUnit(Settings, LibraryFactory.Phi.Tolerance(null, true, null));

            LibraryHelper.AddUnit<Ret.Structure.Unitable.Units.Basic.SeparateUnit>(Settings, LibraryFactory.Group.OutContacts);

            LibraryHelper.AddUnit<Ret.Structure.Unitable.Units.Basic.InContactCollectionUnit>(Settings, LibraryFactory.Contacts.InCollection(null, true, null));

            LibraryHelper.AddUnit<Ret.Structure.Unitable.Units.Basic.SeparateUnit>(this.Parameters, LibraryFactory.Group.Mode);

            // The returned enum unit is kept because the pause time below builds its editability
            // formula on it, so it has to be added first.
            var testAlgorithm = LibraryHelper.AddUnit<Ret.Structure.Unitable.Units.Basic.EnumUnit>(this.Parameters, LibraryFactory.Mode.TestAlgorithm(null, true, null));

            LibraryHelper.AddUnit<Ret.Structure.Unitable.Units.Basic.SeparateUnit>(this.Parameters, LibraryFactory.Group.AnalogValues);

            LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.CheckMin(null, true, 0), RatingU, TransformerU);

            LibraryHelper.AddUnit<Ret.Structure.Unitable.Units.Basic.SeparateUnit>(Parameters, LibraryFactory.Group.Times);

            LibraryHelper.AddNumericUnit            (Parameters, LibraryFactory.T.NL(null, true, 0.2, null), RatingT);

            var tPause = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.Pause(null, true, 0.2, null), RatingT);
            // The formula is appended to testAlgorithm. If the test algorithm equals 'NoPause',
            // the pause time's IsEditable evaluates to null; any other choice makes it true.
            tPause.IsEditable.SetFormula(testAlgorithm, " == 'NoPause' ? null : true");
        }


        protected override void GenerateDefaultItems(bool setData)
        {
            // Default items in Defends are created as DefendI instances.
            GenerateDefault(Defends, true, setData, typeof(DefendI));
        }

        protected override Type[] GetTestsType()
        {
            // Both GroupIBaseTest and IUniversalTestContainer are reported as test types for this
            // group.
            return new Type[]
            {
                typeof(GroupIBaseTest),
                typeof(Ret.Structure.Unitable.Containers.IUniversalTestContainer)
            };
        }
    }
}
