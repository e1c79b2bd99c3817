/*
 * Declares the device connection type enum and a node contract that is also a connection root,
 * exposing its designer data and whether its schema is fixed.
 */
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable;

namespace Ralvevel.Frameworks.Relay.Models.Connectors
{
    public enum DeviceConnectionType { None, Input, Output, I, U }
    
    public interface IConnectionContainer : INode, IConnectionRoot
    {
        DesignerData Designer { get; }
        bool IsFixedSchema { get; }
    }
}
