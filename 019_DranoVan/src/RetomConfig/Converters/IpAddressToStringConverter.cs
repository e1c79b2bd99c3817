/*
 * Converts between an IPAddress or its text and a display string with each octet padded to three
 * digits. ConvertBack strips the padding and yields an IPAddress only when the text is complete
 * and parses. Otherwise the text itself is handed back.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;
using DranoVan.Windows.Base;

namespace DranoVan.RetomConfig.Converters
{
    public class IPAddressToStringConverter : ConvertorBase
    {
        private const string reg_ip_str = @"(\d{1,3})\.(\d{1,3})\.(\d{1,3})\.(\d{1,3})";
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            var str = (value is IPAddress) ? ((IPAddress)value).ToString() : (string)value;

            if (string.IsNullOrEmpty(str))
            {
                return str; //если мы получили null или пустую строку то отображаем пустое значение
            }

            // The pattern is not anchored, so it takes the first group of four dot-separated 1-3
            // digit numbers anywhere in the string and ignores any surrounding text.
            var match = Regex.Match(str, reg_ip_str);

            if (match.Success)
            {
                var res = string.Format("{0,3:000}.{1,3:000}.{2,3:000}.{3,3:000}", int.Parse(match.Groups[1].ToString())
                                                                                    , int.Parse(match.Groups[2].ToString())
                                                                                    , int.Parse(match.Groups[3].ToString())
                                                                                    , int.Parse(match.Groups[4].ToString()));
                return res;
            }

            return str;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string valueStr = (string)value;

            if (string.IsNullOrEmpty(valueStr))
            {
                return valueStr; //если мы получили null или пустую строку то отображаем пустое значение
            }

            // Any underscore marks the text as incomplete, so it is returned as the raw string
            // without being parsed.
            var matchUncompletedString = Regex.Match(valueStr, @"_");

            if (!matchUncompletedString.Success)
            {
                var match = Regex.Match(valueStr, reg_ip_str);

                if (match.Success)
                {
                    var str = string.Format("{0}.{1}.{2}.{3}", int.Parse(match.Groups[1].ToString())
                                                                                , int.Parse(match.Groups[2].ToString())
                                                                                , int.Parse(match.Groups[3].ToString())
                                                                                , int.Parse(match.Groups[4].ToString()));

                    IPAddress ip;
                    if (System.Net.IPAddress.TryParse(str, out ip))
                    {
                        return ip;
                    }
                }
            }

            return valueStr;
        }
    }
}
