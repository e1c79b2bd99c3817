/*
 * Defines an exported I-category test node for reset time, built like the operate-time test but
 * one stage later. The starting current and time are the short-circuit operate values, and the
 * finishing ones are the reset values. FillAnalog and FillTime each add two formula-derived units
 * to Parameters and wrap them. FillInterpretation builds Setting and Tolerance from Treset and dT,
 * and FillTestResults reads results under the Treset key. FillTestDataConverter exports four
 * parameter values under Treset@ keys, and SetPlainMode also zeroes the reset current.
 */
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Xml;
using Ralvevel.Library.Tests;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;

namespace Ralvevel.Library.I.Tests
{
    [Export(typeof(Node))]
    [Description("Treset")]
    [Category("I")]
    public class ITresetTest : IBaseTest
    {
        //INL
        public NumericUnit INL;

        //единичная проверка точки срабатывания
        public NumericUnit ISC;

        //Tcr
        public NumericUnit TNL;

        //similar for operate and reset
        public NumericUnit TSC;

        //results
        public NumericUnit Setting;

        /// <summary>
        /// Setting and Tolerance are assigned only through the out parameters in
        /// FillInterpretation.
        /// </summary>
        public ToleranceUnit Tolerance;

        public ITresetTest(): this("ITresetTest")
        {

        }

        public ITresetTest(string id, LocalString description = null, LocalString descriptionExtended = null): base(id, description ?? LibraryLocalization.T.Reset, descriptionExtended ?? LibraryLocalization.T.ResetExt, true)
        {

        }

        protected override void FillAnalog()
        {
            base.FillAnalog();

            // INL is built from the short-circuit current factory with kIoperateMax*Ioperate. ISC
            // comes from the reset factory with kIresetMin*Ireset; for example, kIresetMin 0.9 and
            // Ireset 4 give 3.6.
            this.INL = LibraryHelper.AddNumericUnit(this.Parameters, LibraryFactory.I.SC(null, true), this.RatingI, this.TransformerI, null, "{[@]Parameters.kIoperateMax}*{[@]Settings.Ioperate}");
            this.ISC = LibraryHelper.AddNumericUnit(this.Parameters, LibraryFactory.I.Reset(null, LibraryLocalization.I.ResetFull, true), this.RatingI, this.TransformerI, null, "{[@]Parameters.kIresetMin}*{[@]Settings.Ireset}", true);

            LibraryHelper.AddUnit(this.Parameters, LibraryFactory.Wrapper.Numeric("WrapperI", new NumericUnit[] { this.INL, this.ISC }));
        }

        protected override void FillTime()
        {
            // Both times add 20% and 0.1 to a setting: TNL follows Toperate and TSC follows
            // Treset. For example, Treset 0.3 gives 1.2*0.3+0.1 = 0.46.
            this.TNL = LibraryHelper.AddNumericUnit(this.Parameters, LibraryFactory.T.SC(null, true), this.RatingT, null, null, "1.2*{[@]Settings.Toperate}+0.1");
            this.TSC = LibraryHelper.AddNumericUnit(this.Parameters, LibraryFactory.T.Reset(null, LibraryLocalization.T.ResetFull, true), this.RatingT, null, null, "1.2*{[@]Settings.Treset}+0.1");

            LibraryHelper.AddUnit(this.Parameters, LibraryFactory.Wrapper.Numeric("WrapperT", new NumericUnit[] { this.TNL, this.TSC }));
        }

        protected override void FillInterpretation()
        {
            LibraryTestHelper.GetInterpretationMultiNumeric(this, out this.Setting, out this.Tolerance, LibraryLocalization.T.Reset, Measure.T, "", this.RatingT, null, "{[@]Settings.Treset}", "{[@]Settings.dT}");
        }

        protected override void FillTestResults(XMLTestResults results)
        {
            LibraryTestHelper.FillResultMultiNumeric(this, results, "Treset", this.ConvertFault, "");
        }

        protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results)
        {
            base.FillTestDataConverter(data, parameters, results);

            data.Parameters.Add("Treset@CheckTest", "ON");
            // Init reads the INL field and Finish reads the ISC field, since keys come from the
            // factories used above.
            data.Parameters.Add("Treset@Init", parameters["ISC"]);
            // Finish and the two time keys read Ireset, TSC and Treset from the parameters
            // dictionary. A name absent from it makes the indexer throw KeyNotFoundException.
            data.Parameters.Add("Treset@Finish", parameters["Ireset"]);
            data.Parameters.Add("Treset@TimeNoLoad", parameters["TSC"]);
            data.Parameters.Add("Treset@TimeSC", parameters["Treset"]);
        }

        public override void SetPlainMode()
        {
            base.SetPlainMode();

            // Only the result units get the null here; INL, TNL and TSC are not passed.
            UnitableHelper.SetIsEditable(null, this.Setting, this.Tolerance);

            // The derived formula is cleared before 0.0 is written, so ISC holds the fixed zero
            // rather than staying tied to kIresetMin*Ireset.
            this.ISC.DerivedFormula = "";
            this.ISC.SetData(0.0);
        }
    }
}
