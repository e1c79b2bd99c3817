/*
 * View settings held as boolean properties, each stored through the base SetProperty or
 * SetPropertyValue helper. SetXml and GetXml carry six of the flags to and from an XML element.
 */
using System.Xml.Linq;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Xml;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Markup
{
  public class UnitableMarkup : NotificationBaseObject
  {
    /// <summary>
    /// Every flag except ProtocolHidden starts true, the same default the XML methods use. A flag
    /// left at its default therefore matches a freshly created object.
    /// </summary>
    private bool _CompactGraphResults = true;
    private bool _ProtocolHidden;
    private bool _ShowEmptyTests = true;
    private bool _ShowErrorTests = true;

    private bool _ShowRightTests = true;
    private bool _ViewCollapsed = true;
    private bool _ViewCompact = true;

    public bool ProtocolHidden
    {
      get { return _ProtocolHidden; }
      set { SetProperty("ProtocolHidden", value, ref _ProtocolHidden); }
    }

    public bool CompactGraphResults
    {
      get { return _CompactGraphResults; }
      set { SetProperty("CompactGraphResults", value, ref _CompactGraphResults); }
    }

    public bool ViewCompact
    {
      get { return _ViewCompact; }
      set { SetProperty("ViewCompact", value, ref _ViewCompact); }
    }

    public bool ViewCollapsed
    {
      get { return _ViewCollapsed; }
      set { SetPropertyValue("ViewCollapsed", value, ref _ViewCollapsed); }
    }

    public bool ShowRightTests
    {
      get { return _ShowRightTests; }
      set { SetPropertyValue("ShowRightTests", value, ref _ShowRightTests); }
    }

    public bool ShowErrorTests
    {
      get { return _ShowErrorTests; }
      set { SetPropertyValue("ShowErrorTests", value, ref _ShowErrorTests); }
    }

    public bool ShowEmptyTests
    {
      get { return _ShowEmptyTests; }
      set { SetPropertyValue("ShowEmptyTests", value, ref _ShowEmptyTests); }
    }

    /// <summary>
    /// Values go through the property setters, so the base helpers see each assignment. Every read
    /// passes true as its default.
    /// </summary>
    public void SetXml(XElement element)
    {
      CompactGraphResults = element.GetDataOrDefault("CompactGraphResults", true);
      ViewCompact = element.GetDataOrDefault("ViewCompact", true);
      ViewCollapsed = element.GetDataOrDefault("ViewCollapsed", true);
      ShowRightTests = element.GetDataOrDefault("ShowRightTests", true);
      ShowErrorTests = element.GetDataOrDefault("ShowErrorTests", true);
      ShowEmptyTests = element.GetDataOrDefault("ShowEmptyTests", true);
    }

    public XElement GetXml(string name)
    {
      // A null name yields an element called "Markup".
      XElement xelement = new XElement(name ?? "Markup");

      // Each flag is written with true as its default, mirroring the keys and defaults that SetXml
      // reads with.
      xelement.SetDataOrDefault(CompactGraphResults, true, "CompactGraphResults");
      xelement.SetDataOrDefault(ViewCompact, true, "ViewCompact");
      xelement.SetDataOrDefault(ViewCollapsed, true, "ViewCollapsed");
      xelement.SetDataOrDefault(ShowRightTests, true, "ShowRightTests");
      xelement.SetDataOrDefault(ShowErrorTests, true, "ShowErrorTests");
      xelement.SetDataOrDefault(ShowEmptyTests, true, "ShowEmptyTests");

      return xelement;
    }
  }
}
