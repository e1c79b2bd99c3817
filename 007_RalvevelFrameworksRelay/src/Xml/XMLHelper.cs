/*
 * Extension methods over LINQ to XML that walk element trees, read and write text at paths,
 * convert text to typed values through ConvertionHelper and flatten elements to dictionaries and
 * back. Every path goes through NavigateFunc, which parses it with XMLPath into element names and
 * an optional attribute. SetData, SetDataOrDefault and FillFromDictionary use the forcing variant,
 * which creates missing nodes; GetData and GetDataOrDefault use the plain one, which yields null.
 * Values pass as strings, so the text readers and writers define how each typed value is stored.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

#endregion

#nullable disable
namespace Ralvevel.Frameworks.Relay.Xml
{
  public static class XMLHelper
  {
    /// <summary>
    /// Yields in pre-order: each child is expanded with its whole subtree before the filter is
    /// applied, so for &lt;r&gt;&lt;a&gt;&lt;b/&gt;&lt;/a&gt;&lt;c/&gt;&lt;/r&gt; with no name the
    /// result is a, b, c.
    /// </summary>
    public static IEnumerable<XElement> EnumerateElements(
      this XElement context,
      XName nodeName = null,
      bool includeContext = false)
    {
      if (includeContext && (nodeName == null || context.Name == nodeName))
        yield return context;
      foreach (XElement enumeratedChilds in context.Elements().SelectMany<XElement, XElement>(x => x.EnumerateElements(null, true)).Where<XElement>(x => nodeName == null || x.Name == nodeName))
        yield return enumeratedChilds;
    }

    public static IEnumerable<XAttribute> EnumerateAttributes(
      this XElement context,
      XName attributeName,
      XName nodeName = null,
      bool includeContext = true)
    {
      // The context element is searched by default here, unlike EnumerateElements; elements
      // lacking the attribute are skipped.
      foreach (XAttribute xattribute in context.EnumerateElements(nodeName, includeContext).Select<XElement, XAttribute>(x => x.Attribute(attributeName)).Where<XAttribute>(y => y != null))
        yield return xattribute;
    }

    public static XObject ToXmlData<T>(this T value)
    {
      // Types whose converter can produce an XElement become element content; every other non-null
      // value becomes a text node holding its string form.
      return value == null ? null : (!ConvertionHelper.GetTypeConverter(typeof (T)).CanConvertTo(typeof (XElement)) ? new XText(ConvertionHelper.ConvertToString(value)) : value.ConvertToXElement());
    }

    public static T FromXmlData<T>(this XElement container)
    {
      // IsEmpty is true only for a self-closing element, so <a/> gives default(T) while <a></a>
      // still goes through conversion.
      return container.IsEmpty ? default (T) : (ConvertionHelper.GetTypeConverter(typeof (T)).CanConvertTo(typeof (XElement)) ? ConvertionHelper.ConvertTo<T>(container) : container.GetData<T>(null));
    }

    /// <summary>
    /// With no child elements, setting Value replaces all content; with child elements, only direct
    /// text nodes are replaced by one text node appended after the children, so the children
    /// survive.
    /// </summary>
    public static void SetText(this XElement element, string value)
    {
      if (value != null)
      {
        if (!element.HasElements)
        {
          element.Value = value;
          return;
        }
        element.Nodes().OfType<XText>().Remove();
        element.Add(new XText(value));
        return;
      }
      // Null clears text only on elements without child elements.
      if (element.HasElements)
        throw new ArgumentNullException("Значение null разрешено только для XElement которые не содержат дочерние XElement");
      element.Nodes().OfType<XText>().Remove();
    }

    public static void SetText(this XAttribute attribute, string value)
    {
      attribute.Value = value;
    }

    public static void SetText(this XObject obj, string value)
    {
      switch (obj)
      {
        case XAttribute attribute:
          attribute.SetText(value);
          break;
        default:
          (obj as XElement).SetText(value);
          break;
      }
    }

    public static string GetText(this XElement element)
    {
      // A self-closing element reads as null, an open empty one as "".
      if (element.IsEmpty)
        return null;
      StringBuilder stringBuilder = new StringBuilder();
      XNode node = element.FirstNode;
      // Only direct text nodes are joined, so <a>x<b>y</b>z</a> reads as "xz".
      while (node != null)
      {
        if (node is XText xtext)
          stringBuilder.Append(xtext.Value);
        node = node.NextNode;
      }
      return stringBuilder.ToString();
    }

    public static string GetText(this XAttribute attribute)
    {
      return attribute.Value;
    }

    public static string GetText(this XObject obj)
    {
      switch (obj)
      {
        case XAttribute attribute:
          return attribute.GetText();
        default:
          return (obj as XElement).GetText();
      }
    }

    public static void SetData<T>(this XObject element, T value, string path = null)
    {
      element.ForceNavigate(path).SetText(ConvertionHelper.ConvertToString(value));
    }

    /// <summary>
    /// Values are compared by their string form; a value equal to the default removes the stored
    /// node so defaults are not written out.
    /// </summary>
    public static void SetDataOrDefault<T>(
      this XObject element,
      T value,
      T defaultValue = default (T),
      string path = null)
    {
      string text = ConvertionHelper.ConvertToString(value);
      string defaultText = ConvertionHelper.ConvertToString(defaultValue);
      // ForceNavigate runs before the comparison, so intermediate elements on the path are created
      // even when only the leaf is removed afterwards.
      XObject xobject = element.ForceNavigate(path);
      if (text != defaultText)
      {
        xobject.SetText(text);
        return;
      }
      switch (xobject)
      {
        case XAttribute attribute:
          attribute.Remove();
          break;
        case XElement xelement:
          // An element still carrying attributes or child elements is kept and only receives the
          // default text.
          if (!xelement.HasAttributes && !xelement.HasElements)
          {
            xelement.Remove();
            break;
          }
          xelement.SetText(text);
          break;
      }
    }

    public static T GetData<T>(this XObject element, string path = null)
    {
      // An empty path reads the element itself; a non-empty path is resolved without creating
      // nodes.
      return ConvertionHelper.ConvertTo<T>((string.IsNullOrEmpty(path) ? element : element.Navigate(path)).GetText());
    }

    public static T GetAttributeData<T>(this XElement element, string attribute)
    {
      // The attribute must exist; GetAttributeDataOrDefault covers a missing one.
      return ConvertionHelper.ConvertTo<T>(element.Attribute(attribute).Value);
    }

    public static T GetDataOrDefault<T>(this XObject element, string path = null, T defaultValue = default (T))
    {
      XObject xobject = string.IsNullOrEmpty(path) ? element : element.Navigate(path);
      T data;
      // A missing node or text that TryConvert rejects both yield defaultValue.
      return xobject != null && ConvertionHelper.TryConvert<T>(xobject.GetText(), out data) ? data : defaultValue;
    }

    public static T GetAttributeDataOrDefault<T>(
      this XElement element,
      string attribute,
      T defaultValue = default (T))
    {
      XAttribute xattribute = element.Attribute(attribute);
      T data;
      return xattribute != null && ConvertionHelper.TryConvert<T>(xattribute.Value, out data) ? data : defaultValue;
    }

    public static XObject ForceNavigate(this XObject element, string path)
    {
      return element.NavigateFunc(path, true);
    }

    public static XObject Navigate(this XObject element, string path)
    {
      return element.NavigateFunc(path);
    }

    private static XObject NavigateFunc(this XObject obj, string path, bool force = false)
    {
      // An attribute is already a leaf, so only an empty path is valid for it and any other path
      // throws ArgumentException.
      if (!(obj is XElement element))
      {
        if (!string.IsNullOrEmpty(path))
          throw new ArgumentException();
        return obj;
      }
      XMLPath xmlPath = new XMLPath(path);
      XElement targetElement = element.NavigateToElement(xmlPath.Elements, force);
      // Without force, a missing element yields null, which is returned without an attribute
      // lookup.
      return xmlPath.Attribute != null && targetElement != null ? targetElement.NavigateToAttribute(xmlPath.Attribute, force) : targetElement;
    }

    private static XElement NavigateToElement(
      this XElement element,
      string[] elementNames,
      bool force = false)
    {
      XElement current = element;
      foreach (string elementName in elementNames)
      {
        // Element returns the first child with that name, so among duplicate siblings only the
        // first is ever reached; forced creation appends new children at the end.
        XElement child = current.Element(elementName);
        if (child == null)
        {
          if (!force)
            return null;
          child = new XElement(elementName);
          current.Add(child);
        }
        current = child;
      }
      return current;
    }

    private static XAttribute NavigateToAttribute(
      this XElement element,
      string attributeName,
      bool force = false)
    {
      XAttribute xattribute = element.Attribute(attributeName);
      if (xattribute == null)
      {
        if (!force)
          return null;
        // A forced attribute starts as an empty string until the caller writes its value.
        xattribute = new XAttribute(attributeName, "");
        element.Add(xattribute);
      }
      return xattribute;
    }

    public static Dictionary<string, string> GetDictionary(
      this XElement element,
      string prefix = null,
      bool includeRoot = false)
    {
      Dictionary<string, string> dic = new Dictionary<string, string>();
      // Without includeRoot the root name never appears in keys, so each top-level child starts
      // its own key chain.
      if (!includeRoot)
        element.Elements().ForEach<XElement>(x => dic.FillFromNode(x, prefix));
      else
        dic.FillFromNode(element, prefix);
      return dic;
    }

    /// <summary>
    /// Keys join element local names with underscores and attributes with "@", the same grammar
    /// XMLPath parses, so the keys can be fed back through FillFromDictionary. Example: &lt;R
    /// a="1"&gt;&lt;Z&gt;5&lt;/Z&gt;&lt;/R&gt; gives "R@a"="1", "R"="" and "R_Z"="5".
    /// </summary>
    public static void FillFromNode(
      this Dictionary<string, string> dictionary,
      XElement element,
      string prefix = null)
    {
      if (element == null)
        return;
      string name = (prefix == null ? "" : prefix + "_") + element.Name.LocalName;
      // Dictionary.Add throws on duplicate keys, so repeated leaf siblings or repeated attributes
      // under same-named elements raise ArgumentException.
      element.Attributes().ForEach<XAttribute>(x => dictionary.Add(name + "@" + x.Name.ToString(), x.Value));
      if (!element.HasElements)
      {
        dictionary.Add(name, element.GetData<string>(null));
        return;
      }
      // A parent key can already exist from an earlier same-named sibling; the first one's text is
      // kept.
      if (!dictionary.ContainsKey(name))
        dictionary.Add(name, element.GetText());
      element.Elements().ForEach<XElement>(x => dictionary.FillFromNode(x, name));
    }

    public static void FillFromDictionary(
      this XElement element,
      Dictionary<string, object> dictionary,
      string prefix = null)
    {
      // The prefix element is forced once per entry, then each key is forced as a path beneath it,
      // so "Settings_Delay@unit" creates nested Settings and Delay elements and a unit attribute.
      dictionary.ForEach<KeyValuePair<string, object>>(x => (element.ForceNavigate(prefix) as XElement).ForceNavigate(x.Key).SetData<object>(x.Value, null));
    }
  }
}
