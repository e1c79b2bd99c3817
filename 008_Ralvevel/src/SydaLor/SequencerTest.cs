using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Models.SequencerPresentation;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Specialized;
using Ralvevel;
using Ralvevel.Frameworks.Relay;
using QuaneDor.Driver;
using Sequencer.ViewModel;
using System.ComponentModel.Composition;

namespace SydaLor
{
	/// <summary>
	/// Тестовый контейнер последовательности тестов.
	/// </summary>
	[System.ComponentModel.Description("Sequencer")]
	[Export(typeof(Node))]
	public class SequencerTest : TestContainer, IUniversalTestContainer
	{
		/// <summary>
		/// Выполнение последовательности.
		/// </summary>
		/// <param name="driver">драйвер</param>
		/// <param name="data">данные последовательности (<see cref="SeqVM"/>)</param>
		/// <param name="onDataReady">функция, которая вызывается по окончании выполнения</param>
		public static void ExecuteData(IDriver driver, object data, System.Action<object> onDataReady)
		{
            (data as SeqVM).Start2(onDataReady);
		}

		/// <summary>
		/// Конструктор.
		/// </summary>
		public SequencerTest()
			: this("SequencerTest") { }

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="id">идентификатор типа</param>
		public SequencerTest(string id, LocalString description = null, LocalString descriptionExtended = null)
			: base(id, description ?? BaseLocalization.Tests.Universal(), descriptionExtended) { }

		#region IUniversalTestContainer

		/// <summary>
		/// Создает параметры и результаты теста.
		/// </summary>
		protected override void FillTemplate()
		{
			// The base template is filled first so the sequencer parameters and results are
			// appended after whatever the base container adds.
			base.FillTemplate();

			// This separator only groups the settings below it in the parameter list; it carries
			// no data.
			Parameters.Add(new SeparateUnit("Mode", new LocalString("Mode") { { "ru-RU", "Режим" } }, null, null));
			// The settings unit is kept in a field because test data is loaded from it and written
			// back to it after execution.
			_SequencerSettings = new SequencerSettingsUnit();
			Parameters.Add(_SequencerSettings);

			// The overall result is created before the state and time results, while the formula
			// below reads all three of their IsEditable nodes.
			_Result = new ResultSequencerBaseUnit("Result", BaseLocalization.Tests.Result());
			Results.Add(_Result);

			// The state and time units set their own IsEditable to true when their data is valid
			// and to null otherwise, and the formula below relies on that.
			_ResultState = new ResultSequencerStateUnit("ResultState", Ralvevel.Frameworks.Relay.BaseLocalization.Sequencer.States());
			Results.Add(_ResultState);

			// The time result is measured in seconds, as set in its own constructor.
			_ResultTime = new ResultSequencerTimeUnit("ResultTime", Ralvevel.Frameworks.Relay.BaseLocalization.Sequencer.Times());
			Results.Add(_ResultTime);

			// установка формулы для результирующих величин
			ItemHelper.SetFormula(	_Result.IsEditable, 
									_ResultTime.IsEditable, " == null && ", _ResultState.IsEditable, " == null ? true : null");
		}

		/// <summary>
		/// Получение кол-во одинаковых тестов.
		/// </summary>
		/// <returns></returns>
		protected override int OnGetTestCount()
		{
			// Any failure reading the count, such as a null or non-int value, falls back to a
			// single run instead of throwing.
			if (TestCount != null)
			{
				try { return (int)TestCount.ValueOut.Data; }
				catch { }
			}

			// Without a TestCount node the group holds exactly one test.
			return 1;
		}

		/// <summary>
		/// Вызывается после подготовки блока тестирования - группы тестов.
		/// </summary>
		protected override void OnTestBlockInitialized()
		{
			// добавляем все узлы, которые непосредственно относятся к настройке выполнения группы одинаковых тестов
			Parameters.Add(new SeparateUnit("GroupTestsSettings", null, null, new LocalStringData(BaseLocalization.Groups.TestsSettings())));

			// Scheme and the before and after actions are added only once the test block is set
			// up, so they appear under the group settings separator.
			Parameters.Add(Scheme);
			Parameters.Add(ActionBefore);
			Parameters.Add(ActionAfter);
		}

		/// <summary>
		/// Процедура выполнения теста.
		/// </summary>
		/// <param name="driver"></param>
		/// <param name="data">данные теста</param>
		/// <param name="onDataReady"></param>
		public override void Execute(IDriver driver, object data, System.Action<object> onDataReady)
		{
            // The data is expected to be the SeqVM produced by OnGetTestData; any other object
            // makes ExecuteData throw a NullReferenceException.
            ExecuteData(driver, data, onDataReady);
		}

		/// <summary>
		/// Получение данных, которые будут передаваться в процедуру выполнения.
		/// </summary>
		/// <returns></returns>
		protected override object OnGetTestData()
		{
            // A shared view model instance is reused, so its content is replaced by the stored
            // settings on every call.
            var result = SequencerHelper.SequencerVMInstance;
            // устанавливаем последовательность тестов
            result.LoadFromXElement(_SequencerSettings.ValueOut.Data.XML, false);

            // The same instance is handed to Execute and later comes back in OnSetTestData as
            // result[0].
            return result;
		}

		/// <summary>
		/// Процедура заполнения драйвер-зависимых результатов.
		/// </summary>
		/// <param name="result">дата с результатом, что было создано в процедуре Execute</param>
		protected override void OnSetTestData(object[] result)
		{
			// если результат содержит корректные данные, то...
			if (result != null && result.Length >= 1 && result[0] is SeqVM)
			{
				// устанавливаем текущие параметры
				_SequencerSettings.Data.XML = (result[0] as SeqVM).GetXElement;

				// создаем результаты
				_ResultState.Data = new ResultSequencerState(SequencerHelper.CreateStateAssessmentsVM((result[0] as SeqVM).Banks));
				// Time assessments are passed through their XML form to build the view model for
				// the result.
				_ResultTime.Data = new ResultSequencerTime(SequencerHelper.CreateTimeAssessmentsVM((result[0] as SeqVM).TimeAssessments.GetMdl.GetXElement));

				// The result is Success only when both the time and state IsEditable values are
				// null; if either part is valid (true), the overall result stays empty. This
				// mirrors the formula set in FillTemplate.
				_Result.Data = (_ResultTime.IsEditable.ValueOut.Data != null || _ResultState.IsEditable.ValueOut.Data != null) ? null : new ResultSequencerBase(Ralvevel.Frameworks.Relay.Models.Results.ResultState.Success);
			}
			// иначе...
			else
			{
				// устанавливаем уже неуспешный результат
				_Result.Data = new ResultSequencerBase(Ralvevel.Frameworks.Relay.Models.Results.ResultState.NotOK);
				// Clearing the parts makes their CoerceSetData replace null with an empty result,
				// which sets IsEditable back to null.
				_ResultState.Data = null;
				_ResultTime.Data = null;
			}
		}

		#endregion //IUniversalTestContainer

		#region поля

		/// <summary>
		/// Настройки последовательности.
		/// </summary>
		private SequencerSettingsUnit _SequencerSettings;

		/// <summary>
		/// Совокупный результат последовательности тестов.
		/// </summary>
		private ResultSequencerBaseUnit _Result;

		/// <summary>
		/// Резульаты измерений состояния при выполнении последовательности тестов.
		/// </summary>
		private ResultSequencerStateUnit _ResultState;

		/// <summary>
		/// Резульаты измерений времени при выполнении последовательности тестов.
		/// </summary>
		private ResultSequencerTimeUnit _ResultTime;

		#endregion //поля
	}
}
