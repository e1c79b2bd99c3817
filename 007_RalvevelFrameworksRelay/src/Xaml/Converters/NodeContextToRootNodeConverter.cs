/*
 * Maps a node context to the topmost node of its target, either bare or wrapped for item lists.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Frameworks.Relay.Xaml.Converters
{
    public class NodeContextToRootNodeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var iNodeContext = value as INodeContext;
            if (iNodeContext == null)
                return new object[0];

            // The last entry of the parent enumeration is the outermost ancestor.
            var root = NodeHelper.EnumerateParents(iNodeContext.ContextTarget, true).Last();

            // Exactly "True", case-sensitive, wraps the root in a one-element array usable as an
            // ItemsSource.
            if ((parameter as string) == "True")
                return new object[] { root };

            return root;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
