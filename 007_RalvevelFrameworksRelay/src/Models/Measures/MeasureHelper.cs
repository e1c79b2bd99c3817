/*
 * Extension methods that map a prefix to a power-of-ten factor and a measure to the set of
 * prefixes its MeasurePrefixesAttribute allows. Both results are computed on first request and
 * cached in static dictionaries. The checking and default-prefix methods all read the cached set.
 * The dictionaries are used without locking.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralvevel.Frameworks.Relay.Models.Measures
{
    public static class MeasureHelper
    {
        private static Dictionary<Measure, HashSet<MeasurePrefix>> dic = new Dictionary<Measure, HashSet<MeasurePrefix>>();

        private static readonly Dictionary<MeasurePrefix, double> factors = new Dictionary<MeasurePrefix, double>();

        /// <summary>
        /// The factor is 10 raised to the negated numeric value of the prefix. A prefix with value
        /// 3 gives 0.001, and one with value -3 gives 1000.
        /// </summary>
        public static double GetFactor(this MeasurePrefix prefix)
        {
            double value = 0;

            if (!factors.TryGetValue(prefix, out value))
            {
                value = Math.Pow(10, -(int)prefix);
                factors.Add(prefix, value);
            }

            return value;
        }

        public static HashSet<MeasurePrefix> GetPrefixes(this Measure measure)
        {
            HashSet<MeasurePrefix> prefixes;

            if (!dic.TryGetValue(measure, out prefixes))
            {
                prefixes = new HashSet<MeasurePrefix>();

                // Reads the attribute from the enum field that has the measure's name.
                var attribute = measure.GetType().GetField(measure.ToString())
                    .GetCustomAttributes(false).OfType<MeasurePrefixesAttribute>().FirstOrDefault();

                if (attribute == null)
                {
                    // With no attribute, only the Default prefix is allowed, so HasPrefixes
                    // returns false.
                    prefixes.Add(MeasurePrefix.Default);
                }
                else
                {
                    var values = attribute.Items;

                    // Walks every prefix value in ascending order and keeps the ones the attribute
                    // lists, so the set is filled in ascending order whatever order the attribute
                    // used.
                    foreach (var item in ((MeasurePrefix[])Enum.GetValues(typeof(MeasurePrefix))).OrderBy(x => x))
                    {
                        if (values.Contains(item))
                        {
                            prefixes.Add(item);
                        }
                    }
                }

                dic.Add(measure, prefixes);
            }

            return prefixes;
        }

        public static bool HasPrefixes(this Measure measure)
        {
            // True only when more than one prefix is allowed.
            return measure.GetPrefixes().Count > 1;
        }

        public static bool CanHasPrefix(this Measure measure, MeasurePrefix prefix)
        {
            return measure.GetPrefixes().Contains(prefix);
        }

        /// <summary>
        /// A prefix the measure does not allow is replaced by the measure's default rather than
        /// rejected.
        /// </summary>
        public static MeasurePrefix ValidatePrefix(this Measure measure, MeasurePrefix prefix)
        {
            if (!measure.CanHasPrefix(prefix))
            {
                return measure.GetDefaultPrefix();
            }

            return prefix;
        }

        public static MeasurePrefix GetDefaultPrefix(this Measure measure)
        {
            HashSet<MeasurePrefix> prefixes = measure.GetPrefixes();

            // Default wins when it is allowed; otherwise the first prefix in the set is taken. If
            // the attribute lists no prefixes, the set is empty and First throws.
            return prefixes.Contains(MeasurePrefix.Default) ?
                MeasurePrefix.Default : prefixes.First();
        }
    }
}
