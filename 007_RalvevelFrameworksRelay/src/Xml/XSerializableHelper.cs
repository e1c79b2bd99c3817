/*
 * Holds a process-wide repair flag scoped to one action, and compacts attribute values into short
 * keys and restores them. FillAttributeDictionary replaces each distinct attribute value with a
 * key produced by a converter such as FillTypeConverter, recording key to value;
 * ExtractAttirbuteDictionary applies the same dictionary in reverse.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

#endregion

#nullable disable
namespace Ralvevel.Frameworks.Relay.Xml
{
  public static class XSerializableHelper
  {
    public static bool IsRepairMode { get; private set; }

    /// <summary>
    /// The flag is static and shared by all threads; the previous value is restored once Try
    /// returns.
    /// </summary>
    public static bool Evaluate(Action action, bool isRepairMode = false)
    {
      bool previousRepairMode = XSerializableHelper.IsRepairMode;
      XSerializableHelper.IsRepairMode = isRepairMode;
      bool succeeded = EvaluationHelper.Try(action);
      XSerializableHelper.IsRepairMode = previousRepairMode;
      return succeeded;
    }

    public static Dictionary<string, string> FillAttributeDictionary(
      this XElement element,
      Func<Dictionary<string, string>, string, string> converter,
      string attributeName,
      string nodeName = null,
      Dictionary<string, string> dic = null)
    {
      if (dic == null)
        dic = new Dictionary<string, string>();
      foreach (XAttribute xattribute in element.EnumerateAttributes(attributeName, nodeName, true))
      {
        string realValue = xattribute.Value;
        // Values already in the dictionary reuse their existing key, so passing one dictionary
        // across calls keeps keys consistent.
        if (!dic.Values.Contains<string>(realValue))
          dic.Add(converter(dic, realValue), realValue);
        xattribute.Value = dic.First<KeyValuePair<string, string>>(x => x.Value == realValue).Key;
      }
      return dic;
    }

    public static void ExtractAttirbuteDictionary(
      this XElement element,
      Dictionary<string, string> dic,
      string attributeName,
      string nodeName = null)
    {
      // Every attribute value must be a key in dic, or the indexer throws KeyNotFoundException.
      element.EnumerateAttributes(attributeName, nodeName, true).ForEach<XAttribute>(x => x.Value = dic[x.Value]);
    }

    public static string FillTypeConverter(Dictionary<string, string> dic, string type)
    {
      string[] typeParts = type.Split('.');
      string typeName = typeParts.LastOrDefault<string>();
      // Candidates are the bare type name, then longer namespace prefixes: for "A.B.C" they are
      // "C" and then "A.C"; when all are taken, or the name has no dot, FormatException is thrown.
      for (int index = 0; index < typeParts.Length - 1; ++index)
      {
        string key = string.Join<string>(".", typeParts.Take<string>(index).Concat<string>(new string[1]
        {
          typeName
        }).ToArray<string>());
        if (!dic.ContainsKey(key))
          return key;
      }
      throw new FormatException();
    }
  }
}
