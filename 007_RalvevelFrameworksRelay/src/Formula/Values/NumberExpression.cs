/*
 * A numeric literal token: NumericHelper.TryGetLeadingNumber cuts out the number text using the
 * invariant number format, and GetValue parses it only once and caches the result.
 */
namespace Ralvevel.Frameworks.Relay.Formula.Values
{
	using System;
	using System.Globalization;
	using Ralvevel.Frameworks.Relay.Globalization;
	using Ralvevel.Frameworks.Relay.Numeric;

	public class NumberExpression : ValueExpression
	{
		public static Boolean TryParse(String input, Int32 index, Int32 length, out DataExpression result)
		{
			String value;
			if (NumericHelper.TryGetLeadingNumber(input, index, length, out value, Format))
			{
				result = new NumberExpression(value);
				return true;
			}
			result = null;
			return false;
		}

		private NumberExpression(String expression) : base(expression)
		{
		}

		public override Object GetValue()
		{
			if (!isCalculated)
			{
				value = ParseValue(expression);
				isCalculated = true;
			}
			return value;
		}

		private Boolean isCalculated = false;
		private Object value;

		/// <summary>
		/// Decimal is tried first. Text outside decimal's range falls through to Double: '1e30'
		/// exceeds decimal's maximum of about 7.9e28 and becomes the double 1E+30. If both parses
		/// fail, the value is 0.
		/// </summary>
		private static Object ParseValue(String expression)
		{
			Decimal decimalResult;
			if (Decimal.TryParse(expression, NumberStyles.Number | NumberStyles.AllowExponent, ProjectCulture.Invariant, out decimalResult))
				return decimalResult;
			Double doubleResult;
			Double.TryParse(expression, NumberStyles.Number | NumberStyles.AllowExponent, ProjectCulture.Invariant, out doubleResult);
			return doubleResult;
		}
		private static NumberFormatInfo Format = ProjectCulture.Invariant.NumberFormat;
	}
}
