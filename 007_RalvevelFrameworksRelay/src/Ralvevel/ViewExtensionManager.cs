/*
 * Base class for view extension managers, with a notifying Node context and a resource path built
 * from the runtime type. The XML serialization members are empty defaults for subclasses to
 * override.
 */
using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Xml;
using System;
using System.Reflection;
using System.Xml.Linq;

namespace Ralvevel
{
    public abstract class ViewExtensionManager : NotificationBaseObject, IViewExtensionManager, IXSerializable
    {
        public static String GetAttachedResourceDictionaryPath(IViewExtensionManager source)
        {
            Type type = source.GetType();
            // Uses the runtime type, so each subclass points to "ViewManagers/<its class
            // name>.xaml" inside its own assembly.
            return "pack://application:,,,/" + type.Assembly.GetName().Name + ";component/ViewManagers/" + type.Name + ".xaml";
        }
        public Node Context
        {
            get { return _Context; }
            set { SetProperty("Context", value, ref _Context); }
        }
        private Node _Context;
        public String Path
        {
            get { return GetAttachedResourceDictionaryPath(this); }
        }

        public virtual void SetXml(XElement element, XSerializableMode mode)
        { }
        /// <summary>
        /// Returns null by default, meaning no state is saved.
        /// </summary>
        public virtual XElement GetXml(XSerializableMode mode)
        {
            return null;
        }
    }
}
