/*
 * Base for units whose data is a connector model. The data is never left null, because a missing
 * value is replaced by a fresh default instance, and assigned data is bound back to this unit
 * through its Context. Designer settings are created together with the unit and saved as a child
 * element next to the base XML.
 */
using System;
using System.Xml.Linq;
using Ralvevel.Frameworks.Relay.Models.Connectors;
using Ralvevel.Frameworks.Relay.Xml;
using System.ComponentModel;
using System.Windows.Controls;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Xaml;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract
{
    public abstract class ConnectorUnit<T> : Unit<T>, IConnectorUnit where T : ConnectorBase
    {
        #region Ctor

        public ConnectorUnit(string id, LocalString description = null, LocalString descriptionExtended = null,
            bool isActive = true, T data = default(T))
            : base(id, description, descriptionExtended, isActive, data)
        {
            Designer = new DesignerData(this);
        }

        #endregion

        #region Data

        public DesignerData Designer { get; private set; }

        public override bool IsFixedDataSource
        {
            get { return true; }
        }

        #endregion

        #region Xml

        public override void SetXml(XElement element, XSerializableMode mode)
        {
            base.SetXml(element, mode);

            XElement itemDesigner = element.Element("Designer");
            // A missing Designer element leaves the designer settings as they were.
            if (itemDesigner != null) Designer.SetXml(itemDesigner, mode);
        }

        public override XElement GetXml(XSerializableMode mode)
        {
            XElement result = base.GetXml(mode);
            result.Add(Designer.GetXml(mode));
            return result;
        }

        #endregion

        #region Data manager

        protected override bool HasDefaultValueData()
        {
            return true;
        }

        protected override T CreateDefaultValueData()
        {
            // T needs a public parameterless constructor; otherwise Activator.CreateInstance
            // throws at run time.
            T result = Activator.CreateInstance<T>();
            result.Context = this;
            return result;
        }

        protected override T CoerceSetData(T value)
        {
            // Null is replaced by a new default, and any other value is rebound to this unit, so
            // assigned data always points back to its owner.
            if (value == null) value = CreateDefaultValueData();
            else
                value.Context = this;
            return value;
        }

        #endregion
    }
}
