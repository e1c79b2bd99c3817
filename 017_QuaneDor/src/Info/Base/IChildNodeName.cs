/*
 * Adds an enable state and a name to IChildNode, and in a second namespace block a generic form
 * that joins this with IChildNode<T>.
 */
using System;

namespace QuaneDor.Info.Base
{
    public interface IChildNodeName : IChildNode, IGuid, System.Runtime.Serialization.ISerializable, System.Xml.Serialization.IXmlSerializable, IDisposable
    {
        /// <summary>
        /// IsEnabled may be null as well as true or false.
        /// </summary>
        Nullable<bool> IsEnabled { get; set; }
        String Name { get; set; }
    }
}

namespace QuaneDor.Info.Base
{
    /// <summary>
    /// Именованный узел с потомками типа T
    /// </summary>
    public interface IChildNodeName<T> : IChildNodeName, IChildNode<T>
    {
    }
}
