/*
 * Defines a vibration test node that is exported through MEF as a Node and builds on PBaseTest.
 * The Fill* overrides add its parameters: a phase angle, a test current, a voltage sweep, two
 * times, and an interpretation with a tolerance. The voltage bounds and the time are derived from
 * Settings formulas. FillTestResults turns measured values back into Poperate by multiplying them
 * by ISC. FillTestDataConverter copies the parameters into the converter's Vibration and Time
 * keys.
 */
namespace Ralvevel.Library.P.Tests
{
    using System;
    using Frameworks.Relay.Xml;
    using Frameworks.Relay.Structure.Nodable;
    using Frameworks.Relay.Structure.Unitable;
    using Frameworks.Relay.Structure.Unitable.Units.Basic;
    using Frameworks.Relay.Structure.Unitable.Containers.Basic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using Frameworks.Relay.Models.Ranges;
    using Frameworks.Relay.Models.Tolerances;

    using Library.Tests;
    using Frameworks.Relay.Models.Measures;
    using Frameworks.Relay.Numeric;

    /// <summary>
    /// PVibrTest
    /// </summary>
    [Category("P")]
    [Description("PVibrTest")]
    [Export(typeof(Node))]
	public class PVibrTest : PBaseTest
    {
        /// <summary>
        /// Holds the Phi unit so SetPlainMode can reach it; it stays null until FillAnalog runs, so
        /// SetPlainMode needs FillAnalog to have run first.
        /// </summary>
        NumericUnit phi;

		public PVibrTest() : this("PVibrTest") { }
		/// <summary>
		/// A null description or extended description falls back to the P.Vibr and P.VibrExt
		/// localized strings.
		/// </summary>
		public PVibrTest(string id, LocalString description = null, LocalString descriptionExtended = null) : base(id, description ?? LibraryLocalization.P.Vibr, descriptionExtended ?? LibraryLocalization.P.VibrExt) { }

        protected override void FillAnalog()
        {
            base.FillAnalog();

            phi = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Phi.UI(isActive: true), derivedFormula: "{[@]Settings.Phi}");

            LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.SC(data: 0), RatingI, TransformerI, derivedFormula: "{[@]Settings.Inom}", isEditableFormula: "true");

            // The bounds divide Poperate by ISC and scale it by 1.5 for the start and 0.8 for the
            // finish; with Poperate 10 and ISC 5 that gives a start of 3 and a finish of 1.6.
            var UscStart = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.SCstart(isActive: true), RatingU, TransformerU, derivedFormula: "1.5*{[@]Settings.Poperate}/{[Parameters]ISC}", isEditableFormula: "true");
            var UscFinish = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.SCfinish(isActive: true), RatingU, TransformerU, derivedFormula: "0.8*{[@]Settings.Poperate}/{[Parameters]ISC}", isEditableFormula: "true");
            // The step has a fixed default of 0.1 and no formula, so it does not follow Settings.
            var UscStep = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.SCstep(data: 0.1), RatingU, TransformerU, derivedFormula: null);
            LibraryHelper.SetAsStep(UscStep, UscStart, UscFinish);
            LibraryHelper.AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperUSC", UscStart, UscFinish, UscStep));
        }

        protected override void FillTime()
        {
            // For example, Toperate 2 gives 1.2*2 + 0.1 = 2.5.
            LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.SC(data: 0), RatingT, derivedFormula: "1.2*{[@]Settings.Toperate} + 0.1");
            LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.Keep(isActive: true), RatingT, derivedFormula: null);
        }

        protected override void FillInterpretation()
        {
            LibraryTestHelper.FillInterpretationMultiNumeric(this, LibraryLocalization.P.NoVibr, Measure.Percent, "", RatingP, TransformerP, "{[@]Settings.Poperate}");

            // The cast assumes the interpretation filled in the line above has registered a
            // ToleranceUnit under the key "Tolerance".
            var tolerance = (ToleranceUnit)Parameters["Tolerance"];
            var toleranceModel = new Tolerance() { new ToleranceItem(null, Range.Symmetrical(20)) };
            tolerance.SetData(toleranceModel);
	    }

        protected override void FillTestResults(XMLTestResults results)
        {
            // This multiplies each measured value by ISC's output to undo the division by ISC in
            // the voltage formulas, rounding to 3 decimals; x 2.5 with ISC 4 gives 10.
            XMLTestResults.InjectNumericKey(results, "Poperate", "Vibration", x => Math.Round(x * ((Item<double>)Parameters["ISC"] as NumericUnit).ValueOut.Data, 3));
            LibraryTestHelper.FillResultMultiNumeric(this, results, "Poperate", ConvertFault);
        }

        protected override void FillTestDataConverter(XMLTestConverter data, System.Collections.Generic.Dictionary<string, object> parameters, System.Collections.Generic.Dictionary<string, object> results)
        {
            base.FillTestDataConverter(data, parameters, results);
            data.Settings.Add("Phi", parameters["Phi"]);
            data.Parameters.Add("Vibration@CheckTest", "ON");
            data.Parameters.Add("Vibration@Uinit", parameters["USCstart"]);
            data.Parameters.Add("Vibration@Ufinish", parameters["USCfinish"]);
            data.Parameters.Add("Vibration@Ustep", parameters["USCstep"]);
            data.Parameters.Add("Vibration@I", parameters["ISC"]);
            data.Parameters.Add("Vibration@Angle", parameters["Phi"]);
            data.Parameters.Add("Time@NoLoad", parameters["TSC"]);
            data.Parameters.Add("Time@SC", parameters["TKeep"]);
        }

        public override void SetPlainMode()
        {
            base.SetPlainMode();
            // This runs after the base call, so it is applied last and leaves Phi editable.
            phi.SetIsEditable(true);
        }
    }
}
