/*
 * Chooses which of four data templates displays a zone figure element, based on the element's
 * type. Any other type falls back to the base selector.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using static Ralvevel.Frameworks.Relay.Models.Xrio.XrioData;


namespace Ralvevel.Frameworks.Relay.Xaml.Converters {
    public class Z_Elements_Type_Selector : DataTemplateSelector {
        public DataTemplate PolygonElemenTemplate { get; set; }
        public DataTemplate ArcElementTemplate { get; set; }
        public DataTemplate ArcEllipseTemplate { get; set; }
        public DataTemplate RoundTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container) {
            // A direct cast, so an item that is not a Zone.Figure.Element throws
            // InvalidCastException rather than falling through to the default.
            Zone.Figure.Element element = (Zone.Figure.Element)item;

            switch (element.ElemType) {
                case Zone.Figure.Element.Type.Arc:
                    return ArcElementTemplate;
                case Zone.Figure.Element.Type.Line:
                    return PolygonElemenTemplate;
                case Zone.Figure.Element.Type.ArcEllipse:
                    return ArcEllipseTemplate;
                case Zone.Figure.Element.Type.Round:
                    return RoundTemplate;
            }

            // Reached only for element types not matched above.
            return base.SelectTemplate(item, container);
        }
    }
}
