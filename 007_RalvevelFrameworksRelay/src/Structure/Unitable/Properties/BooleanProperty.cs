using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Properties
{
    /// <summary>
    /// Stores a plain true/false setting that defaults to false.
    /// </summary>
    public class BooleanProperty : ItemProperty<bool>
    {
        public BooleanProperty(NodeIdentifer nodeIdentifer,
                               LocalString description = null,
                               LocalString descriptionExtended = null,
                               bool data = false,
                               bool isSystem = true,
                               bool isSerializable = true)
            : base(nodeIdentifer, description, descriptionExtended, data, isSystem, isSerializable)
        { }
    }

    /// <summary>
    /// Allows a third, unset state; null is the default value.
    /// </summary>
    public class NullableBooleanProperty : ItemProperty<bool?>
    {
        public NullableBooleanProperty(NodeIdentifer nodeIdentifer,
                               LocalString description = null,
                               LocalString descriptionExtended = null,
                               bool? data = null,
                               bool isSystem = true,
                               bool isSerializable = true)
            : base(nodeIdentifer, description, descriptionExtended, data, isSystem, isSerializable)
        { }
    }
}
