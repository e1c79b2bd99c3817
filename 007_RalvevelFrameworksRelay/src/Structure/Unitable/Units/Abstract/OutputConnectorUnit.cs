/*
 * Narrows the connector unit to output connector data and adds only the IOutputConnectorUnit
 * interface. All data, default and XML handling comes from ConnectorUnit.
 */
using Ralvevel.Frameworks.Relay.Models.Connectors;
using Ralvevel.Frameworks.Relay.Xml;
using System.Windows.Controls;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Xaml;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract
{
    public abstract class OutputConnectorUnit<T> : ConnectorUnit<T>, IOutputConnectorUnit where T : OutputConnectorBase
    {
        /// <summary>
        /// The parameterless form passes a null id and the defaults for everything else.
        /// </summary>
        public OutputConnectorUnit() : this(null) { }
        public OutputConnectorUnit(string id, LocalString description = null, LocalString descriptionExtended = null,
            bool isActive = true, T data = default(T))
            : base(id, description, descriptionExtended, isActive, data)
        {
        }
    }
}
