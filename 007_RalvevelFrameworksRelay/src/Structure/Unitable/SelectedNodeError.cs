/*
 * A single shared error instance with no arguments, exposed through Default. Its private
 * constructor sets its localized template.
 */
namespace Ralvevel.Frameworks.Relay.Structure.Unitable
{
    public class SelectedNodeError : ObjectError
    {
        private SelectedNodeError() : base(new object[0], null, null, null)
        {
            template = ErrorLocalization.SelectedNode();
        }

        public static readonly ObjectError Default = new SelectedNodeError();
    }
}
