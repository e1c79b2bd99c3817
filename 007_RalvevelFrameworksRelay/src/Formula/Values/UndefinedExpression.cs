/*
 * Holds unparsed text. TryParse takes everything from index up to the next position where a link
 * parses, and fails if that is zero characters. GetValue returns the raw text; the empty Default
 * serves empty formulas.
 */
namespace Ralvevel.Frameworks.Relay.Formula.Values
{
	using System;

	public class UndefinedExpression : ValueExpression
	{
		public static Boolean TryParse(String input, Int32 index, Int32 length, out DataExpression result)
		{
			DataExpression dataExpression;
			int i = index;
			for (; i < length; ++i)
				if (LinkExpression.TryParse(input, i, length, out dataExpression))
					break;
			result = i > index ? new UndefinedExpression(input.Substring(index, i - index)) : null;
			return result != null;
		}

		public UndefinedExpression(String expression) : base(expression)
		{
		}

		public override Object GetValue()
		{
			return expression;
		}

		public static readonly UndefinedExpression Default = new UndefinedExpression("");
	}
}
