/*
 * Holds a collection of SchemeItem nodes. Only editable items may be removed, and a cloned item
 * gets a description that is unique among its siblings.
 */
using System;
using System.Linq;
using Ralvevel.Frameworks.Relay.ComponentModel;

namespace Ralvevel.Frameworks.Relay.Models.Schemes
{
    using Structure.Nodable;

    using Structure.Unitable.Limiters;

    using Text;

    [System.ComponentModel.TypeConverter(typeof(SchemeGroupTypeConverter))]
    public class SchemeGroup : EnumLimiter
    {
        public SchemeGroup()
            : this("SchemeGroup")
        { }

        public SchemeGroup(string id, LocalString description = null)
            : base(id, description)
        {}

        protected override Type GetNodeType()
        {
            return typeof(SchemeItem);
        }

        protected override bool RemoveCommandEvalEnabled(object obj)
        {
            if (base.RemoveCommandEvalEnabled(obj))
            {
                var item = obj as SchemeItem;
                // Items created as system items (IsEditable false) and objects that are not
                // SchemeItem cannot be removed, even when the base check allows it.
                if (item != null && item.IsEditable)
                    return true;
            }
            return false;
        }

        protected override Node AddCloneCommandEval(object obj)
        {
            var value = base.AddCloneCommandEval(obj);
            // The clone is left out of the compared set, so its own copied description does not
            // count as a clash.
            value.Description = StringHelper.GenerateUnique(value.Description, this.Where(item => item != value).Select(x => x.Description), false);
            return value;
        }
    }
}
