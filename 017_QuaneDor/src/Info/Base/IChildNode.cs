/*
 * Defines tree nodes that have a Guid identity, a parent and XML output, plus a generic form that
 * is also a full list of its children.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace QuaneDor.Info.Base
{
    public interface IChildNode : IGuid, System.Runtime.Serialization.ISerializable, System.Xml.Serialization.IXmlSerializable, IDisposable
    {
        /// <summary>
        /// Parent is typed object, so callers must cast it.
        /// </summary>
        object Parent { get; }
        XElement XSerialize();
    }
    /// <summary>
    /// An implementer must satisfy both the generic and non-generic list and collection interfaces,
    /// raise collection-change notifications and support IAddRemoveRange.
    /// </summary>
    public interface IChildNode<T> : IChildNode, IGuid, System.Runtime.Serialization.ISerializable, System.Xml.Serialization.IXmlSerializable, IDisposable, 
        IList<T>, ICollection<T>, System.Collections.IList, System.Collections.ICollection, System.Collections.Specialized.INotifyCollectionChanged, RetBase.NotifyPropertyChanged.IAddRemoveRange
    {
        IList<T> Childs { get; }
    }

}
