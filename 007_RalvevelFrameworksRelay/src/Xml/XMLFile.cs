using System.IO;
using System.Xml.Linq;

namespace Ralvevel.Frameworks.Relay.Xml
{
    public class XMLFile
    {
        public XMLFile()
        {
        }
        public XMLFile(string name)
        {
            Open(name);
        }

        public string Name { get; private set; }
        public XElement Content { get; set; }

        public void Open(string name)
        {
            Name = name;
            // A missing file falls back to an empty root element, so Content is never null after
            // Open.
            Content = File.Exists(Name) ? XElement.Load(Name) : new XElement("root");
        }
        public void Save()
        {
            // Needs Open first; writes back to the file Content was loaded from.
            Content.Save(Name);
        }
    }
}
