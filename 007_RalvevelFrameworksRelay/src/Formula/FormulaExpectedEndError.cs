/*
 * Error put on the last non-whitespace token when a formula ends with an operator or '('.
 */
namespace Ralvevel.Frameworks.Relay.Formula
{
	public class FormulaExpectedEndError : ObjectError
	{
		private FormulaExpectedEndError() : base(new object[0], null, null, null)
		{
			template = ErrorLocalization.FormulaExpectedEnd();
		}

		public static readonly ObjectError Default = new FormulaExpectedEndError();
	}
}
