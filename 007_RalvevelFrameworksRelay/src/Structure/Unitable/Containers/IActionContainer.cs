/*
 * A unitable container that exposes action units for before and after.
 */
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers
{
    public interface IActionContainer : IUnitable
    {
        ActionUnit ActionBefore { get; }
        ActionUnit ActionAfter { get; }
    }
}
