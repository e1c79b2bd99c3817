/*
 * A node contract that also exposes its DesignerData.
 */
using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable
{
    public interface IDesignerNode: INode
    {
        DesignerData Designer { get; }
    }
}
