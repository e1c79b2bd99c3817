/*
 * Exposes chart data for a result, and lets callers switch to an alternate table when
 * HasAlternateTable reports one.
 */
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using DalriRex.GraphView;

namespace Ralvevel.Frameworks.Relay.Models.Results
{
    public interface IResultGraph
    {
        bool HasAlternateTable { get; }
        bool IsAlternateTable { get; set; }
        Charts ChartsData { get; }
    }
}
