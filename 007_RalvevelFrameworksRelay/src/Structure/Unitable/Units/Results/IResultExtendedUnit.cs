/*
 * A result unit that can render its result as a WPF document Block.
 */
using System.Windows;
using System.Windows.Documents;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results
{
    public interface IResultExtendedUnit : IResultUnit
    {
        Block GetResultBlock();
    }
}
