/*
 * Error object that carries min, max and step as its arguments and formats them with one shared
 * localized range template.
 */
namespace Ralvevel.Frameworks.Relay.Numeric
{
    public class NumericRangeError : ObjectError
    {
        public NumericRangeError(double min, double max, double step)
            : base(new object[] { min, max, step }, null, TemplateString)
        { }

        private static readonly LocalString TemplateString = ErrorLocalization.NumericRange();
    }
}
