/*
 * Defines three minimum-voltage test nodes, one for the reset voltage (Ureset), one for the
 * operate time and one for the reset time, each exported via MEF as a Node. Each class overrides
 * the Fill* hooks of UBaseTest to add parameter units whose values come from formula strings over
 * settings and parameters. FillInterpretation turns settings into expected values and tolerances,
 * and FillTestResults reads measured values back. FillTestDataConverter then copies the computed
 * parameters into the converter's Settings and Parameters under keys prefixed with the test name.
 * SetPlainMode changes editability or formulas after the base call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Models.Enums;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Xml;
using Ralvevel.Library.Tests;

namespace Ralvevel.Library.U.Tests
{
    /// <summary>
    /// Тест Ureset (сброс минимального напряжения)
    /// </summary>
    [Category("U")]
    [Description("UresetTest")]
    [Export(typeof(Node))]
    public class UresetTest : UBaseTest
    {
        #region Nodes

        /// <summary>
        /// Step, start and finish of the reset-voltage ramp, assigned in FillAnalog.
        /// FillInterpretation passes them to SetStepFromTolerance, so FillAnalog has to have run by
        /// then or these are still null.
        /// </summary>
        private NumericUnit _UCheckStep;
        private NumericUnit _UCheckStart;
        private NumericUnit _UCheckFinish;
        /// <summary>
        /// Expected Ureset and its tolerance, filled through out parameters in FillInterpretation
        /// and then used to derive the ramp step.
        /// </summary>
        private NumericUnit _Setting;
        private ToleranceUnit _Tolerance;

        // алгоритм
        protected EnumUnit TestAlgorithm;

        /// <summary>
        /// Kept so SetPlainMode can pass the unit itself; FillTestResults instead looks it up again
        /// by its id "Urun".
        /// </summary>
        private NumericUnit urun;

        #endregion

        #region Test

        public UresetTest() : this("UresetTest") { }

        public UresetTest(string id, LocalString description = null, LocalString descriptionExtended = null)
            : base(id, description ?? LibraryLocalization.U.Reset, descriptionExtended ?? LibraryLocalization.U.ResetExt) { }


        protected override void FillMode()
        {
            // Added before base.FillMode. FillTime later builds the pause editability formula on
            // this unit, so FillMode must run before FillTime.
            TestAlgorithm = Parameters.AddUnit(LibraryFactory.Mode.TestAlgorithm(), null, "{[@]Parameters.TestAlgorithm}"); // выбор алгоритма

            base.FillMode();
        }

        protected override void FillAnalog()
        {
            base.FillAnalog();

            // начальное значение напряжения SC
            Parameters.AddNumericUnit(LibraryFactory.U.SC(), RatingU, TransformerU, null, "{[@]Parameters.kUoperateMax}*{[@]Settings.Uoperate}", true);

            #region Аварийный блок

            // The ramp bounds scale the Ureset setting. With Ureset 60, kUresetMax 1.1 and
            // kUresetMin 0.9, the start is 66 and the finish is 54.
            _UCheckStart = Parameters.AddNumericUnit(LibraryFactory.U.ResetStart(), RatingU, TransformerU, null, "{[@]Parameters.kUresetMax}*{[@]Settings.Ureset}", true);
            _UCheckFinish = Parameters.AddNumericUnit(LibraryFactory.U.ResetFinish(), RatingU, TransformerU, null, "{[@]Parameters.kUresetMin}*{[@]Settings.Ureset}", true);
            // No formula is given, so the step value is set by SetStepFromTolerance at the end of
            // FillInterpretation.
            _UCheckStep = Parameters.AddNumericUnit(LibraryFactory.U.ResetStep(), RatingU, TransformerU);

            // Groups start, finish and step under one wrapper unit.
            Parameters.AddUnit(LibraryFactory.Wrapper.Numeric("WrapperUCheck", _UCheckStart, _UCheckFinish, _UCheckStep));

            #endregion
        }

        protected override void FillTime()
        {
            // Fault duration covers the operate time with margin: Toperate 0.5 gives 1.2*0.5+0.1 =
            // 0.7.
            NumericUnit tUC = Parameters.AddNumericUnit(LibraryFactory.T.SC(), RatingT, null, null, "1.2*{[@]Settings.Toperate}+0.1", true);
            NumericUnit tTU = Parameters.AddNumericUnit(LibraryFactory.T.Step(), RatingT, null, null, "1.2*{[@]Settings.Treset}+0.1");
            // After the wrapper is added, this unit's IsEditable gets a formula on TestAlgorithm.
            // When TestAlgorithm is 'NoPause' it yields null, otherwise true.
            NumericUnit tPause = Parameters.AddNumericUnit(LibraryFactory.T.Pause(), RatingT, null, null, "{[@]Parameters.TPause}");

            Parameters.AddUnit(LibraryFactory.Wrapper.Numeric("WrapperT", tUC, tTU, tPause));

            // пауза только для некоторых алгоритмов
            tPause.IsEditable.SetFormula(TestAlgorithm, " == 'NoPause' ? null : true");
        }

        protected override void FillInterpretation()
        {
            // Uoperate уставка
            urun = Parameters.AddNumericUnit(LibraryFactory.U.Operate("Urun", true, 5),
                RatingU, TransformerU, null, "{[@]Settings.Uoperate}");

            // The Ureset setting and dU tolerance become the expected value, and the created units
            // come back as _Setting and _Tolerance for the step update.
            LibraryTestHelper.GetInterpretationMultiNumeric(this, out _Setting, out _Tolerance, LibraryLocalization.U.Reset, Measure.Amplitude, "",
                RatingU, TransformerU,
                "{[@]Settings.Ureset}", "{[@]Settings.dU}");

            // Adds a second expected value, the Kreset coefficient with its dK tolerance, under
            // the "K" prefix.
            LibraryTestHelper.FillInterpretationMultiNumeric(this, LibraryLocalization.Kr.Base, Measure.Coefficient, "K", null, null,
                "{[@]Settings.Kreset}", "{[@]Settings.dK}");

            // обновление шага
            LibraryHelper.SetStepFromTolerance(_UCheckStep, _UCheckStart, _UCheckFinish,
                _Setting, _Tolerance);
        }

        /// <summary>
        /// Kreset is injected from the measured Ureset divided by the current Urun value and
        /// rounded to three decimals. A measured 66 against Urun 60 gives 1.1. This runs before
        /// both result reads, so the Kreset key exists when the second read looks for it.
        /// </summary>
        protected override void FillTestResults(XMLTestResults results)
        {
            // 'calc key' = 'value key'
            XMLTestResults.InjectNumericKey(results, "Kreset", "Ureset", (k) => Math.Round(k / (Parameters["Urun"] as NumericUnit).ValueOut.Data, 3));

            LibraryTestHelper.FillResultMultiNumeric(this, results, "Ureset", ConvertFault);
            LibraryTestHelper.FillResultMultiNumeric(this, results, "Kreset", ConvertFault, "K");
        }

        protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results)
        {
            base.FillTestDataConverter(data, parameters, results);

            // дублирование значения SC для Analog
            data.Settings.Add("UNoLoad", parameters["USC"]);

            // Parameters
            data.Parameters.Add("Ureset@CheckTest", "ON");

            // Only the exact string "Pause" switches the pause on. 'NoPause' and any other
            // algorithm value give "OFF".
            data.Parameters.Add("Ureset@Pause", ConvertionHelper.ConvertToString(parameters["TestAlgorithm"], false) == "Pause" ? "ON" : "OFF");

            // Init takes UresetFinish and Finish takes UresetStart, so the converter ramps from
            // the kUresetMin bound up to the kUresetMax bound (54 to 66 in the example above).
            data.Parameters.Add("Ureset@Init", parameters["UresetFinish"]);
            data.Parameters.Add("Ureset@Finish", parameters["UresetStart"]);
            // The magnitude is sent, so a step of -0.5 is written as 0.5.
            data.Parameters.Add("Ureset@Step", Math.Abs(ConvertionHelper.ConvertTo<double>(parameters["UresetStep"], false)));

            // The SC time goes into the TimeNoLoad slot and the step time Tstep into TimeSC.
            data.Parameters.Add("Ureset@TimeNoLoad", parameters["TSC"]);
            data.Parameters.Add("Ureset@TimeSC", parameters["Tstep"]);
            data.Parameters.Add("Ureset@TimePause", parameters["TPause"]);
        }


        public override void SetPlainMode()
        {
            base.SetPlainMode();

            // Passes null as the editability value for the coefficient setting, its tolerance, the
            // Urun unit and the algorithm selector. Parameters["SettingK"] and
            // Parameters["ToleranceK"] are cast to IUnitable directly.
            UnitableHelper.SetIsEditable(null,
                (IUnitable)Parameters["SettingK"],
                (IUnitable)Parameters["ToleranceK"],
                urun,
                TestAlgorithm);
        }

        #endregion
    }

    /// <summary>
    /// Тест TOperate (срабатывания минимального напряжения)
    /// </summary>
    [Export(typeof(Node))]
    [Description("UToperateTest")]
    [Category("U")]
    public class UToperateTest : UBaseTest
    {
        #region Test

        public UToperateTest() : this("UToperateTest") { }

        public UToperateTest(string id, LocalString description = null, LocalString descriptionExtended = null)
            : base(id, description ?? LibraryLocalization.T.Operate, descriptionExtended ?? LibraryLocalization.T.OperateExt) { }

        protected override void FillAnalog()
        {
            base.FillAnalog();

            #region Аварийный блок

            // Pre-fault voltage. With AnalogLogic 'Min' it is the larger of kUoperateMin*Uoperate
            // and kUresetMin*Ureset; for example, 0.9*50 = 45 and 0.9*60 = 54 give 54. Any other
            // logic uses the TNL-style UNL parameter value.
            Parameters.AddNumericUnit(LibraryFactory.U.NL(), RatingU, TransformerU, null, "({[@]Settings.AnalogLogic} == 'Min' ? Math.Max({[@]Parameters.kUoperateMin}*{[@]Settings.Uoperate}, {[@]Parameters.kUresetMin}*{[@]Settings.Ureset}) : {[@]Parameters.UNL})");
            // Fault voltage kUoperateMax*Uoperate, the level the converter steps to from UNL.
            Parameters.AddNumericUnit(LibraryFactory.U.SC(), RatingU, TransformerU, null, "{[@]Parameters.kUoperateMax}*{[@]Settings.Uoperate}", true);

            #endregion
        }

        protected override void FillTime()
        {
            NumericUnit tNL = Parameters.AddNumericUnit(LibraryFactory.T.NL(), RatingT, null, null, "{[@]Parameters.TNL}");
            NumericUnit tUCMin = Parameters.AddNumericUnit(LibraryFactory.T.SC(), RatingT, null, null, "1.2*{[@]Settings.Toperate}+0.1");


            Parameters.AddUnit(LibraryFactory.Wrapper.Numeric("WrapperT", tNL, tUCMin));
        }

        /// <summary>
        /// Expected operate time is the Toperate setting with dT as tolerance.
        /// </summary>
        protected override void FillInterpretation()
        {
            // Toperate уставка
            LibraryTestHelper.FillInterpretationMultiNumeric(this,
                LibraryLocalization.T.Operate, Measure.Time, "", RatingT, null,
                "{[@]Settings.Toperate}", "{[@]Settings.dT}");
        }

        protected override void FillTestResults(XMLTestResults results)
        {
            LibraryTestHelper.FillResultMultiNumeric(this, results, "Toperate", ConvertFault);
        }

        protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results)
        {
            base.FillTestDataConverter(data, parameters, results);

            // дублирование значения NL для Analog
            data.Settings.Add("UNoLoad", parameters["UNL"]);

            // Parameters
            data.Parameters.Add("Toperate@CheckTest", "ON");
            // The converter steps from the pre-fault UNL to the fault USC, holding each for TNL
            // and TSC.
            data.Parameters.Add("Toperate@Init", parameters["UNL"]);
            data.Parameters.Add("Toperate@Finish", parameters["USC"]);
            data.Parameters.Add("Toperate@TimeNoLoad", parameters["TNL"]);
            data.Parameters.Add("Toperate@TimeSC", parameters["TSC"]);
        }

        #endregion

    }

    /// <summary>
    /// Тест TReset (возврата минимального напряжения)
    /// </summary>
    [Export(typeof(Node))]
    [Category("U")]
    [Description("UTresetTest")]
    public class UTresetTest : UBaseTest
    {
        /// <summary>
        /// Kept so SetPlainMode can replace its derived formula.
        /// </summary>
        private NumericUnit UC;

        #region Test
        public UTresetTest() : this("UTresetTest") { }

        public UTresetTest(string id, LocalString description = null, LocalString descriptionExtended = null)
            : base(id, description ?? LibraryLocalization.T.Reset, descriptionExtended ?? LibraryLocalization.T.ResetExt) { }


        protected override void FillAnalog()
        {
            base.FillAnalog();

            // The test steps from this SC voltage down to the reset voltage UC.
            NumericUnit uc = Parameters.AddNumericUnit(LibraryFactory.U.SC(), RatingU, TransformerU, null, "{[@]Parameters.kUoperateMax}*{[@]Settings.Uoperate}", true);

            // Defaults to kUresetMin*Ureset.
            UC = Parameters.AddNumericUnit(LibraryFactory.U.Reset(null, LibraryLocalization.U.ResetFull), RatingU, TransformerU, null, "{[@]Parameters.kUresetMin}*{[@]Settings.Ureset}", true);

            Parameters.AddUnit(LibraryFactory.Wrapper.Numeric("WrapperU", uc, UC));
        }

        protected override void FillInContacts()
        {
            // When Fault is 'DC_Uab' a fixed contact specification string replaces the InContacts
            // setting.
            _InContacts = Parameters.AddUnit(new InContactCollectionUnit("InContacts"), null, "{[Parameters]Fault}=='DC_Uab'? '!1;2;0;3000' : {[@]Settings.InContacts}");
        }


        protected override void FillTime()
        {
            NumericUnit tUC = Parameters.AddNumericUnit(LibraryFactory.T.SC(), RatingT, null, null, "1.2*{[@]Settings.Toperate}+0.1");
            // Hold time for the reset level, the Treset setting scaled as 1.2*Treset+0.1.
            NumericUnit tTU = Parameters.AddNumericUnit(LibraryFactory.T.Reset(null, LibraryLocalization.T.ResetFull), RatingT, null, null, "1.2*{[@]Settings.Treset}+0.1");

            Parameters.AddUnit(LibraryFactory.Wrapper.Numeric("WrapperT", tUC, tTU));
        }

        /// <summary>
        /// Expected reset time is the Treset setting with dT as tolerance.
        /// </summary>
        protected override void FillInterpretation()
        {
            // Treset уставка
            LibraryTestHelper.FillInterpretationMultiNumeric(this,
                LibraryLocalization.T.Reset, Measure.Time, "", RatingT, null,
                "{[@]Settings.Treset}", "{[@]Settings.dT}");
        }

        protected override void FillTestResults(XMLTestResults results)
        {
            // Results are read under the Toperate key, matching the Toperate@ converter keys
            // written below.
            LibraryTestHelper.FillResultMultiNumeric(this, results, "Toperate", ConvertFault);
        }

        protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results)
        {
            base.FillTestDataConverter(data, parameters, results);

            //Parameters
            data.Parameters.Add("Toperate@CheckTest", "ON");
            // Init is the SC voltage and Finish the reset voltage, with TSC and Treset as their
            // hold times.
            data.Parameters.Add("Toperate@Init", parameters["USC"]);
            data.Parameters.Add("Toperate@Finish", parameters["Ureset"]);
            data.Parameters.Add("Toperate@TimeNoLoad", parameters["TSC"]);
            data.Parameters.Add("Toperate@TimeSC", parameters["Treset"]);


            // InContact type
            string type = data.Parameters["InContact@Type"].ToString();
            // Flips the contact type set by the base call: "1" becomes "0", and every other value
            // becomes "1".
            data.Parameters["InContact@Type"] = type == "1" ? "0" : "1"; // инверсия типа контакта для уставки UReset
        }

        public override void SetPlainMode()
        {
            base.SetPlainMode();

            // In plain mode the reset voltage follows kUresetMin*Ureset only for AnalogLogic 'Min'
            // and is 0 otherwise.
            UC.DerivedFormula = "{[@]Settings.AnalogLogic} == 'Min' ? {[@]Parameters.kUresetMin}*{[@]Settings.Ureset}: 0";
        }

        #endregion
    }
}
