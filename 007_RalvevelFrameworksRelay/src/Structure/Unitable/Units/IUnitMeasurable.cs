/*
 * A unit that is also measurable and exposes its measure data object.
 */
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units
{
    public interface IUnitMeasurable : IUnit, IMeasurable
    {
        MeasureObject MeasureData { get; }
    }
}
