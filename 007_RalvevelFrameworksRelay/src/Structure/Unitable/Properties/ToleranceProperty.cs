using Ralvevel.Frameworks.Relay.Models.Tolerances;
using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Properties
{
    /// <summary>
    /// Unlike AnalogTransformerProperty, a null tolerance is passed through as it stands.
    /// </summary>
    public class ToleranceProperty : ItemProperty<Tolerance>
    {
        public ToleranceProperty(NodeIdentifer nodeIdentifer,
                         LocalString description = null,
                         LocalString descriptionExtended = null,
                         Tolerance data = null,
                         bool isSystem = true,
                         bool isSerializable = true
                        )
            : base(nodeIdentifer, description, descriptionExtended, data, isSystem, isSerializable)
        { }
    }
}
