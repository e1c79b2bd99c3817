/*
 * Deserializes from an XmlReader into an ISpecialDeserialize, with a settable callback taking one.
 */
using System;
using System.Xml;

namespace QuaneDor.Special
{
    public interface ISpecialDeserialize
    {
        ISpecialDeserialize SpecialDeserialize(XmlReader reader);
        
        Action<ISpecialDeserialize> AddSpecialProramm { get; set; }
    }
}
