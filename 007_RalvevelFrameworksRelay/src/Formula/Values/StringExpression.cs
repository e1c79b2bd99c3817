/*
 * A string literal in single or double quotes. TryParse seeks the next matching quote not preceded
 * by a backslash and rejects the literal if an unescaped '{' or '}' lies inside, so braces in
 * strings must be written \{ and \}. GetValue drops the quotes and unescapes \" \' \{ \} once,
 * then caches it, so 'it\'s' gives it's.
 */
namespace Ralvevel.Frameworks.Relay.Formula.Values
{
	using System;

	public class StringExpression : ValueExpression
	{
		public static Boolean TryParse(String input, Int32 index, Int32 length, out DataExpression result)
		{
			result = null;
			var key = input[index];
			if (key == '"' || key == '\'')
			{
				int _index = index;
				do
				{
					_index = input.IndexOf(key, _index + 1);
				}
				while (_index > 0 && input[_index - 1] == '\\');
				if (_index > 0 && !HasIncorrectChar(input, '{', index + 1, _index) && !HasIncorrectChar(input, '}', index + 1, _index))
					result = new StringExpression(input.Substring(index, _index - index + 1));
			}
			return result != null;
		}

		/// <summary>
		/// Searches from start up to finish for symbol, skipping hits preceded by a backslash;
		/// returns true when an unescaped one exists.
		/// </summary>
		private static Boolean HasIncorrectChar(String input, Char symbol, Int32 start, Int32 finish)
		{
			int index = start - 1;
			do
			{
				index = input.IndexOf(symbol, index + 1, finish - index - 1);
			}
			while (index > 0 && input[index - 1] == '\\');
			return index > 0;
		}

		private StringExpression(String expression) : base(expression)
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

		private Boolean isCalculated;
		private String value;

		private static String ParseValue(String expression)
		{
			return expression.Substring(1, expression.Length - 2)
				.Replace("\\\"", "\"")
				.Replace("\\'", "'")
				.Replace("\\{", "{")
				.Replace("\\}", "}")
				;
		}
	}
}
