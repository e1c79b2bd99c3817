/*
 * Typed layer over XElementTypeConverter: subclasses read and write T as XML, values that are not
 * T give null XML or an empty DisplayString, and the display-string hook returns
 * DisplayString(null) unless overridden.
 */
using System.Xml.Linq;

namespace Ralvevel.Frameworks.Relay.ComponentModel
{
	public abstract class XElementGenericTypeConverter<T> : XElementTypeConverter where T : class
	{
		protected sealed override object ConvertFromXml(XElement xmlValue)
		{
			return ConvertGenericFromXml(xmlValue);
		}

		protected sealed override XElement ConvertToXml(object value)
		{
			return value is T ? ConvertGenericToXml((T)value) : null;
		}

		protected sealed override DisplayString ConvertToDisplayString(object value)
		{
			return value is T ? ConvertGenericToDisplayString((T)value) : new DisplayString(null);
		}

		public abstract T ConvertGenericFromXml(XElement xmlValue);

		public abstract XElement ConvertGenericToXml(T value);

		public virtual DisplayString ConvertGenericToDisplayString(T value)
		{
			return new DisplayString(null);
		}
	}
}
