using Ralvevel.Frameworks.Relay.Models.Connectors;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract
{
    /// <summary>
    /// A unit whose data is a connector placed on the designer.
    /// </summary>
    public interface IConnectorUnit : IUnit, IDesignerNode
    {
    }

    public interface IInputConnectorUnit : IConnectorUnit
    {
    }

    public interface IOutputConnectorUnit : IConnectorUnit
    {
    }
}
