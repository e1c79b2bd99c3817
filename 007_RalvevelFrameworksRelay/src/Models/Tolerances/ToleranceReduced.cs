/*
 * Holds a tolerance as a relative range and an absolute range, and forwards StructureChanged from
 * either range as its own. The converter writes it as "absolute=relative%" using
 * RangeTypeConverter for each side, and parses the same shape back.
 */
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Models.Ranges;
using Ralvevel.Frameworks.Relay.ComponentModel;
using System;

namespace Ralvevel.Frameworks.Relay.Models.Tolerances
{
    [System.ComponentModel.TypeConverter(typeof(ToleranceReducedTypeConverter))]
    public class ToleranceReduced : NotificationBaseStructure
    {
        public ToleranceReduced()
            : this(Range.Normal(0, 0), Range.Normal(0, 0))
        { }
        public ToleranceReduced(Range relative, Range absolute)
        {
            _Relative = relative;
            // Both child ranges are subscribed, so edits inside a range notify listeners of this
            // tolerance.
            _Relative.StructureChanged += Children_StructureChanged;       
            
            _Absolute = absolute;
            _Absolute.StructureChanged += Children_StructureChanged;
        }

        private readonly Range _Relative;
        private readonly Range _Absolute;

        public Range Relative
        { get { return _Relative; } }
        public Range Absolute
        { get { return _Absolute; } }

        /// <summary>
        /// Empty only when both ranges are empty.
        /// </summary>
        public Boolean IsEmpty()
        {
            return _Relative.IsEmpty() && _Absolute.IsEmpty();
        }

        private void Children_StructureChanged(object sender, EventArgs e)
        {
            OnStructureChanged();
        }
    }
    public class ToleranceReducedTypeConverter : TextGenericTypeConverter<ToleranceReduced>
    {
        protected override ToleranceReduced ConvertGenericFromText(String stringValue)
        {
            return FromString(stringValue);
        }
        public static ToleranceReduced FromString(String stringValue)
        {
            if (!String.IsNullOrEmpty(stringValue))
            {
                #region Разбиваем строку на две подстроки

                Int32 stringLength = stringValue.Length;
                // The text must end with '%'. The first '=' splits it, so the absolute part cannot
                // contain '='.
                if (stringValue[stringLength - 1] == '%')
                {
                    Int32 index = stringValue.IndexOf('=');
                    // index > 0 keeps the absolute part non-empty. index < length - 2 leaves at
                    // least one character between '=' and '%'. For "a=b%", length is 4 and index
                    // is 1, giving absolute "a" and relative Substring(2, 4 - 1 - 2) = "b".
                    if (index > 0 && index < stringLength - 2)
                    {
                        #region Конвертируем настройки

                        Range absolute = RangeTypeConverter.FromString(stringValue.Substring(0, index));
                        Range relative = RangeTypeConverter.FromString(stringValue.Substring(index + 1, stringLength - index - 2));
                        if (absolute != null && relative != null)
                            return new ToleranceReduced(relative, absolute);

                        #endregion
                    }
                }

                #endregion
            }          
            return null;
        }
        protected override String ConvertGenericToText(ToleranceReduced value)
        {
            return ToString(value);
        }
        public static String ToString(ToleranceReduced value)
        {
            // Produces the exact shape FromString expects, with absolute before '=' and relative
            // before the final '%'.
            return RangeTypeConverter.ToString(value.Absolute) + "=" + RangeTypeConverter.ToString(value.Relative) + "%";
        }
    }
}
