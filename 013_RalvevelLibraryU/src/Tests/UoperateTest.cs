/*
 * Defines a relay test that finds the operating voltage by stepping it from a start value to a
 * finish value. It compares the result with the Uoperate setting and its dU tolerance. FillMode,
 * FillAnalog and FillTime create the units, and the range and step units are kept in fields.
 * FillInterpretation obtains the setting and tolerance units and links the step to them.
 * FillTestDataConverter writes the values under "Uoperate@" keys, and SetPlainMode resets the
 * algorithm's editability.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Dynamic;
using System.Linq;
using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Models;
using Ralvevel.Frameworks.Relay.Models.Enums;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Structure;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Properties;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Xml;
using Ralvevel.Library.Tests;

namespace Ralvevel.Library.U.Tests
{
    [Export(typeof(Node))]
    [Category("U")]
    [Description("UoperateTest")]
    public class UoperateTest : UBaseTest
    {
        private NumericUnit _USCStep;
        private NumericUnit _USCStart;
        private NumericUnit _USCFinish;
        /// <summary>
        /// Both are assigned only through the out parameters in FillInterpretation and stay null
        /// until it runs.
        /// </summary>
        private NumericUnit _Setting;
        private ToleranceUnit _Tolerance;
        protected EnumUnit TestAlgorithm;

        public UoperateTest() : this("UoperateTest") { }

        public UoperateTest(string id, LocalString description = null, LocalString descriptionExtended = null) : base(id, description ?? LibraryLocalization.U.Operate, descriptionExtended ?? LibraryLocalization.U.OperateExt) { }

        protected override void FillMode()
        {
            // Added before the base mode units and stored so FillTime can make the pause editable
            // depending on it.
            TestAlgorithm = LibraryHelper.AddUnit(Parameters, LibraryFactory.Mode.TestAlgorithm(), derivedFormula: "{[@]Parameters.TestAlgorithm}");
            base.FillMode();
        }

        protected override void FillAnalog()
        {
            base.FillAnalog();
            // With Min logic the no-load voltage is the larger of kUoperateMin*Uoperate and
            // kUresetMin*Ureset. For example, 0.9*50 = 45 against 1.05*55 = 57.75 gives 57.75.
            // Otherwise it takes Parameters.UNL.
            LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.NL(data: 0), RatingU, TransformerU, derivedFormula: "({[@]Settings.AnalogLogic} == 'Min' ? Math.Max({[@]Parameters.kUoperateMin}*{[@]Settings.Uoperate}, {[@]Parameters.kUresetMin}*{[@]Settings.Ureset}) : {[@]Parameters.UNL})", stayActiveOnDerived: true);
            _USCStart = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.SCstart(data: 0), RatingU, TransformerU, derivedFormula: "{[@]Parameters.kUoperateMin}*{[@]Settings.Uoperate}", stayActiveOnDerived: true);
            _USCFinish = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.SCfinish(data: 0), RatingU, TransformerU, derivedFormula: "{[@]Parameters.kUoperateMax}*{[@]Settings.Uoperate}", stayActiveOnDerived: true);
            // Has no derived formula here; FillInterpretation ties it to the range, setting and
            // tolerance.
            _USCStep = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.SCstep(), RatingU, TransformerU);
            LibraryHelper.AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperUSC", _USCStart, _USCFinish, _USCStep));
        }

        protected override void FillTime()
        {
            var tnl = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.NL(), RatingT, derivedFormula: "{[@]Parameters.TNL}");
            // This is the default fault time. Toperate = 0.5 gives 1.2 * 0.5 + 0.1 = 0.7.
            var tsc = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.SC(isActive: true), RatingT, derivedFormula: "1.2*{[@]Settings.Toperate}+0.1");
            var tpause = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.Pause(), RatingT, derivedFormula: "{[@]Parameters.TPause}");
            // The formula is appended to TestAlgorithm, so 'NoPause' makes IsEditable null and any
            // other algorithm makes it true.
            tpause.IsEditable.SetFormula(TestAlgorithm, " == 'NoPause' ? null : true");
            LibraryHelper.AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperT", tnl, tsc, tpause));
        }

        protected override void FillInterpretation()
        {
            LibraryTestHelper.GetInterpretationMultiNumeric(this, out _Setting, out _Tolerance, LibraryLocalization.U.Operate, Measure.U, "", RatingU, TransformerU, "{[@]Settings.Uoperate}", "{[@]Settings.dU}");
            // Must follow the previous call, which fills _Setting and _Tolerance with the units
            // passed here.
            LibraryHelper.SetStepFromTolerance(_USCStep, _USCStart, _USCFinish, _Setting, _Tolerance);
        }

        protected override void FillTestResults(XMLTestResults results)
        {
            LibraryTestHelper.FillResultMultiNumeric(this, results, "Uoperate", e => ConvertFault(e), "", false);
        }

        protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results)
        {
            base.FillTestDataConverter(data, parameters, results);
            data.Settings.Add(
                "UNoLoad", parameters["UNL"]);
            data.Parameters.Add(
                "Uoperate@CheckTest", "ON");
            data.Parameters.Add(
                "Uoperate@Pause", parameters["TestAlgorithm"].ConvertToString() == "Pause" ? "ON" : "OFF");
            data.Parameters.Add(
                "Uoperate@Init", parameters["USCstart"]);
            data.Parameters.Add(
                "Uoperate@Finish", parameters["USCfinish"]);
            data.Parameters.Add(
                "Uoperate@Step", Math.Abs(parameters["USCstep"].ConvertTo<double>()));
            data.Parameters.Add(
                "Uoperate@TimeNoLoad", parameters["TNL"]);
            data.Parameters.Add(
                "Uoperate@TimeSC", parameters["TSC"]);
            data.Parameters.Add(
                "Uoperate@TimePause", parameters["TPause"]);
        }

        public override void SetPlainMode()
        {
            base.SetPlainMode();
            // Passes null as the editability of TestAlgorithm after the base plain-mode changes.
            UnitableHelper.SetIsEditable(default(bool?), TestAlgorithm);
        }
    }
}
