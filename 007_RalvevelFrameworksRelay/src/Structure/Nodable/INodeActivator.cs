using System;

namespace Ralvevel.Frameworks.Relay.Structure.Nodable
{
    /// <summary>
    /// Reduced version for <see cref="INode"/> instance
    /// </summary>
    public interface INodeActivator
    {
        /// <summary>
        /// Get type optimized for activtion
        /// </summary>
        Type Type { get; }
        /// <summary>
        /// Creating a new node instance by optimizedl <see cref="Type"/>
        /// by standard .Net routine <see cref="Activator.CreateInstance(Type)"/>
        /// </summary>
        /// <returns><see cref="Node"/> new instance</returns>
        Node Create();
    }
}
