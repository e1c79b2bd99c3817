/*
 * Property node that holds an AnalogTransformer along with its identifier, descriptions, and
 * system and serialization flags.
 */
using Ralvevel.Frameworks.Relay.Models.Transformers;
using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Properties
{
    public class AnalogTransformerProperty : ItemProperty<AnalogTransformer>
    {
        /// <summary>
        /// A null data argument is replaced by a new AnalogTransformer, so the base always receives
        /// a non-null value.
        /// </summary>
        public AnalogTransformerProperty(NodeIdentifer nodeIdentifer,
                                 LocalString description = null,
                                 LocalString descriptionExtended = null,
                                 AnalogTransformer data = null,
                                 bool isSystem = true,
                                 bool isSerializable = true
                                )
            : base(nodeIdentifer, description, descriptionExtended, data ?? new AnalogTransformer(), isSystem, isSerializable)
        { }

        /// <summary>
        /// Reports default value data as present.
        /// </summary>
        protected override bool HasDefaultValueData() => true;
    }
}
