/*
 * Builds the markup dictionary for three result-sequencer unit types by handing
 * FillExtendedMarkupDictionary to ProtocolMarkupGenerator.GetMarkupDictionary as a callback. The
 * fill step registers one template per unit type, each carrying RTF tables with placeholders such
 * as {p:D} and {p:Res}, plus binders for the header and body sections. Each binder pairs an
 * evaluator with a dictionary. The evaluator swaps placeholders in an RTF string for values taken
 * from the node or a view-model parameter. The dictionary maps the same placeholder keys to
 * localized labels. The base unit gets only a header binder, while the state and time units get
 * both a header and a body binder.
 */
namespace Ralvevel.Frameworks.Relay.Xaml.Controls {

	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Documents;
	using Ralvevel.Frameworks.Relay.Globalization;
	using Ralvevel.Frameworks.Relay.Models.Results;
	using Ralvevel.Frameworks.Relay.Structure.Nodable;
	using Ralvevel.Frameworks.Relay.Structure.Unitable.Markup;
	using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Specialized;
	using Ralvevel.Frameworks.Relay.Text;
	using Sequencer.ViewModel;

	public static class ExtendedProtocolMarkupGenerator {

		/// <summary>
		/// Public entry point; what gets built beyond the entries added by
		/// FillExtendedMarkupDictionary is decided inside
		/// ProtocolMarkupGenerator.GetMarkupDictionary.
		/// </summary>
		public static UnitableMarkupDictionary GetExtendedMarkupDictionary(Node context) {
			return ProtocolMarkupGenerator.GetMarkupDictionary(context, FillExtendedMarkupDictionary);
		}

		/// <summary>
		/// Every binder's unit type matches a template added just above, and each binder is filed
		/// under the section whose RTF it fills. The base unit template is given no body table, so
		/// it gets only a Header binder.
		/// </summary>
		private static void FillExtendedMarkupDictionary(Node context, UnitableMarkupDictionary dic) {
			dic.Add(new UnitableMarkupTemplate(typeof(ResultSequencerBaseUnit), null, new ResultSequencerBaseUnit(), ResultSeqencerBaseHeader(), null, null, null, null, null));
			dic.Add(new UnitableMarkupTemplate(typeof(ResultSequencerStateUnit), null, new ResultSequencerStateUnit(), ResultSeqencerStateHeader(), ResultSeqencerStateBody(), null, null, null, null));
			dic.Add(new UnitableMarkupTemplate(typeof(ResultSequencerTimeUnit), null, new ResultSequencerTimeUnit(), ResultSeqencerTimeHeader(), ResultSeqencerTimeBody(), null, null, null, null));

			// Binders are stored per section, so adding a new section to a unit type needs both a
			// template table and a binder filed under that section's key.
			dic.Binders[UnitableMarkupEnum.Header].Add(new UnitableMarkupBinder(typeof(ResultSequencerBaseUnit), ResultSequencerBaseHeaderBindingEvaluator, ResultSequencerBaseHeaderBindingDictionary()));
			dic.Binders[UnitableMarkupEnum.Header].Add(new UnitableMarkupBinder(typeof(ResultSequencerStateUnit), ResultSequencerStateHeaderBindingEvaluator, ResultSequencerStateHeaderBindingDictionary()));
			dic.Binders[UnitableMarkupEnum.Body].Add(new UnitableMarkupBinder(typeof(ResultSequencerStateUnit), ResultSequencerStateBodyBindingEvaluator, ResultSequencerStateBodyBindingDictionary()));
			dic.Binders[UnitableMarkupEnum.Header].Add(new UnitableMarkupBinder(typeof(ResultSequencerTimeUnit), ResultSequencerTimeHeaderBindingEvaluator, ResultSequencerTimeHeaderBindingDictionary()));
			dic.Binders[UnitableMarkupEnum.Body].Add(new UnitableMarkupBinder(typeof(ResultSequencerTimeUnit), ResultSequencerTimeBodyBindingEvaluator, ResultSequencerTimeBodyBindingDictionary()));
		}

		/// <summary>
		/// Two-column table with widths 475 and 120: a left-aligned label cell holding {p:D} and a
		/// centred value cell holding {p:Res}, both replaced later by the matching evaluator.
		/// </summary>
		private static RichFormatedText ResultSeqencerBaseHeader() {
			Table table = FlowDocumentHelper.Create.Table(
				475,
				120
			);

			TableRowGroup tableRowGroup = new TableRowGroup();
			table.RowGroups.Add(tableRowGroup);

			TableRow tableRow = new TableRow();
			tableRowGroup.Rows.Add(tableRow);

			tableRow.Cells.Add(FlowDocumentHelper.Create.HeadCell("{p:D}", 1, 1, TextAlignment.Left));
			tableRow.Cells.Add(FlowDocumentHelper.Create.DataCell("{p:Res}", 1, 1, TextAlignment.Center));

			// The FlowDocument table is serialized to RTF, which is why the evaluators work on RTF
			// strings rather than on table objects.
			return new RichFormatedText(FlowDocumentHelper.GenerateRtfDocument(table));
		}

		/// <summary>
		/// If context is not a ResultSequencerBaseUnit, the RTF is returned untouched. Otherwise
		/// the description and the unit's output state value are substituted.
		/// </summary>
		private static string ResultSequencerBaseHeaderBindingEvaluator(Node context, object parameter, string rtf) {
			ResultSequencerBaseUnit u = context as ResultSequencerBaseUnit;
			if( u != null ) {
				rtf = FlowDocumentHelper.ReplaceRtf(rtf, "{p:D}", context.Description);
				rtf = FlowDocumentHelper.ReplaceRtf(rtf, "{p:Res}", u.ValueOut.Data.State.Value);
			}
			return rtf;
		}

		/// <summary>
		/// Keys are the placeholder names without braces and must stay in step with the
		/// placeholders used in the template and evaluator.
		/// </summary>
		private static Dictionary<string, LocalStringData> ResultSequencerBaseHeaderBindingDictionary() {
			return new Dictionary<string, LocalStringData> {
				{ "p:D", new LocalStringData(BaseLocalization.Common.Description()) },
				{ "p:Res", new LocalStringData(BaseLocalization.Tests.Result()) },
			};
		}

		/// <summary>
		/// The first row holds one bold cell given 2 as its first span argument, matching the
		/// table's two columns. This template has no {p:Res} placeholder of its own.
		/// </summary>
		private static RichFormatedText ResultSeqencerStateHeader() {
			Table table = FlowDocumentHelper.Create.Table(
				475,
				120
			);
			TableRowGroup tableRowGroup = new TableRowGroup();
			table.RowGroups.Add(tableRowGroup);
			TableRow tableRow1 = new TableRow();
			tableRowGroup.Rows.Add(tableRow1);
			tableRow1.Cells.Add(FlowDocumentHelper.Create.HeadBoldCell("{p:D}", 2, 1, TextAlignment.Center));
			TableRow tableRow2 = new TableRow();
			tableRowGroup.Rows.Add(tableRow2);
			tableRow2.Cells.Add(FlowDocumentHelper.Create.HeadCell("", 1, 1, TextAlignment.Center));
			// This heading text is read from localization once, when the template is built, rather
			// than through a placeholder.
			tableRow2.Cells.Add(FlowDocumentHelper.Create.HeadCell(BaseLocalization.Tests.Results().GetValue(), 1, 1, TextAlignment.Center));
			return new RichFormatedText(FlowDocumentHelper.GenerateRtfDocument(table));
		}

		/// <summary>
		/// A single row whose placeholders are filled from the parameter object rather than from
		/// the node; its column widths match the state header so the rows line up.
		/// </summary>
		private static RichFormatedText ResultSeqencerStateBody() {
			Table table = FlowDocumentHelper.Create.Table(
				475,
				120
			);

			TableRowGroup tableRowGroup = new TableRowGroup();
			table.RowGroups.Add(tableRowGroup);

			TableRow tableRow = new TableRow();
			tableRowGroup.Rows.Add(tableRow);

			tableRow.Cells.Add(FlowDocumentHelper.Create.HeadCell("{p:D}", 1, 1, TextAlignment.Left));
			tableRow.Cells.Add(FlowDocumentHelper.Create.DataCell("{p:Res}", 1, 1, TextAlignment.Center));

			return new RichFormatedText(FlowDocumentHelper.GenerateRtfDocument(table));
		}

		/// <summary>
		/// Same substitution as the base header evaluator but gated on ResultSequencerStateUnit; in
		/// the state header template only {p:D} has a cell to fill.
		/// </summary>
		private static string ResultSequencerStateHeaderBindingEvaluator(Node context, object parameter, string rtf) {
			ResultSequencerStateUnit u = context as ResultSequencerStateUnit;
			if( u != null ) {
				rtf = FlowDocumentHelper.ReplaceRtf(rtf, "{p:D}", context.Description);
				rtf = FlowDocumentHelper.ReplaceRtf(rtf, "{p:Res}", u.ValueOut.Data.State.Value);
			}
			return rtf;
		}

		private static Dictionary<string, LocalStringData> ResultSequencerStateHeaderBindingDictionary() {
			return new Dictionary<string, LocalStringData> {
				{ "p:D", new LocalStringData(BaseLocalization.Common.Description()) },
				{ "p:Res", new LocalStringData(BaseLocalization.Tests.Result()) },
			};
		}

		/// <summary>
		/// Reads its data from parameter, not context. Anything other than a StateAssessmentVM
		/// leaves the RTF unchanged.
		/// </summary>
		private static string ResultSequencerStateBodyBindingEvaluator(Node context, object parameter, string rtf) {
			StateAssessmentVM state = parameter as StateAssessmentVM;
			if( state != null ) {
				rtf = FlowDocumentHelper.ReplaceRtf(rtf, "{p:D}", state.Name);
				// state.Res goes through the same int-to-label mapping as the time body's IsResOk.
				rtf = FlowDocumentHelper.ReplaceRtf(rtf, "{p:Res}", ConvertIsResOkToString(state.Res));
			}
			return rtf;
		}

		private static Dictionary<string, LocalStringData> ResultSequencerStateBodyBindingDictionary() {
			return new Dictionary<string, LocalStringData> {
				{ "p:D", new LocalStringData(BaseLocalization.Common.Description()) },
				{ "p:Res", new LocalStringData(BaseLocalization.Tests.Result()) },
			};
		}

		/// <summary>
		/// Five columns with widths 145, 90, 90, 150 and 120. The first row's bold title is given 5
		/// as its span argument to cover all of them, and the second row labels each column.
		/// </summary>
		private static RichFormatedText ResultSeqencerTimeHeader() {
			Table table = FlowDocumentHelper.Create.Table(
				145,
				90,
				90,
				150,
				120
			);
			TableRowGroup tableRowGroup = new TableRowGroup();
			table.RowGroups.Add(tableRowGroup);
			TableRow tableRow1 = new TableRow();
			tableRowGroup.Rows.Add(tableRow1);
			tableRow1.Cells.Add(FlowDocumentHelper.Create.HeadBoldCell("{p:D}", 5, 1, TextAlignment.Center));
			TableRow tableRow2 = new TableRow();
			tableRowGroup.Rows.Add(tableRow2);
			tableRow2.Cells.Add(FlowDocumentHelper.Create.HeadCell("", 1, 1, TextAlignment.Center));
			tableRow2.Cells.Add(FlowDocumentHelper.Create.HeadCell(BaseLocalization.Tests.Setting().GetValue(), 1, 1, TextAlignment.Center));
			tableRow2.Cells.Add(FlowDocumentHelper.Create.HeadCell(BaseLocalization.Tests.Measurment().GetValue(), 1, 1, TextAlignment.Center));
			tableRow2.Cells.Add(FlowDocumentHelper.Create.HeadCell(BaseLocalization.Tolerance.Deviation().GetValue(), 1, 1, TextAlignment.Center));
			tableRow2.Cells.Add(FlowDocumentHelper.Create.HeadCell(BaseLocalization.Tests.Results().GetValue(), 1, 1, TextAlignment.Center));

			return new RichFormatedText(FlowDocumentHelper.GenerateRtfDocument(table));
		}

		/// <summary>
		/// Column order here (description, setting, value, deviation, result) must match the
		/// header's second row and the widths above.
		/// </summary>
		private static RichFormatedText ResultSeqencerTimeBody() {
			Table table = FlowDocumentHelper.Create.Table(
				145,
				90,
				90,
				150,
				120
			);

			TableRowGroup tableRowGroup = new TableRowGroup();
			table.RowGroups.Add(tableRowGroup);

			TableRow tableRow = new TableRow();
			tableRowGroup.Rows.Add(tableRow);

			tableRow.Cells.Add(FlowDocumentHelper.Create.HeadCell("{p:D}", 1, 1, TextAlignment.Left));
			tableRow.Cells.Add(FlowDocumentHelper.Create.DataCell("{p:Set}", 1, 1, TextAlignment.Center));
			tableRow.Cells.Add(FlowDocumentHelper.Create.DataCell("{p:Val}", 1, 1, TextAlignment.Center));
			tableRow.Cells.Add(FlowDocumentHelper.Create.DataCell("{p:Dev}", 1, 1, TextAlignment.Center));
			tableRow.Cells.Add(FlowDocumentHelper.Create.DataCell("{p:Res}", 1, 1, TextAlignment.Center));

			return new RichFormatedText(FlowDocumentHelper.GenerateRtfDocument(table));
		}

		/// <summary>
		/// Identical to the other header evaluators apart from the unit type check; in the time
		/// header only {p:D} has a cell to fill.
		/// </summary>
		private static string ResultSequencerTimeHeaderBindingEvaluator(Node context, object parameter, string rtf) {
			ResultSequencerTimeUnit u = context as ResultSequencerTimeUnit;
			if( u != null ) {
				rtf = FlowDocumentHelper.ReplaceRtf(rtf, "{p:D}", context.Description);
				rtf = FlowDocumentHelper.ReplaceRtf(rtf, "{p:Res}", u.ValueOut.Data.State.Value);
			}
			return rtf;
		}

		private static Dictionary<string, LocalStringData> ResultSequencerTimeHeaderBindingDictionary() {
			return new Dictionary<string, LocalStringData> {
				{ "p:D", new LocalStringData(BaseLocalization.Common.Description()) },
				{ "p:Res", new LocalStringData(BaseLocalization.Tests.Result()) },
			};
		}

		/// <summary>
		/// Reads a TimeAssessmentVM from parameter; any other object leaves the RTF as it was.
		/// </summary>
		private static string ResultSequencerTimeBodyBindingEvaluator(Node context, object parameter, string rtf) {
			TimeAssessmentVM time = parameter as TimeAssessmentVM;
			if( time != null ) {
				// A negative IsResOk stands for no result, so the three numeric columns show "-"
				// instead of values. For example, IsResOk = -1 gives "-" in Set, Val and Dev, and
				// the Empty label in Res.
				bool isOk = (time.IsResOk >= 0);
				rtf = FlowDocumentHelper.ReplaceRtf(rtf, "{p:D}", time.Name);
				rtf = FlowDocumentHelper.ReplaceRtf(rtf, "{p:Set}", isOk ? Ralvevel.Frameworks.Relay.ConvertionHelper.ConvertToString(time.T, false, null) : "-");
				rtf = FlowDocumentHelper.ReplaceRtf(rtf, "{p:Val}", isOk ? Ralvevel.Frameworks.Relay.ConvertionHelper.ConvertToString(time.TRes, false, null) : "-");
				rtf = FlowDocumentHelper.ReplaceRtf(rtf, "{p:Dev}", isOk ? Ralvevel.Frameworks.Relay.ConvertionHelper.ConvertToString(time.TResDev, false, null) : "-");
				// The result column is filled even when isOk is false, because
				// ConvertIsResOkToString has its own branch for negative input.
				rtf = FlowDocumentHelper.ReplaceRtf(rtf, "{p:Res}", ConvertIsResOkToString(time.IsResOk));
			}
			return rtf;
		}


		/// <summary>
		/// The only dictionary with five keys, one per placeholder in the time body row.
		/// </summary>
		private static Dictionary<string, LocalStringData> ResultSequencerTimeBodyBindingDictionary() {
			return new Dictionary<string, LocalStringData> {
				{ "p:D", new LocalStringData(BaseLocalization.Common.Description()) },
				{ "p:Set", new LocalStringData(BaseLocalization.Tests.Setting()) },
				{ "p:Val", new LocalStringData(BaseLocalization.Common.Value()) },
				{ "p:Dev", new LocalStringData(BaseLocalization.Tolerance.Deviation()) },
				{ "p:Res", new LocalStringData(BaseLocalization.Tests.Result()) },
			};
		}

		/// <summary>
		/// Negative input yields the Empty label. A value equal to the Failed member of
		/// emAssessmentResultType yields NotOK. Any other non-negative value yields OK.
		/// </summary>
		private static string ConvertIsResOkToString(int isResOk) {
			return isResOk >= 0 ? isResOk == (int)global::Sequencer.emAssessmentResultType.Failed ? ResultLocalization.NotOK().GetValue() : ResultLocalization.OK().GetValue() : ResultLocalization.Empty().GetValue();
		}
    }
}
