/*
 * Enum limiter that keeps its identifier and descriptions and reports CharacteristicItem as its
 * node type through GetNodeType.
 */
using Ralvevel.Frameworks.Relay.Models.Characteristics;
using System;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Limiters
{
    public sealed class CharacteristicLimiter : EnumLimiter
    {
        public CharacteristicLimiter(string id, LocalString description = null, LocalString descriptionExtended = null)
            : base(id, description, descriptionExtended)
        { }

        protected override Type GetNodeType() => typeof(CharacteristicItem);
    }
}
