/*
 * Marks a class with an optional Type; the parameterless constructor leaves Type null until the
 * property is set.
 */
using System;

namespace Ralvevel.Frameworks.Relay
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class ViewAttribute : Attribute
    {
        public ViewAttribute()
        {
        }

        public ViewAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; set; }
    }
}
