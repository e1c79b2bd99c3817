/*
 * A link token spans from '{' to the first '}' after it, braces included. GetPath strips the
 * braces once and caches the result, and GetValue returns that path. For example, '{a.b}+1' yields
 * the token '{a.b}' and the path 'a.b'.
 */
namespace Ralvevel.Frameworks.Relay.Formula.Values
{
	using System;

	public class LinkExpression : ValueExpression
	{
		public static Boolean TryParse(String input, Int32 index, Int32 length, out DataExpression result)
		{
			// Reads input[index] without a bounds check; callers pass an index below length.
			if (input[index] == Format.Opener)
			{
				Int32 prefixEnd = input.IndexOf(Format.Closer, index + 1);
				if (prefixEnd != -1)
				{
					result = new LinkExpression(input.Substring(index, prefixEnd - index + 1));
					return true;
				}
			}
			result = null;
			return false;
		}

		public LinkExpression(String expression) : base(expression)
		{
		}

		public override Object GetValue()
		{
			return GetPath();
		}

		private Boolean isCalculated = false;
		private String value;

		public String GetPath()
		{
			if (!isCalculated)
			{
				value = ParseValue(expression);
				isCalculated = true;
			}
			return value;
		}

		private static String ParseValue(String expression)
		{
			return expression.Substring(1, expression.Length - 2);
		}

		public static class Format
		{
			public static readonly Char Opener = '{';
			public static readonly Char Closer = '}';
		}
	}
}
