/*
 * Extension helpers for node trees: typed child and ancestor lookup, depth-first enumeration,
 * identifier validation and uniquing, and stream serialization. Serialization runs in layers.
 * PackStream gets XML from GetXml; PackStreamXml then wraps it in a Structure/Pack/Data envelope
 * with a type table in System mode and optionally gzips it. UnpackStream reverses these layers
 * through UnpackStreamXML, UnpackXml and NodeFactory, so both sides must agree on mode and
 * compression.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Linq;

using Ralvevel.Frameworks.Relay.Xml;

namespace Ralvevel.Frameworks.Relay.Structure.Nodable
{
    /// <summary>
    /// provide the APIs of manipulating Node
    /// </summary>
    public static class NodeHelper
    {
        #region common
        /// <summary>
        /// Returns null both when no child matches id and when the matching child is not a T.
        /// </summary>
        public static T GetChild<T>(this Node node, string id)
            where T : class
        {
            return node[id] as T;
        }
        public static T GetParent<T>(this Node context, bool includeContext = false, int skipCount = 0)
            where T : class
        {
            // Counts T-typed ancestors and stops on the (skipCount+1)-th one. Example: with
            // skipCount 1 and T ancestors at depths 1 and 3, the one at depth 1 is skipped and
            // depth 3 is returned. If there are too few, context walks past the root and null is
            // returned.
            int skiped = 0;
            if (!includeContext)
                context = context.Parent;
            while (context != null)
            {
                if (context is T)
                    if (++skiped > skipCount)
                        break;

                context = context.Parent;
            }
            return context as T;
        }
        #endregion

        #region iterator
        /// <summary>
        /// Depth-first pre-order: each node comes first, then all of its properties' subtrees, then
        /// its child nodes' subtrees, recursively.
        /// </summary>
        public static IEnumerable<Node> EnumerateChildNodes(this Node context, bool includeContext = false)
        {
            if (includeContext) yield return context;

            var properties = context.Properties;
            // Each count is read once before its loop, so items appended during enumeration past
            // that count are not visited.
            int count = properties.Count;
            for (int i = 0; i < count; i++)
                foreach (Node subItem in EnumerateChildNodes(properties[i], true))
                    yield return subItem;

            var nodes = context;
            count = nodes.Count;
            for (int i = 0; i < count; i++)
                foreach (Node subItem in EnumerateChildNodes(nodes[i], true))
                    yield return subItem;
        }
        /// <summary>
        /// Unlike EnumerateChildNodes, this skips the context's own properties, but it still yields
        /// the properties of every descendant, because the recursion goes through
        /// EnumerateChildNodes.
        /// </summary>
        public static IEnumerable<Node> EnumerateContent(this Node context, bool includeContext = false)
        {
            if (includeContext) yield return context;
            var nodes = context;
            int count = nodes.Count;
            for (int i = 0; i < count; i++)
                foreach (Node subItem in EnumerateChildNodes(nodes[i], true))
                    yield return subItem;
        }
        /// <summary>
        /// Walks from the context up to the root; a null context yields nothing.
        /// </summary>
        public static IEnumerable<Node> EnumerateParents(this Node context, bool includeContext = false)
        {
            if (context != null)
            {
                if (includeContext)
                    yield return context;

                while (context.Parent != null)
                {
                    context = context.Parent;
                    yield return context;
                }
            }
        }
        #endregion

        #region id conversion
        /// <summary>
        /// A valid id starts with an ASCII letter, continues with letters, digits or underscores,
        /// and does not end with an underscore. Examples: "a" and "a_1" pass, while "1a" and "ab_"
        /// fail.
        /// </summary>
        public static bool IsValidIdentifer(string id)
        {
            if (string.IsNullOrEmpty(id)) return false;

            char c = id[0];
            if ((c < 'a' || c > 'z') && (c < 'A' || c > 'Z')) return false;

            int length = id.Length;
            if (length < 2) return true;
            for (int i = 1; i < length; i++)
            {
                c = id[i];
                if (!((c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || c == '_')) return false;
            }
            // After the loop, c holds the last character.
            return c == '_' ? false : true;
        }
        public static string GetUniqueIdentifer(Node context, string id)
        {
            // A null id defaults to "Node". The id is returned unchanged unless a child already
            // uses it, in which case generation is handed to StringHelper.GenerateUnique along
            // with all existing child ids.
            id = id ?? "Node";
            if (Node.GetChildNode(context, id) != null)
                return Text.StringHelper.GenerateUnique(id, context.ChildNodes.Select(x => x.Id), true);
            return id;
        }
        public static string GetValidIdentifer(Node context, string id)
        {
            return GetUniqueIdentifer(context, ParseIdentifer(id));
        }
        /// <summary>
        /// An invalid id, including null or empty, is replaced as a whole by "Node" rather than
        /// cleaned up.
        /// </summary>
        public static string ParseIdentifer(string id)
        {
            return IsValidIdentifer(id) == false ? "Node" : id;
        }
        #endregion

        #region xml generator
        public static XElement PackXml(this XElement element)
        {
            XElement typeElement = new XElement("Types");
            // FillAttributeDictionary is called with the type converter, "Type" and "Node"; each
            // key/value pair it returns becomes a Type element with an Id attribute under Types.
            element.FillAttributeDictionary(XSerializableHelper.FillTypeConverter, "Type", "Node").ForEach(x => typeElement.Add(new XElement("Type", new XAttribute("Id", x.Key), x.Value)));
            return new XElement("Structure", new XElement("Pack", typeElement), new XElement("Data", element));
        }
        public static XElement UnpackXml(this XElement element)
        {
            // Rebuilds the Id-to-value table written by PackXml and passes it to
            // ExtractAttirbuteDictionary on Data; a repeated Id makes Dictionary.Add throw.
            // Returns the first element under Data, or null if Data has none.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            (XMLHelper.Navigate(element, "Pack_Types") as XElement).Elements().ForEach(x => dic.Add(x.Attribute("Id").Value, x.Value));
            XElement dataElement = element.Element("Data");
            dataElement.ExtractAttirbuteDictionary(dic, "Type", "Node");
            return dataElement.Elements().FirstOrDefault();
        }

        /// <summary>
        /// Create xml stream from the given element instance.
        /// </summary>
        /// <param name="element">source element.</param>
        /// <param name="mode">serializable mode</param>
        /// <param name="isCompressed">decide use compressed or not</param>
        /// <returns>xml stream</returns>
        public static Stream PackStreamXml(this XElement element, XSerializableMode mode, bool isCompressed = true)
        {
            Stream retStream = new MemoryStream();
            retStream.Flush();

            if (mode == XSerializableMode.System)
                element = PackXml(element);

            // An uncompressed result is returned positioned at the end of the written XML, so
            // callers must rewind it before reading.
            element.Save(retStream);

            if (!isCompressed) return retStream;

            Stream compStream = new MemoryStream();
            // leaveOpen is true so that disposing the GZipStream writes the gzip trailer into
            // compStream without closing it. compStream is also returned positioned at its end.
            using (Stream zipStream = new System.IO.Compression.GZipStream(compStream, System.IO.Compression.CompressionMode.Compress, true))
            {
                retStream.Position = 0;
                retStream.CopyTo(zipStream);
            }
            retStream.Close();

            return compStream;
        }

        /// <summary>
        /// create the instance of xml element from the given stream.
        /// </summary>
        /// <param name="stream">xml stream.</param>
        /// <param name="mode">serializable mode</param>
        /// <param name="isCompressed">decide use compressed or not</param>
        /// <returns>created instance.</returns>
        public static XElement UnpackStreamXML(this Stream stream, XSerializableMode mode, bool isCompressed = true)
        {
            XElement dataNode = null;

            // leaveOpen keeps the caller's stream open after decompression. In System mode
            // UnpackXml strips the envelope; otherwise the parsed root is returned as it is.
            if (isCompressed)
                using (Stream decomressedStream = new System.IO.Compression.GZipStream(stream, System.IO.Compression.CompressionMode.Decompress, true))
                    dataNode = EvaluationHelper.TryGet(() =>
                    {
                        XElement xElem = XElement.Parse(new StreamReader(decomressedStream).ReadToEnd());
                        return mode == XSerializableMode.System ? UnpackXml(xElem) : xElem;
                    });
            else
                dataNode = EvaluationHelper.TryGet(() =>
                {
                    XElement xElem = XElement.Parse(new StreamReader(stream).ReadToEnd());
                    return mode == XSerializableMode.System ? UnpackXml(xElem) : xElem;
                });
            return dataNode;
        }
        #endregion

        #region node stream pack & unpack

        /// <summary>
        /// Create stream from the given node instance.
        /// </summary>
        /// <param name="node">source node.</param>
        /// <param name="mode">serializable mode</param>
        /// <param name="isLazy">decide use compressed or not</param>
        /// <returns>xml stream</returns>
        public static Stream PackStream(this Node node, XSerializableMode mode, bool isLazy = true)
        {
            // A null node yields an empty, uncompressed stream. isLazy is passed on as the
            // compression flag.
            return node == null ? new MemoryStream() : node.GetXml(mode).PackStreamXml(mode, isLazy);
        }
        /// <summary>
        /// create the instance of node class from the given stream.
        /// </summary>
        /// <param name="stream">xml stream.</param>
        /// <param name="mode">serializable mode</param>
        /// <param name="isCompressed">decide use compressed or not</param>
        /// <param name="isRepairMode">it should be true if you want to try least valid structure else it should be false to catch a certain exception reason.</param>
        /// <returns>created instance.</returns>
        public static Node UnpackStream(this Stream stream, XSerializableMode mode, bool isCompressed = true, bool isRepairMode = false)
        {
            Node data = null;
            XElement element = UnpackStreamXML(stream, mode, isCompressed);
            // The factory only runs when XML was obtained; isRepairMode goes to
            // XSerializableHelper.Evaluate.
            if (element != null)
                XSerializableHelper.Evaluate(() => data = NodeFactory.CreateInstanceFromXml(element, mode), isRepairMode);
            return data;
        }
        #endregion

        public static void UpdateCulture(this Node node)
        {
            // Covers the node itself and every property and child node in its subtree.
            node.EnumerateChildNodes(true).ForEach(x => x.UpdateLocalization());
        }
    }
}
