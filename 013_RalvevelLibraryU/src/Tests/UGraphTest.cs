/*
 * Defines a relay test that sweeps voltage across a range and plots operate time against voltage
 * on a graph characteristic. FillMode and FillAnalog create the logic, voltage range and
 * step-count units and keep some of them in fields. FillInterpretation then binds the graph's X
 * range and Max logic to those fields, so those two methods must run before it.
 * FillTestDataConverter copies parameter values into "GraphTfromU" settings and parameters for the
 * converter.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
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
    [Description("UGraphTest")]
    public class UGraphTest : UBaseTest
    {
        /// <summary>
        /// Start and finish of the voltage sweep; FillInterpretation uses them as the graph's XMin
        /// and XMax.
        /// </summary>
        private NumericUnit _USCStart;
        private NumericUnit _USCFinish;
        /// <summary>
        /// Follows Settings.AnalogLogic and drives the characteristic's MaxLogic.
        /// </summary>
        private EnumUnit _AnalogLogic;

        public UGraphTest() : this("UGraphTest") { }

        public UGraphTest(string id, LocalString description = null, LocalString descriptionExtended = null) : base(id, description ?? LibraryLocalization.Characteristic.Base, descriptionExtended ?? LibraryLocalization.Characteristic.Base)
        {
            // The disabled flag becomes true only when Settings.Characteristic is 'IndependentMin'
            // or 'IndependentMax'.
            IsActiveDisabled.DerivedFormula = "{[@]Settings.Characteristic} == 'IndependentMin' || {[@]Settings.Characteristic} == 'IndependentMax'";
        }

        protected override void FillMode()
        {
            base.FillMode();
            // Added after the base mode units, and stored so FillInterpretation can bind MaxLogic
            // to it.
            _AnalogLogic = LibraryHelper.AddUnit(Parameters, LibraryFactory.Mode.AnalogLogic(), derivedFormula: "{[@]Settings.AnalogLogic}");
        }

        protected override void FillAnalog()
        {
            base.FillAnalog();

            //Параметры
            LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.NL(data: 0), RatingU, TransformerU, derivedFormula: "{[@]Parameters.UNL}");

            //Проверяемые параметры
            _USCStart = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.SCstart(data: 0), RatingU, TransformerU, derivedFormula: "({[@]Settings.AnalogLogic} == 'Min' ? 0.9 : 1.1)*{[@]Settings.Uoperate}", stayActiveOnDerived: true);
            // With Min logic the sweep runs downward from 0.9 to 0.5 times Uoperate; otherwise
            // upward from 1.1 to 1.5. For example, Uoperate = 100 gives 90 to 50 for Min and 110
            // to 150 otherwise.
            _USCFinish = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.SCfinish(data: 0), RatingU, TransformerU, derivedFormula: "({[@]Settings.AnalogLogic} == 'Min' ? 0.5 : 1.5)*{[@]Settings.Uoperate}", stayActiveOnDerived: true);
            LibraryHelper.AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperUSC", _USCStart, _USCFinish));
            // Its value is read under the "UStepCount" key and sent as the graph's Npoints.
            LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Common.StepCount("UStepCount", true, 10));
        }

        protected override void FillTime()
        {
            var tnl = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.NL(), RatingT, derivedFormula: "{[@]Parameters.TNL}");
            // Has no derived formula, so it starts at 100 unless edited. Its value becomes the
            // GraphTfromU_Formula setting.
            var tsc = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.SC(data: 100), RatingT);
            var tpause = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.Pause(), RatingT, derivedFormula: "{[@]Parameters.TPause}");
            LibraryHelper.AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperT", tnl, tsc, tpause));
        }

        protected override void FillInterpretation()
        {
            var characteristic = LibraryUFactory.Mode.Characteristic("SettingCharacteristic", false);
            LibraryTestHelper.FillInterpretationMultiGraph(this, characteristic, "U", Measure.U, "T", Measure.t, "", characteristicDerivedFormula: "{[@]Settings.Characteristic}", settingXDerivedFormula: "{[@]Settings.Uoperate}", settingYDerivedFormula: "{[@]Settings.Toperate}", toleranceDerivedFormula: "{[@]Settings.dTU}");
            // Makes the graph's X limits follow the sweep units, so a change to Uoperate or
            // AnalogLogic also moves the plotted range.
            characteristic.XMin.SetFormula(_USCStart);
            characteristic.XMax.SetFormula(_USCFinish);
            // MaxLogic is set from AnalogLogic != 'Min', so it is false only for Min logic.
            characteristic.MaxLogic.SetFormula(_AnalogLogic, " != 'Min'");
        }

        protected override void FillTestResults(XMLTestResults results)
        {
            LibraryTestHelper.FillResultCartesianMultiGraph(this, results, "GraphTfromU", e => ConvertFault(e), "");
        }

        protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results)
        {
            base.FillTestDataConverter(data, parameters, results);
            // The dictionary indexer throws KeyNotFoundException when a key such as "TSC" is
            // missing, so every key used below must be in the parameters passed in.
            data.Settings.Add(
                "GraphTfromU_Formula", parameters["TSC"]);
            data.Parameters.Add(
                "GraphTfromU@CheckTest", "ON");
            data.Parameters.Add(
                "GraphTfromU@Init", parameters["USCstart"]);
            data.Parameters.Add(
                "GraphTfromU@Finish", parameters["USCfinish"]);
            data.Parameters.Add(
                "GraphTfromU@Npoints", parameters["UStepCount"]);
            data.Parameters.Add(
                "GraphTfromU@TimeNoLoad", parameters["TNL"]);
        }
    }
}
