/*
 * Builds the markup dictionary that turns a tree of protocol nodes into an RTF report. It holds a
 * root template with a title, a descriptor table and result counters, heading templates for
 * defend, defend-group and test containers, and table templates for multi-valued numeric, string
 * and graph results. Each template holds RTF with brace placeholders such as {p:Set} or {DateDMY}.
 * Hierarchical value paths, or binder callbacks registered per markup section, supply the text
 * that replaces them. Binder callbacks cast the node, pick a result record from the parameter and
 * rewrite the RTF by chained replacement. The root body rebuilds itself whenever the node's
 * descriptors change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Models.Graphs;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Models.Paths;
using Ralvevel.Frameworks.Relay.Models.Results;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Markup;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results;
using Ralvevel.Frameworks.Relay.Text;
using DalriRex.GraphView;
using QuaneDor.Driver;

namespace Ralvevel.Frameworks.Relay.Xaml.Controls
{
    /// <summary>
    /// Keeps no static state: each call to GetMarkupDictionary creates its own templates, context
    /// instances and RTF, so dictionaries from separate calls share none of the objects created
    /// here.
    /// </summary>
    public static class ProtocolMarkupGenerator
    {
        #region Nested class: DefendContainerContext

        /// <summary>
        /// Context instance for the DefendContainer template, created with a fixed name and the
        /// localized defend caption.
        /// </summary>
        private class DefendContainerContext : DefendContainer
        {
            #region Creation of instances
            public DefendContainerContext() : base("DefendContainerContext", BaseLocalization.Relay.Defend())
            {
            }
            #endregion
        }

        #endregion

        #region Nested class: DefendGroupContainerContext

        /// <summary>
        /// Context instance for the DefendGroupContainer template, created with a fixed name and
        /// the localized defend-group caption.
        /// </summary>
        private class DefendGroupContainerContext : DefendGroupContainer
        {
            #region Creation of instances
            public DefendGroupContainerContext() : base("DefendGroupContainerContext", BaseLocalization.Relay.DefendGroup())
            {
            }
            #endregion
        }

        #endregion

        #region Nested class: TestContainerContext

        /// <summary>
        /// Context instance for the TestContainer template. The abstract members are overridden
        /// with bodies that do nothing, so constructing it has no test behaviour of its own.
        /// </summary>
        private class TestContainerContext : TestContainer
        {
            #region Creation of instances
            public TestContainerContext() : base("TestContainerContext", BaseLocalization.Tests.Base())
            {
            }
            #endregion

            #region Implementation of Override methods

            /// <summary>
            /// Does nothing: the driver and data are ignored and onDataReady is never invoked.
            /// </summary>
            public override void Execute(IDriver driver, object data, Action<object> onDataReady)
            {
            }

            /// <summary>
            /// Discards the supplied test data.
            /// </summary>
            protected override void OnSetTestData(object[] result)
            {
            }

            /// <summary>
            /// Always reports no test data.
            /// </summary>
            protected override object OnGetTestData()
            {
                return null;
            }
            #endregion
        }

        #endregion

        #region Nested class: UniversalGeneralContainerContext

        /// <summary>
        /// Context instance for the root template, named with the localized root caption.
        /// </summary>
        private class UniversalGeneralContainerContext : UniversalGeneralContainer
        {
            #region Creation of instances
            public UniversalGeneralContainerContext() : base("UniversalGeneralContainerContext", BaseLocalization.Common.Root())
            {
            }
            #endregion
        }

        #endregion
            
        #region Nested class: RootBodyGenerator

        /// <summary>
        /// Supplies the body of the root template: a table of the context's active,
        /// editable-flagged descriptors followed by a date row. It keeps Block current by
        /// rebuilding it on descriptor changes. It holds event subscriptions on the descriptor
        /// container for as long as that container lives.
        /// </summary>
        private class RootBodyGenerator : UnitableMarkupBlockGenerator
        {
            #region Private data

            /// <summary>
            /// Node whose "Descriptors" child feeds the table; read again on every rebuild.
            /// </summary>
            private Node _Context;
            /// <summary>
            /// Null when the context has no "Descriptors" child or that child is not a
            /// DescriptorsContainer; the table then holds only the date row.
            /// </summary>
            private DescriptorsContainer _DescriptorContainer;
            #endregion

            #region Creation of instances

            public RootBodyGenerator(Node context)
            {
                _Context = context;
                // The `as` cast yields null instead of throwing for a child of another type.
                _DescriptorContainer = context["Descriptors"] as DescriptorsContainer;

                // Subscribes only when a container exists, so a context without descriptors gets a
                // static body that never rebuilds.
                if (_DescriptorContainer != null)
                {
                    // Adding, removing or reordering descriptors changes which rows appear, so the
                    // whole block is rebuilt.
                    _DescriptorContainer.CollectionChanged += DescriptorContainer_CollectionChanged;
                    // A renamed descriptor changes the bold label cell, which is baked into the
                    // RTF, so this also needs a rebuild.
                    _DescriptorContainer.HierarchicalChildDescriptionChanged += DescriptorContainer_HierarchicalChildDescriptionChanged;
                }

                // Built once here so Block is never unset after construction; later changes come
                // through the event handlers.
                UpdateBlock();
            }
            #endregion

            #region Private methods

            private void UpdateBlock()
            {
                // Replaces the whole block rather than patching it, because rows, placeholders and
                // paths must all stay in step.
                Block = GetBlock(_Context, _DescriptorContainer);
            }

            /// <summary>
            /// Builds a three-column table and a matching list of value paths in one pass. For each
            /// descriptor that passes the filter it adds a row with an empty cell, the bold
            /// description and a "{Id}" placeholder, plus a path from that Id to "Descriptors.Id".
            /// For example, a unit with Id Operator yields the cell text {Operator} and the path
            /// Descriptors.Operator. A final row always binds {DateDMY} to the DateDMY value, even
            /// with no descriptors.
            /// </summary>
            private static RichFormatedText GetBlock(Node context, DescriptorsContainer descriptorContainer)
            {
                RichFormatedText result = new RichFormatedText(null);

                Section section = new Section();

                // One width per column, matching the three cells each row adds. The first, empty
                // column gets width 0.
                Table table = FlowDocumentHelper.Create.Table(0, 130, 500);
                // Hidden cells plus a transparent border render the table without visible grid
                // lines.
                table.BorderBrush = new SolidColorBrush(Colors.Transparent);

                TableRowGroup group = new TableRowGroup();
                table.RowGroups.Add(group);

                if (descriptorContainer != null)
                {
                    int length = descriptorContainer.Count;

                    for (int i = 0; i < length; i++)
                    {
                        // Entries that are not IUnit, and inactive units, are skipped without
                        // adding a row or a path.
                        IUnit unit = descriptorContainer[i] as IUnit;

                        if ((unit != null) && unit.IsActive)
                        {
                            // Only units whose IsEditable output holds a value, true or false, get
                            // a row. A null flag excludes the unit.
                            if (unit.IsEditable.ValueOut.Data.HasValue)
                            {
                                TableRow row1 = new TableRow();
                                group.Rows.Add(row1);
                                row1.Cells.Add(FlowDocumentHelper.Create.HiddenCell("", 1, 1, TextAlignment.Left));
                                row1.Cells.Add(FlowDocumentHelper.Create.HiddenBoldCell(unit.Description, TextAlignment.Left));
                                // The braces are written as literal text so the Id becomes a
                                // placeholder resolved through the path added below.
                                row1.Cells.Add(FlowDocumentHelper.Create.HiddenCell("{" + unit.Id + "}", 1, 1, TextAlignment.Left));

                                // The placeholder name is the bare Id and the path goes through
                                // the Descriptors child. Two descriptors with the same Id would
                                // produce duplicate names.
                                result.Add(new HierarchicalValuePath(unit.Id, "Descriptors." + unit.Id));
                            }
                        }
                    }
                }

                // The date row is added after the loop, so it is always the last table row.
                TableRow row2 = new TableRow();
                group.Rows.Add(row2);
                row2.Cells.Add(FlowDocumentHelper.Create.HiddenCell("", 1, 1, TextAlignment.Left));
                row2.Cells.Add(FlowDocumentHelper.Create.HiddenBoldCell(BaseLocalization.Tests.DateTime().GetValue(null, false), TextAlignment.Left));
                row2.Cells.Add(FlowDocumentHelper.Create.HiddenCell("{DateDMY}", 1, 1, TextAlignment.Left));

                result.Add(new HierarchicalValuePath("DateDMY", "DateDMY"));

                section.Blocks.Add(table);
                // Empty paragraph with top and bottom margins, giving space between the descriptor
                // table and what follows.
                section.Blocks.Add(new Paragraph(){Margin = new Thickness(5, 10, 5, 10)});

                // The section is converted to RTF only after all rows exist. The paths added above
                // refer to placeholders inside this RTF.
                result.Data = FlowDocumentHelper.GenerateRtfDocument(section);

                return result;
            }

            /// <summary>
            /// Any collection change triggers a full rebuild regardless of the change kind.
            /// </summary>
            private void DescriptorContainer_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
            {
                UpdateBlock();
            }

            /// <summary>
            /// Rebuilds so the bold description cells reflect the new description text.
            /// </summary>
            private void DescriptorContainer_HierarchicalChildDescriptionChanged(object sender, NodeDescriptionChangedArgs e)
            {
                UpdateBlock();
            }
            #endregion
        }

        #endregion

        #region Public static methods

        /// <summary>
        /// Same as the two-argument overload with no extension callback.
        /// </summary>
        public static UnitableMarkupDictionary GetMarkupDictionary(Node context)
        {
            return GetMarkupDictionary(context, null);
        }

        /// <summary>
        /// Creates the templates, attaches the binders, lets the caller extend the result, then
        /// points every template back at the dictionary. The back-reference loop runs after the
        /// callback, so templates the callback adds also receive it. Moving the callback after the
        /// loop would leave those templates without a dictionary.
        /// </summary>
        public static UnitableMarkupDictionary GetMarkupDictionary(Node context, Action<Node, UnitableMarkupDictionary> extendDictionaryAction)
        {
            // The root template has no node type or type factory. Each container and result
            // template names its base type, and the container templates also get a factory listing
            // every activator type NodeFactory registers for that base. Each template carries a
            // fresh context instance and the header, body and footer RTF built below.
            UnitableMarkupDictionary dictionary = new UnitableMarkupDictionary
                {
                    new UnitableMarkupTemplate(null, null, new UniversalGeneralContainerContext(), RootHeader(), null, RootFooter(), null, new RootBodyGenerator(context), null),
                    new UnitableMarkupTemplate(typeof(DefendGroupContainer), () => NodeFactory.GetActivatorsByType(typeof(DefendGroupContainer)).Select(x => x.Type), new DefendGroupContainerContext(), DefaultHeader(), null, null, null, null, null),
                    new UnitableMarkupTemplate(typeof(DefendContainer), () => NodeFactory.GetActivatorsByType(typeof(DefendContainer)).Select(x => x.Type), new DefendContainerContext(), DefaultHeader(), null, null, null, null, null),
                    new UnitableMarkupTemplate(typeof(TestContainer), () => NodeFactory.GetActivatorsByType(typeof(TestContainer)).Select(x => x.Type), new TestContainerContext(), TestContainerHeader(), null, null, null, null, null),
                    new UnitableMarkupTemplate(typeof(ResultMultiNumericUnit), null, new ResultMultiNumericUnit("node", BaseLocalization.Unit.Result.Numeric(), null, Measure.None, true, null), ResultMultiNumericHeader(), ResultMultiNumericBody(), null, null, null, null),
                    new UnitableMarkupTemplate(typeof(ResultMultiStringUnit), null, new ResultMultiStringUnit("node", BaseLocalization.Unit.Result.String(), null, true, null), ResultMultiStringHeader(), ResultMultiStringBody(), null, null, null, null),
                    new UnitableMarkupTemplate(typeof(ResultMultiGraphUnit), null, new ResultMultiGraphUnit("node", BaseLocalization.Unit.Result.Graph(), null, true, null, null, Measure.None, null, Measure.None, null, Measure.None, null, Measure.None), ResultMultiGraphHeader(), ResultMultiGraphBody(), ResultMultiGraphFooter(), null, null, null)
                };

            // Binders run per markup section: the numeric and string results only need body
            // binding, while graph results bind header, body and footer separately. Each binder
            // pairs an evaluator with a dictionary that gives a localized caption for each
            // placeholder name.
            dictionary.Binders[UnitableMarkupEnum.Body].Add(new UnitableMarkupBinder(typeof(ResultMultiNumericUnit), ResultMultiNumericBodyBindingEvaluator, ResultNumericBaseBindingDictionary()));
            dictionary.Binders[UnitableMarkupEnum.Body].Add(new UnitableMarkupBinder(typeof(ResultMultiStringUnit), ResultMultiStringBodyBindingEvaluator, ResultStringBaseBindingDictionary()));
            dictionary.Binders[UnitableMarkupEnum.Header].Add(new UnitableMarkupBinder(typeof(ResultMultiGraphUnit), ResultMultiGraphHeaderBindingEvaluator, ResultGraphBaseHeaderBindingDictionary()));
            dictionary.Binders[UnitableMarkupEnum.Body].Add(new UnitableMarkupBinder(typeof(ResultMultiGraphUnit), ResultMultiGraphBodyBindingEvaluator, ResultGraphBaseBodyBindingDictionary()));
            dictionary.Binders[UnitableMarkupEnum.Footer].Add(new UnitableMarkupBinder(typeof(ResultMultiGraphUnit), ResultMultiGraphFooterBindingEvaluator, ResultGraphBaseFooterBindingDictionary()));

            // Optional; runs after the built-in templates and binders exist, so the callback can
            // read or add to them.
            if (extendDictionaryAction != null)
            {
                extendDictionaryAction(context, dictionary);
            }

            foreach (UnitableMarkupTemplate template in dictionary)
            {
                template.MarkupDictionary = dictionary;
            }

            return dictionary;
        }

        #endregion

        #region Private static methods
        /// <summary>
        /// Root title: the localized protocol header, centered, bold and size 20, followed by an
        /// empty paragraph as a spacer. It contains no placeholders, so no paths are added.
        /// </summary>
        private static RichFormatedText RootHeader()
        {
            return new RichFormatedText
            (
                FlowDocumentHelper.GenerateRtfDocument
                (
                    new Section
                    {
                        Blocks =
                        {
                            new Paragraph(new Span(new Run(BaseLocalization.Protocol.Header().GetValue())))
                            {
                                TextAlignment = TextAlignment.Center,
                                FontSize = 20, 
                                FontWeight = FontWeights.Bold
                            },
                            new Paragraph(new Span(new Run(""))){}
                        }
                    }
                )
            );
        }

        /// <summary>
        /// Root footer showing three bold counter lines between empty spacer paragraphs, with zero
        /// margins to keep the lines tight. Each line is a localized label followed by ": " and a
        /// placeholder, such as {CounterValid}.
        /// </summary>
        private static RichFormatedText RootFooter()
        {
            Section section = 
                    new Section
                        {
                            Blocks =
                                {
                                    new Paragraph(),
                                    new Paragraph(new Run(BaseLocalization.Tests.Valid().GetValue() + ": {CounterValid}")
                                        {FontWeight = FontWeights.Bold}) {Margin = new Thickness(0)},
                                    new Paragraph(new Run(BaseLocalization.Tests.Invalid().GetValue() + ": {CounterError}")
                                        {FontWeight = FontWeights.Bold}) {Margin = new Thickness(0)},
                                    new Paragraph(new Run(BaseLocalization.Tests.Empty().GetValue() + ": {CounterEmpty}")
                                        {FontWeight = FontWeights.Bold}) {Margin = new Thickness(0)},
                                    new Paragraph(),
                                }
                        };

            RichFormatedText result = new RichFormatedText(null);
            // Unlike the other markup here, the section is wrapped in a FlowDocument with Arial at
            // size 16 before conversion, so the footer text uses that font and size.
            result.Data = FlowDocumentHelper.ParseFlowDocument(new FlowDocument(section) {FontFamily = new FontFamily("Arial"), FontSize = 16});
            // Placeholder name and path are the same string for each counter, resolved directly
            // against the root context.
            result.Add(new HierarchicalValuePath("CounterValid", "CounterValid"));
            result.Add(new HierarchicalValuePath("CounterError", "CounterError"));
            result.Add(new HierarchicalValuePath("CounterEmpty", "CounterEmpty"));

            return result;
        }

        /// <summary>
        /// Heading for defend and defend-group containers: a bold size-18 paragraph holding
        /// {Descriptor}, bound to the node's ContainerDescriptionComplex value.
        /// </summary>
        private static RichFormatedText DefaultHeader()
        {
            Section section = new Section();

            section.Blocks.Add(new Paragraph(new Run("{Descriptor}") { FontSize = 18, FontWeight = FontWeights.Bold }) { Margin = new Thickness(0, 15, 0, 5) });

            // The collection initializer adds the path straight into the RichFormatedText that
            // wraps the RTF.
            return new RichFormatedText(FlowDocumentHelper.GenerateRtfDocument(section)) { new HierarchicalValuePath("Descriptor", "ContainerDescriptionComplex") };
        }

        /// <summary>
        /// Heading for test containers. It binds the same {Descriptor} path as DefaultHeader, but
        /// is indented by three leading spaces and uses size 16.
        /// </summary>
        private static RichFormatedText TestContainerHeader()
        {
            Section section = new Section();

            section.Blocks.Add(new Paragraph(new Run("   {Descriptor}") { FontSize = 16, FontWeight = FontWeights.Bold }) { Margin = new Thickness(0, 15, 0, 5) });

            return new RichFormatedText(FlowDocumentHelper.GenerateRtfDocument(section)) { new HierarchicalValuePath("Descriptor", "ContainerDescriptionComplex") };
        }
            
        /// <summary>
        /// Column captions for the numeric result table. Widths 145, 90, 90, 150 and 120 line up
        /// with the body table: 145 equals its 95 and 50 columns together, and the rest match
        /// one-to-one.
        /// </summary>
        private static RichFormatedText ResultNumericBaseHeader(bool isMulti)
        {
            Table table = FlowDocumentHelper.Create.Table(145, 90, 90, 150, 120);

            TableRowGroup group = new TableRowGroup();
            table.RowGroups.Add(group);
                
            TableRow row1 = new TableRow();
            group.Rows.Add(row1);
            // Blank caption above the description and key columns.
            row1.Cells.Add(FlowDocumentHelper.Create.HeadCell("", 1, 1, TextAlignment.Center));
            row1.Cells.Add(FlowDocumentHelper.Create.HeadCell(BaseLocalization.Tests.Setting().GetValue(), 1, 1, TextAlignment.Center));
            row1.Cells.Add(FlowDocumentHelper.Create.HeadCell(BaseLocalization.Tests.Measurment().GetValue(), 1, 1, TextAlignment.Center));
            row1.Cells.Add(FlowDocumentHelper.Create.HeadCell(BaseLocalization.Tolerance.Deviation().GetValue(), 1, 1, TextAlignment.Center));
            row1.Cells.Add(FlowDocumentHelper.Create.HeadCell(BaseLocalization.Tests.Results().GetValue(), 1, 1, TextAlignment.Center));
            
            return new RichFormatedText(FlowDocumentHelper.GenerateRtfDocument(table));
        }

        /// <summary>
        /// One row of numeric result placeholders. With isMulti the description/measure cell and
        /// the {p:K} cell take one column each. Without it, the {p:K} cell is left out and the
        /// description spans both columns. Either way the row fills all six widths: 1+1+4 or 2+4.
        /// </summary>
        private static RichFormatedText ResultNumericBaseBody(bool isMulti)
        {
            Table table = FlowDocumentHelper.Create.Table(95, 50, 90, 90, 150, 120);
                
            TableRowGroup group = new TableRowGroup();
            table.RowGroups.Add(group);
                
            TableRow row2 = new TableRow();
            group.Rows.Add(row2);
            // The second argument is the column span, set to 2 when there is no {p:K} cell, so the
            // row still covers six columns.
            row2.Cells.Add(FlowDocumentHelper.Create.HeadCell("{p:DM}", isMulti ? 1 : 2, 1, TextAlignment.Left));
            if (isMulti) row2.Cells.Add(FlowDocumentHelper.Create.HeadCell("{p:K}", 1, 1, TextAlignment.Center));
            row2.Cells.Add(FlowDocumentHelper.Create.DataCell("{p:Set}", 1, 1, TextAlignment.Center));
            row2.Cells.Add(FlowDocumentHelper.Create.DataCell("{p:Val}", 1, 1, TextAlignment.Center));
            row2.Cells.Add(FlowDocumentHelper.Create.DataCell("{p:Dev}", 1, 1, TextAlignment.Center));
            row2.Cells.Add(FlowDocumentHelper.Create.DataCell("{p:Res}", 1, 1, TextAlignment.Center));
                
            return new RichFormatedText(FlowDocumentHelper.GenerateRtfDocument(table));
        }

        /// <summary>
        /// Fills the numeric row placeholders for one result. The calls are nested, so the
        /// innermost replacement runs first, from {p:D} out to {p:Res}. Numeric values are
        /// multiplied by the measure's factor before formatting: for a factor of 1000, a setting of
        /// 0.005 is formatted from 5. A null IsValid shows "-" for the setting, and a null
        /// Deviation shows "-" for both value and deviation.
        /// </summary>
        private static string ResultNumericBaseBodyBindingReplace(IUnitMeasurable context, ResultNumeric data, string rtf)
        {
            double factor = context.MeasureData.Factor;
            // Empty when no prefix or type resource resolves, which drops the ", measure" suffix
            // from {p:DM}.
            string measureString = GetMeasureString(context.MeasureData);

            // {p:DM} becomes "Voltage, mV" for description Voltage and measure mV, or just
            // "Voltage" when the measure string is empty. {p:Val} appends "±" and the scaled
            // spread only when the result holds more than one value.
            return FlowDocumentHelper.ReplaceRtf
            (FlowDocumentHelper.ReplaceRtf(FlowDocumentHelper.ReplaceRtf(FlowDocumentHelper.ReplaceRtf(FlowDocumentHelper.ReplaceRtf(FlowDocumentHelper.ReplaceRtf(FlowDocumentHelper.ReplaceRtf(FlowDocumentHelper.ReplaceRtf(rtf, "{p:D}", context.Description), @"{p:M}", measureString), @"{p:DM}", context.Description + (string.IsNullOrEmpty(measureString) ? string.Empty : ", " + measureString)), @"{p:K}", data.Description.Value), @"{p:Set}", data.IsValid == null ? "-" : ConvertionHelper.ConvertToString(data.Setting * factor)), @"{p:Val}", data.Deviation == null ? "-" : ConvertionHelper.ConvertToString(data.Measurment * factor) + (data.Values.Length > 1 ? "±" + ConvertionHelper.ConvertToString(data.MeasurmentDeviation * factor) : "")), @"{p:Dev}", data.Deviation == null ? "-" : data.Deviation.GetDisplayValue(factor)), @"{p:Res}", data.State.Value);
        }

        /// <summary>
        /// Localized captions for each numeric placeholder name, keyed without braces.
        /// </summary>
        private static Dictionary<string, LocalStringData> ResultNumericBaseBindingDictionary()
        {
            return new Dictionary<string, LocalStringData>()
                {
                    {"p:D", new LocalStringData(BaseLocalization.Common.Description())},
                    {"p:M", new LocalStringData(BaseLocalization.Measures.Base())},
                    {"p:DM", new LocalStringData(BaseLocalization.Measures.Description())},
                    {"p:K", new LocalStringData(BaseLocalization.Common.Type())},
                    {"p:Set", new LocalStringData(BaseLocalization.Tests.Setting())},
                    {"p:Val", new LocalStringData(BaseLocalization.Common.Value())},
                    {"p:Dev", new LocalStringData(BaseLocalization.Tolerance.Deviation())},
                    {"p:Res", new LocalStringData(BaseLocalization.Tests.Result())}
                };
        }

        #endregion

        #region Generation of markup (ResultNumericUnit)

        /// <summary>
        /// Single-value variant: no {p:K} column, so the description spans two columns.
        /// </summary>
        private static RichFormatedText ResultNumericHeader()
        {
            return ResultNumericBaseHeader(false);
        }

        private static RichFormatedText ResultNumericBody()
        {
            return ResultNumericBaseBody(false);
        }

        /// <summary>
        /// Leaves the RTF unchanged when the node is not a ResultNumericUnit; the parameter is not
        /// used.
        /// </summary>
        private static string ResultNumericBodyBindingEvaluator(Node context, object parameter, string rtf)
        {
            ResultNumericUnit unit = context as ResultNumericUnit;
            if (unit != null) rtf = ResultNumericBaseBodyBindingReplace(unit, unit.ValueOut.Data, rtf);
            return rtf;
        }

        #endregion

        #region Generation of markup (ResultMultiNumericUnit)

        /// <summary>
        /// Multi-value variant with a separate {p:K} column for each item's description.
        /// </summary>
        private static RichFormatedText ResultMultiNumericHeader()
        {
            return ResultNumericBaseHeader(true);
        }

        private static RichFormatedText ResultMultiNumericBody()
        {
            return ResultNumericBaseBody(true);
        }

        /// <summary>
        /// The parameter is the string key of the item to render. Each call fills the row template
        /// for that single item, and a non-ResultMultiNumericUnit node leaves the RTF unchanged.
        /// </summary>
        private static string ResultMultiNumericBodyBindingEvaluator(Node context, object parameter, string rtf)
        {
            ResultMultiNumericUnit unit = context as ResultMultiNumericUnit;
            if (unit != null) rtf = ResultNumericBaseBodyBindingReplace(unit, unit.ValueOut.Data.Items[parameter as string], rtf);
            return rtf;
        }

        #endregion

        #region Generation of markup (ResultStringUnit)

        /// <summary>
        /// Column captions for the string result table. Width 145 covers the body's 95 and 50
        /// columns, then 330 and 120 match the setting and result columns.
        /// </summary>
        private static RichFormatedText ResultStringBaseHeader(bool isMulti)
        {
            Table table = FlowDocumentHelper.Create.Table(145, 330, 120);

            TableRowGroup group = new TableRowGroup();
            table.RowGroups.Add(group);

            TableRow row1 = new TableRow();
            group.Rows.Add(row1);
            row1.Cells.Add(FlowDocumentHelper.Create.HeadCell("", 1, 1, TextAlignment.Center));
            row1.Cells.Add(FlowDocumentHelper.Create.HeadCell(BaseLocalization.Tests.Setting().GetValue(), 1, 1, TextAlignment.Center));
            row1.Cells.Add(FlowDocumentHelper.Create.HeadCell(BaseLocalization.Tests.Results().GetValue(), 1, 1, TextAlignment.Center));

            return new RichFormatedText(FlowDocumentHelper.GenerateRtfDocument(table));
        }

        /// <summary>
        /// One row of string result placeholders. As in the numeric body, the description spans two
        /// columns when {p:K} is left out, so every row fills all four widths.
        /// </summary>
        private static RichFormatedText ResultStringBaseBody(bool isMulti)
        {
            Table table = FlowDocumentHelper.Create.Table(95, 50, 330, 120);

            TableRowGroup group = new TableRowGroup();
            table.RowGroups.Add(group);

            TableRow row2 = new TableRow();
            group.Rows.Add(row2);
            row2.Cells.Add(FlowDocumentHelper.Create.HeadCell("{p:D}", isMulti ? 1 : 2, 1, TextAlignment.Left));
            if (isMulti) row2.Cells.Add(FlowDocumentHelper.Create.HeadCell("{p:K}", 1, 1, TextAlignment.Center));
            row2.Cells.Add(FlowDocumentHelper.Create.DataCell("{p:Set}", 1, 1, TextAlignment.Center));
            row2.Cells.Add(FlowDocumentHelper.Create.DataCell("{p:Res}", 1, 1, TextAlignment.Center));

            return new RichFormatedText(FlowDocumentHelper.GenerateRtfDocument(table));
        }

        /// <summary>
        /// Fills the string row: description, item description, setting text, or "-" when IsValid
        /// is null, and the state text. No scaling or measure string applies to strings.
        /// </summary>
        private static string ResultStringBaseBodyBindingReplace(IUnit context, ResultString data, string rtf)
        {
            return FlowDocumentHelper.ReplaceRtf(FlowDocumentHelper.ReplaceRtf(FlowDocumentHelper.ReplaceRtf(FlowDocumentHelper.ReplaceRtf(rtf, @"{p:D}", context.Description), @"{p:K}", data.Description.Value), @"{p:Set}", data.IsValid == null ? "-" : data.Setting.Value), @"{p:Res}", data.State.Value);
        }

        /// <summary>
        /// Localized captions for each string placeholder name.
        /// </summary>
        private static Dictionary<string, LocalStringData> ResultStringBaseBindingDictionary()
        {
            return new Dictionary<string, LocalStringData>()
                {
                    {"p:D", new LocalStringData(BaseLocalization.Common.Description())},
                    {"p:K", new LocalStringData(BaseLocalization.Common.Type())},
                    {"p:Set", new LocalStringData(BaseLocalization.Tests.Setting())},
                    {"p:Res", new LocalStringData(BaseLocalization.Tests.Result())}
                };
        }
        
        /// <summary>
        /// Single-value variant: the description spans the key column.
        /// </summary>
        private static RichFormatedText ResultStringHeader()
        {
            return ResultStringBaseHeader(false);
        }

        private static RichFormatedText ResultStringBody()
        {
            return ResultStringBaseBody(false);
        }

        /// <summary>
        /// Binds a ResultStringUnit's single output value; any other node leaves the RTF unchanged.
        /// </summary>
        private static string ResultStringBodyBindingEvaluator(Node context, object parameter, string rtf)
        {
            ResultStringUnit unit = context as ResultStringUnit;
            if (unit != null) rtf = ResultStringBaseBodyBindingReplace(unit, unit.ValueOut.Data, rtf);
            return rtf;
        }

        #endregion

        #region Generation of markup (ResultMultiStringUnit)

        /// <summary>
        /// Multi-value variant with a separate {p:K} column.
        /// </summary>
        private static RichFormatedText ResultMultiStringHeader()
        {
            return ResultStringBaseHeader(true);
        }

        private static RichFormatedText ResultMultiStringBody()
        {
            return ResultStringBaseBody(true);
        }

        /// <summary>
        /// The parameter is the string key selecting the item from the unit's output items.
        /// </summary>
        private static string ResultMultiStringBodyBindingEvaluator(Node context, object parameter, string rtf)
        {
            ResultMultiStringUnit unit = context as ResultMultiStringUnit;
            if (unit != null) rtf = ResultStringBaseBodyBindingReplace(unit, unit.ValueOut.Data.Items[parameter as string], rtf);
            return rtf;
        }

        #endregion

        #region Generation of markup (ResultGraphUnit)

        /// <summary>
        /// Two-row heading for a graph result. The first row holds the description, key and type,
        /// and the second names the axes with their measures, plus a "∆" column and the state. The
        /// widths 95, 50, 145, 185 and 120 line up with the body: 95+50 gives the 145 X column
        /// under the two-column axis cell.
        /// </summary>
        private static RichFormatedText ResultGraphBaseHeader(bool isMulti)
        {
            Table table = FlowDocumentHelper.Create.Table(95, 50, 145, 185, 120);

            TableRowGroup group = new TableRowGroup();
            table.RowGroups.Add(group);

            #region Generate first row

            TableRow row1 = new TableRow();
            group.Rows.Add(row1);
            // Spans the key column when it is absent, so row one covers five columns: 1+1+2+1 or
            // 2+2+1.
            row1.Cells.Add(FlowDocumentHelper.Create.HeadCell("{p:D}", isMulti ? 1 : 2, 1, TextAlignment.Left));
            if (isMulti) row1.Cells.Add(FlowDocumentHelper.Create.HeadCell("{p:K}", 1, 1, TextAlignment.Center));
            // The type caption spans the Y and deviation columns.
            row1.Cells.Add(FlowDocumentHelper.Create.HeadCell("{p:Type}", 2, 1, TextAlignment.Center));
            row1.Cells.Add(FlowDocumentHelper.Create.HeadCell(BaseLocalization.Tests.Results().GetValue(), 1, 1, TextAlignment.Center));
            #endregion

            #region Generate second row

            TableRow row2 = new TableRow();
            group.Rows.Add(row2);
            // X axis caption and measure, spanning the description and key columns above the X
            // values.
            row2.Cells.Add(FlowDocumentHelper.Create.HeadCell("{p:XD}, {p:XM}", 2, 1, TextAlignment.Center));
            row2.Cells.Add(FlowDocumentHelper.Create.HeadCell("{p:YD}, {p:YM}", 1, 1, TextAlignment.Center));
            // Literal delta symbol heading the deviation column.
            row2.Cells.Add(FlowDocumentHelper.Create.HeadCell("∆", 1, 1, TextAlignment.Center));
            row2.Cells.Add(FlowDocumentHelper.Create.DataCell("{p:Res}", 1, 1, TextAlignment.Center));
            #endregion

            return new RichFormatedText(FlowDocumentHelper.GenerateRtfDocument(table));
        }

        /// <summary>
        /// One data row per graph point: X, Y, deviation and result marker. The binder fills it for
        /// each GraphTableRecord.
        /// </summary>
        private static RichFormatedText ResultGraphBaseBody(bool isMulti)
        {
            Table table = FlowDocumentHelper.Create.Table(145, 145, 185, 120);

            TableRowGroup group = new TableRowGroup();
            table.RowGroups.Add(group);

            #region Generate first row

            TableRow row1 = new TableRow();
            group.Rows.Add(row1);
            row1.Cells.Add(FlowDocumentHelper.Create.DataCell("{p:X}", 1, 1, TextAlignment.Center));
            row1.Cells.Add(FlowDocumentHelper.Create.DataCell("{p:Y}", 1, 1, TextAlignment.Center));
            row1.Cells.Add(FlowDocumentHelper.Create.DataCell("{p:Dev}", 1, 1, TextAlignment.Center));
            row1.Cells.Add(FlowDocumentHelper.Create.DataCell("{p:Res}", 1, 1, TextAlignment.Center));
            #endregion

            return new RichFormatedText(FlowDocumentHelper.GenerateRtfDocument(table));
        }

        /// <summary>
        /// Centered section holding only the {p:GraphComplex} placeholder, which the footer binder
        /// swaps for a chart image or removes.
        /// </summary>
        private static RichFormatedText ResultGraphBaseFooter(bool isMulti)
        {
            return new RichFormatedText
            (
                FlowDocumentHelper.GenerateRtfDocument
                (
                    new Section
                    {
                        Blocks =
                        {
                            new Section(new Paragraph(new Run("{p:GraphComplex}"))){TextAlignment = TextAlignment.Center, Padding = new Thickness(5)},
                        }
                    }
                )
            );
        }

        /// <summary>
        /// Fills the graph heading from the unit and one result. Axis names come from the active
        /// measure data's description output, and measure strings come from GetMeasureString
        /// applied to the same active measure data.
        /// </summary>
        private static string ResultGraphBaseHeaderBindingReplace<T>(ResultGraphUnitBase<T> context, ResultGraph data, string rtf) where T : Result, IResultGraph
        {

            return FlowDocumentHelper.ReplaceRtf(FlowDocumentHelper.ReplaceRtf(FlowDocumentHelper.ReplaceRtf(FlowDocumentHelper.ReplaceRtf(FlowDocumentHelper.ReplaceRtf(FlowDocumentHelper.ReplaceRtf(FlowDocumentHelper.ReplaceRtf(FlowDocumentHelper.ReplaceRtf(rtf, "{p:D}", context.Description), @"{p:K}", data.Description.Value), @"{p:Type}", data.Type.Value), @"{p:Res}", data.State.Value), @"{p:XD}", context.XActiveMeasureData.Description.ValueOut.Data), @"{p:XM}", GetMeasureString(context.XActiveMeasureData)), @"{p:YD}", context.YActiveMeasureData.Description.ValueOut.Data), @"{p:YM}", GetMeasureString(context.YActiveMeasureData));
        }

        /// <summary>
        /// Fills one point row. X is the record value times the X measure factor. Y is the record's
        /// measurement times the Y measure factor. The deviation is shown only when Unchecked
        /// equals false, otherwise "-".
        /// </summary>
        private static string ResultGraphBaseBodyBindingReplace<T>(ResultGraphUnitBase<T> context, GraphTableRecord data, string rtf) where T : Result, IResultGraph
        {
            // Result marker: "*" when Unchecked equals true. Otherwise it is "+" when IsValid is
            // true and "-" in every other case.
            return FlowDocumentHelper.ReplaceRtf(FlowDocumentHelper.ReplaceRtf(FlowDocumentHelper.ReplaceRtf(FlowDocumentHelper.ReplaceRtf(rtf, "{p:X}", ConvertionHelper.ConvertToString(data.Value * context.XMeasureData.Factor)), "{p:Y}", ConvertionHelper.ConvertToString(data.Result.Measurment * context.YMeasureData.Factor)), "{p:Dev}", data.Unchecked == false ? data.Result.Deviation.GetDisplayValue(context.YMeasureData.Factor) : "-"), "{p:Res}", data.Unchecked == true ? "*" : (data.Result.IsValid == true ? "+" : "-"));
        }

        /// <summary>
        /// Plain string replacement of the placeholder's RTF-encoded form, not ReplaceRtf, because
        /// the replacement is a whole RTF fragment. With no charts the placeholder is removed.
        /// </summary>
        private static string ResultGraphBaseFooterBindingReplace(IResultGraph data, string rtf)
        {
            // Charts are rendered at 600 by 400.
            return rtf.Replace(FlowDocumentHelper.ConvertTextToRtf("{p:GraphComplex}"), data.ChartsData == null || data.ChartsData.Count == 0 ? "" : GetImageRtf(data.ChartsData, 600, 400));
        }

        /// <summary>
        /// Localized captions for the graph heading placeholders. {p:K} and {p:Type} share the same
        /// type caption.
        /// </summary>
        private static Dictionary<string, LocalStringData> ResultGraphBaseHeaderBindingDictionary()
        {
            return new Dictionary<string, LocalStringData>()
                {
                    {"p:D", new LocalStringData(BaseLocalization.Common.Description())},
                    {"p:K", new LocalStringData(BaseLocalization.Common.Type())},
                    {"p:Type", new LocalStringData(BaseLocalization.Common.Type())},
                    {"p:Res", new LocalStringData(BaseLocalization.Tests.Result())},
                    {"p:XD", new LocalStringData(BaseLocalization.Cartesian.X.ConstanceGExt())},
                    {"p:XM", new LocalStringData(BaseLocalization.Cartesian.X.ValueGExt())},
                    {"p:YD", new LocalStringData(BaseLocalization.Cartesian.Y.ConstanceGExt())},
                    {"p:YM", new LocalStringData(BaseLocalization.Cartesian.Y.ValueGExt())}
                };
        }

        /// <summary>
        /// Localized captions for the graph point-row placeholders.
        /// </summary>
        private static Dictionary<string, LocalStringData> ResultGraphBaseBodyBindingDictionary()
        {
            return new Dictionary<string, LocalStringData>()
                {
                    {"p:X", new LocalStringData(BaseLocalization.Cartesian.X.Base())},
                    {"p:Y", new LocalStringData(BaseLocalization.Cartesian.Y.Base())},
                    {"p:Dev", new LocalStringData(BaseLocalization.Tolerance.Deviation())},
                    {"p:Res", new LocalStringData(BaseLocalization.Tests.Result())},
                };
        }

        /// <summary>
        /// Caption dictionary for the footer binder, holding a single entry under the key
        /// "p:Graph".
        /// </summary>
        private static Dictionary<string, LocalStringData> ResultGraphBaseFooterBindingDictionary()
        {
            return new Dictionary<string, LocalStringData>
                {
                    {"p:Graph", new LocalStringData(BaseLocalization.Characteristic.Base())}
                };
        }

        /// <summary>
        /// Single-value graph heading: the description spans the key column.
        /// </summary>
        private static RichFormatedText ResultGraphHeader()
        {
            return ResultGraphBaseHeader(false);
        }

        private static RichFormatedText ResultGraphBody()
        {
            return ResultGraphBaseBody(false);
        }

        private static RichFormatedText ResultGraphFooter()
        {
            return ResultGraphBaseFooter(false);
        }

        /// <summary>
        /// Binds a ResultGraphUnit's single output value into the heading; any other node leaves
        /// the RTF unchanged.
        /// </summary>
        private static string ResultGraphHeaderBindingEvaluator(Node context, object parameter, string rtf)
        {
            ResultGraphUnit unit = context as ResultGraphUnit;

            if (unit != null)
            {
                rtf = ResultGraphBaseHeaderBindingReplace(unit, unit.ValueOut.Data, rtf);
            }

            return rtf;
        }

        /// <summary>
        /// Fills a point row only when the parameter is a GraphTableRecord; otherwise the RTF is
        /// returned untouched.
        /// </summary>
        private static string ResultGraphBodyBindingEvaluator(Node context, object parameter, string rtf)
        {
            ResultGraphUnit unit = context as ResultGraphUnit;

            if ((unit != null) && (parameter is GraphTableRecord))
            {
                rtf = ResultGraphBaseBodyBindingReplace(unit, (GraphTableRecord)parameter, rtf);
            }

            return rtf;
        }

        /// <summary>
        /// Replaces the chart placeholder using the unit's single output value.
        /// </summary>
        private static string ResultGraphFooterBindingEvaluator(Node context, object parameter, string rtf)
        {
            ResultGraphUnit unit = context as ResultGraphUnit;

            if (unit != null)
            {
                rtf = ResultGraphBaseFooterBindingReplace(unit.ValueOut.Data, rtf);
            }

            return rtf;
        }

        #endregion

        #region Generation of markup (ResultMultiGraphUnit)

        /// <summary>
        /// Multi-value graph heading with a separate {p:K} column.
        /// </summary>
        private static RichFormatedText ResultMultiGraphHeader()
        {
            return ResultGraphBaseHeader(true);
        }

        private static RichFormatedText ResultMultiGraphBody()
        {
            return ResultGraphBaseBody(true);
        }

        private static RichFormatedText ResultMultiGraphFooter()
        {
            return ResultGraphBaseFooter(true);
        }

        /// <summary>
        /// The parameter is the string key selecting which graph item fills the heading.
        /// </summary>
        private static string ResultMultiGraphHeaderBindingEvaluator(Node context, object parameter, string rtf)
        {
            ResultMultiGraphUnit unit = context as ResultMultiGraphUnit;

            if (unit != null)
            {
                rtf = ResultGraphBaseHeaderBindingReplace(unit, unit.ValueOut.Data.Items[parameter as string], rtf);
            }

            return rtf;
        }

        /// <summary>
        /// Point rows do not depend on which item is selected: the record itself arrives as the
        /// parameter.
        /// </summary>
        private static string ResultMultiGraphBodyBindingEvaluator(Node context, object parameter, string rtf)
        {
            ResultMultiGraphUnit unit = context as ResultMultiGraphUnit;

            if ((unit != null) && (parameter is GraphTableRecord))
            {
                rtf = ResultGraphBaseBodyBindingReplace(unit, (GraphTableRecord)parameter, rtf);
            }

            return rtf;
        }

        /// <summary>
        /// Renders the unit's whole output value as the chart, rather than a single item.
        /// </summary>
        private static string ResultMultiGraphFooterBindingEvaluator(Node context, object parameter, string rtf)
        {
            ResultMultiGraphUnit unit = context as ResultMultiGraphUnit;

            if (unit != null)
            {
                rtf = ResultGraphBaseFooterBindingReplace(unit.ValueOut.Data, rtf);
            }

            return rtf;
        }

        #endregion

        #region Global methods

        /// <summary>
        /// Builds the measure suffix shown after descriptions and axis names. Without a nominal
        /// transformer it joins two resources, "MeasurePrefix_" plus the prefix and "Measure_" plus
        /// the measure type. With a nominal transformer it uses the transformer's description
        /// followed by the "AnalogTransformer_NominalPostfix" resource.
        /// </summary>
        private static string GetMeasureString(MeasureObject measureObject)
        {
            if (!measureObject.AnalogTransformer.ValueOut.Data.IsNominal)
            {
                return XamlHelper.TryGetResource("MeasurePrefix_" + measureObject.Prefix) + XamlHelper.TryGetResource("Measure_" + measureObject.Type.ValueOut.Data);
            }

            return measureObject.AnalogTransformer.ValueOut.Data.Description + XamlHelper.TryGetResource("AnalogTransformer_NominalPostfix");
        }

        /// <summary>
        /// Renders a chart to a WPF Image with a PNG round-trip: the chart is drawn to a bitmap of
        /// the given size, encoded as PNG into memory, then decoded back into the image source.
        /// </summary>
        private static Image GetImage(ChartBaseInterface item, double width = 600, double height = 400)
        {
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            RenderTargetBitmap bitmap = DalriRex.GraphView.util.GetImage(item, width, height);
            encoder.Frames.Add(BitmapFrame.Create(bitmap));

            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            encoder.Save(stream);
            // Rewinds the stream after saving; otherwise decoding would start at the end of the
            // written data.
            stream.Position = 0;

            // OnLoad decodes the whole image during creation rather than reading the stream on
            // demand.
            Image image = new Image() { Source = BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad) };
            // Sizes the control to the decoded bitmap so the layout does not stretch or shrink it.
            image.Width = image.Source.Width;
            image.Height = image.Source.Height;

            return image;
        }

        /// <summary>
        /// Wraps the chart image in a block container inside a FlowDocument and converts that
        /// document to RTF text for insertion into the footer.
        /// </summary>
        private static string GetImageRtf(ChartBaseInterface item, double width = 600, double height = 400)
        {
            return FlowDocumentHelper.ParseFlowDocument(new FlowDocument(new Section(new BlockUIContainer(GetImage(item, width, height)))));
        }
        #endregion
    }
}
