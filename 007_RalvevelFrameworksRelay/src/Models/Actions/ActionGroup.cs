using System;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Limiters;

namespace Ralvevel.Frameworks.Relay.Models.Actions
{
    /// <summary>
    /// The list of actions an action unit may choose from.
    /// </summary>
    public class ActionGroup : EnumLimiter
    {
        public ActionGroup()
            : this("ActionGroup")
        { }

        public ActionGroup(string id, LocalString description = null)
            : base(id, description)
        { }

        protected override Type GetNodeType()
        {
            return typeof(ActionItem);
        }
    }
}
