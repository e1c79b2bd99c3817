/*
 * Exposes a node's invalid items for binding, optionally hiding relative errors.
 */
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using System;
using System.Linq;

namespace Ralvevel.Frameworks.Relay.Xaml.Converters
{
    public class InvalidItemsConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var param = parameter as string;
            if (param == null) param = "";
            // The parameter's prefix and suffix act as flags: "ConstructorFull" turns off
            // constructor validation and keeps relative errors, while null or "" keeps both
            // defaults.
            var ctorValidated = !param.StartsWith("Constructor");
            var fullPass = !param.EndsWith("Full");

            var result = ItemHelper.GetInvalidItems(value as Node, ctorValidated);
            if (fullPass)
                result = result.Where(x => !x.ValueOut.Error.IsRelative);

            return result.ToArray();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
