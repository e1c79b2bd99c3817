/*
 * A read-only view of a scheme: its id, description, empty and editable flags, and its Parent
 * node.
 */
using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Frameworks.Relay.Models.Schemes
{
    public interface IScheme
    {
        string Id { get; }
        string Description { get; }
        bool IsEmpty { get; }
        bool IsEditable { get; }
        Node Parent { get; }
    }
}
