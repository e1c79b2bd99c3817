/*
 * Path errors with localized templates: ItemPathCycledError is a single argument-free instance
 * reused through Default. ItemPathValueTypeError is created per path and passes that path as its
 * only template argument.
 */
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Formula.Values;

namespace Ralvevel.Frameworks.Relay.Structure.Nodable.Paths
{
    public class ItemPathCycledError : ObjectError
    {
        private ItemPathCycledError()
            : base(new object[0], null, null, null)
        {
            template = ErrorLocalization.ItemPathCycled();
        }

        public static readonly ObjectError Default = new ItemPathCycledError();
    }
    public class ItemPathValueTypeError : ObjectError
    {
        public ItemPathValueTypeError(string path)
            : base(new object[] { path }, null, TemplateString, null)
        {

        }

        private static readonly LocalString TemplateString = ErrorLocalization.ItemPathValueType();
    }
}
