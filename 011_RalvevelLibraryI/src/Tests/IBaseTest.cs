using Ralvevel.Frameworks.Relay.Models.Enums;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;

using Ralvevel.Frameworks.Relay.Xml;

using System.Collections.Generic;
using Ralvevel.Library.I.Containers;

using Ralvevel.Library.Tests;
using Ralvevel.Frameworks.Relay;

namespace Ralvevel.Library.I.Tests
{
	/// <summary>
	/// Класс базового теста I
	/// </summary>
	public abstract class IBaseTest : StandartTest
	{

		//============================================================================================================
		#region --КОНСТРУКТОРЫ--

		/// <summary>
		/// Конструктор базового теста I
		/// </summary>
		public IBaseTest()
			: this(null)
		{ }

		/// <summary>
		/// Конструктор базового теста I
		/// </summary>
		public IBaseTest(
			string      id,
			LocalString description         = null,
			LocalString descriptionExtended = null,
			bool setDerivedSettings = true)
			: base(id, description, descriptionExtended)
		{
			// Subclasses can pass false to skip linking to DefendI and leave IsActiveDisabled
			// without a derived formula.
			if (setDerivedSettings)
			{
				DerivedParentType = typeof(DefendI);

				// The test is disabled only when the parent's AnalogLogic is 'Max' and its
				// Characteristic is neither 'IndependentMin' nor 'IndependentMax'.
				IsActiveDisabled.DerivedFormula = "{[@]Settings.AnalogLogic} == 'Max' && " +
												  "{[@]Settings.Characteristic} != 'IndependentMin' && " +
												  "{[@]Settings.Characteristic} != 'IndependentMax'";
			}
		}
		#endregion


		//============================================================================================================
		#region --ПОЛЯ/СВОЙСТВА--

		/// <summary>
		/// Вид повреждения
		/// </summary>
		protected EnumCollectionUnit _Fault;
		/// <summary>
		/// Значение частоты
		/// </summary>
		protected NumericUnit _Freq;

		/// <summary>
		/// Значение напряжения
		/// </summary>
		protected NumericUnit _U;

		/// <summary>
		/// Значение фазы
		/// </summary>
		protected NumericUnit _Phi;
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
			// _Fault must be assigned here before SetFaultScheme, SetPlainMode and ConvertFault
			// use it.
			_Fault = Parameters.AddUnit(LibraryIFactory.Mode.Fault(), derivedFormula: "{[@]Parameters.Fault}");
			LibraryIFactory.SetFaultScheme(_Fault, Scheme);
		}

		/// <summary>
		/// Заполнение режима
		/// </summary>
		protected override void FillAnalog()
		{
			// Defaults to 50 and follows the parent's Settings.Freq, limited by RatingF.
			_Freq = Parameters.AddNumericUnit(LibraryFactory.F.Base(    isActive: true, data: 50), rangeSource: RatingF, derivedFormula: "{[@]Settings.Freq}");
			// If Direction is 'None' the voltage is just Parameters.Umin; otherwise it is the
			// larger of 1.2·Upd and Umin. For example, Upd = 100 and Umin = 10 give max(120, 10) =
			// 120.
			_U    = Parameters.AddNumericUnit(LibraryFactory.U.Base(    isActive: true, data: 0 ), rangeSource: RatingU, analogTransformer: TransformerU, derivedFormula: "Math.Max(({[@]Settings.Direction} == 'None' ? 0 : 1.2*{[@]Settings.Upd}), {[@]Parameters.Umin})");
			_Phi  = Parameters.AddNumericUnit(LibraryFactory.Phi.UI(    isActive: true          ), derivedFormula: "{[@]Settings.Phi}");
		}

		protected override string GetReleName()
		{
			return "ReleI";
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
		protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results)
		{
			// ...базовое заполнение
			base.FillTestDataConverter(data, parameters, results);

			//частота
			data.Settings.Add("Freq", parameters["Freq"]);

			// Заполнить из вида КЗ
			LibraryHelper.FillFaults(data.Parameters, parameters["Fault"] as EnumCollection);

			//эта настройка необходимо, чтобы не отрабатывали защиты с невыключенного
			data.Parameters.Add("@NoLoadFaultABC", "OFF");

			//настройки напряжения
			data.Settings.Add("kUmax", "1");
			// The same U value is also written as Penable@UFault just below.
			data.Settings.Add("UNoLoad", parameters["U"]);

			// Turns the CheckP switch on and supplies its fault voltage and angle from the U and
			// Phi parameters.
			data.Settings.Add("Penable@CheckP", "ON");
			data.Settings.Add("Penable@UFault", parameters["U"]);
			data.Settings.Add("Penable@PhiP", parameters["Phi"]);
		}

		/// <summary>
		/// Maps a fault key to its localized text through _Fault. IoperateTest passes it as the
		/// converter when filling results.
		/// </summary>
		protected LocalString ConvertFault(string key)
		{
			return LibraryTestHelper.ConvertFault(_Fault, key);
		}
		#endregion


		//======================================================================

		public override void SetPlainMode()
		{
			// The base class's plain-mode changes are applied first, then this class's own units.
			base.SetPlainMode();

			UnitableHelper.SetIsEditable(_Fault, _Freq, _U, _Phi);

			// Swaps the scheme's allowed items and formula for the plain variant, so 'I_Phase'
			// becomes the value for any fault other than 'I216A'.
			LibraryIFactory.SetPlainFaultScheme(_Fault, Scheme);
		}

		#endregion
	}
}
