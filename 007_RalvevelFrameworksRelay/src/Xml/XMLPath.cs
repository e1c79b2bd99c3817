/*
 * Parses an element path such as "A_B@c" into element names split on '_' and an optional attribute
 * name after the first '@'; an empty path leaves no elements and no attribute, meaning the context
 * node itself.
 */
using System;

namespace Ralvevel.Frameworks.Relay.Xml
{
  public class XMLPath
  {
    public static readonly char ElementPrefix = '_';
    public static readonly char AttributePrefix = '@';
    public readonly string Attribute;
    public readonly string[] Elements = new string[0];

    public XMLPath(string path)
    {
      if (string.IsNullOrEmpty(path))
        return;
      int attributeIndex = path.IndexOf(AttributePrefix);
      if (attributeIndex < 0)
      {
        Elements = path.Split(ElementPrefix);
      }
      else
      {
        // "@c" names only an attribute on the context element itself.
        if (attributeIndex == 0)
        {
          Attribute = path.Substring(1);
          return;
        }
        Elements = path.Substring(0, attributeIndex).Split(ElementPrefix);
        Attribute = path.Substring(attributeIndex + 1);
      }
    }
  }
}
