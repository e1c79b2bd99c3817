/*
 * Numeric helpers. They test whether a value or type is one of the eleven built-in numeric types,
 * scan a leading number or special symbol out of text, and clamp infinities and NaN to finite
 * values. They also add, subtract, multiply and divide through decimal to avoid binary rounding,
 * and pick the farthest value, an average or a count of fractional digits. Parsing defaults to
 * ProjectCulture.Invariant's number format when none is given.
 */
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Text;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Ralvevel.Frameworks.Relay.Numeric
{
    public static class NumericHelper
    {
        #region IsNumericObject
        /// <summary>
        /// Non-value-type objects become null in the cast and so return false; boxed numbers are
        /// matched by their exact type.
        /// </summary>
        public static Boolean IsNumericObject(this Object obj)
        {
            return IsNumericObject(obj as ValueType);
        }
        public static Boolean IsNumericObject(this ValueType value)
        {
            return value is Decimal || value is Double || value is Byte || value is Int16 || value is Int32 || value is Int64 || value is SByte || value is UInt16 || value is UInt32 || value is UInt64 || value is Single;
        }
        #endregion

        #region IsNumeric

        /// <summary>
        /// Holds the same eleven types as IsNumericObject. Lookup is by exact Type, so nullable
        /// numerics and enums are not numeric.
        /// </summary>
        private readonly static HashSet<Type> NumericTypes = new HashSet<Type>
            {
                typeof(System.Double),
                typeof(System.Decimal),
                typeof(System.Int32),
                typeof(System.UInt32),
                typeof(System.Byte),
                typeof(System.SByte),
                typeof(System.UInt16),
                typeof(System.UInt32),
                typeof(System.UInt64),
                typeof(System.Int16),
                typeof(System.Int32),
                typeof(System.Int64),
                typeof(System.Single),
            };

        public static Boolean IsNumeric(this Type type)
        {
            return type != null && NumericTypes.Contains(type);
        }
        #endregion

        #region Parsing

        /// <summary>
        /// The leading number must cover the whole string: "12.5" passes, "12.5x" does not.
        /// </summary>
        public static Boolean IsNumericString(String s)
        {
            return !String.IsNullOrEmpty(s) && s == GetLeadingNumber(s);
        }
        /// <summary>
        /// Accepts partial typing states as well: empty text, a lone negative sign or a lone
        /// decimal separator.
        /// </summary>
        public static Boolean IsNumericInput(String s)
        {
            return String.IsNullOrEmpty(s) || s == ProjectCulture.Invariant.NumberFormat.NegativeSign || s == ProjectCulture.Invariant.NumberFormat.NumberDecimalSeparator || IsNumericString(s);
        }

        /// <summary>
        /// length is an exclusive end index, not a count, since scanning stops at index &lt;
        /// length. The scan takes an optional negative sign, then digits, then a decimal separator
        /// followed by more digits. The text counts as a number only if at least one digit was
        /// seen.
        /// </summary>
        public static bool TryGetLeadingNumber(String s, Int32 pos, Int32 length, out String number, NumberFormatInfo format = null)
        {
            #region Проверка

            if (pos >= length)
            {
                number = String.Empty;
                return false;
            }
            format = format ?? ProjectCulture.Invariant.NumberFormat;

            #endregion

            Boolean isNumber = false;
            Int32 index = s.Move(format.NegativeSign, pos, length);
            while (index < length && Char.IsDigit(s, index))
            {
                isNumber = true;
                index++;
            }
            Int32 next = s.Move(format.NumberDecimalSeparator, index, length);
            // Index takes the position after the separator whenever Move advances, even with no
            // digits after it, so a trailing separator stays in the result.
            if (next > index)
            {
                index = next;
                while (index < length && Char.IsDigit(s, index))
                {
                    isNumber = true;
                    index++;
                }
            }
            // Without any digit, a NaN or infinity symbol at pos is returned instead, and success
            // means that symbol was found.
            number = isNumber ? s.Substring(pos, index - pos) : GetLeadingSpecialNumber(s, pos, length, format);
            return isNumber || !String.IsNullOrEmpty(number);
        }
        public static Boolean TryGetLeadingNumber(String s, out String number, NumberFormatInfo format = null)
        {
            if (s == null)
            {
                number = String.Empty;
                return false;
            }
            return TryGetLeadingNumber(s, 0, s.Length, out number, format);
        }
        /// <summary>
        /// Возвращает число в начале строки
        /// </summary>
        /// <param name="s">Строка для парсинга</param>
        /// <param name="format">Формат парсинга числа</param>
        /// <returns>Строка содержащая число, если удалось спарсить, в противном случае - "String.Empty".</returns>  
        public static String GetLeadingNumber(String s, NumberFormatInfo format = null)
        {
            // The success flag is dropped: failure shows only as an empty result.
            String result;
            TryGetLeadingNumber(s, out result, format);
            return result;
        }
        public static String GetLeadingSpecialNumber(String s, NumberFormatInfo format = null)
        {
            return s == null ? String.Empty : GetLeadingSpecialNumber(s, 0, s.Length, format);
        }
        /// <summary>
        /// Returns the format's symbol itself, checking NaN, then positive infinity, then negative
        /// infinity.
        /// </summary>
        public static String GetLeadingSpecialNumber(String s, Int32 pos, Int32 length, NumberFormatInfo format = null)
        {
            format = format ?? ProjectCulture.Invariant.NumberFormat;
            if (s.Include(format.NaNSymbol, pos, length))
                return format.NaNSymbol;
            if (s.Include(format.PositiveInfinitySymbol, pos, length))
                return format.PositiveInfinitySymbol;
            if (s.Include(format.NegativeInfinitySymbol, pos, length))
                return format.NegativeInfinitySymbol;
            return String.Empty;
        }
        #endregion

        /// <summary>
        /// Maps NaN to 0 and each infinity to the matching extreme finite double.
        /// </summary>
        public static Double ToFinite(this Double value)
        {
            if (Double.IsNaN(value))
                return 0;
            if (Double.IsNegativeInfinity(value))
                return Double.MinValue;
            if (Double.IsPositiveInfinity(value))
                return Double.MaxValue;
            return value;
        }
        #region Десятичная арифметика

        /// <summary>
        /// Going through decimal removes binary error: 0.1 + 0.2 gives 0.3, not
        /// 0.30000000000000004. Special values and zeros skip the conversion. Magnitudes outside
        /// decimal's range throw in the Decimal constructor, and then plain double arithmetic is
        /// used.
        /// </summary>
        public static Double DecimalAdd(Double a, Double b)
        {
            if (Double.IsInfinity(a) || Double.IsInfinity(b) || Double.IsNaN(a) || Double.IsNaN(b) || a == 0.0 || b == 0.0)
                return a + b;
            try
            {
                return Decimal.ToDouble(Decimal.Add(new Decimal(a), new Decimal(b)));
            }
            catch
            {
                return a + b;
            }
        }
        public static Double DecimalSubtract(Double a, Double b)
        {
            if (Double.IsInfinity(a) || Double.IsInfinity(b) || Double.IsNaN(a) || Double.IsNaN(b) || a == 0.0 || b == 0.0)
                return a - b;
            try
            {
                return Decimal.ToDouble(Decimal.Subtract(new Decimal(a), new Decimal(b)));
            }
            catch
            {
                return a - b;
            }
        }
        public static Double DecimalMultiply(this Double a, Double b)
        {
            // A factor of 1.0 is also a shortcut, since the product is exact.
            if (Double.IsInfinity(a) || Double.IsInfinity(b) || Double.IsNaN(a) || Double.IsNaN(b) || a == 0.0 || a == 1.0 || b == 0.0 || b == 1.0)
                return a * b;
            try
            {
                return Decimal.ToDouble(Decimal.Multiply(new Decimal(a), new Decimal(b)));
            }
            catch
            {
                return a * b;
            }
        }
        public static Double DecimalDivide(this Double a, Double b)
        {
            // Division by zero gives NaN for any a, unlike double division, which gives an
            // infinity.
            if (b == 0)
                return Double.NaN;
            if (Double.IsInfinity(a) || Double.IsInfinity(b) || Double.IsNaN(a) || Double.IsNaN(b) || a == 0.0 || b == 1.0)
                return a / b;
            try
            {
                return Decimal.ToDouble(Decimal.Divide(new Decimal(a), new Decimal(b)));
            }
            catch
            {
                return a / b;
            }
        }
        #endregion

        /// <summary>
        /// Возвращает наиболее удалённое значение (от заданного), 
        /// числового массива.
        /// </summary>
        /// <param name="value">Значение от которого производится отсчёт расстояния.</param>
        /// <param name="values">Значения среди которых выбирается наиболее удалённое.</param>
        /// <returns>Наиболее удалённое значение относительно заданного. Если значений нет, то возвращается "NaN".</returns>
        public static Double GetFarthest(this Double value, params Double[] values)
        {
            #region Проверка

            if (values == null)
                return Double.NaN;
            Int32 length = values.Length;
            if (length == 0)
                return Double.NaN;

            #endregion

            // Distance is measured from value, and the strict comparison keeps the first of equal
            // distances. For value 5 and values {3, 9, 1}, distances are 2, 4 and 4, so 9 is
            // returned. If every value equals value, value itself comes back.
            Double result = value;
            Double farthest = 0;
            for (Int32 i = 0; i < length; i++)
            {
                Double current = values[i];
                Double near = Math.Abs(value - current);
                if (farthest < near)
                {
                    result = current;
                    farthest = near;
                }
            }
            return result;
        }

        /// <summary>
        /// Находит среднее арифметическое числового массива.
        /// </summary>
        /// <param name="values">Массив для обработки.</param>
        /// <returns>Среднее арифметическое числового массива или, ноль, в случае невозможности выполнить вычисление.</returns>
        public static Double Average(Double[] values)
        {
            #region Проверка

            // Null or empty input gives 0, not NaN as in GetFarthest.
            if (values == null)
                return 0;
            Int32 length = values.Length;
            if (length == 0)
                return 0;
            if (length == 1)
                return values[0];

            #endregion

            Double result = 0;
            for (Int32 i = 0; i < length; i++)
                result += values[i];
            return result / length;
        }

        /// <summary>
        /// Возвращает количество знаков после запятой для числового результата.
        /// </summary>
        /// <param name="value">Значение для присчёта.</param>
        /// <param name="format">Формат числа, задающий разделитель десятичной части.</param>
        /// <returns>Количество знаков после запятой.</returns>
        public static Int32 GetFractionalDigits(this String value, NumberFormatInfo format = null)
        {
            if (String.IsNullOrEmpty(value))
                return 0;

            String separator = (format ?? ProjectCulture.Invariant.NumberFormat).NumberDecimalSeparator;
            Int32 end = value.IndexOf(separator, StringComparison.Ordinal);
            if (end < 0)
                return 0;
            // Start points at the separator's last character, and trailing zeros are trimmed. For
            // "1.2500", start is 1 and end moves from 5 down to 3, giving 2. For "3.", the result
            // is 0.
            Int32 start = end + separator.Length - 1;
            end = value.Length - 1;
            while (end > start && value[end] == '0')
                end--;
            return end - start;
        }
    }
}
