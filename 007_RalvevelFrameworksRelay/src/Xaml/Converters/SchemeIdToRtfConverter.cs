/*
 * Looks up a scheme template for a context target through its root container.
 */
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers;
using System;
using System.Linq;

namespace Ralvevel.Frameworks.Relay.Xaml.Converters
{
    public class SchemeIdToRtfConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var container = value as INodeContext;
            if (container != null)
            {
                var root = NodeHelper.EnumerateParents(container.ContextTarget, true).Last();
                var target = root as ITestableContainer;
                if (target != null)
                    return target.SchemeTemplates[container.ContextTarget.Id];

            }
            // Null for values that are not contexts, or whose root is not testable.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
