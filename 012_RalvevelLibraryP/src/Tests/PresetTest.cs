/*
 * Builds a test that finds a reset point by sweeping either current or voltage while holding the
 * other quantity fixed, as chosen by SearchMode. FillMode adds SearchMode before FillAnalog runs,
 * because the conditional units in FillAnalog reference it. Units tagged with test1 go with
 * SearchMode equal to 'I' (the current sweep and Ureset), and units tagged with test2 go with the
 * other mode (the voltage sweep and Ireset). FillTestResults turns the measured reset quantity
 * into a power and then into a coefficient, and FillTestDataConverter writes only the branch that
 * matches the mode.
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
	[Export(typeof(Node)), Description("PresetTest"), Category("P")]
	public class PresetTest : PBaseTest
	{
        /// <summary>
        /// Read by FillAnalog, FillTestResults and FillTestDataConverter, so FillMode must assign
        /// it first.
        /// </summary>
        private EnumUnit SearchMode;
        private NumericUnit phi;
        public PresetTest() : this("PresetTest") { }
        public PresetTest(string id, LocalString description = null, LocalString descriptionExtended = null) : 
            base(id, description ?? LibraryLocalization.P.Reset, descriptionExtended ?? LibraryLocalization.P.ResetExt) { }
        protected override void FillMode()
        {
            base.FillMode();
            SearchMode = LibraryHelper.AddUnit(Parameters, LibraryPFactory.Mode.P_search_mode());
        }
        protected override void FillAnalog()
        {
            base.FillAnalog();
            phi = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Phi.UI(), derivedFormula: "{[@]Settings.Phi}");
            // Condition pairs are passed as the activity argument of AddNumericUnit; test1 favours
            // mode 'I' and test2 is its opposite.
            var test1 = new object[] { SearchMode, " == 'I' ? true: null" };
            var test2 = new object[] { SearchMode, " == 'I' ? null: true" };
            // The current sweep starts at 110% of the current that gives Poperate*Kreset at USC,
            // e.g. Poperate 100, USC 50, Kreset 0.9 gives 1.1*100/50*0.9 = 1.98.
            var ireset_start = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.ResetStart(), RatingI, TransformerI, test1, "1.1*{[@]Settings.Poperate}/{[Parameters]USC}*{[@]Settings.Kreset}", true);
            // With the same numbers the finish is 0.8*2*0.9 = 1.44, so the current sweep falls
            // from 1.98 to 1.44.
            var ireset_finish = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.ResetFinish(), RatingI, TransformerI, test1, "0.8*{[@]Settings.Poperate}/{[Parameters]USC}*{[@]Settings.Kreset}", true);
            var ireset_step = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.ResetStep(), RatingI, TransformerI, test1);
            LibraryHelper.SetAsStep(ireset_step, ireset_start, ireset_finish);
            LibraryHelper.AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperISC", ireset_start, ireset_finish, ireset_step));
            var isc = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.SC(), RatingI, TransformerI, derivedFormula: "{[@]Settings.Inom}", stayActiveOnDerived: true);
            var iresetsc = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.Reset(null, null, true, 5), RatingI, TransformerI, test2, "{[@]Settings.Inom}", true);
            LibraryHelper.AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperI", isc, iresetsc));
            // USC is derived from Ireset, e.g. Poperate 100 and Ireset 2 give 1.2*100/2 = 60.
            var usc = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.SC(), RatingU, TransformerU, derivedFormula: " 1.2*{[@]Settings.Poperate}/{[Parameters]Ireset}", stayActiveOnDerived: true);
            var uresetsc = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.Reset(null, null, true, 5), RatingU, TransformerU, test1, "{[@]Settings.Unom}", true);
            LibraryHelper.AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperU", usc, uresetsc));
            // The variables are reused here for the voltage-sweep units, which are built with the
            // same 1.1 and 0.8 factors but use ISC in place of USC.
            ireset_start = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.ResetStart(), RatingU, TransformerU, test2, "1.1*{[@]Settings.Poperate}/{[Parameters]ISC}*{[@]Settings.Kreset}", true);
            ireset_finish = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.ResetFinish(), RatingU, TransformerU, test2, "0.8*{[@]Settings.Poperate}/{[Parameters]ISC}*{[@]Settings.Kreset}", true);
            ireset_step = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.ResetStep(), RatingU, TransformerU, test2);
            LibraryHelper.SetAsStep(ireset_step, ireset_start, ireset_finish);
            LibraryHelper.AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperUSC", ireset_start, ireset_finish, ireset_step));
        }
        protected override void FillTime()
        {
            var tSC = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.SC(), RatingT, derivedFormula: "1.2*{[@]Settings.Toperate} + 0.1");
            // The step time follows Treset rather than Toperate, e.g. Treset 0.25 gives 1.2*0.25 +
            // 0.1 = 0.4.
            var tStep = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.Step(null, true, 0.05), RatingT, derivedFormula: "1.2*{[@]Settings.Treset} + 0.1");
            var tPause = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.Pause(), RatingT, derivedFormula: "{[@]Parameters.TPause}");
            LibraryHelper.AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperT", tSC, tStep, tPause));
        }
        protected override void FillInterpretation()
        {
            // Expected reset power is Poperate*Kreset, reported under key "S" with tolerance dP.
            LibraryTestHelper.FillInterpretationMultiNumeric(this, LibraryLocalization.P.Reset, Measure.Watt, "S", RatingP, TransformerP, "{[@]Settings.Poperate}*{[@]Settings.Kreset}", "{[@]Settings.dP}");
            // The coefficient is checked within 0 to 2 at a resolution of 0.0001 against Kreset,
            // under key "K".
            LibraryTestHelper.FillInterpretationMultiNumeric(this, LibraryLocalization.Kr.Base, Measure.None, "K", new NumericRange(0.0, 2.0, 0.0001), null, "{[@]Settings.Kreset}", "{[@]Settings.dK}");
        }
        protected override void FillTestResults(XMLTestResults results)
        {
            // Preset is computed from whichever quantity was swept, e.g. Ireset 2 times USC 50
            // gives 100, rounded to three decimals.
            if (SearchMode.ValueOut.Data.Id == "I")
                XMLTestResults.InjectNumericKey(results, "Preset", "Ireset",
                    x => Math.Round(x * (Parameters["USC"] as NumericUnit).ValueOut.Data, 3));
            else
                XMLTestResults.InjectNumericKey(results, "Preset", "Ureset",
                    x => Math.Round(x * (Parameters["ISC"] as NumericUnit).ValueOut.Data, 3));
            // This must follow the Preset injection because it divides that value, e.g. Preset 100
            // with SettingS 90 and SettingK 0.9 gives 100/(90/0.9) = 1.0.
            XMLTestResults.InjectNumericKey(results, "Kreset", "Preset",
                x => Math.Round(x / (GetValParam("SettingS") / GetValParam("SettingK")), 3));
            // Both keys are filled from the injected values, under the "S" and "K" prefixes used
            // in FillInterpretation.
            LibraryTestHelper.FillResultMultiNumeric(this, results, "Preset", ConvertFault, "S", false);
            LibraryTestHelper.FillResultMultiNumeric(this, results, "Kreset", ConvertFault, "K", false);
        } 
        protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results)
        {
            // True when the current sweep is selected, in which case only the Ireset branch below
            // is written.
            bool reset = SearchMode.ValueOut.Data.Id == "I";
            // Settings:
            base.FillTestDataConverter(data, parameters, results);
            data.Settings.Add("Phi", parameters["Phi"]);
            data.Settings.Add("INoLoad", parameters["ISC"]);
            data.Settings.Add("UNoLoad", parameters["USC"]);
            if (reset)
            {
                // Divides by 1.2 to undo that factor, e.g. Ureset 60 gives Uoperate 50.
                data.Settings.Add("Uoperate", parameters["Ureset"].ConvertTo<double>() / 1.2);
                // Parameters:
                data.Parameters.Add("Ireset@CheckTest", "ON");
                data.Parameters.Add("Ireset@Pause", "ON");
                data.Parameters.Add("Ireset@Init", parameters["IresetStart"]);
                data.Parameters.Add("Ireset@Finish", parameters["IresetFinish"]);
                data.Parameters.Add("Ireset@Step", Math.Abs(parameters["IresetStep"].ConvertTo<double>()));
                data.Parameters.Add("Ireset@TimeNoLoad", parameters["TSC"]);
                // The step time is sent as the converter's SC time, and TSC is sent as its no-load
                // time.
                data.Parameters.Add("Ireset@TimeSC", parameters["Tstep"]);
                data.Parameters.Add("Ireset@TimePause", parameters["TPause"]);
            }
            else
            {
                // Divides by the same 1.2 factor, e.g. Ireset 2.4 gives Ioperate 2.
                data.Settings.Add("Ioperate", parameters["Ireset"].ConvertTo<double>() / 1.2);
                // Parameters:
                data.Parameters.Add("Ureset@CheckTest", "ON");
                data.Parameters.Add("Ureset@Pause", "ON");
                // Init and Finish come from the finish and start units in crossed order, so the
                // converter's voltage sweep runs from the 0.8 value up to the 1.1 value.
                data.Parameters.Add("Ureset@Init", parameters["UresetFinish"]);
                data.Parameters.Add("Ureset@Finish", parameters["UresetStart"]);
                data.Parameters.Add("Ureset@Step", Math.Abs(parameters["UresetStep"].ConvertTo<double>()));
                data.Parameters.Add("Ureset@TimeNoLoad", parameters["TSC"]);
                data.Parameters.Add("Ureset@TimeSC", parameters["Tstep"]);
                data.Parameters.Add("Ureset@TimePause", parameters["TPause"]);
            }
        }
        public override void SetPlainMode()
        {
            base.SetPlainMode();
            // Both the setting and the tolerance are covered for K and S; the "as IUnitable" casts
            // yield null for any entry that is not an IUnitable.
            UnitableHelper.SetIsEditable(null, Parameters["SettingK"] as IUnitable, Parameters["ToleranceK"] as IUnitable,
                phi, Parameters["SettingS"] as IUnitable, Parameters["ToleranceS"] as IUnitable);
        }
	}
}
