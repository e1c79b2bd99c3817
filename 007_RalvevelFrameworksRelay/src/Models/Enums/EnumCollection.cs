/*
 * Observable list of EnumItem values that converts to and from text through
 * EnumCollectionTypeConverter and is deep-copied item by item.
 */
using Ralvevel.Frameworks.Relay.Collections.ObjectModel;
using Ralvevel.Frameworks.Relay.Models.Characteristics;
using System;

namespace Ralvevel.Frameworks.Relay.Models.Enums
{
    [System.ComponentModel.TypeConverter(typeof(EnumCollectionTypeConverter))]
    public class EnumCollection : NotifyCollectionStructure<EnumItem>, ICloneable
    {
        public EnumCollection() : base() { }
        public EnumCollection(int capacity = 0) : base(capacity) { }

        public object Clone()
        {
            var capacity = Count;
            var result = new EnumCollection(capacity);

            // Each item is cloned in order, so the copy shares no EnumItem instance with this
            // collection.
            for (var i = 0; i < capacity; i++)
                result.Add(this[i].Clone() as EnumItem);

            return result;
        }
    }
}
