/*
 * Property node holding a NumericRange, with its identifier, descriptions and flags passed
 * straight to ItemProperty.
 */
using Ralvevel.Frameworks.Relay.Numeric;
using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Properties
{
    public class NumericRangeProperty : ItemProperty<NumericRange>
    {
        public NumericRangeProperty(NodeIdentifer nodeIdentifer,
                                 LocalString description = null,
                                 LocalString descriptionExtended = null,
                                 NumericRange data = null,
                                 bool isSystem = true,
                                 bool isSerializable = true)
            : base(nodeIdentifer, description, descriptionExtended, data, isSystem, isSerializable)
        { }

        /// <summary>
        /// Reports default value data as present even when the constructor received a null range.
        /// </summary>
        protected override bool HasDefaultValueData() => true;
    }
}
