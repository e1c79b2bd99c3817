/*
 * Typed layer over TextTypeConverter: subclasses parse and format T, while values that are not T,
 * including null, format as null, which the base turns into DependencyProperty.UnsetValue.
 */
namespace Ralvevel.Frameworks.Relay.ComponentModel
{
	public abstract class TextGenericTypeConverter<T> : TextTypeConverter where T : class
	{
		protected sealed override object ConvertFromText(string stringValue)
		{
			return ConvertGenericFromText(stringValue);
		}

		protected sealed override string ConvertToText(object value)
		{
			return value is T ? ConvertGenericToText((T)value) : null;
		}

		protected abstract T ConvertGenericFromText(string stringValue);

		protected abstract string ConvertGenericToText(T value);
	}
}
