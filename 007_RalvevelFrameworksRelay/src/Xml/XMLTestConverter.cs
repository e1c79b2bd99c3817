/*
 * Builds input XML for a relay test from four dictionaries and turns result XML strings back into
 * flat dictionaries. GetData writes each dictionary under a prefix derived from RelayTag and
 * ZoneTag. GetResults parses each string, takes the relay's zone section, merges in any graph
 * section after adding a Points element wherever X and Y children exist, and flattens the zone's
 * children with GetDictionary.
 */
#region

using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Ralvevel.Frameworks.Relay.Models.Graphs;

#endregion

#nullable disable
namespace Ralvevel.Frameworks.Relay.Xml
{
  public class XMLTestConverter
  {
    public XMLTestConverter(string relayTag, string zoneTag = "Zone1")
    {
      this.RelayTag = relayTag;
      this.ZoneTag = zoneTag;
      this.Rele = new Dictionary<string, object>();
      this.Settings = new Dictionary<string, object>();
      this.Parameters = new Dictionary<string, object>();
      this.ParametersNative = new Dictionary<string, object>();
    }

    public string ZoneTag { get; private set; }

    public string RelayTag { get; private set; }

    public Dictionary<string, object> Rele { get; private set; }

    public Dictionary<string, object> Settings { get; private set; }

    public Dictionary<string, object> Parameters { get; private set; }

    public Dictionary<string, object> ParametersNative { get; private set; }

    public XMLTestResults GetResults(object[] data)
    {
      XMLTestResults xmlTestResults = new XMLTestResults();
      // Null data yields no results.
      int count = data == null || !Array.TrueForAll<object>(data, x => x != null || !(x is string)) ? 0 : data.Length;
      for (int i = 0; i < count; ++i)
      {
        // Each string gives exactly one entry; a null parsed element still yields an entry, built
        // from an empty element named ZoneTag.
        xmlTestResults.Add(this.GetTransformedResult(EvaluationHelper.TryGet<XElement>(() => XElement.Parse(data[i] as string))).GetDictionary(null));
      }
      return xmlTestResults;
    }

    /// <summary>
    /// Descendants are visited, but the graph element itself is not; appended Points elements are
    /// visited too but hold no X and Y.
    /// </summary>
    private void HierarchicalPointsTransform(XElement element)
    {
      foreach (XElement child in element.Elements())
      {
        this.TransformPoints(child);
        this.HierarchicalPointsTransform(child);
      }
    }

    private void TransformPoints(XElement item)
    {
      XElement xElement = item.Element("X");
      XElement yElement = item.Element("Y");
      if (xElement == null || yElement == null)
        return;
      item.Add(new XElement("Points", PointsContainerTypeConverter.GetNativeString(xElement.Value, yElement.Value)));
    }

    private XElement GetTransformedResult(XElement element)
    {
      XElement zoneElement = null;
      if (element != null)
      {
        // The zone path is forced, so a result without that section gets an empty one and flattens
        // to an empty dictionary.
        zoneElement = element.ForceNavigate("Results_" + this.RelayTag + "_" + this.ZoneTag) as XElement;
        XElement graphElement = element.Navigate("Results_Graph_" + this.RelayTag + "_" + this.ZoneTag) as XElement;
        if (graphElement != null)
        {
          this.HierarchicalPointsTransform(graphElement);
          foreach (XElement graphChild in graphElement.Elements())
            zoneElement.Add(graphChild);
        }
      }
      return zoneElement ?? new XElement(this.ZoneTag);
    }

    public string GetData()
    {
      XElement element = new XElement("root");
      element.FillFromDictionary(this.Rele, this.RelayTag);
      // With relay "R1" and zone "Zone1", a Settings key "Delay" lands at
      // root/R1/Settings/Zone1/Delay; ParametersNative keys sit directly in R1/Parameters beside
      // the Zone1 subtree that holds Parameters.
      string settingsPrefix = this.RelayTag + "_Settings_" + this.ZoneTag;
      element.FillFromDictionary(this.Settings, settingsPrefix);
      string nativeParametersPrefix = this.RelayTag + "_Parameters";
      element.FillFromDictionary(this.ParametersNative, nativeParametersPrefix);
      string parametersPrefix = this.RelayTag + "_Parameters_" + this.ZoneTag;
      element.FillFromDictionary(this.Parameters, parametersPrefix);
      return element.ToString();
    }
  }
}
