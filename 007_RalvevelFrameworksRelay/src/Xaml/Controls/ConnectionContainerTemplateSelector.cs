/*
 * Chooses data templates assigned from XAML: one selector tests an item's runtime type against
 * container types, and the other looks up a resource whose key is built from a System.Type's name.
 */
using System.Windows.Controls;
using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Elements;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers;
using System.Windows;
using Ralvevel.Frameworks.Relay.Models.Connectors;

namespace Ralvevel.Frameworks.Relay.Xaml.Controls
{
    public class ConnectionContainerTemplateSelector : DataTemplateSelector
    {
        public DataTemplate NodeTemplate { set; get; }
        public DataTemplate UnitContainerTemplate { set; get; }
        public DataTemplate ConnectionContainerTemplate { set; get; }
        public DataTemplate ElementCollectionContainerTemplate { set; get; }
        public DataTemplate ElementContainerTemplate { set; get; }

        /// <summary>
        /// Tests run in order and the first match wins, so an item that matches several tests gets
        /// the earlier template; anything else, including null, gets NodeTemplate.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is ElementCollectionContainer) return ElementCollectionContainerTemplate;
            if (item is ElementContainer) return ElementContainerTemplate;
            if (item is IConnectionContainer) return ConnectionContainerTemplate;
            if (item is UnitContainer) return UnitContainerTemplate;
            return NodeTemplate;
        }
    }

    public class TypeTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Unknown { set; get; }
        public string Format { set; get; }
        public override DataTemplate SelectTemplate(object type, DependencyObject container)
        {
            // Name carries no namespace, so with Format "{0}Template" the type Int32 looks up
            // "Int32Template"; a non-Type argument, or a lookup that yields nothing or something
            // other than a DataTemplate, falls back to Unknown.
            return (type is System.Type ? XamlHelper.TryGetResource(string.Format(Format, (type as System.Type).Name)) as DataTemplate : null) ?? Unknown;
        }
    }

}
