/*
 * Builds a test that sweeps a current from a start value to a finish value in fixed steps and
 * reports the "IselfMove" result against an expected value of zero. The base class calls the Fill*
 * overrides to add the angle, current-sweep and timing units to Parameters, and those units' ids
 * become keys of the parameters dictionary passed to FillTestDataConverter. That method copies the
 * values under converter names, such as "Time@SC", so every key it reads must have been added by
 * the Fill* methods.
 */
using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Models.Enums;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Numeric;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Xml;
using Ralvevel.Library.Tests;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;

namespace Ralvevel.Library.P.Tests
{
    [Export(typeof(Node)),Category("P"), Description("PIsamTest")]
    public class PIsamTest : PBaseTest
    {
        /// <summary>
        /// Kept in a field so that SetPlainMode can change its editability after the base setup has
        /// run.
        /// </summary>
        private NumericUnit phi;
        public PIsamTest() : this("PIsamTest") { }
        public PIsamTest(string id, LocalString description = null, LocalString descriptionExtended = null) : 
            base(id, description ?? LibraryLocalization.I.Sam, descriptionExtended ?? LibraryLocalization.I.SamExt) { } 
        protected override void FillAnalog()
        {
            base.FillAnalog();
            // Derived from Settings.Phi, so by default it follows the setting.
            phi = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Phi.UI(), derivedFormula: "{[@]Settings.Phi}");
            LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.NL(null, false), RatingI, TransformerI);
            // The start current is derived as zero times Inom, so by default the sweep begins at 0
            // A.
            var iscstart = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.SCstart(), RatingI, TransformerI, null, "0*{[@]Settings.Inom}", true);
            // With Inom = 5 the finish is derived as 1.2*5 = 6, so by default the sweep runs from
            // 0 to 6.
            var iscfinish = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.SCfinish(), RatingI, TransformerI, null, "1.2*{[@]Settings.Inom}", true);
            var iscstep = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.SCstep(), RatingI, TransformerI);
            // Ties the step unit to the start and finish units so the three describe one sweep;
            // the wrapper below groups them as "WrapperISC".
            LibraryHelper.SetAsStep(iscstep, iscstart, iscfinish);
            LibraryHelper.AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperISC", iscstart, iscfinish, iscstep));
        }
        protected override void FillTime()
        {
            var tNL = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.NL(), RatingT, derivedFormula: "{[@]Parameters.TNL}");
            // The short-circuit time is 20% longer than the operate time plus 0.1, e.g. Toperate
            // 0.5 gives 0.7.
            var tSC = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.SC(), RatingT, derivedFormula: "1.2*{[@]Settings.Toperate} + 0.1");
            var tPause = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.Pause(), RatingT, derivedFormula: "{[@]Parameters.TPause}");
            LibraryHelper.AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperT", tNL, tSC, tPause));
        }
        protected override void FillInterpretation()
        {
            // Expected value is "0", with tolerance taken from Settings.dI.
            LibraryTestHelper.FillInterpretationMultiNumeric(this, LibraryLocalization.I.Sam, Measure.I, "", RatingI, TransformerI, "0", "{[@]Settings.dI}");
        }
        protected override void FillTestResults(XMLTestResults results)
        {
            LibraryTestHelper.FillResultMultiNumeric(this, results, "IselfMove", ConvertFault, "", false);
        }
        protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results)
        {
            // Settings:
            base.FillTestDataConverter(data, parameters, results);
            data.Settings.Add("Phi", parameters["Phi"]);
            // Parameters:
            data.Parameters.Add("IselfMove@CheckTest", "ON");
            data.Parameters.Add("IselfMove@Init", parameters["ISCstart"]);
            data.Parameters.Add("IselfMove@Finish", parameters["ISCfinish"]);
            // The sign of the step is dropped, so a stored -0.1 is written as 0.1; the Dictionary
            // indexers here throw KeyNotFoundException if a key is absent.
            data.Parameters.Add("IselfMove@Step", Math.Abs(parameters["ISCstep"].ConvertTo<double>()));
            data.Parameters.Add("Time@NoLoad", parameters["TNL"]);
            data.Parameters.Add("Time@SC", parameters["TSC"]);
            data.Parameters.Add("Time@Pause", parameters["TPause"]);
        }
        public override void SetPlainMode()
        {
            base.SetPlainMode();
            // Runs after base.SetPlainMode so this change to phi comes after the base changes.
            UnitableHelper.SetIsEditable(null, phi);
        }
    }
}
