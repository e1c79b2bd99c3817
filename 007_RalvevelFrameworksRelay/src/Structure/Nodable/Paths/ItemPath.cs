/*
 * Binds a node path to the value of the item it points to. It exposes that value as ValueOut and
 * as a one-link formula "{path}". It extends NodePath: when the resolved target changes, it
 * resubscribes to the new target's value events and republishes the target's value. A re-entrancy
 * flag turns a path that leads back to itself into a cycled error instead of endless recursion.
 * Value changes that carry a cycled error anywhere in their error chain are recomputed locally
 * before being republished.
 */
using System.Collections;
using System.Collections.Generic;
using Ralvevel.Frameworks.Relay.Formula;
using Ralvevel.Frameworks.Relay.Structure;

namespace Ralvevel.Frameworks.Relay.Structure.Nodable.Paths
{
    public class ItemPath : NodePath, IFormulaEvaluator, IValueOut, IClosable
    {
        /// <summary>
        /// Resolves the path once without creating a listener. A failed resolution is returned as
        /// is. A target that is not an IItem gives a type error. Otherwise the result is the
        /// target's current ValueOut.
        /// </summary>
        public static IOut GetValueOut(Node context, string path)
        {
            IOut<Node> nodeOut = NodePath.GetTarget(context, path);
            if (!nodeOut.IsValid)
                return nodeOut;

            IItem item = nodeOut.Data as IItem;
            if (item == null)
                return new Out<Node>(null, new ItemPathValueTypeError(path));

            return item.ValueOut;
        }

        string _Formula;

        readonly ItemPath[] _ItemPathCollection;
        readonly object[] _FormulaParts;

        public ItemPath(Node context, string path)
            : base(context, path)
        {
            // Both arrays hold only this path, so as a formula evaluator it reports exactly one
            // link and one part: itself.
            _ItemPathCollection = new ItemPath[] { this };
            _FormulaParts = new object[] { this };
            // The formula text is the path in braces, e.g. path "a.b" gives "{a.b}".
            _Formula = CreateFormula(Path);
        }
        
        public string Formula
        {
            get
            {
                return _Formula;
            }
        }

        bool isCycled;

        public IList<ItemPath> ItemPathCollection
        {
            get
            {
                return _ItemPathCollection;
            }
        }
        public IList<object> FormulaParts
        {
            get
            {
                return _FormulaParts;
            }
        }
        /// <summary>
        /// Rebuilt on every read. Each link found in the formula resolves through LinkEvaluator to
        /// this path's actual value, whatever the link text is.
        /// </summary>
        public List<Out<DataExpression>> FormulaExpression
        {
            get
            {
                return FormulaEvaluator.Separate(Formula, LinkEvaluator, NodeFactory.Function.Evaluate);
            }
        }

        /// <summary>
        /// Last value pushed through OnValueOutChanged. ValueOut returns it without asking the
        /// target again.
        /// </summary>
        IOut _previousValueOut;

        public event ValueOutChangedEventHandler ValueOutChanged;

        public IOut ValueOut
        {
            get
            {
                return _previousValueOut;
            }
        }

        public IOut GetActualValue()
        {
            return GetValueOut(TargetOut);
        }
        /// <summary>
        /// Any resolved target that is not a ValuableNode becomes an invalid result carrying a type
        /// error for the path; failed results pass through unchanged.
        /// </summary>
        protected override Out<Node> CoerceTargetOut(Out<Node> targetOut)
        {
            if (!targetOut.IsValid || targetOut.Data is ValuableNode)
                return targetOut;

            return new Out<Node>(null, new ItemPathValueTypeError(Path));
        }

        /// <summary>
        /// Listeners move to the new target first, so later value events come from it. Then the new
        /// value is published. The base call, which raises TargetOutChanged, comes last.
        /// </summary>
        protected override void OnTargetChanging(Out<Node> oldTargetOut, Out<Node> newTargetOut)
        {
            RefreshTargetItemListeners(newTargetOut);
            OnValueOutChanged(GetValueOut(newTargetOut));
            base.OnTargetChanging(oldTargetOut, newTargetOut);
        }
        /// <summary>
        /// The event arguments carry the formulas built from the old and new paths, e.g. "{a}" and
        /// "{b}".
        /// </summary>
        protected override void OnPathChanging(string previousPath, string newPath)
        {
            base.OnPathChanging(previousPath, newPath);
            _Formula = CreateFormula(newPath);
            if (FormulaChanged != null)
                FormulaChanged(this, new NodePathChangedArgs(CreateFormula(previousPath), _Formula));
        }

        static string CreateFormula(string path)
        {
            return "{" + path + "}";
        }

        IOut LinkEvaluator(string pathElement)
        {
            return GetActualValue();
        }
        /// <summary>
        /// isCycled is set only while the target computes its value. If that computation comes back
        /// here, or the target is this path's own context, the result is ItemPathCycledError.
        /// </summary>
        IOut GetValueOut(IOut<Node> targetOut)
        {
            if (!targetOut.IsValid)
                return targetOut;

            if (isCycled || targetOut.Data == Context)
                return new Out<object>(null, ItemPathCycledError.Default);

            isCycled = true;
            IOut result = (targetOut.Data as IItem).GetActualValue();
            isCycled = false;
            return result;
        }
        ValuableNode TargetItem;
        /// <summary>
        /// Unsubscribes from the previous target before taking the new one. Passing null only
        /// detaches.
        /// </summary>
        void RefreshTargetItemListeners(Out<Node> targetOut)
        {
            if (TargetItem != null)
                TargetItem.ValueOutChanged -= TargetItem_ValueOutChanged;
            TargetItem = targetOut == null ? null : targetOut.Data as ValuableNode;
            if (TargetItem != null)
                TargetItem.ValueOutChanged += TargetItem_ValueOutChanged;
        }

        protected virtual void OnValueOutChanging(IOut valueOut)
        {
        }
        /// <summary>
        /// The value is stored before the event fires, so handlers reading ValueOut see the new
        /// value. The virtual hook and the property notification follow.
        /// </summary>
        protected void OnValueOutChanged(IOut valueOut)
        {
            _previousValueOut = valueOut;
            if (ValueOutChanged != null)
                ValueOutChanged(this, new ValueOutArgs(valueOut));
            OnValueOutChanging(valueOut);
            OnPropertyChanged("ValueOut");
        }

        /// <summary>
        /// If any error in the chain is a cycled error, the incoming value is discarded. The actual
        /// value is recomputed from this path's own target and published instead; otherwise the
        /// value is forwarded as received.
        /// </summary>
        void TargetItem_ValueOutChanged(object sender, ValueOutArgs e)
        {
            IOut valueOut = e.ValueOut;
            for (ObjectError error = valueOut.Error; error != null; error = error.InnerError)
            {
                if (error is ItemPathCycledError)
                {
                    OnValueOutChanged(GetActualValue());
                    return;
                }
            }
            OnValueOutChanged(valueOut);
        }

        public event NodePathChangedEventHandler FormulaChanged;

        public override string ToString()
        {
            return "[" + Path + "] -> " + TargetOut.Data.ConvertToString(false);
        }
        /// <summary>
        /// Detaches from the target and drops the cached value before the base class releases its
        /// own listeners; repeated calls do nothing.
        /// </summary>
        public override void Close()
        {
            if (!Closed)
            {
                RefreshTargetItemListeners(null);
                _previousValueOut = null;
                TargetItem = null;
                base.Close();
            }
        }
    }
}
