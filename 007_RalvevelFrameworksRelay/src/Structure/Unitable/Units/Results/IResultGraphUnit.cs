using Ralvevel.Frameworks.Relay.Models.Measures;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results
{
    /// <summary>
    /// A result unit whose data is a graph with measured axes (its header is drawn per table group).
    /// </summary>
    public interface IResultGraphUnit : IResultUnit, IMeasurable
    {
    }
}
