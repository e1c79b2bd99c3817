/*
 * Attribute that lists the prefixes a measure enum field allows; MeasureHelper.GetPrefixes reads
 * it.
 */
using System;
using System.Linq;

namespace Ralvevel.Frameworks.Relay.Models.Measures
{
    [global::System.AttributeUsage(global::System.AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class MeasurePrefixesAttribute : Attribute
    {
        public MeasurePrefixesAttribute(bool isEmpty = false)
        {
            // With isEmpty set, the list holds only the prefix whose value is zero; otherwise it
            // holds every prefix.
            Items = isEmpty
                    ? new[] { default(MeasurePrefix) }
                    : (MeasurePrefix[])Enum.GetValues(typeof(MeasurePrefix));
        }

        public MeasurePrefixesAttribute(params MeasurePrefix[] prefixes)
        {
            Items = prefixes;
        }

        public MeasurePrefix[] Items { get; private set; }
    }
}
