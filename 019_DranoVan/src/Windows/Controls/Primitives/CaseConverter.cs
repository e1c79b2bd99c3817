/*
 * Converts a bound string to upper or lower case, or passes it through unchanged, according to
 * Case, which a converter parameter can overwrite.
 */
using DranoVan.Windows.Base;
using System;
using System.Globalization;
using System.Windows.Controls;

namespace DranoVan.Windows.Controls.Primitives
{
    public class CaseConverter : ConvertorBase
    {
        public CharacterCasing Case { get; set; }

        public CaseConverter()
        {
            this.Case = CharacterCasing.Upper;
        }

        /// <summary>
        /// Any value that is not a string, null included, becomes an empty string. The culture
        /// argument is not used; ToUpper and ToLower follow the current culture, so with Upper,
        /// "Abc" becomes "ABC".
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string str = value as string;
            if (str != null)
            {
                CharacterCasing result;
                // A parameter naming a casing, such as "Lower", is stored in Case and stays in
                // effect for later calls that pass no parameter.
                if (parameter is string && Enum.TryParse<CharacterCasing>((string)parameter, out result))
                    this.Case = result;
                switch (this.Case)
                {
                    case CharacterCasing.Lower:
                        return str.ToLower();
                    case CharacterCasing.Normal:
                        return str;
                    case CharacterCasing.Upper:
                        return str.ToUpper();
                    default:
                        return str;
                }
            }
            else
                return string.Empty;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
