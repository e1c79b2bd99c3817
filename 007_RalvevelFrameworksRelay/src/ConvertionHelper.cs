using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Xml.Linq;
using Ralvevel.Frameworks.Relay.Globalization;
using System.ComponentModel;

namespace Ralvevel.Frameworks.Relay
{
    /// <summary>
    /// Converts values of any kind into a wanted type; failures are reported by a false result or a
    /// default value, and errors from parsers and type converters are swallowed.
    /// </summary>
    public static class ConvertionHelper
    {
        /// <summary>
        /// All per-type facts are computed once for each closed T in static readonly fields, so the
        /// cached path of the helpers below is only valid when the type passed in is T itself.
        /// </summary>
        public static class Convertion<T>
        {
            /// <summary>
            /// Lets text such as " -1,234.5e2 " parse under the invariant default; hexadecimal and
            /// currency symbols are still rejected.
            /// </summary>
            private static readonly NumberStyles style               = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent;
            private static readonly Type         baseType            = typeof(T);
            private static readonly bool         isEnum              = baseType.IsEnum;
            private static readonly bool         isNullable          = TypesHelper.IsNullable(baseType);
            private static readonly TypeCode     typeCode            = Type.GetTypeCode(baseType);
            private static readonly TypeConverter typeConverter      = GetTypeConverter(baseType);

            /// <summary>
            /// Order matters: an exact type match first, then null, then IConvertible parsing, and
            /// only then a TypeConverter, so a cheap parse wins over a converter lookup.
            /// </summary>
            public static bool Try(object value, out T convertedValue, CultureInfo culture = null)
            {
                if(value is T)
                {
                    convertedValue = (T)value;
                    return true;
                }
                else if(value == null)
                {
                    // A null input counts as success only for types that accept null; for a
                    // non-nullable value type it fails and leaves default(T).
                    convertedValue = default(T);
                    return isNullable;
                }

                object temConvertedValue;
                // Short-circuit: the TypeConverter path only runs when the IConvertible attempt is
                // skipped or reports false.
                bool  convertionSucceded = ((value is IConvertible) ? TryAsConvertible(baseType, value, out temConvertedValue, culture, true) : false) || TryFromTypeConverter(baseType, value, out temConvertedValue, culture, true);
                // Both helpers set temConvertedValue on every path, so this cast sees either a
                // converted value or a default for the type.
                convertedValue           = (T)temConvertedValue;
                return convertionSucceded;
            }
            /// <summary>
            /// With cached true the type argument is ignored in favour of the cached facts for T;
            /// callers converting to another type must pass false.
            /// </summary>
            public static bool TryAsConvertible(Type type, object value, out object convertedValue, CultureInfo culture = null, bool cached = true)
            {
                if(cached ? isEnum : type.IsEnum)
                {
                    try
                    {
                        if(value is string)
                        {
                            // Enum.Parse accepts member names, comma-separated flag lists and
                            // numeric strings, and is case-sensitive here; an unknown name throws
                            // and falls through to failure.
                            convertedValue = Enum.Parse(type, (string)value);
                        }
                        else
                        {
                            // Enum.ToObject takes an integral value, so 2 becomes the member with
                            // value 2 even if no such member is declared.
                            convertedValue = Enum.ToObject(type, value);
                        }

                        return true;
                    }
                    catch
                    {
                    }
                }
                else
                {
                    TypeCode baseTypeCode = cached ? typeCode : Type.GetTypeCode(type);

                    // TypeCode.Object covers every non-primitive type; those are left to the
                    // TypeConverter path.
                    if(baseTypeCode != TypeCode.Object)
                    {
                        string stringValue = value as string;

                        if(stringValue != null)
                        { 
                            // With no culture given, parsing uses the project invariant culture,
                            // so "1.5" reads the same on every machine.
                            CultureInfo currentCulture = culture ?? ProjectCulture.Invariant;
                            switch(baseTypeCode)
                            {
                                // Boolean and Char parsing ignore style and culture: only
                                // "True"/"False" in any case and exactly one character succeed.
                                case TypeCode.Boolean:  { bool     converted; bool succeeded = bool.TryParse(stringValue, out converted); convertedValue = (T)(object)converted; return succeeded; }
                                case TypeCode.Char:     { char     converted; bool succeeded = char.TryParse(stringValue, out converted); convertedValue = (T)(object)converted; return succeeded; }
                                // Each branch boxes the parsed value, casts it to T and then back
                                // to object, so the cast only succeeds when T is the parsed type.
                                case TypeCode.SByte:    { sbyte    converted; bool succeeded = sbyte.TryParse   (stringValue, style, currentCulture, out converted); convertedValue = (T)(object)converted; return succeeded; }
                                case TypeCode.Byte:     { byte     converted; bool succeeded = byte.TryParse    (stringValue, style, currentCulture, out converted); convertedValue = (T)(object)converted; return succeeded; }
                                case TypeCode.Int16:    { short    converted; bool succeeded = short.TryParse   (stringValue, style, currentCulture, out converted); convertedValue = (T)(object)converted; return succeeded; }
                                case TypeCode.UInt16:   { ushort   converted; bool succeeded = ushort.TryParse  (stringValue, style, currentCulture, out converted); convertedValue = (T)(object)converted; return succeeded; }
                                case TypeCode.Int32:    { int      converted; bool succeeded = int.TryParse     (stringValue, style, currentCulture, out converted); convertedValue = (T)(object)converted; return succeeded; }
                                case TypeCode.UInt32:   { uint     converted; bool succeeded = uint.TryParse    (stringValue, style, currentCulture, out converted); convertedValue = (T)(object)converted; return succeeded; }
                                case TypeCode.Int64:    { long     converted; bool succeeded = long.TryParse    (stringValue, style, currentCulture, out converted); convertedValue = (T)(object)converted; return succeeded; }
                                case TypeCode.UInt64:   { ulong    converted; bool succeeded = ulong.TryParse   (stringValue, style, currentCulture, out converted); convertedValue = (T)(object)converted; return succeeded; }
                                case TypeCode.Single:   { float    converted; bool succeeded = float.TryParse   (stringValue, style, currentCulture, out converted); convertedValue = (T)(object)converted; return succeeded; }
                                case TypeCode.Double:   { double   converted; bool succeeded = double.TryParse  (stringValue, style, currentCulture, out converted); convertedValue = (T)(object)converted; return succeeded; }
                                case TypeCode.Decimal:  { decimal  converted; bool succeeded = decimal.TryParse (stringValue, style, currentCulture, out converted); convertedValue = (T)(object)converted; return succeeded; }
                                // DateTime uses the culture's date patterns with no style flags,
                                // so under the invariant culture month-first text like
                                // "01/02/2020" means January 2.
                                case TypeCode.DateTime: { DateTime converted; bool succeeded = DateTime.TryParse(stringValue,        currentCulture, DateTimeStyles.None, out converted); convertedValue = (T)(object)converted; return succeeded; }
                                // String and DBNull target codes land here, so text is never
                                // passed on to ChangeType for them.
                                default:                { convertedValue = null; return false; }
                            }
                        }

                        try
                        {
                            // Reached only for non-string IConvertible values, e.g. an int 3
                            // becoming 3.0 for a Double target; overflow or an unsupported pair
                            // throws and is reported as failure.
                            convertedValue = Convert.ChangeType(value, baseTypeCode, culture ?? ProjectCulture.Invariant);
                            return true;
                        }
                        catch
                        {
                        }
                    }
                }

                convertedValue = null;
                return false;
            }
            /// <summary>
            /// Tries a converter on the target type first; if it cannot read the source type, asks
            /// the source type's converter to write the target type instead.
            /// </summary>
            public static bool TryFromTypeConverter(Type type, object value, out object convertedValue, CultureInfo culture = null, bool cached = true)
            {
                // The value must not be null; both callers check for null before reaching this
                // method.
                Type valueType                = value.GetType();
                TypeConverter typeConverter   = cached ? Convertion<T>.typeConverter : GetTypeConverter(type);
                if(typeConverter.CanConvertFrom(valueType))
                { 
                    try
                    {
                        convertedValue = typeConverter.ConvertFrom(null, culture ?? ProjectCulture.Invariant, value);
                        // A converter returning the WPF unset marker is treated as a failed
                        // conversion, not as a value.
                        if(convertedValue != DependencyProperty.UnsetValue)
                        {
                            return true;
                        }
                    }
                    catch
                    {
                    }
                }
                else 
                {
                    TypeConverter typeConverterBack = GetTypeConverter(valueType);

                    if(typeConverterBack.CanConvertTo(type))
                    {
                        try
                        {
                            convertedValue = typeConverterBack.ConvertTo(null, culture ?? ProjectCulture.Invariant, value, type);
                            if(convertedValue != DependencyProperty.UnsetValue)
                            {
                                return true;
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                // Failure yields the target type's default rather than null, so value-type results
                // unbox cleanly.
                convertedValue  = TypesHelper.GetDefault(type);
                return false;
            }
        }

                                                                                    /// <summary>
                                                                                    /// Shared cache of converters per type; access to the
                                                                                    /// dictionary is locked, so concurrent first
                                                                                    /// lookups from several threads are coordinated.
                                                                                    /// </summary>
                                                                                    private static    Dictionary<Type, TypeConverter> converters = new Dictionary<Type, TypeConverter>();
        /// <summary>
        /// TypeDescriptor.GetConverter is called once per type; later calls return the cached
        /// instance.
        /// </summary>
        public static   TypeConverter GetTypeConverter(this Type type)              { TypeConverter result; lock(converters){ if(!converters.TryGetValue(type, out result)){ result = TypeDescriptor.GetConverter(type); converters[type] = result; } } return result; }


        /// <summary>
        /// Attempts to convert a string value to a double using a variable number of optional parameters using reasonable default implementations.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="convertedValue">The value converted to the target type.</param>
        /// <param name="culture">The culture to use in the conversion.</param>
        /// <returns>
        /// True if the conversion succeeded; otherwise False.
        /// </returns>
        public static bool TryConvertToDouble(this string value, out double convertedValue, CultureInfo culture = null)
        {
            if(double.TryParse(value, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, culture ?? ProjectCulture.Invariant, out convertedValue))
            {
                return true;
            }
            // Resets the output so failure always yields 0.
            convertedValue = 0;
            return false;
        }
        /// <summary>
        /// Converts a value to the specified type using a variable number of optional parameters using reasonable default implementations.
        /// </summary>
        /// <typeparam name="T">The target type.</typeparam>
        /// <param name="value">The value to convert.</param>
        /// <param name="throwOnError">if set to <c>true</c> an exception will be throw when the conversion cannot be completed; otherwise the resulting value will be set to the default value of <typeparamref name="T"/>.</param>
        /// <param name="culture">The culture to use in the conversion.</param>
        /// <returns>
        /// The system converted to the defined target type desired.
        /// </returns>
        /// <exception cref="System.ArgumentException"/>
        public static T ConvertTo<T>(this object value, bool throwOnError = false, CultureInfo culture = null)
        {
            T convertedValue;
            // On failure without throwOnError the result is the default that Try left behind, such
            // as 0 or null.
            if(!Convertion<T>.Try(value, out convertedValue, culture))
            {
                if(throwOnError)
                {
                    throw new ArgumentException();
                }
            }
            return convertedValue;
        }
        /// <summary>
        /// Converts a value to the specified type using a variable number of optional parameters using reasonable default implementations.
        /// </summary>
        /// <typeparam name="T">The target type.</typeparam>
        /// <param name="value">The value to convert.</param>
        /// <param name="throwOnError">if set to <c>true</c> an exception will be throw when the conversion cannot be completed; otherwise the resulting value will be set to the default value of <typeparamref name="T"/>.</param>
        /// <param name="culture">The culture to use in the conversion.</param>
        /// <returns>
        /// The system converted to the defined target type desired.
        /// </returns>
        public static T ConvertTo<T>(this T value, bool throwOnError = false, CultureInfo culture = null)
        {
            // this avoids casting, etc. for simple types
            return value;
        }

        /// <summary>
        /// Converts a value to the specified type using a variable number of optional parameters using reasonable default implementations.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="throwOnError">if set to <c>true</c> an exception will be throw when the conversion cannot be completed; otherwise the resulting value will be set to the default value of <typeparamref name="string"/>.</param>
        /// <param name="culture">The culture to use in the conversion.</param>
        /// <returns>
        /// The system converted to the defined target type desired.
        /// </returns>
        /// <exception cref="System.ArgumentException"/>
        public static string ConvertToString(this object value, bool throwOnError = false, CultureInfo culture = null)
        {
            string convertedValue;
            if(!TryConvertToString(value, out convertedValue, culture))
            {
                if(throwOnError)
                {
                    throw new ArgumentException();
                }
            }
            return convertedValue;
        }
        /// <summary>
        /// Converts a value to the specified type using a variable number of optional parameters using reasonable default implementations.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="throwOnError">if set to <c>true</c> an exception will be throw when the conversion cannot be completed; otherwise the resulting value will be set to the default value of <typeparamref name="double"/>.</param>
        /// <param name="culture">The culture to use in the conversion.</param>
        /// <returns>
        /// The system converted to the defined target type desired.
        /// </returns>
        public static string ConvertToString(this double value, bool throwOnError = false, CultureInfo culture = null)
        {
            // to be consistent with the rest of the variable conversion functions, this allows throwing an error but the function currently cannot error
            return value.ToString(culture ?? ProjectCulture.Invariant);
        }
        /// <summary>
        /// Converts a value to the specified type using a variable number of optional parameters using reasonable default implementations.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="throwOnError">if set to <c>true</c> an exception will be throw when the conversion cannot be completed; otherwise the resulting value will be set to the default value of <typeparamref name="bool"/>.</param>
        /// <param name="culture">The culture to use in the conversion.</param>
        /// <returns>
        /// The system converted to the defined target type desired.
        /// </returns>
        public static string ConvertToString(this bool value, bool throwOnError = false, CultureInfo culture = null)
        {
            // to be consistent with the rest of the variable conversion functions, this allows throwing an error but the function currently cannot error
            return value.ToString(culture ?? ProjectCulture.Invariant);
        }
        /// <summary>
        /// Converts a value to the specified type using a variable number of optional parameters using reasonable default implementations.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="throwOnError">if set to <c>true</c> an exception will be throw when the conversion cannot be completed; otherwise the resulting value will be set to the default value of <typeparamref name="string"/>.</param>
        /// <param name="culture">The culture to use in the conversion.</param>
        /// <returns>
        /// The system converted to the defined target type desired.
        /// </returns>
        public static string ConvertToString(this string value, bool throwOnError = false, CultureInfo culture = null)
        {
            // this avoids casting, etc. for simple types
            return value;
        }

        /// <summary>
        /// Converts a value to the specified type using a variable number of optional parameters using reasonable default implementations.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="throwOnError">if set to <c>true</c> an exception will be throw when the conversion cannot be completed; otherwise the resulting value will be set to the default value of <typeparamref name="XElement"/>.</param>
        /// <param name="culture">The culture to use in the conversion.</param>
        /// <returns>
        /// The system converted to the defined target type desired.
        /// </returns>
        /// <exception cref="System.ArgumentException"/>
        public static XElement ConvertToXElement(this object value, bool throwOnError = false, CultureInfo culture = null)
        {
            XElement convertedValue;
            if(!TryConvertToXElement(value, out convertedValue, culture))
            {
                if(throwOnError)
                {
                    throw new ArgumentException();
                }
            }
            return convertedValue;
        }
        /// <summary>
        /// Converts a value to the specified type using a variable number of optional parameters using reasonable default implementations.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="throwOnError">if set to <c>true</c> an exception will be throw when the conversion cannot be completed; otherwise the resulting value will be set to the default value of <typeparamref name="XElement"/>.</param>
        /// <param name="culture">The culture to use in the conversion.</param>
        /// <returns>
        /// The system converted to the defined target type desired.
        /// </returns>
        public static XElement ConvertToXElement(this XElement value, bool throwOnError = false, CultureInfo culture = null)
        {
            // this avoids casting, etc. for simple types
            return value;
        }


        public static bool TryConvert<T>(this object value, out T convertedValue, CultureInfo culture = null)
        {
            return Convertion<T>.Try(value, out convertedValue, culture);
        }
        /// <summary>
        /// Chosen by overload resolution when the static type already is T, skipping every
        /// conversion step.
        /// </summary>
        public static bool TryConvert<T>(this T value, out T convertedValue, CultureInfo culture = null)
        {
            // this avoids casting, etc. for simple types
            convertedValue = value;
            return true;
        }


        public static bool TryConvertToString(object value, out string converted, CultureInfo culture = null)
        {
            // Null is returned as null and counted as success, unlike numeric targets where null
            // fails.
            if(value == null || value is string)
            {
                converted = value as string;
                return true;
            }
            else if(value is IConvertible)
            {
                try
                {
                    // IConvertible values use the culture for formatting, so 1.5 becomes "1.5"
                    // under the invariant default.
                    converted = Convert.ToString(value, culture ?? ProjectCulture.Invariant);
                    return true;
                }
                catch
                {
                }
            }
            else
            {
                // Non-IConvertible values fall back to the converter for their own runtime type,
                // with GetTypeConverter caching it.
                TypeConverter typeConverter = GetTypeConverter(value.GetType());
 
                if(typeConverter.CanConvertTo(typeof(string)))
                { 
                    try
                    {
                        object convertedValue = typeConverter.ConvertToString(null, culture ?? ProjectCulture.Invariant, value);
                        if(convertedValue != DependencyProperty.UnsetValue)
                        {
                            converted = convertedValue as string;
                            return true;
                        }
                    }
                    catch
                    {
                    }
                }
            }

            converted = null;
            return false;
        }
        public static bool TryConvertToString(string value, out string converted, CultureInfo culture = null)
        {
            // this avoids casting, etc. for simple types
            converted = value;
            return true;
        }


        public static bool TryConvertToXElement(object value, out XElement converted, CultureInfo culture = null)
        {
            // Null counts as a successful conversion to a null element.
            if(value == null || value is XElement)
            {
                converted = value as XElement;
                return true;
            }
            else
            {
                TypeConverter typeConverter = GetTypeConverter(value.GetType());
 
                // Only the value's own converter is asked; XElement has no converter that reads
                // other types here.
                if(typeConverter.CanConvertTo(typeof(XElement)))
                { 
                    try
                    {
                        object convertedValue = typeConverter.ConvertTo(null, culture ?? ProjectCulture.Invariant, value, typeof(XElement));
                        if(convertedValue != DependencyProperty.UnsetValue)
                        {
                            converted = convertedValue as XElement;
                            return true;
                        }
                    }
                    catch
                    {
                    }
                }
            }

            converted = null;
            return false;
        }
        public static bool TryConvertToXElement(XElement value, out XElement converted, CultureInfo culture = null)
        {
            // this avoids casting, etc. for simple types
            converted = value;
            return true;
        }

        /// <summary>
        /// Non-generic conversion to a runtime type; every call passes cached false because
        /// Convertion&lt;object&gt; caches facts for object, not for the given type.
        /// </summary>
        public static bool TryConvertType(Type type, object value, out object convertedValue, CultureInfo culture = null)
        {
            if(value == null)
            {
                convertedValue = TypesHelper.GetDefault(type);
                return TypesHelper.IsNullable(type);
            }

            Type valueType = value.GetType();
            if(type == valueType)
            {
                convertedValue = value;
                return true;
            }
            else if(value is IConvertible && Convertion<object>.TryAsConvertible(type, value, out convertedValue, culture, false))
            {
                return true;
            }
            else if(type.IsAssignableFrom(valueType))
            {
                convertedValue = value;
                return true;
            }
            else
            {
                return Convertion<object>.TryFromTypeConverter(type, value, out convertedValue, culture, false);
            }
        }
    }
}
