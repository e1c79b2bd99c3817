/*
 * Error put on a '(' left open at the end of parsing, or met by a ':' first.
 */
namespace Ralvevel.Frameworks.Relay.Formula.Operations
{
	public class GroupExpressionUnpairedOpenError : ObjectError
	{
		private GroupExpressionUnpairedOpenError() : base(new object[0], null, null, null)
		{
			template = ErrorLocalization.GroupExpressionUnpairedOpen();
		}

		public static readonly ObjectError Default = new GroupExpressionUnpairedOpenError();
	}
}
