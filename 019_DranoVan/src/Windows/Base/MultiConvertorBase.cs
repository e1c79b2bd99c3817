/*
 * Base class for multi-value converters usable inline in XAML, since ProvideValue returns the
 * instance itself. Subclasses supply Convert. ConvertBack throws unless overridden, so these
 * converters suit one-way multi-bindings. The XML-style members return null or do nothing.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using System.Xml;
using System.Xml.Schema;

namespace DranoVan.Windows.Base
{
    public abstract class MultiConvertorBase : MarkupExtension, IMultiValueConverter
    {
        public abstract object Convert(object[] values, Type targetType, object parameter, CultureInfo culture);
        public virtual object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            
        }

        public void WriteXml(XmlWriter writer)
        {
            
        }
    }
}
