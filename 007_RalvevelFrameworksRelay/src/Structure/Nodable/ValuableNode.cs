/*
 * Base for nodes that carry a value with a selectable source and formula. It maps the IValue and
 * IValueOut interfaces onto protected abstract hooks. The explicit IValue.Data property sends
 * reads to GetData and writes to SetData, and IValueOut.ValueOut calls GetValue on every access.
 * Subclasses therefore supply storage and evaluation, while consumers work only through the
 * interfaces. Subclasses call FireValueChanged to raise ValueOutChanged with the new output.
 */
using System;
using System.Collections.Generic;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Formula;
using Ralvevel.Frameworks.Relay.Models;

namespace Ralvevel.Frameworks.Relay.Structure.Nodable
{

    public abstract class ValuableNode : Node, IValue, IValueOut
    {
        #region Constructors

        public ValuableNode()
        {
        }

        public ValuableNode(string id, 
                            LocalString description = null,
                            LocalString descriptionExtended = null)
            : base(id, description, descriptionExtended)
        {
        }

        public ValuableNode(NodeIdentifer nodeIdentifer,
                            LocalString description = null,
                            LocalString descriptionExtended = null,
                            Type[] nodesType = null)
            : base(nodeIdentifer, description, descriptionExtended, nodesType)
        {
        }

        #endregion

        #region IValue Members

        public abstract IOut SetSource(SourceEnum value);

        #endregion

        #region IValue Members

        public abstract SourceEnum Source { get; set; }

        public abstract string Formula { get; set; }

        public abstract string DerivedFormula { get; set; }

        public abstract Type DataType { get; }

        public abstract IEnumerable<Out<DataExpression>> GetFormulaExpression();

        public abstract IOut GetActualValue();

        #endregion

        #region IValue Explicit Members

        /// <summary>
        /// Implemented explicitly, so Data is reachable only through an IValue reference, and the
        /// hooks behind it stay protected.
        /// </summary>
        object IValue.Data
        {
            get { return GetData(); }
            set { SetData(value); }
        }

        #endregion

        #region IValue Explicit Methods

        protected abstract void SetData(Object value);

        protected abstract Object GetData();

        #endregion

        #region IValueOut Explicit Methods

        protected abstract IOut GetValue();

        #endregion

        #region IValueOut Explicit Members

        /// <summary>
        /// Nothing is cached here; each read calls GetValue again.
        /// </summary>
        IOut IValueOut.ValueOut { get { return GetValue(); } }

        public event ValueOutChangedEventHandler ValueOutChanged;

        /// <summary>
        /// Does nothing when no handler is attached. Otherwise the given output is wrapped in
        /// ValueOutArgs with this node as sender.
        /// </summary>
        protected void FireValueChanged(IOut valueOut)
        {
            if (ValueOutChanged != null)
                ValueOutChanged(this, new ValueOutArgs(valueOut));
        }

        #endregion
    }
}
