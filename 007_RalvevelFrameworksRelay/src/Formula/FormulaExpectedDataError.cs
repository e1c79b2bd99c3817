/*
 * Error for a formula with no data where a value is required, such as empty input; Default is
 * shared.
 */
namespace Ralvevel.Frameworks.Relay.Formula
{
	public class FormulaExpectedDataError : ObjectError
	{
		private FormulaExpectedDataError() : base(new object[0], null, null, null)
		{
			template = ErrorLocalization.FormulaExpectedData();
		}

		public static readonly ObjectError Default = new FormulaExpectedDataError();
	}
}
