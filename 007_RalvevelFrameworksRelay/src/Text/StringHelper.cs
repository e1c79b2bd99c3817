/*
 * String utilities: joining into a StringBuilder, prefix matching at an offset, argument
 * conversion for Join, Concat and Format, placeholder substitution, common prefixes and unique
 * names. Move and Include test whether a substring starts at a given index, and FormatData and
 * Replace scan text with them to substitute dictionary values. Join, Concat and Format pass every
 * argument through ConvertionHelper.ConvertToString first, writing the results back into the
 * argument array they were given. GenerateUnique builds numbered names through GetTemplateBase
 * until one is free.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Text;

namespace Ralvevel.Frameworks.Relay.Text
{
    public static class StringHelper
    {
        /// <summary>
        /// Null items are skipped but their separators are still written, so "a", null, "b" with
        /// "," gives "a,,b". An empty sequence appends nothing.
        /// </summary>
        public static void AppendJoin(this StringBuilder sb, string separator, IEnumerable<string> values)
        {
            Contract.Requires(sb != null);
            Contract.Requires(values != null);

            using (var enumerator = values.GetEnumerator())
                if (enumerator.MoveNext())
                {
                    if (enumerator.Current != null)
                        sb.Append(enumerator.Current);

                    while (enumerator.MoveNext())
                    {
                        sb.Append(separator);
                        if (enumerator.Current != null)
                            sb.Append(enumerator.Current);
                    }
                }
        }

        public static void AppendJoin(this StringBuilder sb, string separator, List<string> values)
        {
            Contract.Requires(sb != null);

            int count = values.Count;
            if (count > 0)
            {
                sb.Append(values[0]);
                for (int i = 1; i < count; i++)
                {
                    sb.Append(separator);
                    sb.Append(values[i]);
                }
            }
        }

        public static void AppendJoin(this StringBuilder sb, string separator, string[] values)
        {
            Contract.Requires(sb != null);

            int count = values.Length;
            if (count > 0)
            {
                sb.Append(values[0]);
                for (int i = 1; i < count; i++)
                {
                    sb.Append(separator);
                    sb.Append(values[i]);
                }
            }
        }

        /// <summary>
        /// Limits the match to the string's full length.
        /// </summary>
        public static bool Include(this string s, string substring, int index)
        {
            return s.Include(substring, index, s.Length);
        }

        public static bool Include(this string s, string substring, int index, int len)
        {
            // True when substring starts at index and ends at or before len. An empty substring
            // makes Move return index, so it never counts as included.
            return index < s.Move(substring, index, len);
        }

        /// <summary>
        /// Returns the position just past the match, or index unchanged on a mismatch. For example,
        /// "abcde".Move("cd", 2, 5) returns 4.
        /// </summary>
        public static int Move(this string s, string substring, int index, int len)
        {
            int strLen = substring.Length;
            // This stops the comparison loop from reading beyond len.
            if (len - index < strLen)
                return index;

            for (int i = 0; i < strLen; i++)
                if (s[i + index] != substring[i])
                    return index;

            return index + strLen;
        }

        /// <summary>
        /// Converts the non-null entries in place and then drops the nulls, so Join(",", "a", null,
        /// "b") yields "a,b".
        /// </summary>
        private static object[] ConvertExistArguments(object[] args)
        {
            if (args == null)
                return new object[0];

            int len = args.Length;
            int nulls = 0;
            for (int i = 0; i < len; i++)
            {
                var current = args[i];
                if (current == null)
                    nulls++;
                else
                    args[i] = ConvertionHelper.ConvertToString(current);
            }

            if (nulls > 0)
            {
                var arng = new object[len - nulls];
                int j = 0;
                for (int i = 0; i < len; i++)
                {
                    var item = args[i];
                    if (item != null)
                        arng[j++] = item;
                }

                return arng;
            }
            return args;
        }

        /// <summary>
        /// Keeps nulls where they are and converts every entry in place, so positions still line up
        /// with Format placeholders.
        /// </summary>
        private static object[] ConvertArguments(object[] args)
        {
            if (args == null)
                return new object[0];

            int len = args.Length;
            for (int i = 0; i < len; i++)
                args[i] = ConvertionHelper.ConvertToString(args[i]);

            return args;
        }

        public static string Join(string separator, params object[] args)
        {
            return string.Join(separator, ConvertExistArguments(args));
        }

        public static string Concat(params object[] args)
        {
            return string.Concat(ConvertArguments(args));
        }

        public static string Format(this string format, params object[] args)
        {
            return string.Format(format, ConvertArguments(args));
        }

        /// <summary>
        /// Replaces "{key}" with the converted value. Keys are tried in dictionary enumeration
        /// order and the first match wins, while braces matching no key are copied as they are. For
        /// "x={n}!" with n=5: at '{' (i=2), next is 4, "n" matches at 3 and s[4] is '}', so "5" is
        /// appended and the result is "x=5!".
        /// </summary>
        public static string FormatData(this string s, Dictionary<string, object> variables)
        {
            Contract.Requires(variables != null);

            if (string.IsNullOrEmpty(s))
                return s;

            var sb = new StringBuilder();
            int stlen = s.Length;
            for (int i = 0; i < stlen; i++)
            {
                bool find = false;
                if (s[i] == '{')
                {
                    int next;
                    foreach (var current in variables.Keys)
                    {
                        next = i + current.Length + 1;
                        // The closing brace check makes the key match exactly, so key "a" doesn't
                        // match "{ab}".
                        if (s.Include(current, i + 1) && next < stlen && s[next] == '}')
                        {
                            find = true;
                            i = next;
                            sb.Append(ConvertionHelper.ConvertToString(variables[current]));
                            break;
                        }
                    }
                }

                if (!find)
                    sb.Append(s[i]);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Keys are matched as raw text with no delimiters. At each position the first key that
        /// matches, in enumeration order, is substituted, so overlapping keys depend on that order.
        /// </summary>
        public static string Replace(this string s, Dictionary<string, object> variables)
        {
            Contract.Requires(variables != null);

            if (string.IsNullOrEmpty(s))
                return s;

            var sb = new StringBuilder();
            int stlen = s.Length;
            for (int i = 0; i < stlen; i++)
            {
                bool find = false;
                foreach (var current in variables.Keys)
                {
                    if(s.Include(current, i))
                    {
                        find = true;
                        // Advances by length minus one because the loop's own increment supplies
                        // the last step.
                        i += current.Length - 1;
                        sb.Append(ConvertionHelper.ConvertToString(variables[current]));
                        break;
                    }
                }

                if (!find)
                    sb.Append(s[i]);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns null for fewer than two strings, for any null or empty string, or when the first
        /// characters already differ. For example, "abcX" and "abcY" give "abc".
        /// </summary>
        public static string CommonStartsWith(params string[] strings)
        {
            int len = strings.Length;
            if (len < 2)
                return null;

            int minLength = int.MaxValue;
            for (int i = 0; i < len; i++)
            {
                if (strings[i] == null)
                    return null;

                var l = strings[i].Length;
                if (l == 0)
                    return null;

                if (minLength > l)
                    minLength = l;
            }

            var text = strings[0];
            for (int i = 0; i < minLength; i++)
            {
                char c = text[i];
                for (int si = 1; si < len; si++)
                {
                    var s = strings[si];
                    char t = s[i];
                    // In any string after the first, a character with code 8203 also ends the
                    // prefix at that position.
                    if (t != c || t == 8203)
                        return (i == 0) ? null : text.Substring(0, i);
                }
            }

            return text.Substring(0, minLength);
        }

        /// <summary>
        /// The template comes back unchanged unless forced or already taken. Otherwise numbering
        /// continues from its trailing number: "Item2" with "Item2" and "Item3" taken yields
        /// "Item4".
        /// </summary>
        public static string GenerateUnique(string template, IEnumerable<string> exists, bool force = false)
        {
            if (force || exists.Contains(template))
            {
                int number;
                var baseTemplate = template.GetTemplateBase(out number);

                // A HashSet is reused when given; otherwise exists is copied into one for repeated
                // lookups.
                IEnumerable<string> enumExs = exists as HashSet<string> ?? new HashSet<string>(exists);
                while(enumExs.Contains(template = baseTemplate + (number++)));
            }
            return template;
        }

        /// <summary>
        /// Splits off trailing digits and returns the next number to try. "Item" gives base "Item"
        /// with 1, and "Item7" gives "Item" with 8. Digits that fail int parsing or equal
        /// int.MaxValue keep the digits and add "_" instead, as in "x99999999999_1".
        /// </summary>
        private static string GetTemplateBase(this string template, out int number)
        {
            int tlength = template.Length;
            int i = tlength - 1;
            for (; i >= 0; i--)
                if (!char.IsDigit(template, i))
                    break;

            if (i < tlength - 1)
            {
                int trailingNumber = 0;
                if (int.TryParse(template.Substring(i + 1), out trailingNumber) && trailingNumber < int.MaxValue)
                {
                    number = trailingNumber + 1;
                    return template.Substring(0, i + 1);
                }
                number = 1;
                return template + "_";
            }

            number = 1;
            return template;
        }
    }
}
