/*
 * Error that wraps an inner ObjectError for an item's value output, passing the context string as
 * the only argument to a shared localized template.
 */
using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Frameworks.Relay.Structure.Nodable
{
    public class ItemValueOutError : ObjectError
    {
        public ItemValueOutError(string context, ObjectError innerError, object target = null)
            : base(new object[] { context }, innerError, TemplateString, target)
        {

        }

        private static readonly LocalString TemplateString = ErrorLocalization.ItemValueOut();
    }
}
