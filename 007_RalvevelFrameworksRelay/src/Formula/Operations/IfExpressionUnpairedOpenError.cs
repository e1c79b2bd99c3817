/*
 * Error put on a '?' left without its ':', found at a ')' or at the end.
 */
namespace Ralvevel.Frameworks.Relay.Formula.Operations
{
	public class IfExpressionUnpairedOpenError : ObjectError
	{
		private IfExpressionUnpairedOpenError() : base(new object[0], null, null, null)
		{
			template = ErrorLocalization.IfExpressionUnpairedOpen();
		}

		public static readonly ObjectError Default = new IfExpressionUnpairedOpenError();
	}
}
