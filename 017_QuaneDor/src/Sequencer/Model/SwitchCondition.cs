/*
 * Models one bank switch condition: a type selecting a timed switch or an OR or AND mask over
 * input contacts, the next bank index, a delay and the contact list. It reads and writes a
 * BankSwitchCondition XML element. The BaseItem helpers handle the shared fields, and contacts are
 * loaded only for non-timed types.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using QuaneDor.Sequencer.Core;

namespace QuaneDor.Sequencer.Model
{
  public class SwitchCondition : BaseItem, IItem
  {
    public int Type { get; set; }
    public int NextBankIndex { get; set; }
    public int NextBankIndexType { get; set; }
    public double Delay { get; set; }
    public List<InContact> ListContacts { get; set; }

    /// <summary>
    /// Maps the numeric type onto emBankSwitchContidionType to get a display name. Any value that
    /// matches none of the handled cases gives an empty string.
    /// </summary>
    private string ConditionName(int type)
    {
      switch ((emBankSwitchContidionType)type)
      {
        case emBankSwitchContidionType.Time:
          return "Переход по истечении времени";
        case emBankSwitchContidionType.OrContactsMask:
          return "Переход по `ИЛИ`";
        case emBankSwitchContidionType.AndContactsMask:
          return "Переход по `И`";
        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// Returns a fresh filtered list, so changes to it don't alter ListContacts itself.
    /// </summary>
    public List<InContact> ListEnabledContacts
    {
      get { return new List<InContact>(ListContacts.Where(cont => cont.IsEnabled).ToList()); }
    }

    /// <summary>
    /// Defaults are index 0, type 0, next bank 1, zero delay and no contacts. The index and
    /// XElement constructors chain here first.
    /// </summary>
    public SwitchCondition()
    {
      IsEnabled = true;
      Index = 0;
      Type = 0;
      Name = Title = ConditionName(Type);
      NextBankIndex = 1;
      NextBankIndexType = 0;
      Delay = 0;
      ListContacts = new List<InContact>();
    }

    public SwitchCondition(int index, int type = 0, bool enabled = true)
      : this()
    {
      IsEnabled = enabled;
      Index = index;
      Type = type;
      Name = Title = ConditionName(Type);
    }

    /// <summary>
    /// The contact list is a new list, so adding or removing contacts on the copy leaves the source
    /// unchanged.
    /// </summary>
    public SwitchCondition(SwitchCondition val)
    {
      IsEnabled = val.IsEnabled;
      Index = val.Index;
      Type = val.Type;
      Name = val.Name;
      Title = val.Name;
      NextBankIndex = val.NextBankIndex;
      NextBankIndexType = val.NextBankIndexType;
      Delay = val.Delay;
      ListContacts = new List<InContact>(val.ListContacts);
    }

    /// <summary>
    /// Starts from the defaults, so any attribute absent from the element keeps its default value.
    /// </summary>
    public SwitchCondition(XElement el)
      : this()
    {
      LoadFromXElement(el);
    }

    public bool LoadContactsFromXElement(XElement el)
    {
      try
      {
        ListContacts = new List<InContact>();
        if (el == null) return false;
        // Contacts are sorted by their Index attribute before any are added. A missing or
        // non-numeric Index throws inside the try, which gives false with an empty list.
        var els = el.XPathSelectElements("Inputs/Input").OrderBy(el2 => int.Parse(el2.Attribute("Index").Value));
        if (els == null) return false;
        foreach (var e in els)
        {
          ListContacts.Add(new InContact(e));
        }
        return true;
      }
      catch (Exception) { return false; }
    }


    public bool LoadFromXElement(XElement el)
    {
      try
      {
        // An element with any other name is rejected before any field changes.
        if (el.Name != "BankSwitchCondition") return false;
        LoadBaseFromXElement(el);
        attr = el.Attribute("Type");
        if (attr != null && int.TryParse(attr.Value, out nVal))
          Type = nVal;
        attr = el.Attribute("NextBankIndex");
        if (attr != null && int.TryParse(attr.Value, out nVal))
          NextBankIndex = nVal;
        attr = el.Attribute("NextBankIndexType");
        if (attr != null && int.TryParse(attr.Value, out nVal))
          NextBankIndexType = nVal;
        attr = el.Attribute("Delay");
        // Delay is parsed with the invariant culture, so a dot decimal separator works under any
        // system locale.
        if (attr != null && double.TryParse(attr.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dVal))
          Delay = dVal;
        // A timed condition skips contact loading and keeps its current list. Through the XElement
        // constructor, that is the empty default list.
        if (Type != (int)emBankSwitchContidionType.Time)
          LoadContactsFromXElement(el.Element("Contacts"));
        return true;
      }
      catch (Exception) { return false; }
    }

    public XElement GetXElement
    {
      get
      {
        try
        {
          var el = GetBaseXElement("BankSwitchCondition");
          if (el == null) return null;
          el.Add(new XAttribute("Type", Type.ToString()));
          el.Add(new XAttribute("NextBankIndex", NextBankIndex));
          el.Add(new XAttribute("NextBankIndexType", NextBankIndexType));
          el.Add(new XAttribute("Delay", Delay));
          if (Type == (int)emBankSwitchContidionType.Time)
            el.SetAttributeValue("Enabled", true);
          // Contacts are written for every type under Contacts/Inputs, the same path
          // LoadContactsFromXElement reads.
          el.Add(new XElement("Contacts", new ItemsList<InContact>(ListContacts).GetXElement("Inputs")));

          return el;
        }
        catch (Exception) { return null; }
      }
    }
  }
}
