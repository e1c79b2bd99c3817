/*
 * A node that also holds a value, adding a derived formula and its parsed expression results.
 */
using Ralvevel.Frameworks.Relay.Formula;
using System.Collections.Generic;

namespace Ralvevel.Frameworks.Relay.Structure.Nodable
{
    public interface IItem : INode, IValue
    {
        string DerivedFormula { get; set; }
        IEnumerable<Out<DataExpression>> GetFormulaExpression();
    }
}
