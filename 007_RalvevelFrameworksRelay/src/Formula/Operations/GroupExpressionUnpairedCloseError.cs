/*
 * Error put on a ')' token whose '(' cannot be found on the parser's operator stack.
 */
namespace Ralvevel.Frameworks.Relay.Formula.Operations
{
	public class GroupExpressionUnpairedCloseError : ObjectError
	{
		private GroupExpressionUnpairedCloseError() : base(new object[0], null, null, null)
		{
			template = ErrorLocalization.GroupExpressionUnpairedClose();
		}

		public static readonly ObjectError Default = new GroupExpressionUnpairedCloseError();
	}
}
