/*
 * Requires one method that turns the object into an XElement.
 */
using System.Xml.Linq;

namespace QuaneDor.Info.Base
{
    public interface ISerializeble
    {
        XElement Serialize();
    }
}
