/*
 * Builds a printable protocol as a WPF FlowDocument from a tree of unitable containers, and saves
 * or loads the context's markup templates as gzip-compressed XML. Setting Context subscribes to
 * its markup changes, so any markup property change reruns the refresh command. GetContent walks
 * the tree from the root through GetUnitableBlock, which inserts each container's header, body and
 * footer templates, loaded as RTF, and hands result collections to per-type builders that bind
 * data into templates. View options (compact, collapsed, show right, error or empty tests) are
 * read from the root Context's markup, never from the container being rendered. Import and export
 * go through a file manager whose callbacks read and write the current Context's template XML.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Models.Graphs;
using Ralvevel.Frameworks.Relay.Models.Results;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results;
using DranoVan.Windows;
using System.Linq;
using System.Windows.Documents;
using System.Windows;
using System.Text;
using System.Windows.Input;
using Ralvevel.Frameworks.Relay.Xaml.Windows.ViewModel;
using System.IO;
using System.Xml.Linq;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Markup;
using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Frameworks.Relay.Xaml.Controls
{
    public partial class Protocol : ProtocolBase
    {
        #region MainBlock

        /// <summary>
        /// Window view model that owns this control; its Parent is offered to the file manager as
        /// the dialog owner.
        /// </summary>
        readonly MainWindowViewModel Owner;

        /// <summary>
        /// Built once in the constructor and exposed read-only, so its callbacks stay bound to this
        /// instance for its whole life.
        /// </summary>
        readonly FileManagerViewModel _FileManager;

        readonly XElement data=new XElement("Some");

        /// <summary>
        /// Root of the rendered tree; kept in step with event subscriptions by the Context setter,
        /// so assign it only through that setter.
        /// </summary>
        UnitableContainer _Context;

        bool _IsEditor;

        /// <summary>
        /// Installed into the current context's template manager by BeforeRefresh and cleared from
        /// a context when it is replaced.
        /// </summary>
        System.Func<Ralvevel.Frameworks.Relay.Structure.Nodable.Node,Ralvevel.Frameworks.Relay.Structure.Unitable.Markup.UnitableMarkupDictionary> _DictionaryGenerator;

        ICommand _ImportCommand;

        ICommand _ExportCommand;

        public Protocol(
            MainWindowViewModel owner,
            System.Func<Node,UnitableMarkupDictionary> dictionaryGenerator)
        {
            // Owner is assigned before the file manager is built.
            this.Owner = owner;
            this._FileManager = this.GetFileManager();
            this._DictionaryGenerator = dictionaryGenerator;
        }

        #endregion

        #region Public

        public FileManagerViewModel FileManager
        {
            get { return this._FileManager; }
        }

        public bool IsEditor
        {
            get { return this._IsEditor; }
            set
            {
                // Only a change from true to false triggers Refresh, so leaving editor mode
                // redraws the protocol while entering it does not.
                if (this.SetPropertyValue("IsEditor", value, ref this._IsEditor) && !this.IsEditor)
                {
                    this.Refresh();
                }
            }
        }

        public UnitableContainer Context
        {
            get { return this._Context; }
            set
            {
                // Assigning the same container again does nothing, so no duplicate handler is
                // attached and no extra refresh runs.
                if (this.Context != value)
                {
                    if (this._Context != null)
                    {
                        // Detach from the outgoing context and drop the generator installed by
                        // BeforeRefresh, so a replaced context neither triggers refreshes here nor
                        // keeps this control's generator.
                        this._Context.Markup.PropertyChanged -= this.Markup_PropertyChanged;
                        this._Context.MarkupTemplateManager.Generator = null;
                    }

                    this._Context = value;

                    if (this._Context != null)
                    {
                        this._Context.Markup.PropertyChanged += this.Markup_PropertyChanged;
                    }

                    this.OnPropertyChanged("Context");
                    // A refresh runs for null as well, which yields an empty document because
                    // GetContent skips a null Context.
                    this.RefreshCommand.Execute(null);
                }
            }
        }

        #endregion

        #region Eval

        /// <summary>
        /// Any markup property change refreshes, with no filter on the property name, because the
        /// view flags read during the build all live on Context.Markup.
        /// </summary>
        void Markup_PropertyChanged(object sender,PropertyChangedEventArgs e)
        {
            this.RefreshCommand.Execute(null);
        }

        FileManagerViewModel GetFileManager()
        {
            // Passes GetData, NewData and SetData as callbacks with the ret_ptd extension and
            // filter; the window lambda is evaluated on each call and yields null when
            // Owner.Parent is not a Window.
            return new FileManagerViewModel(
                string.Empty,
                "ret_ptd",
                "*.ret_ptd|*.ret_ptd",
                this.GetData,
                this.NewData,
                this.SetData,
                null,
                null,
                null,
                null,
                null,
                true,
                ()=>this.Owner.Parent as Window);
        }

        #endregion

        #region File manager

        bool SetData(Stream stream)
        {
            // Reads the stream as gzip-compressed text and parses it as XML; leaveOpen keeps the
            // caller's stream open after decompression.
            var xml = EvaluationHelper.TryGet(() => XElement.Parse(new StreamReader(new System.IO.Compression.GZipStream(stream, System.IO.Compression.CompressionMode.Decompress, true)).ReadToEnd()));

            // When no XML was obtained, false is returned and the context's templates are left
            // untouched; otherwise the result of applying the XML through EvaluationHelper.Try is
            // returned.
            return xml != null && EvaluationHelper.Try(
                ()=>
                {
                    this._Context.MarkupTemplateManager.ApplyXml(xml);
                });
        }

        Stream GetData()
        {
            var result = new MemoryStream();
            
            result.Flush();

            // The uncompressed XML of the context's templates is written into the first buffer,
            // then rewound and copied through the compressor below.
            this._Context.MarkupTemplateManager.GetXml().Save(result);

            var compressed = new MemoryStream();

            // Disposing the GZipStream flushes the final compressed block, and leaveOpen keeps
            // compressed usable afterwards.
            using (var w = new System.IO.Compression.GZipStream(compressed, System.IO.Compression.CompressionMode.Compress, true))
            {
                result.Position = 0;

                result.CopyTo(w);                
            }

            // Only the intermediate buffer is closed; the compressed stream passes to the caller.
            result.Close();

            return compressed;
        }

        #endregion

        #region Document

        /// <summary>
        /// Renders one container and, recursively, its visible children. Header visibility: with
        /// enableHideByCount true, a container whose parent has only one child shows no header; a
        /// root (Parent null) or a child among several does. Example: a container alone in its
        /// parent gets body and footer but no header. The prefix is passed along unchanged.
        /// </summary>
        Block GetUnitableBlock(UnitableContainer context,string prefix = "",bool includeHeader = true,Block advancedData=null, bool enableHideByCount = true)
        {
            var section = new Section();

            var showHeader = includeHeader && !context.Markup.ProtocolHidden && (!enableHideByCount || context.Parent==null || context.Parent.Count > 1);

            if (showHeader)
            {
                if (enableHideByCount)
                {
                    var p = context.Parent as UnitableContainer;

                    // Under a hidden parent with several children, hiding by count is switched
                    // off; the new value reaches only UniversalContainer children, which receive
                    // enableHideByCount below.
                    if (p != null && p.Markup.ProtocolHidden && p.Count>1)
                    {
                        enableHideByCount = false;
                    }
                }

                InsertBlockFromMarkup(section, context.MarkupTemplateManager.Template.Block[UnitableMarkupEnum.Header].GetDisplayData());
            }

            if (!context.Markup.ProtocolHidden)
            {
                // In compact view, test containers contribute no body here; their content comes
                // from their children.
                if (!(context is ITestContainer) || !this.Context.Markup.ViewCompact)
                {
                    InsertBlockFromMarkup(section, context.MarkupTemplateManager.Template.Block[UnitableMarkupEnum.Body].GetDisplayData());
                }
            }

            // advancedData is placed after header and body but before the children, and is dropped
            // when the header is hidden.
            if (showHeader && advancedData != null)
            {
                section.Blocks.Add(advancedData);
            }

            #region Children

            foreach (var item in context)
            {
                var c = item as UnitableContainer;

                // Only container children that are active and have a value in IsEditable are
                // considered; non-container items are skipped.
                if (c != null && c.IsEditable.ValueOut.Data.HasValue && c.IsActive)
                {
                    // A child is rendered if the root view is collapsed, the child is open, or it
                    // is a test container in compact view.
                    if (this.Context.Markup.ViewCollapsed || c.IsOpen || (this.Context.Markup.ViewCompact && c is ITestContainer))
                    {
                        var rs = item as ResultsCollectionContainer;

                        if (rs != null)
                        {
                            section.Blocks.Add(GetResultBlock(rs));
                        }
                        else
                        {
                            // True if any result unit in the child's content passes the root's
                            // show filters: valid with ShowRightTests, invalid with
                            // ShowErrorTests, undecided (IsValid null) with ShowEmptyTests. A
                            // child without such a result is omitted entirely.
                            var rl = item.EnumerateContent().Any(
                                x =>
                                {
                                    var ru = x as IResultUnit;

                                    return ru != null && ru.ValueOut.Data is Result &&
                                           ((((Result)ru.ValueOut.Data).IsValid.GetValueOrDefault() &&
                                             this.Context.Markup.ShowRightTests) ||
                                            (((Result)ru.ValueOut.Data).IsValid == false &&
                                             this.Context.Markup.ShowErrorTests) ||
                                            (!((Result)ru.ValueOut.Data).IsValid.HasValue &&
                                             this.Context.Markup.ShowEmptyTests));
                                });


                            if (rl)
                            {
                                var tcc = item as TestCollectionContainer;

                                if (tcc != null)
                                {
                                    if (!this.Context.Markup.ViewCompact)
                                    {
                                        // Non-compact: the collection is rendered without its own
                                        // header and with hiding by count off.
                                        section.Blocks.Add(GetUnitableBlock(tcc, prefix, false,null,false));
                                    }
                                    else
                                    {
                                        bool b=true;

                                        System.Type headerSource = null;

                                        // Sorting by the header source's full name places tests
                                        // sharing a source next to each other, so the group header
                                        // below is written once per run. A new group starts
                                        // whenever the source Type differs from the previous one.
                                        foreach (var t in tcc.OfType<TestContainer>().Where(y => y.IsEditable.ValueOut.Data.HasValue && y.IsActive).OrderBy(x=>x.HeaderSource.FullName))
                                        {
                                            if (t.HeaderSource != headerSource)
                                            {
                                                headerSource = t.HeaderSource;

                                                // A 2-point spacer separates groups but is not
                                                // written before the first one.
                                                if (!b)
                                                {
                                                    section.Blocks.Add(new Paragraph() { FontSize = 2 });
                                                }

                                                b = false;

                                                // Graph and extended results carry their own
                                                // headers, so only other result kinds get the shared
                                                // group header.
                                                if (t.Results.FirstResult != null && !(t.Results.FirstResult is IResultGraphUnit) && !(t.Results.FirstResult is IResultExtendedUnit))
                                                {
                                                    InsertBlockFromMarkup(section, t.Results.FirstResult.MarkupTemplateManager.Template.Block[UnitableMarkupEnum.Header].GetDisplayData());
                                                }
                                            }

                                            section.Blocks.Add(GetUnitableBlock(t, prefix, false,null,false));

                                            // Extended results are followed by a 5-point spacer.
                                            if (t.Results.FirstResult is IResultExtendedUnit)
                                            {
                                                section.Blocks.Add(new Paragraph() { FontSize = 5 });
                                            }
                                        }
                                    }
                                }
                                else if (item is ITestContainer)
                                {
                                    if (this.Context.Markup.ViewCompact)
                                    {
                                        // Compact test containers render without header, with
                                        // hiding by count on, and with a 5-unit bottom margin
                                        // between them.
                                        var tc = this.GetUnitableBlock(c,prefix, false,null,true);

                                        tc.Margin = new Thickness(0, 0, 0, 5);

                                        section.Blocks.Add(tc);
                                    }
                                    else
                                    {
                                        var i = (Section)null;

                                        if (item is TestContainer)
                                        {
                                            var tr = item as TestContainer;

                                            // For a test with results, the first result's header
                                            // (unless graph or extended) is built as advancedData,
                                            // so it appears under the test's own header only when
                                            // that header is shown.
                                            if (tr.Results.Count > 0)
                                            {
                                                i = new Section();

                                                if (!(tr.Results.FirstResult is IResultGraphUnit) && !(tr.Results.FirstResult is IResultExtendedUnit))
                                                {
                                                    InsertBlockFromMarkup(i, tr.Results.FirstResult.MarkupTemplateManager.Template.Block[UnitableMarkupEnum.Header].GetDisplayData());
                                                }
                                            }
                                        }

                                        section.Blocks.Add(GetUnitableBlock(c, prefix, true,i,false));
                                    }
                                }
                                else if (item is UniversalContainer)
                                {
                                    // Universal containers keep the caller's hide-by-count
                                    // setting, possibly switched off above.
                                    section.Blocks.Add(GetUnitableBlock(c, prefix, true,null,enableHideByCount));
                                }
                            }
                        }
                    }
                }
            }

            #endregion

            if (!context.Markup.ProtocolHidden)
            {
                if (!(context is ITestContainer) || !this.Context.Markup.ViewCompact)
                {
                    InsertBlockFromMarkup(section, context.MarkupTemplateManager.Template.Block[UnitableMarkupEnum.Footer].GetDisplayData());
                }
            }

            return section;
        }

        /// <summary>
        /// Loads the string as RTF into a temporary FlowDocument and moves its blocks into the
        /// section. Null or empty input adds nothing.
        /// </summary>
        public static void InsertBlockFromMarkup(Section section, string xaml)
        {
            if (string.IsNullOrEmpty(xaml))
            {
                return;
            }
            
            try
            {
                var fd = new FlowDocument();

                TextRange tr = new TextRange(fd.ContentStart, fd.ContentEnd);

                using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(xaml)))
                {
                    tr.Load(ms, DataFormats.Rtf);    
                }

                // ToArray takes a snapshot so the loop does not walk fd.Blocks while its blocks
                // are moved into section.
                foreach (var b in fd.Blocks.ToArray())
                {                    
                    section.Blocks.Add(b);
                }                
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds the blocks for each active, editable unit in a results collection, indented 10
        /// left and 2 at the top, filtered by validity and dispatched by unit type.
        /// </summary>
        Block GetResultBlock(ResultsCollectionContainer context)
        {
            var section = new Section() { Margin = new Thickness(10, 2, 0, 0) };
            
            foreach (var un in context.OfType<IUnit>())
            {
                if (un.IsEditable.ValueOut.Data.HasValue && un.IsActive)
                {
                    var res = un.Data as Result;

                    // Data that is not a Result counts as undecided (null), so ShowEmptyTests
                    // governs it.
                    var isValid = res != null ? res.IsValid : null;

                    // This branch is IsValid == false; the next is IsValid == true; the last is
                    // null.
                    if (!(isValid ?? false) && isValid!=null)
                    {
                        if (!this.Context.Markup.ShowErrorTests)
                        {
                            continue;
                        }
                    }
                    else if(isValid ?? false)
                    {
                        if (!this.Context.Markup.ShowRightTests)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (!this.Context.Markup.ShowEmptyTests)
                        {
                            continue;
                        }
                    }

                    // Types are tested in this order and the first match wins; a unit matching
                    // none adds nothing.
                    if (un is ResultStringUnit)
                    {
                        section.Blocks.Add(GetResultStringBlock(un as ResultStringUnit));
                    }
                    else if (un is ResultMultiStringUnit)
                    {
                        section.Blocks.Add(GetResultMultiStringBlock(un as ResultMultiStringUnit));
                    }
                    else if (un is ResultNumericUnit)
                    {
                        section.Blocks.Add(GetResultNumericBlock(un as ResultNumericUnit));
                    }
                    else if (un is ResultMultiNumericUnit)
                    {
                        section.Blocks.Add(GetResultMultiNumericBlock(un as ResultMultiNumericUnit));
                    }
                    else if (un is ResultGraphUnit)
                    {
                        section.Blocks.Add(GetResultGraphBlock(un as ResultGraphUnit));
                    }
                    else if (un is ResultMultiGraphUnit)
                    {
                        section.Blocks.Add(GetResultMultiGraphBlock(un as ResultMultiGraphUnit));
                    }
                    else if (un is IResultExtendedUnit)
                    {
                        section.Blocks.Add((un as IResultExtendedUnit).GetResultBlock());
                    }
                }
            }

            return section;
        }

        /// <summary>
        /// Fills rtf through the binder of the target template block, passing context as a Node
        /// (null when it is not one) and param as the value to bind.
        /// </summary>
        public static string ApplyBinders(UnitableMarkupEnum target,IUnitableMarkupContainer context,object param,string rtf)
        {
            return context.MarkupTemplateManager.Template.Block[target].Binder.Bind(context as Node,param, rtf);
        }

        Block GetResultNumericBlock(ResultNumericUnit item)
        {
            var b = new Section();

            // Numeric and string results bind the body template once, with no parameter.
            InsertBlockFromMarkup(b, ApplyBinders(UnitableMarkupEnum.Body, item, null, item.MarkupTemplateManager.Template.Block[UnitableMarkupEnum.Body].GetDisplayData()));

            return b;
        }

        Block GetResultMultiNumericBlock(ResultMultiNumericUnit item)
        {
            var b = new Section();

            // The template is fetched once and bound once per key of Items, so a result with keys
            // A and B yields two body copies, A first, in the dictionary's key order.
            var rtf = item.MarkupTemplateManager.Template.Block[UnitableMarkupEnum.Body].GetDisplayData();
           
            foreach (var i in item.ValueOut.Data.Items.Keys)
            {
                InsertBlockFromMarkup(b, ApplyBinders(UnitableMarkupEnum.Body, item, i, rtf));
            } 
            
            return b;
        }

        Block GetResultStringBlock(ResultStringUnit item)
        {
            var b = new Section();

            InsertBlockFromMarkup(b, ApplyBinders(UnitableMarkupEnum.Body, item, null, item.MarkupTemplateManager.Template.Block[UnitableMarkupEnum.Body].GetDisplayData()));
            
            return b;
        }

        Block GetResultMultiStringBlock(ResultMultiStringUnit item)
        {
            var b = new Section();

            var rtf = item.MarkupTemplateManager.Template.Block[UnitableMarkupEnum.Body].GetDisplayData();

            foreach (var i in item.ValueOut.Data.Items.Keys)
            {
                InsertBlockFromMarkup(b, ApplyBinders(UnitableMarkupEnum.Body, item, i, rtf));
            }

            return b;
        }

        Block GetResultGraphBlock(ResultGraphUnit item)
        {
            var b = new Section();

            // Leading 2-point spacer before the graph table.
            b.Blocks.Add(new Paragraph() {FontSize = 2});
            
            var hrtf = item.MarkupTemplateManager.Template.Block[UnitableMarkupEnum.Header].GetDisplayData();
            var brtf = item.MarkupTemplateManager.Template.Block[UnitableMarkupEnum.Body].GetDisplayData();
            var frtf = item.MarkupTemplateManager.Template.Block[UnitableMarkupEnum.Footer].GetDisplayData();

            var tb = item.ValueOut.Data.Table;

            // An empty table is replaced with a single empty group, so header, an 8-point spacer
            // and footer still appear once.
            if (tb.Count == 0)
            {
                tb = new List<GraphTableRecordGroup>
                {
                    new GraphTableRecordGroup(new List<GraphTableRecord>(), null)
                };
            }

            // Per record group: header bound with the group's Unchecked value, body bound once per
            // record, then an 8-point spacer; the footer follows once with no parameter.
            foreach (var r in tb)
            {
                InsertBlockFromMarkup(b, ApplyBinders(UnitableMarkupEnum.Header, item, r.Unchecked, hrtf));

                foreach (var o in r)
                {
                    InsertBlockFromMarkup(b, ApplyBinders(UnitableMarkupEnum.Body, item, o, brtf));
                }

                b.Blocks.Add(new Paragraph() { FontSize = 8 });
            }

            InsertBlockFromMarkup(b, ApplyBinders(UnitableMarkupEnum.Footer, item, null, frtf));

            return b;
        }

        Block GetResultMultiGraphBlock(ResultMultiGraphUnit item)
        {
            var b = new Section();

            b.Blocks.Add(new Paragraph() { FontSize = 8 });

            var hrtf = item.MarkupTemplateManager.Template.Block[UnitableMarkupEnum.Header].GetDisplayData();
            var brtf = item.MarkupTemplateManager.Template.Block[UnitableMarkupEnum.Body].GetDisplayData();
            var frtf = item.MarkupTemplateManager.Template.Block[UnitableMarkupEnum.Footer].GetDisplayData();
            
            foreach (var ti in item.ValueOut.Data.Items)
            {
                var tb = ti.Value.Table;

                // An empty table becomes one empty group here too, so each item still shows its
                // header.
                if (tb.Count == 0)
                {
                    tb = new List<GraphTableRecordGroup>
                    {
                        new GraphTableRecordGroup(new List<GraphTableRecord>(), false)
                    };
                }

                foreach (var r in tb)
                {
                    // The header is bound with the item key, not the group, so an item whose table
                    // has two groups repeats the same key header twice.
                    InsertBlockFromMarkup(b, ApplyBinders(UnitableMarkupEnum.Header, item, ti.Key, hrtf));

                    foreach (var o in r)
                    {
                        InsertBlockFromMarkup(b, ApplyBinders(UnitableMarkupEnum.Body, item, o, brtf));
                    }

                    b.Blocks.Add(new Paragraph() { FontSize = 8 });
                }
            }

            InsertBlockFromMarkup(b, ApplyBinders(UnitableMarkupEnum.Footer, item, null, frtf));

            return b;
        }

        /// <summary>
        /// Binds header, body and footer each once with no parameter, in that order.
        /// </summary>
        public Block GetResultUniversalBlock(IResultExtendedUnit item)
        {
            var b = new Section();

            InsertBlockFromMarkup(b, ApplyBinders(UnitableMarkupEnum.Header, item, null, item.MarkupTemplateManager.Template.Block[UnitableMarkupEnum.Header].GetDisplayData()));
            InsertBlockFromMarkup(b, ApplyBinders(UnitableMarkupEnum.Body, item, null, item.MarkupTemplateManager.Template.Block[UnitableMarkupEnum.Body].GetDisplayData()));
            InsertBlockFromMarkup(b, ApplyBinders(UnitableMarkupEnum.Footer, item, null, item.MarkupTemplateManager.Template.Block[UnitableMarkupEnum.Footer].GetDisplayData()));

            return b;
        }

        #endregion

        #region ImportCommand

        public ICommand ImportCommand
        {
            // Created on first access and cached, so every read returns the same command instance.
            get { return this._ImportCommand = this._ImportCommand ?? new RelayCommand(param => this.ImportCommandCommandEval()); }
        }

        void ImportCommandCommandEval()
        {
            this.FileManager.Import();
        }

        #endregion

        #region ExportCommand

        public ICommand ExportCommand
        {
            // Same lazy caching as ImportCommand.
            get { return this._ExportCommand = this._ExportCommand ?? new RelayCommand(param => this.ExportCommandCommandEval()); }
        }

        void ExportCommandCommandEval()
        {
            this.FileManager.Export();
        }

        #endregion

        protected override void BeforeRefresh()
        {
            base.BeforeRefresh();

            if (this._Context != null)
            {
                // Installs the generator on the current context each time this hook runs,
                // restoring it after the setter has cleared it on a previous context.
                this._Context.MarkupTemplateManager.Generator = this._DictionaryGenerator;
            }
        }

        protected override FlowDocument GetContent()
        {
            // Arial is set on the document so blocks without their own font inherit it.
            var section = new FlowDocument() {FontFamily = new System.Windows.Media.FontFamily("Arial")};

            if (this.Context != null)
            {
                // The root is rendered with its header and hiding by count on; its Parent is
                // normally null, so its header shows unless its markup is hidden.
                section.Blocks.Add(this.GetUnitableBlock(this.Context, "", true));
            }
            
            return section;
        }
    }
}
