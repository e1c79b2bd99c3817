/*
 * Wraps a ResultSequencerState as an exported result unit with a localized default description.
 * Each time data is coerced, a null is replaced with an empty state result, and the unit's
 * IsEditable flag is recomputed from the value's IsValid. GetResultBlock renders a header, then
 * one body block per state assessment using that assessment as the binding context, then a footer,
 * all in one Section.
 */
using Ralvevel.Frameworks.Relay;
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
	/// Результат, который содержит <see cref="ResultSequencerState"/>
	/// </summary>
	[Export(typeof(Node))]
	public class ResultSequencerStateUnit : ResultUnitBase<ResultSequencerState>, IResultExtendedUnit
	{
		/// <summary>
		/// конструктор
		/// </summary>
		public ResultSequencerStateUnit()
			: this(null) { }

		/// <summary>
		/// конструктор
		/// </summary>
		public ResultSequencerStateUnit(string id,
                                        LocalString description = null,
                                        LocalString descriptionExtended = null,
										bool isActive = true,
										ResultSequencerState data = null)
			: base(	id,
					description ?? BaseLocalization.Unit.Result.SequencerState(),
					descriptionExtended,
					isActive,
                    data) { }

		#region ResultUnitBase<ResultSequencerState>

		/// <summary>
		/// Корректировка данных
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		protected override ResultSequencerState CoerceSetData(ResultSequencerState value)
        {
            // Null is swapped for an empty ResultSequencerState, so the IsValid read on the next
            // line always has an object to read.
            value = base.CoerceSetData(value) ?? new ResultSequencerState();

            // The flag is true only when IsValid is exactly true and null for any other value, for
            // example IsValid false gives null. Because this runs on every data set, the flag
            // always follows the latest value.
            IsEditable.Data = value.IsValid == true ? true : null;

            return value;
        }

		/// <summary>
		/// Вызывается после обновления данных.
		/// </summary>
		protected override void OnSetValueDataPart()
		{ }

		#endregion //ResultUnitBase<ResultSequencerState>

		#region IResultUnit

		/// <summary>
		/// Представление результата в виде элемента интерфейса собственного результата
		/// </summary>
		/// <returns></returns>
		public Block GetResultBlock()
		{
			var result = new Section();
			Protocol.InsertBlockFromMarkup(result, Protocol.ApplyBinders(UnitableMarkupEnum.Header, this, null, MarkupTemplateManager.Template.Block[UnitableMarkupEnum.Header].GetDisplayData()));
            
            // The body template is read once before the loop and reused for every assessment.
            string assessmentTemplate = MarkupTemplateManager.Template.Block[UnitableMarkupEnum.Body].GetDisplayData();
            // Each assessment gets its own body block in enumeration order and is passed as the
            // binder context. An empty collection yields only the header and footer.
            foreach (var assessment in ValueOut.Data.StateAssessments)
                Protocol.InsertBlockFromMarkup(result, Protocol.ApplyBinders(UnitableMarkupEnum.Body, this, assessment, assessmentTemplate));

			// The footer follows all assessment blocks.
			Protocol.InsertBlockFromMarkup(result, Protocol.ApplyBinders(UnitableMarkupEnum.Footer, this, null, MarkupTemplateManager.Template.Block[UnitableMarkupEnum.Footer].GetDisplayData()));

			return result;
		}

		#endregion //IResultUnit
    }
}
