/*
 * Conditional operators, each a shared instance compared by reference: '?' parses to IfCondition
 * and ':' to IfValues. TryParse never produces IfSeparator ('#'); the parser inserts it where a
 * true branch ends. All three have priority 5. Evaluate returns b or c by the Boolean a and gives
 * IfExpressionEvaluationError for anything else.
 */
namespace Ralvevel.Frameworks.Relay.Formula.Operations
{
	using System;
	using System.Collections.Generic;

	public class IfExpression : OperationExpression
	{
		public static Boolean TryParse(String input, Int32 index, Int32 length, out DataExpression result)
		{
			if (index < length)
			{
				Char currentChar = input[index];
				if (currentChar == '?')
				{
					result = IfCondition;
					return true;
				}
				if (currentChar == ':')
				{
					result = IfValues;
					return true;
				}
			}
			result = null;
			return false;
		}

		private IfExpression(Int32 priority, String descriptor)
			: base(priority, descriptor)
		{
			All.Add(this);
		}

		public Out<Object> Evaluate(Object a, Object b, Object c)
		{
			if (!(a is Boolean))
				return new Out<Object>(null, new IfExpressionEvaluationError(ConvertParameter(a), ConvertParameter(b), ConvertParameter(c)));
			return new Out<Object>(((Boolean)a) ? b : c);
		}

		public static readonly List<OperationExpression> All = new List<OperationExpression>();

		public static readonly IfExpression IfCondition = new IfExpression(5, "?");
		public static readonly IfExpression IfValues = new IfExpression(5, ":");
		public static readonly IfExpression IfSeparator = new IfExpression(5, "#");
	}
}
