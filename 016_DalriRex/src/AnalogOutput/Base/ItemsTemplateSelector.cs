/*
 * Chooses an item's data template from an integer code by looking up a named resource from the
 * container element.
 */
using System.Windows;
using System.Windows.Controls;

namespace DalriRex.AnalogOutput.Base
{
    public class ItemsTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement uiElement = container as FrameworkElement;

            // Only a boxed int from a framework element gets a template; any other item or
            // container falls through to null.
            if (uiElement != null && item != null && item is int)
            {
                var i = 0;
                int.TryParse(item.ToString(), out i);
                // For example, item 1 looks up "TextBlockTemplate"; codes other than 0, 1 and 2
                // return null.
                switch (i)
                {
                    case 0:
                        return uiElement.FindResource("ButtonTemplate" ) as DataTemplate;
                    case 1:
                        return uiElement.FindResource("TextBlockTemplate") as DataTemplate;
                    case 2:
                        return uiElement.FindResource("RadioButtonsTemplate") as DataTemplate;
                    default:
                        break;
                }
            }
            return null;
        }
    }
}
