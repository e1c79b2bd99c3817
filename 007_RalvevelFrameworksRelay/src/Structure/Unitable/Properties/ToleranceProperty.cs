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
                         bool isSerializable = true,
                         bool isEditable = false,
                         bool isBrowsable = true
                        )
            // isEditable makes it a user property, a property that is not browsable is shown only
            // among the advanced ones.
            : base(nodeIdentifer, description, descriptionExtended, data, isSystem && !isEditable, isSerializable, !isBrowsable)
        { }
    }
}
