/*
 * Property node holding a Measure value that defaults to Measure.None. Its identifier,
 * descriptions, and system and serialization flags go to ItemProperty unchanged.
 */
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Properties
{
    public class MeasureProperty : ItemProperty<Measure>
    {
        public MeasureProperty(NodeIdentifer nodeIdentifer,
                         LocalString description = null,
                         LocalString descriptionExtended = null,
                         Measure data = Measure.None,
                         bool isSystem = true,
                         bool isSerializable = true
                        )
            : base(nodeIdentifer, description, descriptionExtended, data, isSystem, isSerializable)
        { }
    }
}
