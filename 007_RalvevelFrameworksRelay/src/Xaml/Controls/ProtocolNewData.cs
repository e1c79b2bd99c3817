using System.IO;
using System.IO.Compression;
using System.Xml.Linq;

namespace Ralvevel.Frameworks.Relay.Xaml.Controls
{
    public partial class Protocol
    {
        /// <summary>
        /// Data of a new markup: no user texts, packed like GetData, so loading it restores the
        /// system templates.
        /// </summary>
        Stream NewData()
        {
            var result = new MemoryStream();
            using (var zip = new GZipStream(result, CompressionMode.Compress, true))
                new XElement("MarkupTemplateManager").Save(zip);
            result.Position = 0;
            return result;
        }
    }
}
