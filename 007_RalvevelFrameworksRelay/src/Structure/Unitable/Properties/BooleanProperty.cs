/*
 * Property nodes for a plain and a nullable boolean value. Each one passes its identifier,
 * descriptions, initial value and flags straight to ItemProperty.
 */
using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Properties
{
    public class BooleanProperty : ItemProperty<bool>
    {
        /// <summary>
        /// The value defaults to false. isConstructor fills the base slot that the other property
        /// types here fill with isSystem.
        /// </summary>
        public BooleanProperty(NodeIdentifer identifer,
                               LocalString description = null,
                               LocalString descriptionExtended = null,
                               bool data = false,
                               bool isConstructor = true,
                               bool isSerializable = true)
            : base(identifer, description, descriptionExtended, data, isConstructor, isSerializable)
        { }
    }

    public class NullableBooleanProperty : ItemProperty<bool?>
    {
        /// <summary>
        /// Starts as null by default, so the value can be left unset instead of false.
        /// </summary>
        public NullableBooleanProperty(NodeIdentifer identifer,
                               LocalString description = null,
                               LocalString descriptionExtended = null,
                               bool? data = null,
                               bool isConstructor = true,
                               bool isSerializable = true)
            : base(identifer, description, descriptionExtended, data, isConstructor, isSerializable)
        { }
    }
}
