/*
 * TypeConverter base that converts between strings and objects through two abstract text hooks,
 * mapping a null hook result to DependencyProperty.UnsetValue.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
namespace Ralvevel.Frameworks.Relay.ComponentModel
{
	public abstract class TextTypeConverter : TypeConverter
	{
		protected abstract object ConvertFromText(string stringValue);

		protected abstract string ConvertToText(object value);

		// ==================================================================

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string stringValue = value as string;

			// Non-string input, including null, goes to the base TypeConverter.
			if (stringValue == null)
			{
				return base.ConvertFrom(context, culture, value);
			}
			else
			{
				// A null from ConvertFromText becomes UnsetValue, so string input never converts
				// to null.
				return ConvertFromText(stringValue) ?? DependencyProperty.UnsetValue;
			}
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertTo(context, sourceType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				// Every string conversion goes through ConvertToText, including one for a null
				// value.
				return ConvertToText(value) ?? DependencyProperty.UnsetValue;
			}
			else
			{
				// A null value with a non-string destination yields UnsetValue.
				return value == null ? DependencyProperty.UnsetValue : base.ConvertFrom(context, culture, value);
			}
		}
	}
}
