/*
 * Wraps a ResultSequencerTime as an exported result unit whose base is measurable, with seconds
 * passed as its measure and a localized default description. Coercing data replaces null with an
 * empty time result and sets IsEditable from the value's IsValid. GetResultBlock builds one
 * Section from a header, one body block for each time assessment bound to that assessment, and a
 * footer.
 */
using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Models.SequencerPresentation;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Markup;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results;
using Ralvevel.Frameworks.Relay.Xaml.Controls;
using Sequencer.ViewModel;
using System.ComponentModel.Composition;
using System.Windows.Documents;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Specialized
{
	/// <summary>
	/// Результат, который содержит <see cref="ResultSequencerTime"/>
	/// </summary>
	[Export(typeof(Node))]
	public class ResultSequencerTimeUnit : ResultUnitMeasurableBase<ResultSequencerTime>, IResultExtendedUnit
	{
		/// <summary>
		/// конструктор
		/// </summary>
		public ResultSequencerTimeUnit()
			: this(null) { }

		/// <summary>
		/// конструктор
		/// </summary>
		public ResultSequencerTimeUnit(	string id,
										LocalString description = null,
                                        LocalString descriptionExtended = null,
										bool isActive = true,
										ResultSequencerTime data = null)
			: base(	id,
					description ?? BaseLocalization.Unit.Result.SequencerTime(),
					descriptionExtended,
					Measure.Second,
					isActive,
					data) { }

		#region ResultUnitMeasurableBase<ResultSequencerTime>

		/// <summary>
		/// Корректировка данных
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		protected override ResultSequencerTime CoerceSetData(ResultSequencerTime value)
		{
			// A null from the base coercion becomes an empty ResultSequencerTime, so IsValid below
			// is read from an actual object.
			value = base.CoerceSetData(value) ?? new ResultSequencerTime();

			// IsEditable becomes true only for IsValid exactly true and null otherwise. It is
			// recomputed on each data set, so it never keeps a stale true.
			IsEditable.Data = value.IsValid == true ? true : null;

			return value;
		}

		/// <summary>
		/// Вызывается после обновления данных.
		/// </summary>
		protected override void OnSetValueDataPart()
		{ }

		#endregion //ResultUnitMeasurableBase<ResultSequencerTime>

		#region IResultUnit

		/// <summary>
		/// Представление результата в виде элемента интерфейса собственного результата
		/// </summary>
		/// <returns></returns>
		public Block GetResultBlock()
		{
			var result = new Section();
			Protocol.InsertBlockFromMarkup(result, Protocol.ApplyBinders(UnitableMarkupEnum.Header, this, null, MarkupTemplateManager.Template.Block[UnitableMarkupEnum.Header].GetDisplayData()));

            // The body template is fetched once and shared by all assessment blocks.
            string assessmentTemplate = MarkupTemplateManager.Template.Block[UnitableMarkupEnum.Body].GetDisplayData();
			// The loop walks TimeAssessments.Assessments, a nested collection, and emits one body
			// block per entry with that entry as the binding context. With no entries, only the
			// header and footer appear.
			foreach (var assessment in ValueOut.Data.TimeAssessments.Assessments)
				Protocol.InsertBlockFromMarkup(result, Protocol.ApplyBinders(UnitableMarkupEnum.Body, this, assessment, assessmentTemplate));

			// The footer closes the section after every assessment block.
			Protocol.InsertBlockFromMarkup(result, Protocol.ApplyBinders(UnitableMarkupEnum.Footer, this, null, MarkupTemplateManager.Template.Block[UnitableMarkupEnum.Footer].GetDisplayData()));

			return result;
		}

		#endregion //IResultUnit
	}
}
