/*
 * A shared conversion error whose message template comes from ErrorLocalization.Convertion.
 */
namespace Ralvevel.Frameworks.Relay.Structure.Nodable
{
    public class ValueConvertionError : ObjectError
    {
        /// <summary>
        /// The constructor is private, so Default is the only instance.
        /// </summary>
        public static readonly ObjectError Default = new ValueConvertionError();
        private ValueConvertionError()
            : base()
        {
            this.template = ErrorLocalization.Convertion();
        }
    }
}
