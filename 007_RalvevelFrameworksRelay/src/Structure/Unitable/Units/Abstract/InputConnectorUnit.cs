/*
 * Narrows the connector unit to input connector data and adds only the IInputConnectorUnit
 * interface. All data, default and XML handling comes from ConnectorUnit.
 */
using Ralvevel.Frameworks.Relay.Models.Connectors;
using Ralvevel.Frameworks.Relay.Xml;
using System.Windows.Controls;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Xaml;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract
{
    public abstract class InputConnectorUnit<T> : ConnectorUnit<T>, IInputConnectorUnit where T : InputConnectorBase
    {
        /// <summary>
        /// The parameterless form passes a null id and the defaults for everything else.
        /// </summary>
        public InputConnectorUnit() : this(null) { }
        public InputConnectorUnit(string id, LocalString description = null, LocalString descriptionExtended = null,
            bool isActive = true, T data = default(T))
            : base(id, description, descriptionExtended, isActive, data)
        {
        }
    }
}
