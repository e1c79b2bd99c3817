/*
 * A contract for writing an object to an XElement and reading it back, in user or system mode.
 */
using System.Xml.Linq;

namespace Ralvevel.Frameworks.Relay.Xml
{
    public enum XSerializableMode { User, System }
    public interface IXSerializable
    {
        void SetXml(XElement element, XSerializableMode mode);
        XElement GetXml(XSerializableMode mode);
    }
}
