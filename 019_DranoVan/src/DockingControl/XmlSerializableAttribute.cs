using System;

namespace DranoVan.DockingControl
{
    /// <summary>
    /// Marks a property whose value is written to and read from the settings XML
    /// (DockingControl.IsSerialize, RetXmlWriter/RetXmlReader).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class XmlSerializableAttribute : Attribute
    {
    }
}
