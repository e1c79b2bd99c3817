/*
 * Error for a wrong argument count; its data holds the function name and the count the function
 * expects.
 */
namespace Ralvevel.Frameworks.Relay.Formula.Functions
{
	/// <summary>
	/// Некорректное число параметров
	/// </summary>
	public class FunctionParametersCountError : ObjectError
	{
		static readonly LocalString TemplateString = ErrorLocalization.FunctionParametersCount();

		public FunctionParametersCountError(string name, int count) : base(new object[] { name, count }, null, TemplateString) { }
	}
}
