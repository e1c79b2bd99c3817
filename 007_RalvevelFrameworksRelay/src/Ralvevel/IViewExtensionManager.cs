/*
 * An XML-serializable view extension with a settable node context and a read-only path.
 */
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Xml;

namespace Ralvevel
{
    public interface IViewExtensionManager: IXSerializable
    {
        Node Context { get; set; }
        string Path { get; }
    }
}
