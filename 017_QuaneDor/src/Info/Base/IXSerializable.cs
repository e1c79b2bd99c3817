using System.Xml.Linq;

namespace QuaneDor.Info.Base
{
    /// <summary>
    /// This interface describe methods for serialize object to XML 
    /// </summary>
    public interface IXSerializable
    {
        /// <summary>
        /// Serialize object to XML and Add to parent node
        /// </summary>
        /// <param name="root">Parent ingnod for serialize object</param>
        void FromXElement(XElement root);
        /// <summary>
        /// Serialize object to XML
        /// </summary>
        /// <returns>Xml object</returns>
        XElement ToXElement();
    }
}
