/*
 * A defend container extended with two enum units for analog logic and analog type, plus a
 * characteristic unit.
 */
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers
{
    public interface ICharacteristicDefendContainer : IDefendContainer
    {
        EnumUnit AnalogLogic { get; }
        EnumUnit AnalogType { get; }
        CharacteristicUnit Characteristic { get; }
    }
}
