/*
 * Error result for an unknown function name, which is its single data item for the localized
 * template.
 */
namespace Ralvevel.Frameworks.Relay.Formula.Functions
{
	/// <summary>
	/// Ошибка искомая функция отсутствует
	/// </summary>
	public class FunctionMissingError : ObjectError
	{
		static readonly LocalString TemplateString = ErrorLocalization.FunctionMissing();

		public FunctionMissingError(string name) : base(new object[] { name }, null, TemplateString) { }
	}
}
