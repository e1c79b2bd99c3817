/*
 * Property node holding a string value, null by default.
 */
using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Properties
{
    public class StringProperty : ItemProperty<string>
    {
        /// <summary>
        /// Only isSystem, isSerializable, isAdvanced and isEditable reach the base. For example,
        /// isSystem true with isEditable true passes false as the system flag.
        /// </summary>
        public StringProperty(NodeIdentifer nodeIdentifer,
                               LocalString description = null,
                               LocalString descriptionExtended = null,
                               string data = null,
                               bool isSystem = true,
                               bool isSerializable = true,
                               bool isAdvanced = false,
                               bool isEditable = false,
                               bool isEnabled = true,
                               bool isAutoCoerceValue = true)
            // isEditable makes it a user property (not system); isEnabled and isAutoCoerceValue
            // have no effect on a plain string property.
            : base(nodeIdentifer, description, descriptionExtended, data, isSystem && !isEditable, isSerializable, isAdvanced)
        { }
    }
}
