/*
 * An event delegate and arguments for a change from one object to another. The arguments keep both
 * objects in readonly fields that are set once at construction.
 */
using System;

namespace Ralvevel.Frameworks.Relay
{
    public delegate void ObjectChangedEventHandler(object sender, ObjectChangedArgs e);
    public class ObjectChangedArgs : EventArgs
    {
        public readonly object Old;
        public readonly object New;
        public ObjectChangedArgs(object oldObject, object newObj)
        {
            Old = oldObject;
            New = newObj;
        }
    }
}
