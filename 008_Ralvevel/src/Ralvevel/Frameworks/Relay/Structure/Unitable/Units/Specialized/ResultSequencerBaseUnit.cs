/*
 * Wraps a ResultSequencerBase as a result unit that is exported to the composition container as a
 * Node, and renders it as a flow-document block. The constructor passes a localized default
 * description to the base whenever the caller gives none, so the parameterless constructor also
 * ends up with a description. CoerceSetData swaps a null left by the base coercion for an empty
 * ResultSequencerBase. GetResultBlock fills the header, body and footer markup templates, each
 * bound to this unit, and appends them in that order to a single Section.
 */
using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Models.SequencerPresentation;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Markup;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results;
using Ralvevel.Frameworks.Relay.Xaml.Controls;
using System.ComponentModel.Composition;
using System.Windows.Documents;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Specialized
{
	/// <summary>
	/// Результат, который содержит <see cref="ResultSequencerBase"/>
	/// </summary>
	[Export(typeof(Node))]
	public class ResultSequencerBaseUnit : ResultUnitBase<ResultSequencerBase>, IResultExtendedUnit
	{
		/// <summary>
		/// конструктор
		/// </summary>
		public ResultSequencerBaseUnit()
			: this(null) { }

		/// <summary>
		/// конструктор
		/// </summary>
		public ResultSequencerBaseUnit(	string id,
										LocalString description = null,
                                        LocalString descriptionExtended = null,
										bool isActive = true,
										ResultSequencerBase data = null)
			: base(	id,
					description ?? BaseLocalization.Unit.Result.SequencerBase(),
					descriptionExtended,
					isActive,
					data) { }

		#region ResultUnitBase<ResultSequencerBase>

		/// <summary>
		/// Корректировка данных
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		protected override ResultSequencerBase CoerceSetData(ResultSequencerBase value)
		{
			// When the base coercion returns null, a new ResultSequencerBase is stored instead, so
			// this override never hands null back as data.
			return base.CoerceSetData(value) ?? new ResultSequencerBase();
		}

		/// <summary>
		/// Вызывается после обновления данных.
		/// </summary>
		protected override void OnSetValueDataPart()
		{ }

		#endregion //ResultUnitBase<ResultSequencerBase>

		#region IResultUnit

		/// <summary>
		/// Представление результата в виде элемента интерфейса собственного результата
		/// </summary>
		/// <returns></returns>
		public Block GetResultBlock()
		{
			// The Section gathers all three template blocks so the caller receives a single Block.
			var result = new Section();
			// Null is passed as the item context because the header binds only to this unit.
			Protocol.InsertBlockFromMarkup(result, Protocol.ApplyBinders(UnitableMarkupEnum.Header, this, null, MarkupTemplateManager.Template.Block[UnitableMarkupEnum.Header].GetDisplayData()));
			// The body is rendered once here, bound to this unit alone with no per-item context.
			Protocol.InsertBlockFromMarkup(result, Protocol.ApplyBinders(UnitableMarkupEnum.Body, this, null, MarkupTemplateManager.Template.Block[UnitableMarkupEnum.Body].GetDisplayData()));
			// The footer is appended last, so the section reads header, body, footer.
			Protocol.InsertBlockFromMarkup(result, Protocol.ApplyBinders(UnitableMarkupEnum.Footer, this, null, MarkupTemplateManager.Template.Block[UnitableMarkupEnum.Footer].GetDisplayData()));

			return result;
		}

		#endregion //IResultUnit
	}
}
