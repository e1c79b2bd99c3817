/*
 * Concrete Ioperate test, exported as a Node under category "I". It adds a test algorithm and a
 * current sweep given by start, finish and step. Start and finish are derived from
 * Settings.Ioperate, and there is also a no-load current and no-load, fault and pause times.
 * FillInterpretation creates the setting and tolerance and ties the sweep step to them.
 * FillTestDataConverter writes everything under "Ioperate@…" keys, and FillTestResults reads
 * results back under "Ioperate".
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;

using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Models.Enums;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Numeric;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Properties;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Xml;

using Ralvevel.Library.Tests;

namespace Ralvevel.Library.I.Tests
{
	/// <summary>
	/// Тест Ioperate
	/// </summary>
	[Category("I")]
	[Description("Ioperate")]
	[Export(typeof(Node))]
	public class IoperateTest : IBaseTest
	{

		//============================================================================================================
		#region --КОНСТРУКТОРЫ--

		/// <summary>
		/// Конструктор теста Ioperate
		/// </summary>
		public IoperateTest()
			: this("IoperateTest")
		{ }

		/// <summary>
		/// Конструктор теста Ioperate
		/// </summary>
		public IoperateTest(
			string      id,
			LocalString description         = null,
			LocalString descriptionExtended = null)
			: base(
			id,
			description         ?? LibraryLocalization.I.Operate,
			descriptionExtended ?? LibraryLocalization.I.OperateExt,
			true)
		{ }
		#endregion


		//============================================================================================================
		#region --ПОЛЯ/СВОЙСТВА--

		/// <summary>
		/// Алгоритм тестирования
		/// </summary>
		public EnumUnit
					TestAlgorithm;

		/// <summary>
		/// Зона холостого хода
		/// </summary>
		public NumericUnit
					INL;

		/// <summary>
		/// Значение переменного тока
		/// </summary>
		public NumericUnit
					ISCStart;

		/// <summary>
		/// Значение переменного тока
		/// </summary>
		public NumericUnit
					ISCFinish;

		/// <summary>
		/// Значение переменного тока
		/// </summary>
		public NumericUnit
					ISCStep;

		/// <summary>
		/// Зона холостого хода
		/// </summary>
		public NumericUnit
					TNL;

		/// <summary>
		/// Значение переменного тока
		/// </summary>
		public NumericUnit
					TSC;

		/// <summary>
		/// Пауза
		/// </summary>
		public NumericUnit
					TPause;

		/// <summary>
		/// Уставка
		/// </summary>
		public NumericUnit
					Setting;

		/// <summary>
		/// Допуск
		/// </summary>
		public ToleranceUnit
					Tolerance;
		#endregion


		//============================================================================================================
		#region --МЕТОДЫ--

		//======================================================================
		#region --ЗАПОЛНЕНИЕ ПАРАМЕТРОВ--

		/// <summary>
		/// Заполнение режима
		/// </summary>
		protected override void FillMode()
		{
			// TestAlgorithm must exist before FillTime binds TPause.IsEditable to it.
			TestAlgorithm = Parameters.AddUnit(LibraryFactory.Mode.TestAlgorithm(), derivedFormula: "{[@]Parameters.TestAlgorithm}");
			
			// The base then adds the fault unit and binds the scheme.
			base.FillMode();
		}

		/// <summary>
		/// Заполнение режима
		/// </summary>
		protected override void FillAnalog()
		{
			// Frequency, voltage and phase units come first, then the current units.
			base.FillAnalog();

			// INL is 0 unless AnalogLogic is 'Min'. Then it is the larger of kIoperateMin·Ioperate
			// and kIresetMin·Ireset. For example, 0.8·5 = 4 and 0.9·4.5 = 4.05 give 4.05.
			INL     = Parameters.AddNumericUnit(LibraryFactory.I.NL(      isActive: true), rangeSource: RatingI, analogTransformer: TransformerI, derivedFormula: "{[@]Settings.AnalogLogic} != 'Min' ? 0 : Math.Max({[@]Parameters.kIoperateMin}*{[@]Settings.Ioperate}, {[@]Parameters.kIresetMin}*{[@]Settings.Ireset})");
			// Sweep start is kIoperateMin·Ioperate, e.g. 0.8·5 = 4 A. stayActiveOnDerived keeps it
			// active while the value is derived.
			ISCStart    = Parameters.AddNumericUnit(LibraryFactory.I.SCstart( isActive: true), rangeSource: RatingI, analogTransformer: TransformerI, derivedFormula: "{[@]Parameters.kIoperateMin}*{[@]Settings.Ioperate}",  stayActiveOnDerived: true);
			// Sweep finish is kIoperateMax·Ioperate, e.g. 1.2·5 = 6 A.
			ISCFinish   = Parameters.AddNumericUnit(LibraryFactory.I.SCfinish(isActive: true), rangeSource: RatingI, analogTransformer: TransformerI, derivedFormula: "{[@]Parameters.kIoperateMax}*{[@]Settings.Ioperate}",  stayActiveOnDerived: true);
			// The step has no derived formula or rating range and defaults to 0.1.
			// FillInterpretation later links it to the tolerance.
			ISCStep     = Parameters.AddNumericUnit(LibraryFactory.I.SCstep(  isActive: true, data: 0.1), analogTransformer: TransformerI);

			// Groups start, finish and step under "WrapperISC".
			Parameters.AddUnit(LibraryFactory.Wrapper.Numeric(
				"WrapperISC",
				ISCStart,
				ISCFinish,
				ISCStep));
		}

		/// <summary>
		/// Заполнение режима
		/// </summary>
		protected override void FillTime()
		{
			TNL   = Parameters.AddNumericUnit(LibraryFactory.T.NL(   isActive: true, data: 1, range: null), rangeSource: RatingT, derivedFormula: "{[@]Parameters.TNL}");
			// The fault-state time is 1.2·Toperate + 0.1, so Toperate = 0.5 s gives 0.7 s.
			TSC   = Parameters.AddNumericUnit(LibraryFactory.T.SC(   isActive: true, data: 0, range: null), rangeSource: RatingT, derivedFormula: "1.2*{[@]Settings.Toperate}+0.1");
			TPause = Parameters.AddNumericUnit(LibraryFactory.T.Pause(isActive: true, data: 1, range: null), rangeSource: RatingT, derivedFormula: "{[@]Parameters.TPause}");

			// Groups the three times under "WrapperT".
			Parameters.AddUnit(LibraryFactory.Wrapper.Numeric(
				"WrapperT",
				TNL,
				TSC,
				TPause));

			// The pause is non-editable (null) when the algorithm is 'NoPause' and editable
			// otherwise.
			TPause.IsEditable.SetFormula(TestAlgorithm, " == 'NoPause' ? null : true");
		}
		#endregion


		//======================================================================
		#region --ЗАПОЛНЕНИЕ ИНТЕРПРЕТАЦИИ--

		/// <summary>
		/// Заполнение интерпретации
		/// </summary>
		protected override void FillInterpretation()
		{
			// Creates Setting and Tolerance through out parameters. The setting follows
			// Settings.Ioperate and the tolerance follows Settings.dI.
			LibraryTestHelper.GetInterpretationMultiNumeric(this, out Setting, out Tolerance,
				LibraryLocalization.I.Operate, 
				Measure.I, idPostfix:       "", 
				rangeSource: RatingI, analogTransformer: TransformerI,
				settingDerivedFormula: "{[@]Settings.Ioperate}",
				toleranceDerivedFormula:       "{[@]Settings.dI}");

			// Runs after Setting and Tolerance are assigned above, and needs the current units
			// from FillAnalog.
			LibraryHelper.SetStepFromTolerance(ISCStep, ISCStart, ISCFinish, Setting, Tolerance);
		}
		#endregion


		//======================================================================
		#region --ЗАПОЛНЕНИЕ РЕЗУЛЬТАТОВ ТЕСТИРОВАНИЯ--

		/// <summary>
		/// Заполнение данных для тестирования
		/// </summary>
		/// <param name="results">Результаты тестирования</param>
		protected override void FillTestResults(XMLTestResults results)
		{
			// Reads the "Ioperate" results and converts fault keys to text through ConvertFault.
			LibraryTestHelper.FillResultMultiNumeric(this, results, "Ioperate", ConvertFault);
		}
		#endregion


		//======================================================================
		#region --ГЕНЕРАЦИЯ ДАННЫХ ДЛЯ ТЕСТИРОВАНИЯ--

		/// <summary>
		/// Сборка данных для тестирования
		/// </summary>
		/// <param name="data">Данные для тестирования</param>
		/// <param name="parameters">Параметры теста</param>
		/// <param name="results">Результаты тестирования</param>
		protected override void FillTestDataConverter(XMLTestConverter data, System.Collections.Generic.Dictionary<string, object> parameters, System.Collections.Generic.Dictionary<string, object> results)
		{
			// ...базовое заполнение
			base.FillTestDataConverter(data, parameters, results);

			// The no-load current for this test comes from INL.
			data.Settings.Add("INoLoadIoperate", parameters["INL"]);

			data.Parameters.Add("Ioperate@CheckTest", "ON");
			// The pause flag is "ON" only when the algorithm's string form is exactly "Pause";
			// 'NoPause' and any other value give "OFF".
			data.Parameters.Add("Ioperate@Pause",    ConvertionHelper.ConvertToString(parameters["TestAlgorithm"]) == "Pause" ? "ON" : "OFF");

			// Начало, конец, шаг
			data.Parameters.Add("Ioperate@Init",   parameters["ISCstart"]);
			data.Parameters.Add("Ioperate@Finish", parameters["ISCfinish"]);
			// The step is sent as an absolute value, so a step of -0.1 is written as 0.1.
			data.Parameters.Add("Ioperate@Step",  Math.Abs(ConvertionHelper.ConvertTo<double>(parameters["ISCstep"])));

			//время хода
			data.Parameters.Add("Ioperate@TimeNoLoad", parameters["TNL"]);
			// TPause is written even when the pause flag above is "OFF".
			data.Parameters.Add("Ioperate@TimeSC",     parameters["TSC"]);
			data.Parameters.Add("Ioperate@TimePause", parameters["TPause"]);
		}
		#endregion


		//======================================================================

		public override void SetPlainMode()
		{
			base.SetPlainMode();

			// The current sweep units ISCStart, ISCFinish and ISCStep are not in this list.
			UnitableHelper.SetIsEditable(TestAlgorithm, INL, TNL, TPause, Setting, Tolerance);
		}
		#endregion
	}
}
