/*
 * Builds an operate test that finds the pickup value of S by ramping either current or voltage
 * while the other one is held fixed. The mode chosen in SearchMode decides which of the two is
 * ramped. FillMode creates SearchMode, and FillAnalog, FillTestResults and FillTestDataConverter
 * all read it, so FillMode must run first. The analog units' formulas and defaults refer to one
 * another by name in Parameters. FillTestDataConverter then copies the resolved values under
 * "Ioperate@…" or "Uoperate@…" keys, depending on the mode.
 */
using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Models.Enums;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Xml;
using Ralvevel.Library.Tests;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;

namespace Ralvevel.Library.P.Tests
{
    [Export(typeof(Node))]
    [Description("PoperateTest"), Category("P")]
    public class PoperateTest : PBaseTest
    {
        #region Параметры

        /// <summary>
        /// Метод поиска уставки
        /// </summary>
        private EnumUnit SearchMode;

        /// <summary>
        /// Фаза теста
        /// </summary>
        private NumericUnit phi;

        #endregion
        /// <summary>
        /// Создает новый тест срабатывания
        /// </summary>
        public PoperateTest() : this("PoperateTest") { }

        /// <summary>
        /// Создает новый тест срабатывания
        /// </summary>
        /// <param name="id">Уникальный идентификатор</param>
        /// <param name="description">Краткое наименование</param>
        /// <param name="descriptionExtended">Описание</param>
        public PoperateTest(string id, LocalString description = null, LocalString descriptionExtended = null) : base(id, description ?? LibraryLocalization.P.Operate, descriptionExtended ?? LibraryLocalization.P.OperateExt) { }

        /// <summary>
        /// Заполняет структуру на состояние режима теста
        /// </summary>
        protected override void FillMode()
        {
            base.FillMode();
            // Stored in a field because the expert stubs in FillAnalog and the mode checks in the
            // result and converter methods read its value later.
            SearchMode = LibraryHelper.AddUnit(Parameters, LibraryPFactory.Mode.P_search_mode());
        }

        /// <summary>
        /// Аналоговая часть
        /// </summary>
        protected override void FillAnalog()
        {
            base.FillAnalog();

            // The phase unit defaults to Settings.Phi; it is kept in a field so SetPlainMode can
            // make it editable.
            phi = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Phi.UI(null, true, 70), null, null, null, "{[@]Settings.Phi}");

            // Each stub pairs SearchMode with a condition fragment. This one yields true when the
            // mode Id is "I" (current search) and null otherwise; voltageExpertStub below is its
            // inverse.
            var currentExpertStub = new object[] { SearchMode, " == 'I' ? true: null" };
            var voltageExpertStub = new object[] { SearchMode, " == 'I' ? null: true" };


            var INoLoad = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.NL(), RatingI, TransformerI);
            // The fixed current (the opposite of the current ramp) carries the voltage stub and
            // defaults to Settings.Inom.
            var IStart = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.SC(null, true), RatingI, TransformerI, voltageExpertStub, "{[@]Settings.Inom}", true);
            LibraryHelper.AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperI", INoLoad, IStart));

            var ISCstart = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.SCstart(null, true), RatingI, TransformerI, currentExpertStub);
            // The ramp spans ±20% around S divided by the fixed voltage. For example, SettingS =
            // 100 and USC = 50 give a start of 0.8·100/50 = 1.6 and, on the finish line, 2.4.
            ISCstart.SetFormula("0.8*{[Parameters]SettingS}/{[Parameters]USC}");
            var ISCfinish = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.SCfinish(null, true), RatingI, TransformerI, currentExpertStub);
            ISCfinish.SetFormula("1.2*{[Parameters]SettingS}/{[Parameters]USC}");
            var ISCstep = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.SCstep(null, true), RatingI, TransformerI, currentExpertStub);
            // Ties the step unit to the start and finish units so the step is derived from that
            // range.
            LibraryHelper.SetAsStep(ISCstep, ISCstart, ISCfinish);

            LibraryHelper.AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperISC", ISCstart, ISCfinish, ISCstep));

            // The no-load voltage defaults to Settings.Unom in current-search mode and to 0 in
            // voltage-search mode.
            var UNoLoad = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.NL(), RatingU, TransformerU, null, "{[Parameters]P_search_mode} == 'I' ? {[@]Settings.Unom}: 0");
            // This is the fixed voltage used while the current ramps, which is why it carries the
            // current stub.
            var UStart = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.SC(null, true), RatingU, TransformerU, currentExpertStub, "{[@]Settings.Unom}", true);
            LibraryHelper.AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperU", UNoLoad, UStart));

            var USCstart = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.SCstart(null, true), RatingU, TransformerU, voltageExpertStub);
            // Mirror of the current ramp, built from the fixed current ISC. For example, SettingS
            // = 100 and ISC = 2 give 40 to 60.
            USCstart.SetFormula("0.8*{[Parameters]SettingS}/{[Parameters]ISC}");
            var USCfinish = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.SCfinish(null, true), RatingU, TransformerU, voltageExpertStub);
            USCfinish.SetFormula("1.2*{[Parameters]SettingS}/{[Parameters]ISC}");
            var USCstep = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.SCstep(null, true), RatingU, TransformerU, voltageExpertStub);
            LibraryHelper.SetAsStep(USCstep, USCstart, USCfinish);

            LibraryHelper.AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperUSC", USCstart, USCfinish, USCstep));
        }

        /// <summary>
        /// Заполняет структуру на время теста
        /// </summary>
        protected override void FillTime()
        {
            var TNL = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.NL(), RatingT, null, null, "{[@]Parameters.TNL}");
            // The short-circuit time leaves a 20% margin plus 0.1 over the operate time. For
            // example, Toperate = 0.5 gives 1.2·0.5 + 0.1 = 0.7.
            var TSC = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.SC(null, true, 0), RatingT, null, null, "1.2*{[@]Settings.Toperate} + 0.1");
            var TPause = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.Pause(), RatingT, null, null, "{[@]Parameters.TPause}");
            LibraryHelper.AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperT", TNL, TSC, TPause));
        }

        /// <summary>
        /// Заполняет структуру на результат
        /// </summary>
        protected override void FillInterpretation()
        {
            // Compares the measured S against Settings.Poperate with tolerance Settings.dP.
            LibraryTestHelper.FillInterpretationMultiNumeric(this, LibraryLocalization.P.Operate, Measure.POperate, "S", RatingP, TransformerP, "{[@]Settings.Poperate}", "{[@]Settings.dP}");
        }

        /// <summary>
        /// Заполняет рузультаты в XML-документ
        /// </summary>
        /// <param name="results">XML-документ, в который заносятся результаты теста</param>
        protected override void FillTestResults(XMLTestResults results)
        {
            // Derives the Poperate key by multiplying the found operate value by the fixed
            // quantity of the other kind, rounded to 3 decimals. For example, Ioperate = 2.0 with
            // USC = 50 gives 100.0. The key must exist before FillResultMultiNumeric reads it.
            if (SearchMode.ValueOut.Data.Id == "I") XMLTestResults.InjectNumericKey(results, "Poperate", "Ioperate", x => Math.Round((Parameters["USC"] as NumericUnit).ValueOut.Data * x, 3));
            else XMLTestResults.InjectNumericKey(results, "Poperate", "Uoperate", x => Math.Round((Parameters["ISC"] as NumericUnit).ValueOut.Data * x, 3));

            LibraryTestHelper.FillResultMultiNumeric(this, results, "Poperate", ConvertFault, "S", false);
        }

        /// <summary>
        /// Конвертер Данных теста
        /// </summary>
        /// <param name="data">Основной XML-документ с данными для теста</param>
        /// <param name="parameters">Параметры теста</param>
        /// <param name="results">Результаты теста</param>
        protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results)
        {
            // Read once so both branches below agree with the mode at conversion time.
            var isCurrentTest = SearchMode.ValueOut.Data.Id == "I";

            // Phi is added before the base call.
            data.Settings.Add("Phi", parameters["Phi"]);

            base.FillTestDataConverter(data, parameters, results);

            data.Settings.Add("INoLoad", parameters["INL"]);
            data.Settings.Add("UNoLoad", parameters["UNL"]);

            if (isCurrentTest)
            {
                // Divides the fixed voltage by 1.2, so USC = 60 gives a Uoperate setting of 50.
                data.Settings.Add("Uoperate", ConvertionHelper.ConvertTo<double>(parameters["USC"], false, null) / 1.2);
                // Only the current-ramp block is switched on in this mode; it receives the ISC
                // ramp range together with the shared timing values.
                data.Parameters.Add("Ioperate@CheckTest", "ON");
                data.Parameters.Add("Ioperate@Init", parameters["ISCstart"]);
                data.Parameters.Add("Ioperate@Finish", parameters["ISCfinish"]);
                // Math.Abs makes the step positive even when the step unit holds a negative
                // number.
                data.Parameters.Add("Ioperate@Step", Math.Abs(ConvertionHelper.ConvertTo<double>(parameters["ISCstep"], false, null)));
                data.Parameters.Add("Ioperate@TimeNoLoad", parameters["TNL"]);
                data.Parameters.Add("Ioperate@TimeSC", parameters["TSC"]);
                data.Parameters.Add("Ioperate@TimePause", parameters["TPause"]);
            }
            else
            {
                // Voltage-search mode mirrors the current branch: ISC / 1.2 goes into
                // Settings.Ioperate, and the USC ramp fills the Uoperate block.
                data.Settings.Add("Ioperate", ConvertionHelper.ConvertTo<double>(parameters["ISC"], false, null) / 1.2);
                data.Parameters.Add("Uoperate@CheckTest", "ON");
                data.Parameters.Add("Uoperate@Init", parameters["USCstart"]);
                data.Parameters.Add("Uoperate@Finish", parameters["USCfinish"]);
                data.Parameters.Add("Uoperate@Step", Math.Abs(ConvertionHelper.ConvertTo<double>(parameters["USCstep"], false, null)));
                data.Parameters.Add("Uoperate@TimeNoLoad", parameters["TNL"]);
                data.Parameters.Add("Uoperate@TimeSC", parameters["TSC"]);
                data.Parameters.Add("Uoperate@TimePause", parameters["TPause"]);
            }
        }

        /// <summary>
        /// Устанавливает доступность входов
        /// </summary>
        public override void SetPlainMode()
        {
            base.SetPlainMode();

            // After the base setup, the S setting, its tolerance and the phase unit are made
            // editable together.
            UnitableHelper.SetIsEditable(null, Parameters["SettingS"] as IUnitable,
                                               Parameters["ToleranceS"] as IUnitable,
                                               phi);
        }
    }
}
