/*
 * Parenthesis operators: TryParse maps '(' to Open and ')' to Closed and returns these shared
 * instances, which the parser compares by reference. Each constructor adds itself to All, which is
 * declared first so that it exists when they run.
 */
namespace Ralvevel.Frameworks.Relay.Formula.Operations
{
	using System;
	using System.Collections.Generic;

	public class GroupExpression : OperationExpression
	{
		public static Boolean TryParse(String input, Int32 index, Int32 length, out DataExpression result)
		{
			if (index < length)
			{
				Char currentChar = input[index];
				if (currentChar == '(')
				{
					result = Open;
					return true;
				}
				if (currentChar == ')')
				{
					result = Closed;
					return true;
				}
			}
			result = null;
			return false;
		}

		private GroupExpression(Int32 priority, String descriptor)
			: base(priority, descriptor)
		{
			All.Add(this);
		}

		public static readonly List<OperationExpression> All = new List<OperationExpression>();

		public static readonly GroupExpression Open = new GroupExpression(1, "(");
		public static readonly GroupExpression Closed = new GroupExpression(2, ")");
	}
}
