/*
 * Defines an exported P-category test that sweeps the SC voltage from a start value to a finish
 * value in steps and reads the result section "UselfMove". FillAnalog creates an angle unit, an NL
 * voltage unit kept only in Parameters, and the start, finish and step units. SetAsStep links the
 * step unit to the start and finish units. FillInterpretation judges the measured voltage against
 * a setting fixed at "0", with Settings.dU as the tolerance. FillTestDataConverter copies the
 * angle into the settings and the sweep and time values into "UselfMove@" and "Time@" entries.
 */
using System;
using System.Collections.Generic;
using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Models.Results;
using Ralvevel.Frameworks.Relay.Numeric;
using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results;
using Ralvevel.Frameworks.Relay.Xml;
using Ralvevel.Library.Tests;

namespace Ralvevel.Library.P.Tests
{
    /// <summary>
    /// Тестирование группы приема/возврата.
    /// </summary>
    [System.ComponentModel.Description("PUsamTest")]
    [System.ComponentModel.Category("P")]
    [System.ComponentModel.Composition.Export(typeof(Ralvevel.Frameworks.Relay.Structure.Nodable.Node))]
    public class PUsamTest : PBaseTest
    {
        #region Constructors

        public PUsamTest()
            : this("PUsamTest")
        {
        }
        public PUsamTest(string id, LocalString description = null, LocalString descriptionExtended = null)
            : base(id, description ?? LibraryLocalization.U.Sam, descriptionExtended ?? LibraryLocalization.U.SamExt)
        {

        }

        #endregion

        #region Fields
        /// <summary>
        /// Assigned in FillAnalog and used by SetPlainMode, so SetPlainMode must run after
        /// FillAnalog or it dereferences null.
        /// </summary>
        NumericUnit phi;
        #endregion


        #region ITest implements

        protected override void FillAnalog()
        {
            base.FillAnalog();

            // The factory receives 70 as an argument, while the unit's value derives from
            // Settings.Phi.
            phi = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Phi.UI(null, true, 70), derivedFormula: "{[@]Settings.Phi}");
            LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.NL(null, false), RatingU, TransformerU);
            // The start formula multiplies by zero, so it yields 0 for any numeric Unom. The
            // finish formula is 1.2*Unom, which gives 120 for Unom 100.
            var uscstart = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.SCstart(), RatingU, TransformerU, null,"0*{[@]Settings.Unom}",true);
            var uscfinish = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.SCfinish(), RatingU, TransformerU, null, "1.2*{[@]Settings.Unom}", true);
            var uscstep = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.SCstep(), RatingU, TransformerU);
            // Ties the step unit to the start and finish units, so this call needs both to exist
            // already.
            LibraryHelper.SetAsStep(uscstep, uscstart, uscfinish);
            LibraryHelper.AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperUSC", uscstart, uscfinish, uscstep));
        }

        protected override void FillTime()
        {
            // TNL derives from the parameter with the same key. TSC is 1.2*Toperate + 0.1, which
            // gives 1.3 for Toperate 1.
            var tnl = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.NL(null, true, 1), this.RatingT,
                derivedFormula: "{[@]Parameters.TNL}");
            var tsc = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.SC(), RatingT,
                derivedFormula: "1.2*{[@]Settings.Toperate} + 0.1");
            var tpause = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.Pause(), RatingT,
                derivedFormula: "{[@]Parameters.TPause}");
            LibraryHelper.AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperT", tnl, tsc, tpause));
        }

        protected override void FillInterpretation()
        {
            // The setting formula "0" gives a zero reference value. The tolerance comes from
            // Settings.dU, and the U rating and transformer are passed along for the voltage
            // measure.
            LibraryTestHelper.FillInterpretationMultiNumeric(this, LibraryLocalization.U.Sam, Frameworks.Relay.Models.Measures.Measure.U, "", RatingU, TransformerU, settingDerivedFormula: "0", toleranceDerivedFormula: "{[@]Settings.dU}");
        }

        protected override void FillTestResults(XMLTestResults results)
        {
            LibraryTestHelper.FillResultMultiNumeric(this, results, "UselfMove", ConvertFault, removeEmpty: false);
        }

        public override void SetPlainMode()
        {
            base.SetPlainMode();
            this.phi.SetIsEditable();
        }

        protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results)
        {

            base.FillTestDataConverter(data, parameters, results);
            
            // Phi goes into Settings rather than Parameters and is read by the key "Phi".
            data.Settings.Add("Phi", parameters["Phi"]);

            data.Parameters.Add("UselfMove@CheckTest", "ON");
            data.Parameters.Add("UselfMove@Init", parameters["USCstart"]);
            data.Parameters.Add("UselfMove@Finish", parameters["USCfinish"]);
            // The step is sent as a magnitude, so -5 and 5 both become 5 and a negative step value
            // never reaches the converter. ConvertTo<double> must succeed on the stored value.
            data.Parameters.Add("UselfMove@Step", Math.Abs(parameters["USCstep"].ConvertTo<double>()));
            data.Parameters.Add("Time@NoLoad", parameters["TNL"]);
            data.Parameters.Add("Time@SC", parameters["TSC"]);
            data.Parameters.Add("Time@Pause", parameters["TPause"]);

        }

        #endregion
    }
}
