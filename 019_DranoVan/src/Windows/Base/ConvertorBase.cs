/*
 * Base class for single-value converters that can be used inline in XAML, since ProvideValue
 * returns the converter itself and no resource entry is needed. ConvertBack throws unless a
 * subclass overrides it, so two-way bindings need an override. The XML serialization members read
 * and write nothing.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace DranoVan.Windows.Base
{
    public abstract class ConvertorBase : MarkupExtension, IValueConverter,IXmlSerializable
    {
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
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
