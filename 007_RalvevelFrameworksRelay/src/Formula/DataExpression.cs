/*
 * Base for parsed formula tokens, holding the matched source text that ToString returns.
 */
namespace Ralvevel.Frameworks.Relay.Formula
{
	public abstract class DataExpression
	{
		public readonly string expression;

		protected DataExpression(string expression)
		{
			this.expression = expression;
		}

		public override string ToString()
		{
			return expression;
		}
	}
}
