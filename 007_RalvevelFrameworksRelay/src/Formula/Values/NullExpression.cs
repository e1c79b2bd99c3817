/*
 * The literal null: TryParse returns the shared Default when StringHelper.Include reports 'null'
 * at index, and GetValue always returns null.
 */
namespace Ralvevel.Frameworks.Relay.Formula.Values
{
	using System;
	using Ralvevel.Frameworks.Relay.Text;

	public class NullExpression : ValueExpression
	{
		public static Boolean TryParse(String input, Int32 index, Int32 length, out DataExpression result)
		{
			result = StringHelper.Include(input, "null", index, length) ? Default : null;
			return result != null;
		}

		private NullExpression() : base("null")
		{
		}

		public override Object GetValue()
		{
			return null;
		}

		public static NullExpression Default = new NullExpression();
	}
}
