/*
 * TypeConverter base that reads objects from an XElement or XML text and writes them as an
 * XElement, a compact XML string or a DisplayString through three abstract hooks. It returns
 * DependencyProperty.UnsetValue wherever a hook yields null.
 */
using System;
using System.Xml.Linq;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
namespace Ralvevel.Frameworks.Relay.ComponentModel
{
	public abstract class XElementTypeConverter : TypeConverter
	{
		protected abstract object ConvertFromXml(XElement xmlValue);

		protected abstract XElement ConvertToXml(object value);

		protected abstract DisplayString ConvertToDisplayString(object value);

		// ==================================================================

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return
				sourceType == typeof(string) ||
				sourceType == typeof(XElement) ||
				base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value != null)
			{
				XElement element = value as XElement;

				if (element == null && value is string)
				{
					// Malformed XML is swallowed and leaves element null, so the method returns
					// UnsetValue.
					try { element = XElement.Parse(value as string); }
					catch { }
				}

				if (element == null) return DependencyProperty.UnsetValue;

				object result = ConvertFromXml(element);

				if (result == null)
				{
					// When the element itself is not understood, the first child is tried, so a
					// wrapper works: for <a><b/></a> the converter retries with <b/>; a leading
					// text or comment node prevents the retry.
					element = element.FirstNode as XElement;

					if (element != null)
					{
						result = ConvertFromXml(element);
					}
				}

				return result ?? DependencyProperty.UnsetValue;
			}
			// Null input goes to the base TypeConverter.
			return base.ConvertFrom(context, culture, value);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type sourceType)
		{
			return
				sourceType == typeof(string) ||
				sourceType == typeof(XElement) ||
				sourceType == typeof(DisplayString) ||
				base.CanConvertTo(context, sourceType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (value != null)
			{
				if (destinationType == typeof(XElement))
				{
					return ConvertToXml(value) ?? DependencyProperty.UnsetValue;
				}
				else if (destinationType == typeof(string))
				{
					XElement element = ConvertToXml(value);

					if (element == null) return DependencyProperty.UnsetValue;

					// DisableFormatting writes the element on one line without indentation.
					return element.ToString(SaveOptions.DisableFormatting);
				}
				else if (destinationType == typeof(DisplayString))
				{
					return ConvertToDisplayString(value);
				}
			}

			// Null values and other destination types fall through to the base.
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
