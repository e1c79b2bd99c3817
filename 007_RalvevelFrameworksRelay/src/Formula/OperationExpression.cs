/*
 * Base for operator tokens that adds a priority to the matched text, with helpers that match
 * shared operator instances against the input and turn values into text.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ralvevel.Frameworks.Relay.Formula;
using Ralvevel.Frameworks.Relay.Text;

namespace Ralvevel.Frameworks.Relay.Formula
{
	public abstract class OperationExpression : DataExpression
	{
		public readonly int priority;

		protected OperationExpression(int priority, string expression) : base(expression) { this.priority = priority; }

		public static bool TryParse(List<OperationExpression> all, string input, int index, int length, out DataExpression result)
		{
			// The first matching entry in list order wins, and that shared instance is returned,
			// not a copy.
			for (int i = all.Count, l = 0; l < i; l++)
			{
				OperationExpression expression = all[l];

				if (input.Include(expression.expression, index, length))
				{
					result = expression;
					return true;
				}
			}

			result = null;
			return false;
		}

		public static bool TryParse(OperationExpression expression, string input, int index, int length, out DataExpression result)
		{
			result = input.Include(expression.expression, index, length) ? expression : null;
			return result != null;
		}

		public static string ConvertParameter(object p)
		{
			// Strings get double quotes without escaping, so ab becomes "ab"; null becomes the
			// word null, and other values use ToString.
			return p == null ? "null" : p.GetType() == typeof(string) ? '"' + (string)p + '"' : p.ToString();
		}
	}
}
