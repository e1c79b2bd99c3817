/*
 * Creates nodes of a fixed type through its public parameterless constructor.
 */
using System;
using Ralvevel.Frameworks.Relay;

namespace Ralvevel.Frameworks.Relay.Structure.Nodable
{
    public class NodeActivator : INodeActivator
    {
        public NodeActivator(Type type)
        {
            #region Проверка

            Type = type;

            #endregion
        }

        public Type Type { get; private set; }

        public Node Create()
        {
            // This throws if Type is null, lacks a public parameterless constructor or does not
            // derive from Node.
            return (Node)System.Activator.CreateInstance(Type);
        }
        public override string ToString()
        {
            return Type.FullName;
        }
    }
}
