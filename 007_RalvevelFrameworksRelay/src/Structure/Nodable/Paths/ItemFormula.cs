/*
 * Evaluates a formula string whose embedded links refer to node paths, and keeps the result
 * current as the linked nodes change. The constructor parses the formula into normal and postfix
 * expressions and builds one ItemPath per distinct link, subscribing to its value and path
 * changes. A value change recomputes the result and raises ValueOutChanged when it differs. A path
 * change rewrites the link text, reparses, and raises FormulaChanged once every link resolves.
 * Close releases the ItemPaths and drops parsed state.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Formula;
using Values = Ralvevel.Frameworks.Relay.Formula.Values;

namespace Ralvevel.Frameworks.Relay.Structure.Nodable.Paths
{
    public class ItemFormula : IFormulaEvaluator, IValueOut, IClosable
    {
        /// <summary>
        /// Evaluate the formula & Get the calculated IOut.
        /// </summary>
        /// <param name="context">The node context for evaluation of the given formula.</param>
        /// <param name="formula">The formula to be evaluated.</param>
        /// <returns>evaluated IOut.</returns>
        public static IOut CalculateFormula(Node context, string formula)
        {
            // Paths resolve against this call's own context.
            return FormulaEvaluator.Calculate(formula, path => ItemPath.GetValueOut(context, path), NodeFactory.Function.Evaluate);
        }
        /// <summary>
        /// separate the given formula in terms of node path.
        /// </summary>
        /// <param name="context">The node context for evaluation of the given formula.</param>
        /// <param name="formula">The formula to be evaluated.</param>
        /// <returns>The splitted items by node path & path part.</returns>
        public static List<Out<DataExpression>> GetFormulaExpression(Node context, string formula)
        {
            // Performs the same separation as the instance FormulaExpression, but links resolve
            // through new ItemPath lookups against the given context instead of this instance's
            // cached paths.
            return FormulaEvaluator.Separate(formula, path => ItemPath.GetValueOut(context, path), NodeFactory.Function.Evaluate);
        }

        public ItemFormula(Node context, string formula)
        {
            Context = context;

            this._Formula = formula;

            Init();
        }
        private string _Formula;
        public string Formula { get { return _Formula; } }
        private ItemPath[] _ItemPathCollection;
        /// <summary>
        /// Holds one ItemPath per distinct linked path; FormulaParts holds literal text segments
        /// and these ItemPaths in formula order.
        /// </summary>
        public System.Collections.Generic.IList<ItemPath> ItemPathCollection { get; private set; }
        public System.Collections.Generic.IList<object> FormulaParts { get; private set; }
        /// <summary>
        /// Separated again from the current Formula on every access rather than cached.
        /// </summary>
        public List<Out<DataExpression>> FormulaExpression { get { return FormulaEvaluator.Separate(this.Formula, this.LinkEvaluator, NodeFactory.Function.Evaluate); } }
        public Node Context { get; private set; }

        private List<Out<DataExpression>> normalExpression;
        private List<Out<DataExpression>> postfixExpression;

        /// <summary>
        /// Holds the last formula reported through FormulaChanged.
        /// </summary>
        private string _PreviousFormula;

        public event ValueOutChangedEventHandler ValueOutChanged;

        private IOut _previousValueOut;
        /// <summary>
        /// Computed lazily on first read and afterwards refreshed only by OnValueOutChanged;
        /// GetActualValue bypasses this cache and always recomputes.
        /// </summary>
        public IOut ValueOut { get { if (this._previousValueOut == null) _previousValueOut = this.GetValueOut(); return this._previousValueOut; } }

        public IOut GetActualValue()
        {
            return GetValueOut();
        }

        private IOut GetValueOut()
        {
            // Without a postfix expression the result is an error output built from the normal
            // expression; otherwise the postfix form is evaluated, with links resolved by
            // LinkEvaluator.
            return this.postfixExpression == null ?
                FormulaEvaluator.GetErrorOut(this.normalExpression) :
                    FormulaEvaluator.CalculateExpression(this.postfixExpression, this.LinkEvaluator, NodeFactory.Function.Evaluate);
        }
        private ItemPath GetItemPath(string path)
        {
            // Linear ordinal search over the cached paths. A path not among them gets a new
            // ItemPath with null context, which is neither subscribed nor cached.
            for (int index = this._ItemPathCollection.Length, i = 0; i < index; i++)
                if (string.Equals(this._ItemPathCollection[i].Path, path))
                    return this._ItemPathCollection[i];
            return new ItemPath(null, path);
        }
        private IOut LinkEvaluator(string pathElement)
        {
            return GetItemPath(pathElement).GetActualValue();
        }

        private void Init()
        {
            this.normalExpression = FormulaParser.Separate(this._Formula, out postfixExpression);
            InitCollections(this.normalExpression);
            this._PreviousFormula = this.Formula;
        }
        private void InitCollections(List<Out<DataExpression>> normalExpression)
        {
            List<object> conatiner = new List<object>();
            Dictionary<string, ItemPath> dic = new Dictionary<string, ItemPath>();
            string contiguity = string.Empty;
            // Consecutive non-link tokens build up into one text segment, which is emitted with
            // newlines removed when a link or the end is reached. Example: tokens link p, text +,
            // link p give parts [ItemPath p, "+", the same ItemPath p] and one collection entry.
            for (int index = normalExpression.Count, i = 0; i < index; i++)
            {
                Values.LinkExpression le = normalExpression[i].Data as Values.LinkExpression;
                if (le == null)
                    contiguity += normalExpression[i].Data.expression;
                else
                {
                    if (!string.IsNullOrEmpty(contiguity))
                        conatiner.Add(contiguity.Replace("\n", ""));

                    string path = le.GetPath();

                    ItemPath pathContainer;
                    // Each distinct path is subscribed only once, so repeated links do not raise
                    // duplicate change events.
                    if (!dic.TryGetValue(path, out pathContainer))
                    {
                        pathContainer = new ItemPath(this.Context, path);
                        dic.Add(path, pathContainer);
                        pathContainer.ValueOutChanged += ItemPath_ValueOutChanged;
                        pathContainer.PathChanged += ItemPath_PathChanged;
                    }
                    conatiner.Add(pathContainer);
                    contiguity = string.Empty;
                }
            }
            if (!string.IsNullOrEmpty(contiguity))
                conatiner.Add(contiguity.Replace("\n", ""));
            this.FormulaParts = conatiner.AsReadOnly();

            this._ItemPathCollection = dic.Values.ToArray();
            this.ItemPathCollection = this._ItemPathCollection;
        }

        public event NodePathChangedEventHandler FormulaChanged;

        private void ItemPath_ValueOutChanged(object sender, ValueOutArgs e)
        {
            OnValueOutChanged();
        }
        private void ItemPath_PathChanged(object sender, NodePathChangedArgs e)
        {
            // Every occurrence of the old link, wrapped in the link opener and closer, is replaced
            // with the new path before reparsing; the cached ItemPath set is kept as it is.
            this._Formula = this.Formula.Replace(Values.LinkExpression.Format.Opener + e.PreviousPath + Values.LinkExpression.Format.Closer, Values.LinkExpression.Format.Opener + e.Path + Values.LinkExpression.Format.Closer);
            this.normalExpression = FormulaParser.Separate(this.Formula, out postfixExpression);

            // FormulaChanged fires only when each distinct link maps to an ItemPath with a
            // non-null context. Otherwise _PreviousFormula is kept, so the next successful event
            // reports the change since the last announced formula.
            if (FormulaParser.GetLinks(this.postfixExpression ?? this.normalExpression).Distinct().All(x => GetItemPath(x).Context != null))
            {
                if (this.FormulaChanged != null)
                    this.FormulaChanged(this, new NodePathChangedArgs(_PreviousFormula, this.Formula));
                _PreviousFormula = this.Formula;
            }
        }

        protected void OnValueOutChanged()
        {
            IOut v = GetValueOut();
            // A structure-valued result always raises the event, even when it equals the cached
            // output; any other result raises it only when it differs.
            if (v.Data is IStructure || !object.Equals(v, this._previousValueOut))
            {
                _previousValueOut = v;
                if (this.ValueOutChanged != null)
                    this.ValueOutChanged(this, new ValueOutArgs(v));
            }
        }

        /// <summary>
        /// Shared instance with no context and an empty formula.
        /// </summary>
        public static readonly ItemFormula Empty = new ItemFormula(null, "");

        public bool Closed { get; private set; }
        public void Close()
        {
            // A second call does nothing. Each ItemPath is closed before the references are
            // dropped.
            if (!this.Closed)
            {
                if (this._ItemPathCollection != null)
                    for (int index = this._ItemPathCollection.Length, i = 0; i < index; i++)
                        this._ItemPathCollection[i].Close();

                this.Context = null;
                this.normalExpression = null;
                this.postfixExpression = null;
                this._ItemPathCollection = null;

                this.FormulaParts = null;

                this.Closed = true;
            }
        }
    }
    public class ItemFormulaEmptyError : ObjectError
    {
        /// <summary>
        /// Singleton error with no arguments; its template is assigned after the base constructor
        /// has received null.
        /// </summary>
        private ItemFormulaEmptyError()
            : base(null, null, null, null)
        {
            template = ErrorLocalization.ItemFormulaEmpty();
        }

        public static readonly ObjectError Default = new ItemFormulaEmptyError();
    }
}
