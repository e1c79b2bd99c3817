/*
 * Error put on a ':' token when the operator stack empties before any '?' is found.
 */
namespace Ralvevel.Frameworks.Relay.Formula.Operations
{
	public class IfExpressionUnpairedCloseError : ObjectError
	{
		private IfExpressionUnpairedCloseError() : base(new object[0], null, null, null)
		{
			template = ErrorLocalization.IfExpressionUnpairedClose();
		}

		public static readonly ObjectError Default = new IfExpressionUnpairedCloseError();
	}
}
