/*
 * Stores test results as a list of records that map text keys to text values, with static helpers
 * over them. TryGetHeader recognises keys of the form Fault<header>_<key>. The Inject methods use
 * it to add a computed entry beside each match, while ToArray and ToDictionary read values out,
 * the latter grouped by header.
 */
using Ralvevel.Frameworks.Relay.Text;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralvevel.Frameworks.Relay.Xml
{
    public class XMLTestResults: List<Dictionary<string, string>>
    {
        /// <summary>
        /// The key s must start with Fault, and its first underscore must sit just before key's
        /// text. For example, s = Fault1_Time with key = Time gives length 11 minus 5, which is 6,
        /// the underscore's index, so the header is Fault1. A header that holds its own underscore
        /// never matches.
        /// </summary>
        private static bool TryGetHeader(string s, string key, out string header)
        {
            if (s.StartsWith("Fault", StringComparison.Ordinal))
            {
                var headerIndex = s.IndexOf('_');
                if (headerIndex == (s.Length - (key.Length + 1)) 
                    && StringHelper.Include(s, key, headerIndex + 1))
                {
                    header = s.Substring(0, headerIndex);
                    return true;
                }
            }
            header = null;
            return false;
        }
        public static void InjectKey( XMLTestResults results, string injectKey, string valueKey, Func<string, string> calcEngine)
        {
            string header;

            var l = results.Count;
            for (var i = 0; i < l; i++)
            {
                var item = results[i];
                // Iterating a snapshot lets the record gain entries inside the loop without
                // breaking enumeration. Entries added in this pass are not revisited.
                foreach (var kvp in item.ToArray())
                {
                    if (TryGetHeader(kvp.Key, valueKey, out header))
                    {
                        // Add throws if the record already holds the injected key, as happens on a
                        // second run with the same injectKey.
                        item.Add(header + "_" + injectKey, calcEngine(kvp.Value));
                    }
                }
            }
        }
        public static void InjectKeyExtended( XMLTestResults results, string injectKey, string valueKey, Func<string, string, string> calcEngine)
        {
            string header;

            var l = results.Count;
            for (var i = 0; i < l; i++)
            {
                var item = results[i];
                foreach (var kvp in item.ToArray())
                {
                    if (TryGetHeader(kvp.Key, valueKey, out header))
                    {
                        // Works like InjectKey, but the engine also receives the header, for
                        // example (Fault1, 0.5) for Fault1_Time.
                        item.Add(header + "_" + injectKey, calcEngine(header, kvp.Value));
                    }
                }
            }
        }
        public static void InjectNumericKey(XMLTestResults results, string injectKey, string valueKey, Func<Double, Double> calcEngine)
        {
            InjectKey(results, injectKey, valueKey, s =>
            {
                double numeric;
                // Text that does not convert to a number is copied unchanged into the injected
                // key.
                return ConvertionHelper.TryConvertToDouble(s, out numeric) ? 
                    ConvertionHelper.ConvertToString(calcEngine(numeric)) : s;
            });
        }
        /// <summary>
        /// Collects the value under key from each record in order and skips records without it.
        /// With no matches the result is an empty array.
        /// </summary>
        public static object[] ToArray(XMLTestResults results, string key)
        {
            var arrayTemp = new List<object>();
            for (int i = 0, l = results.Count; i < l; i++)
            {
                string value;
                if (results[i].TryGetValue(key, out value))
                {
                    arrayTemp.Add(value);
                }
            }
            return arrayTemp.ToArray();
        }
        public static Dictionary<string, object> ToDictionary(XMLTestResults results, string key, bool removeEmpty = false)
        {
            string header;
            var temp = new Dictionary<string, List<Object>>();
            for (int i = 0, l = results.Count; i < l; i++)
            {
                foreach (var kvp in results[i])
                {
                    // With removeEmpty set, null or empty values are dropped before key matching.
                    if (!removeEmpty || !string.IsNullOrEmpty(kvp.Value))
                    {
                        if (TryGetHeader(kvp.Key, key, out header))
                        {
                            // Replace removes every occurrence of Fault, so Fault1 becomes 1.
                            // Values from all records gather under that name in record order; for
                            // example, two records that each hold Fault1_Time give 1 → [v1, v2].
                            string purchedHeader = header.Replace("Fault", "");
                            if (!temp.ContainsKey(purchedHeader))
                            {
                                temp.Add(purchedHeader, new List<object> { kvp.Value });
                            }
                            else
                            {
                                temp[purchedHeader].Add(kvp.Value);
                            }
                        }
                    }
                }
            }
            var result = new Dictionary<string, object>();
            foreach (var kvp in temp)
            {
                result.Add(kvp.Key, kvp.Value.ToArray());
            }
            return result;
        }
    }
}
