/*
 * Builds a voltage-based test container that is exported as a Node and lays out its settings,
 * parameters and default tests. FillTemplate calls the base template first. It then adds settings
 * units (mode, analog values, times, tolerances, contacts), binds the characteristic's axes to the
 * operate voltage and operate time, and adds parameter units (mode, analog values, tolerance
 * coefficients, times). Last, it makes RatingU depend on the fault type. Many units get formulas
 * built from arrays that mix unit references with expression fragments, so a unit can only refer
 * to units created earlier in the method. GenerateDefaultItems adds five test types to Tests.
 */
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Nodable.Paths;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Properties;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Numeric;
using Ralvevel.Library.U.Tests;
using System.ComponentModel;
using Ralvevel.Frameworks.Relay.Models.Characteristics;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Models.Enums;

namespace Ralvevel.Library.U.Containers
{
    [Export(typeof(Node))]
    [Description("Defend")]
    [Category("U")]
    public class DefendU : DefendContainer, ICharacteristicDefendContainer
    {
        /// <summary>
        /// MEF needs a parameterless constructor to create the exported part; this one passes null
        /// id and descriptions and true as the last base argument.
        /// </summary>
        public DefendU()
            : base(null, null, null, true)
        { }

        /// <summary>
        /// Forwards every argument unchanged to DefendContainer.
        /// </summary>
        public DefendU(string id, LocalString description = null, LocalString descriptionExtended = null, bool? isEditableTests = null)
            : base(id, description, descriptionExtended, isEditableTests)
        { }

        public EnumUnit AnalogLogic { get; private set; }
        public EnumUnit AnalogType { get; private set; }

        /// <summary>
        /// Assigned in FillTemplate; its value decides whether the pause time can be edited.
        /// </summary>
        protected EnumUnit TestAlgorithm;

        public CharacteristicUnit Characteristic { get; private set; }
        protected NumericUnit Freq { get; private set; }
        protected NumericUnit Ureset { get; private set; }
        protected NumericUnit Kreset { get; private set; }

        protected InContactCollectionUnit InContacts { get; private set; }
        protected EnumCollectionUnit Fault { get; private set; }
        protected ToleranceUnit dU { get; private set; }
        protected ToleranceUnit dK { get; private set; }
        protected NumericUnit Phi { get; private set; }
        protected NumericUnit I_check { get; private set; }

        /// <summary>
        /// These four coefficients are derived only by the formulas set in FillTemplate; each
        /// min/max pair is grouped in a numeric wrapper.
        /// </summary>
        protected NumericUnit kUoperateMin;
        protected NumericUnit kUoperateMax;
        protected NumericUnit kUresetMin;
        protected NumericUnit kUresetMax;

        protected override void FillTemplate()
        {
            base.FillTemplate();

            AnalogLogic = Settings.AddUnit(LibraryFactory.Mode.AnalogLogic());
            AnalogType = Settings.AddUnit(LibraryUFactory.Mode.AnalogType());

            this.Characteristic = Settings.AddUnit(LibraryUFactory.Mode.Characteristic("Characteristic"), new object[] { "true" });
            // The formula yields null when AnalogType is 'DC_Uab' and true otherwise, so the
            // characteristic can be edited only for other analog types.
            this.Characteristic.IsEditable.SetFormula(AnalogType, " == 'DC_Uab' ? null : true");
            // The arrays join unit references with expression text. visibleGtI is true for the
            // 'IndependentMin' or 'IndependentMax' characteristics, and visibleMaxU is true for
            // every other characteristic, so the tolerances added below show one set or the other.
            object[] visibleGtI = new object[] { Characteristic, " == 'IndependentMin' || ", Characteristic, " == 'IndependentMax' ? true : null" };
            object[] visibleMaxU = new object[] { Characteristic, " != 'IndependentMin' && ", Characteristic, " != 'IndependentMax' ? true : null" };

            Settings.AddUnit(LibraryFactory.Group.AnalogValues);
            this.Freq = Settings.AddNumericUnit(LibraryFactory.F.Base(null, true, 50), this.RatingF, null, null, "{[@]Settings.Freq}");
            NumericUnit uOperate = Settings.AddNumericUnit(LibraryFactory.U.Operate(null, true, 5), this.RatingU, this.TransformerU, null, null, true);
            // Kreset is shown when AnalogLogic is 'Min' or the characteristic is one of the two
            // independent ones.
            object[] visibleUres = new object[] { AnalogLogic, " == 'Min' || ", Characteristic, " == 'IndependentMin' || ", Characteristic, " == 'IndependentMax' ? true : null" };
            this.Ureset = Settings.AddNumericUnit(LibraryFactory.U.Reset(), this.RatingU, this.TransformerU, null, null, true);
            this.Kreset = Settings.AddNumericUnit(LibraryFactory.Kr.Reset(), null, null, visibleUres);

            // Reset voltage follows operate voltage. For example, the default Uoperate of 5 with a
            // Kreset of 0.95 gives a Ureset of 4.75.
            this.Ureset.SetFormula("{[Settings]Uoperate} * {[Settings]Kreset}");

            Settings.AddUnit(LibraryFactory.Group.Times);
            NumericUnit tOperate = Settings.AddNumericUnit(LibraryFactory.T.Operate(), this.RatingT);
            Settings.AddNumericUnit(LibraryFactory.T.Reset(), this.RatingT);

            Settings.AddUnit(LibraryFactory.Group.Tolerances);
            this.dU = Settings.AddToleranceUnit(LibraryFactory.U.Tolerance(), this.TransformerU, visibleGtI, "{[@]Settings.dU}");
            Settings.AddToleranceUnit(LibraryFactory.T.Tolerance(), null, visibleGtI, "{[@]Settings.dT}");
            ToleranceUnit dUt = Settings.AddToleranceUnit(LibraryFactory.U.ToleranceTU(), null, visibleMaxU, "{[@]Settings.dTU}");
            this.dK = Settings.AddToleranceUnit(LibraryFactory.Kr.Tolerance(), null, visibleGtI, "{[@]Settings.dK}");

            Settings.AddUnit(LibraryFactory.Group.OutContacts);
            this.InContacts = Settings.AddUnit(LibraryFactory.Contacts.InCollection(), null, "{[@]Settings.InContacts}");
            Settings.AddUnit(LibraryFactory.Group.InContact);
            Settings.AddUnit(LibraryFactory.Contacts.Out());

            // The X axis is voltage through TransformerU and takes its value from the operate
            // voltage.
            Characteristic.XMeasure.AnalogTransformer.SetFormula(TransformerU);
            Characteristic.XMeasure.Description.Data = "U";
            Characteristic.XMeasure.Type.Data = Measure.Voltage;
            Characteristic.XConstance.Data = "U";
            Characteristic.XValue.SetFormula(uOperate);

            // The Y axis is time and takes its value from the operate time.
            Characteristic.YMeasure.Description.Data = "T";
            Characteristic.YMeasure.Type.Data = Measure.Time;
            Characteristic.YConstance.Data = "T";
            Characteristic.YValue.SetFormula(tOperate);

            // Uses the dTU tolerance, which is shown only for non-independent characteristics.
            // MaxLogic is true whenever AnalogLogic is not 'Min'.
            Characteristic.Tolerance.SetFormula(dUt);
            Characteristic.MaxLogic.SetFormula(AnalogLogic, "!= 'Min'");

            Parameters.AddUnit(LibraryFactory.Group.Mode);
            this.TestAlgorithm = Parameters.AddUnit(LibraryFactory.Mode.TestAlgorithm(), null, "{[@]Parameters.TestAlgorithm}");
            this.Fault = Parameters.AddUnit(LibraryUFactory.Mode.Fault());
            // The value, editability and hidden items of Fault are all recomputed from AnalogType
            // through the U conversion functions.
            Fault.SetFormula("U.FaultConvert(", AnalogType, ")");
            Fault.IsEditable.SetFormula("U.FaultEditableConvert(", AnalogType, ")");
            Fault.HiddenItems.SetFormula("U.FaultHiddenItemsConvert(", AnalogType, ")");

            Parameters.AddUnit(LibraryFactory.Group.AnalogValues);
            this.Phi = Parameters.AddNumericUnit(LibraryFactory.Phi.UI(), null, null, null, "{[@]Parameters.Phi}");
            Parameters.AddNumericUnit(LibraryFactory.U.NL(), this.RatingU, this.TransformerU);
            this.I_check = Parameters.AddNumericUnit(LibraryFactory.I.Check(), this.RatingI, this.TransformerI, null, "{[@]Parameters.ITest}");

            this.kUoperateMin = Parameters.AddNumericUnit(LibraryFactory.U.kOperateMin(), null);
            // The bound is 1 plus or minus twice the relative tolerance, clamped to at least 0.
            // The sign is + for 'Min' logic and − otherwise. If Tolerance.Relative gives 0.05, the
            // result is 1.1 for 'Min' logic and 0.9 for other logic.
            kUoperateMin.SetFormula("Math.Max(0, 1 + (", AnalogLogic, " == 'Min' ? 1 : -1) * Tolerance.Relative(", 
                dU, ",", uOperate, ",0.05) * 2)");
            this.kUoperateMax = Parameters.AddNumericUnit(LibraryFactory.U.kOperateMax(), null);
            // The sign is the reverse of kUoperateMin's, so the pair lies on both sides of 1. With
            // a relative tolerance of 0.05 under 'Min' logic, the pair is 1.1 and 0.9.
            kUoperateMax.SetFormula("Math.Max(0, 1 + (", AnalogLogic, " == 'Min' ? -1 : 1) * Tolerance.Relative(",
                dU, ",", uOperate, ",0.05) * 2)");
            Parameters.AddUnit(LibraryFactory.Wrapper.Numeric("WrapperKUoperate", this.kUoperateMin, this.kUoperateMax));

            this.kUresetMin = Parameters.AddNumericUnit(LibraryFactory.U.kResetMin(), null);
            // Same construction as the operate pair, but the relative tolerance is taken against
            // Ureset instead of the operate voltage.
            kUresetMin.SetFormula("Math.Max(0, 1 + (", AnalogLogic, " == 'Min' ? 1 : -1) * Tolerance.Relative(",
                dU, ",", Ureset, ",0.05) * 2)");
            this.kUresetMax = Parameters.AddNumericUnit(LibraryFactory.U.kResetMax(), null);
            kUresetMax.SetFormula("Math.Max(0, 1 + (", AnalogLogic, " == 'Min' ? -1 : 1) * Tolerance.Relative(",
                dU, ",", Ureset, ",0.05) * 2)");
            Parameters.AddUnit(LibraryFactory.Wrapper.Numeric("WrapperKUreset", this.kUresetMin, this.kUresetMax));

            Parameters.AddUnit(LibraryFactory.Group.Times);
            Parameters.AddNumericUnit(LibraryFactory.T.NL(), this.RatingT, null, null, "{[@]Parameters.TNL}");
            NumericUnit tPause = Parameters.AddNumericUnit(LibraryFactory.T.Pause(), this.RatingT, null, null, "{[@]Parameters.TPause}");
            // Pause time can be edited unless TestAlgorithm is 'NoPause'.
            tPause.IsEditable.SetFormula(TestAlgorithm, " == 'NoPause' ? null : true");

            // The derived formula refers to Fault by a path from RatingU. It yields '0;329;0.01'
            // for 'DC_Uab' and the shared Settings.RatingU otherwise.
            RatingU.DerivedFormula = "{" + NodePath.GetPath(RatingU, Fault, false) + "}=='DC_Uab'?'0;329;0.01':{[@]Settings.RatingU}";
            // The direct formula picks '0;329;0.01' for 'DC_Uab' and '0;240;0.01' for any other
            // fault.
            RatingU.SetFormula(Fault, "=='DC_Uab'?'0;329;0.01':'0;240;0.01'");
        }

        protected override void GenerateDefaultItems(bool setData)
        {
            // setData is passed through unchanged; the five listed test types cover the operate,
            // reset and graph tests.
            GenerateDefault(Tests, false, setData,
                typeof(UoperateTest),
                typeof(UToperateTest),
                typeof(UresetTest),
                typeof(UTresetTest),
                typeof(UGraphTest));
        }
    }
}
