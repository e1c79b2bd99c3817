/*
 * Error for text after a value or ')' that is no recognised operator; its message comes from
 * ErrorLocalization.
 */
namespace Ralvevel.Frameworks.Relay.Formula
{
	public class FormulaExpectedOperatorError : ObjectError
	{
		private FormulaExpectedOperatorError() : base(new object[0], null, null, null)
		{
			template = ErrorLocalization.FormulaExpectedOperator();
		}

		public static readonly ObjectError Default = new FormulaExpectedOperatorError();
	}
}
