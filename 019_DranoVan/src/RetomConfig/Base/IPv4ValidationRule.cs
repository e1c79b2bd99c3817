/*
 * Checks text typed for an IPv4 address in a WPF binding and reports the first problem it finds as
 * a failed ValidationResult with a message. Only four dot-separated whole numbers from 0 to 255
 * pass.
 */
using System.Windows.Controls;

namespace DranoVan.RetomConfig.Base
{
    public class IPv4ValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            var ipaddr = value as string;
            if (string.IsNullOrEmpty(ipaddr))
            {
                return new ValidationResult(false, "Please enter an IP Address.");
            }

            ipaddr = ipaddr.Replace("_", "");
            var addrParts = ipaddr.Split('.');

            if (addrParts.Length != 4)
            {
                return new ValidationResult(false, "IP Address should be four octets, seperated by decimals.");
            }
            foreach (var addrPart in addrParts)
            {
                int octet;
                // NumberStyles.Integer accepts surrounding spaces and a leading sign, so "-1"
                // parses and is caught by the range check.
                if (!int.TryParse(addrPart, System.Globalization.NumberStyles.Integer, cultureInfo.NumberFormat, out octet))
                {
                    return new ValidationResult(false, "Each octet of an IP Address should be a number.");
                }
                if (octet < 0 || octet > 255)
                {
                    return new ValidationResult(false, "Each octet of an IP Address should be between 0 and 255.");
                }
            }
            return new ValidationResult(true, null);
        }
    }
}
