/*
 * Turns an enum type into a XAML items source whose entries each pair a value with display text,
 * taken from a DescriptionAttribute, then a ResourceDescriptionAttribute, else the member name.
 */
namespace Ralvevel.Frameworks.Relay.Xaml.Controls
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Markup;

    public class EnumToItemsSource : MarkupExtension
    {
        private readonly Type _type;

        public EnumToItemsSource(Type type)
        {
            _type = type;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // The Select query is deferred, so descriptions are looked up only when the binding
            // target enumerates it; bindings can address the Value and Description properties of
            // the anonymous items.
            return Enum.GetValues(_type)
                       .Cast<object>()
                       .Select(
                           e => new
                                    {
                                        Value = e,
                                        Description = GetEnumDescription((Enum)e)
                                    });
        }
        
        /// <summary>
        /// Get the Description attribute value
        /// </summary>
        private static string GetEnumDescription(Enum enumObj)
        {
            object[] attrs = enumObj.GetType().GetField(enumObj.ToString()).GetCustomAttributes(false);

            if (attrs.Any())
            {
                // A DescriptionAttribute takes precedence over a ResourceDescriptionAttribute when
                // a member carries both.
                var dnAttr = attrs.OfType<DescriptionAttribute>().FirstOrDefault();
                if (dnAttr != null)
                {
                    return dnAttr.Description;
                }

                var resDsAttr = attrs.OfType<ResourceDescriptionAttribute>().FirstOrDefault();
                if (resDsAttr != null)
                {
                    return resDsAttr.Description;
                }
            }

            // Members with neither attribute show their plain name.
            return enumObj.ToString();
        }
    }
}
