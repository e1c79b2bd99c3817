/*
 * Contract for types that load from and write to an XML element.
 */
namespace Sequencer.Model
{
    public interface ISerializable
    {
        bool LoadFromXElement(System.Xml.Linq.XElement el);

        System.Xml.Linq.XElement GetXElement { get; }
    }
}
