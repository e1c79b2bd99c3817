/*
 * Error for an argument that failed conversion; its data holds the function name and the 1-based
 * argument position that the Function bases pass.
 */
namespace Ralvevel.Frameworks.Relay.Formula.Functions
{
	/// <summary>
	/// Некорректный тип параметра функции
	/// </summary>
	public class FunctionParameterTypeError : ObjectError
	{
		public static readonly LocalString TemplateString = ErrorLocalization.FunctionParameterType();

		public FunctionParameterTypeError(string name, int index) : base(new object[] { name, index }, null, TemplateString) { }
	}
}
