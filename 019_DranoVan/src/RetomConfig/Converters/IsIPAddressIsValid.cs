/*
 * Checks a set of bound address values and returns false at the first one that fails. A bool true
 * anywhere accepts the whole set at once, while a bool false is skipped. Every other value is
 * either a string, which is normalised and then parsed, or must already be an IPAddress. The
 * position of each non-bool value decides the extra check: the first must be IPv4, and the second
 * must be a contiguous subnet mask.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using DranoVan.Windows.Base;

// ReSharper disable once CheckNamespace

namespace DranoVan.RetomConfig.Converters
{
    public class IsIPAddressIsValid : MultiConvertorBase
    {
        private const string reg_ip_str = @"(\d{1,3})\.(\d{1,3})\.(\d{1,3})\.(\d{1,3})";

        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var addressTypeOrder = 0;

            foreach (var value in values)
            {
                if (value is bool)
                {
                    if ((bool)value)
                    {
                        return true;
                    }
                    continue;
                }

                string ipAddressString = value as string;

                if (!string.IsNullOrEmpty(ipAddressString))
                {
                    var empty = Regex.Match(ipAddressString, "_");
                    if (empty.Success)
                    {
                        return false;
                    }

                    var ipaddress = Regex.Match(ipAddressString, reg_ip_str);

                    if (ipaddress.Success)
                    {
                        ipAddressString = string.Format("{0}.{1}.{2}.{3}", int.Parse(ipaddress.Groups[1].ToString()), int.Parse(ipaddress.Groups[2].ToString()), int.Parse(ipaddress.Groups[3].ToString()), int.Parse(ipaddress.Groups[4].ToString()));
                    }

                    IPAddress ipAddress;
                    if (!IPAddress.TryParse(ipAddressString, out ipAddress))
                    {
                        return false;
                    }

                    if (addressTypeOrder == 0 && ipAddress.AddressFamily != AddressFamily.InterNetwork)
                    {
                        return false;
                    }

                    if (addressTypeOrder == 1)
                    {
                        var maskOctet = "(255|254|252|248|240|224|192|128|0+)";
                        var fullOctet = @"(255\.)";
                        var regex_mask = new Regex("^((" + fullOctet + "{3}" + maskOctet + ")|(" + fullOctet + "{2}" + maskOctet + @"\.0+)|(" + fullOctet + maskOctet + @"(\.0+){2})|(" + maskOctet + @"(\.0+){3}))$");

                        if (!regex_mask.IsMatch(ipAddressString))
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    // Empty strings also land here and fail, because they are not IPAddress
                    // objects; IPAddress values skip the family check and the mask check.
                    IPAddress ipAddress = value as IPAddress;
                    if (ipAddress == null)
                    {
                        return false;
                    }
                }

                // Bools never reach this line, so they do not shift which value is treated as the
                // mask.
                addressTypeOrder++;
            }
            return true;
        }
    }
}
