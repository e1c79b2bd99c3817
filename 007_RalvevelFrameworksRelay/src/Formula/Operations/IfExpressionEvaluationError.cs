/*
 * Error that carries three strings as the data items for the localized if-expression evaluation
 * template.
 */
namespace Ralvevel.Frameworks.Relay.Formula.Operations
{
	public class IfExpressionEvaluationError : ObjectError
	{
		static readonly LocalString TemplateString = ErrorLocalization.IfExpressionEvaluation();

		public IfExpressionEvaluationError(string a, string b, string c) : base(new object[] { a, b, c }, null, TemplateString) { }
	}
}
