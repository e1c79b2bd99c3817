using System.ComponentModel;

namespace Ralvevel.Frameworks.Relay.Structure.Nodable
{
    /// <summary>
    /// Manager attached to one node.
    /// </summary>
    public interface INodeManager: INotifyPropertyChanged
    {
        /// <summary>
        /// Property will be used for target
        /// manager for any impact and services
        /// to node item 
        /// </summary>
        Node Container { get; }
    }
}
