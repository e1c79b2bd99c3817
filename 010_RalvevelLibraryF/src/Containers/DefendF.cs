/*
 * Defines the "Defend" container that the F category exports as a Node and that DefendGroupF
 * generates by default. FillTemplate runs the base template first and then appends units to
 * Settings and Parameters in a fixed order: mode selectors, operate/reset frequencies and times,
 * tolerances, contacts, then the Fault collection and analog and time parameters. Several units
 * take a derived formula that points at a same-named path such as Settings.dF or Parameters.U, and
 * DefendGroupF adds matching units to its own template. GenerateDefaultItems fills Tests with the
 * four F test types, each of which sets DefendF as its DerivedParentType.
 */
using Ralvevel.Library.F;
using Ralvevel.Library.F.Containers;
using Ralvevel.Library.F.Tests;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Library;
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Models.Enums;
using Ralvevel.Frameworks.Relay.Models.Tolerances;
using Ralvevel.Frameworks.Relay.Models.Contacts;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Properties;

namespace Ralvevel.Library.F.Containers
{
    [Export(typeof(Frameworks.Relay.Structure.Nodable.Node))]
    [System.ComponentModel.Category("F")]
    [System.ComponentModel.Description("Defend")]
    public partial class DefendF : DefendContainer
    {
        #region Fields

        protected Frameworks.Relay.Structure.Unitable.Units.Basic.NumericUnit kUoperateMin;

        protected Frameworks.Relay.Structure.Unitable.Units.Basic.NumericUnit kUoperateMax;

        protected Frameworks.Relay.Structure.Unitable.Units.Basic.NumericUnit kUresetMin;

        protected Frameworks.Relay.Structure.Unitable.Units.Basic.NumericUnit kUresetMax;

        #endregion

        #region C-tor

        /// <summary>
        /// The parameterless constructor has no id or descriptions and passes true for
        /// isEditableTests, while DefendFPlainBase passes false.
        /// </summary>
        public DefendF() : this(null, null, null, true) { }

        public DefendF(string id, LocalString description = null, LocalString descriptionExtended = null, bool? isEditableTests = null)
            : base(id, description, descriptionExtended, isEditableTests) { }

        #endregion

        #region Data

        /// <summary>
        /// Assigned in FillTemplate; the private setter means only this class can replace the unit,
        /// though callers can still change its Data.
        /// </summary>
        public Frameworks.Relay.Structure.Unitable.Units.Basic.EnumUnit AnalogLogic { get; private set; }

        /// <summary>
        /// Its selected key drives both the value and the editability of Fault through the formulas
        /// set in FillTemplate.
        /// </summary>
        public Frameworks.Relay.Structure.Unitable.Units.Basic.EnumUnit AnalogType { get; private set; }

        protected Frameworks.Relay.Structure.Unitable.Units.Basic.NumericUnit Freq { get; private set; }

        protected Frameworks.Relay.Structure.Unitable.Units.Basic.NumericUnit Ureset { get; private set; }

        protected Frameworks.Relay.Structure.Unitable.Units.Basic.NumericUnit Kreset { get; private set; }

        protected Frameworks.Relay.Structure.Unitable.Units.Basic.InContactCollectionUnit InContacts { get; private set; }

        protected Frameworks.Relay.Structure.Unitable.Units.Basic.EnumCollectionUnit Fault { get; private set; }

        /// <summary>
        /// Holds the frequency tolerance unit created in FillTemplate; the time tolerance added
        /// beside it is not kept in a member.
        /// </summary>
        protected Frameworks.Relay.Structure.Unitable.Units.Basic.ToleranceUnit dF { get; private set; }

        protected Frameworks.Relay.Structure.Unitable.Units.Basic.ToleranceUnit dK { get; private set; }

        protected Frameworks.Relay.Structure.Unitable.Units.Basic.NumericUnit Phi { get; private set; }

        protected Frameworks.Relay.Structure.Unitable.Units.Basic.NumericUnit I_check { get; private set; }

        #endregion

        #region Template

        /// <summary>
        /// Calls must follow group order, because each SeparateUnit is followed by the units
        /// appended after it in the same collection, so moving a call moves that unit into another
        /// group.
        /// </summary>
        protected override void FillTemplate()
        {
            // The base template runs first so that Settings, Parameters and the Rating and
            // Transformer sources used below already exist.
            base.FillTemplate();

            AnalogLogic = LibraryHelper.AddUnit<Frameworks.Relay.Structure.Unitable.Units.Basic.EnumUnit>(Settings, LibraryFactory.Mode.AnalogLogic(), null);
            // Selects the second entry of the limiter as the default, so the limiter must hold at
            // least two items or the index throws.
            AnalogLogic.Data = AnalogLogic.EnumLimiter[1] as Frameworks.Relay.Models.Enums.EnumItem;

            AnalogType = LibraryHelper.AddUnit<Frameworks.Relay.Structure.Unitable.Units.Basic.EnumUnit>(Settings, LibraryFFactory.Mode.AnalogType(), null);

            LibraryHelper.AddUnit<Frameworks.Relay.Structure.Unitable.Units.Basic.SeparateUnit>(Settings, LibraryFactory.Group.AnalogValues, null);
            // Operate and reset frequencies both default to 52 and take their range from RatingF;
            // the reset call passes one more leading null argument than the operate call.
            LibraryHelper.AddNumericUnit(Settings, LibraryFactory.F.Operate(null, true, 52d), RatingF, null);
            LibraryHelper.AddNumericUnit(Settings, LibraryFactory.F.Reset(null, null, true, 52d), RatingF, null);

            LibraryHelper.AddUnit<Frameworks.Relay.Structure.Unitable.Units.Basic.SeparateUnit>(Settings, LibraryFactory.Group.Times, null);
            // Operate and reset times both default to 0.05 and take their range from RatingT.
            LibraryHelper.AddNumericUnit(Settings, LibraryFactory.T.Operate(null, true, 0.05), RatingT, null);
            LibraryHelper.AddNumericUnit(Settings, LibraryFactory.T.Reset(null, null, true, 0.05), RatingT, null);

            LibraryHelper.AddUnit<Frameworks.Relay.Structure.Unitable.Units.Basic.SeparateUnit>(Settings, LibraryFactory.Group.Tolerances, null);
            // The fourth argument is the derived formula, so this tolerance follows the unit at
            // Settings.dF rather than keeping its own value.
            dF = LibraryHelper.AddUnit<Frameworks.Relay.Structure.Unitable.Units.Basic.ToleranceUnit>(Settings, LibraryFactory.F.Tolerance(), null, "{[@]Settings.dF}");
            LibraryHelper.AddUnit<Frameworks.Relay.Structure.Unitable.Units.Basic.ToleranceUnit>(Settings, LibraryFactory.T.Tolerance(), null, "{[@]Settings.dT}");

            LibraryHelper.AddUnit<Frameworks.Relay.Structure.Unitable.Units.Basic.SeparateUnit>(Settings, LibraryFactory.Group.OutContacts, null);
            LibraryHelper.AddUnit<Frameworks.Relay.Structure.Unitable.Units.Basic.InContactCollectionUnit>(Settings, LibraryFactory.Contacts.InCollection(), null, "{[@]Settings.InContacts}");
            LibraryHelper.AddUnit<Frameworks.Relay.Structure.Unitable.Units.Basic.SeparateUnit>(Settings, LibraryFactory.Group.InContact, null);
            LibraryHelper.AddUnit<Frameworks.Relay.Structure.Unitable.Units.Basic.OutContactUnit>(Settings, LibraryFactory.Contacts.Out(), null);

            // The Parameters part starts here, and the indentation below marks the Fault unit and
            // its formulas as belonging to the Mode group.
            LibraryHelper.AddUnit<Frameworks.Relay.Structure.Unitable.Units.Basic.SeparateUnit>(Parameters, LibraryFactory.Group.Mode, null);
                Fault = LibraryHelper.AddUnit<Frameworks.Relay.Structure.Unitable.Units.Basic.EnumCollectionUnit>(Parameters, LibraryFFactory.Mode.Fault(), null);
                    // The formula is built from alternating unit and text pieces into a chained
                    // conditional: for example, AnalogType "Phase3" gives "ABC", "Phase" gives
                    // "AN", "Uab_varUc" gives "CN_DC", and any other key gives an empty string,
                    // and all of these results are keys defined in LibraryFFactory.Mode.Fault.
                    Fault.SetFormula(AnalogType, " == 'Phase3' ? 'ABC' :\n",
AnalogType, " == 'Phase' ? 'AN' :\n",
AnalogType, " == 'Uab_varUc' ? 'CN_DC' :\n''");
                    // Fault can be edited only while AnalogType is not Uab_varUc, so the CN_DC
                    // value that the formula picks for that type stays fixed.
                    Fault.IsEditable.SetFormula(AnalogType, @" != 'Uab_varUc'");
            LibraryHelper.AddUnit<Frameworks.Relay.Structure.Unitable.Units.Basic.SeparateUnit>(Parameters, LibraryFactory.Group.AnalogValues, null);
            // The default voltage is LibraryFFactory.UDefault, about 57.735, limited by RatingU
            // and converted through TransformerU, and it is derived from Parameters.U.
            LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.Base(null, true, LibraryFFactory.UDefault), RatingU, TransformerU, null, "{[@]Parameters.U}");
            LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.F.NL(), RatingF, null, null, "{[@]Parameters.FNL}");
            LibraryHelper.AddUnit<Frameworks.Relay.Structure.Unitable.Units.Basic.SeparateUnit>(Parameters, LibraryFactory.Group.Times, null);
            LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.NL(), RatingT, null, null, "{[@]Parameters.TNL}");
            LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.Pause(), RatingT, null, null, "{[@]Parameters.TPause}");
        }

        /// <summary>
        /// Adds one default item of each F test type to Tests; setData is passed through unchanged.
        /// </summary>
        protected override void GenerateDefaultItems(bool setData)
        {
            UnitableContainer.GenerateDefault(Tests, false, setData,
                typeof(FoperateTest),
                typeof(FToperateTest),
                typeof(FresetTest), 
                typeof(FTresetTest));
        }

        #endregion
    }
}
