/*
 * A contract for evaluating a formula. It exposes the formula text, the item paths and parts the
 * formula is built from, the parsed expressions, the output value through IValueOut, and a change
 * event; as an IClosable it can be closed.
 */
using Ralvevel.Frameworks.Relay.Formula;
using System.Collections.Generic;

namespace Ralvevel.Frameworks.Relay.Structure.Nodable.Paths
{
    public delegate void NodePathChangedEventHandler(object sender, NodePathChangedArgs e);

    public interface IFormulaEvaluator : IValueOut, IClosable
    {
        string Formula { get; }
        IList<ItemPath> ItemPathCollection { get; }
        IList<object> FormulaParts { get; }
        List<Out<DataExpression>> FormulaExpression { get; }
        event NodePathChangedEventHandler FormulaChanged;
    }
}
