/*
 * Recognizes a function call at index: a run of letters, digits, underscores and dots that starts
 * with a letter and ends in '(' becomes a FunctionExpression holding the name, with priority 999.
 */
using Ralvevel.Frameworks.Relay.Formula;
using Ralvevel.Frameworks.Relay.Formula.Operations;

namespace Ralvevel.Frameworks.Relay.Formula.Functions
{
	public class FunctionExpression : OperationExpression
	{
		private FunctionExpression(string descriptor) : base(999, descriptor) { }

		public static bool TryParse(string input, int index, int length, out DataExpression result)
		{
			result = null;

			if (char.IsLetter(input[index]))
			{
				for (int i = index + 1; i < length; i++)
				{
					char c = input[i];

					if (!char.IsLetterOrDigit(c) && c != '_' && c != '.')
					{
						// Example: in "Math.Abs(x)" the scan stops at '(' after 's' and gives
						// "Math.Abs"; "Math.(", "Abs (" or a name running up to length give no
						// result.
						if (char.IsLetterOrDigit(input[i - 1]) && c == '(')
						{
							result = new FunctionExpression(input.Substring(index, i - index));
						}
						break;
					}
				}
			}

			return result != null;
		}
	}
}
