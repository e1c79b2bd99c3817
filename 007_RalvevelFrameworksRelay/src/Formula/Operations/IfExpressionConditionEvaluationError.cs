/*
 * Error returned when the value popped for a '?' during evaluation is not a Boolean.
 */
namespace Ralvevel.Frameworks.Relay.Formula.Operations
{
	public class IfExpressionConditionEvaluationError : ObjectError
	{
		private IfExpressionConditionEvaluationError() : base(new object[0], null, null, null)
		{
			template = ErrorLocalization.IfExpressionConditionEvaluation();
		}

		public static readonly ObjectError Default = new IfExpressionConditionEvaluationError();
	}
}
