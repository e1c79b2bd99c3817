/*
 * Error for a failed unary operation; the operator text and the converted operand fill the two
 * template arguments.
 */
namespace Ralvevel.Frameworks.Relay.Formula.Operations
{
	using System;

	public class UnaryExpressionEvaluationError : ObjectError
	{
		public UnaryExpressionEvaluationError(String operation, String a)
			: base(new Object[] { operation, a }, null, TemplateString, null)
		{
		}

		private static readonly LocalString TemplateString = ErrorLocalization.UnaryExpressionEvaluation();
	}
}
