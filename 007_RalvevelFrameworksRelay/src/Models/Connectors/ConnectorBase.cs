/*
 * Holds the link data of a connector unit: the owning unit, the target kept only as a hierarchical
 * id, and the points of the drawn route. Root and TargetConnector are not stored but looked up
 * through the node tree on each read, so the Context and TargetId setters raise change notices for
 * these computed properties. Input and output bases and a text converter build on it.
 */
using System;
using System.Linq;
using System.Windows.Media;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;

namespace Ralvevel.Frameworks.Relay.Models.Connectors
{
    /// <summary>
    /// Data of a connector unit: the unit it belongs to (Context), the connection root above it and
    /// the connector it is joined to, kept as the target unit's hierarchical id under that root.
    /// Points is the route of the drawn connection line.
    /// </summary>
    public abstract class ConnectorBase : NotificationBaseStructure
    {
        private IConnectorUnit _Context;
        private string _TargetId;
        private readonly PointCollection _Points = new PointCollection();

        public IConnectorUnit Context
        {
            get { return _Context; }
            set
            {
                // Root and the target lookup both depend on Context, so their notices go out only
                // when the setter reports a new value.
                if (SetPropertyValue("Context", value, ref _Context))
                {
                    OnPropertyChanged("Root");
                    OnTargetChanged();
                }
            }
        }

        public IConnectionRoot Root
        {
            get
            {
                var node = _Context as Node;
                return node == null ? null : node.EnumerateParents().OfType<IConnectionRoot>().FirstOrDefault();
            }
        }

        public string TargetId
        {
            get { return _TargetId; }
            set
            {
                // An empty string is stored as null, so a converter text of "" gives HasTargetData
                // false.
                if (SetStructureProperty("TargetId", string.IsNullOrEmpty(value) ? null : value, ref _TargetId))
                    OnTargetChanged();
            }
        }

        public ConnectorBase TargetConnector
        {
            get
            {
                var root = Root as Node;
                if (root == null || _TargetId == null)
                    return null;

                // Searches all content of the root for a unit with the same hierarchical id,
                // skipping the own unit so a connector never resolves to itself; the result is
                // null when no unit matches or its Data is not a ConnectorBase.
                var target = root.EnumerateContent().OfType<IConnectorUnit>().FirstOrDefault(x => x.HierarchicalId == _TargetId && !ReferenceEquals(x, _Context));
                return target == null ? null : target.Data as ConnectorBase;
            }
            set
            {
                // Only the id is kept, and the live connector is found again on each read; a null
                // target, or one without Context, clears the link.
                TargetId = value == null || value.Context == null ? null : value.Context.HierarchicalId;
            }
        }

        public bool HasTargetConnector
        {
            get { return TargetConnector != null; }
        }

        public bool HasTargetData
        {
            get { return _TargetId != null; }
        }

        public PointCollection Points
        {
            get { return _Points; }
        }

        private void OnTargetChanged()
        {
            OnPropertyChanged("TargetConnector");
            OnPropertyChanged("HasTargetConnector");
            OnPropertyChanged("HasTargetData");
        }
    }

    public abstract class InputConnectorBase : ConnectorBase
    {
    }

    public abstract class OutputConnectorBase : ConnectorBase
    {
    }

    /// <summary>
    /// Text form of a connector is the id of its target ("" when it is not joined).
    /// </summary>
    public class ConnectorTypeConverter<T> : TextGenericTypeConverter<T> where T : ConnectorBase, new()
    {
        protected override T ConvertGenericFromText(string stringValue)
        {
            // This goes through the TargetId setter, so "" becomes null and comes back as "" from
            // ConvertGenericToText.
            return new T { TargetId = stringValue };
        }

        protected override string ConvertGenericToText(T value)
        {
            return value.TargetId ?? string.Empty;
        }
    }
}
