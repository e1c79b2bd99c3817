/*
 * Holds the sequencer's output-contact conditions with an enabled flag and converts them to and
 * from XML. A new instance can be seeded with three default conditions. LoadFromXElement finds the
 * OutContactsConditions child, reads Enabled, then rebuilds the list from OutContactsCondition
 * children in Index order. GetXElement writes the list back under the same names, so the two
 * round-trip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace QuaneDor.Sequencer.Model
{
  public class OutContactConditions
  {
    public bool IsEnabled { get; set; }

    public List<OutContactCondition> Conditions { get; set; }

    public OutContactConditions(bool addDefaultConditions = false)
    {
      IsEnabled = true;
      Conditions = new List<OutContactCondition>();
      if (addDefaultConditions) AddDefaultConditions();
    }

    /// <summary>
    /// The copy gets its own list, so adding or removing conditions on it leaves the source list
    /// unchanged.
    /// </summary>
    public OutContactConditions(OutContactConditions val)
    {
      IsEnabled = val.IsEnabled;
      Conditions = new List<OutContactCondition>(val.Conditions);
    }
    /// <summary>
    /// Seeds conditions at indices 0, 1 and 2. Index 1 gets input contacts 0–2, and index 2 gets
    /// inputs 3–5 plus TOn 0.2 and TOff 0.8.
    /// </summary>
    private void AddDefaultConditions()
    {
      var condition23 = new OutContactCondition(0, 1, true);
      condition23.ListOutContacts.Add(new OutContact(0, 0, true));
      Conditions.Add(condition23);
      var condition24 = new OutContactCondition(1, 2, true);
      condition24.ListOutContacts.Add(new OutContact(1, 0, true));
      condition24.ListOutContacts.Add(new OutContact(2, 1, true));
      for (int i = 0; i < 3; i++) condition24.ListInContacts.Add(new InContact(i, 0, true));
      Conditions.Add(condition24);
      var condition25 = new OutContactCondition(2, 3, true);
      condition25.TOn = 0.2;
      condition25.TOff = 0.8;
      condition25.ListOutContacts.Add(new OutContact(3, 1, true));
      condition25.ListOutContacts.Add(new OutContact(4, 0, true));
      for (int i = 3; i < 6; i++) condition25.ListInContacts.Add(new InContact(i, 0, true));
      Conditions.Add(condition25);
    }


    public XElement GetXElement
    {
      get
      {
        try
        {
          var els = new ItemsList<OutContactCondition>(Conditions).GetXElement("OutContactsConditions");
          if (els != null)
            els.Add(new XAttribute("Enabled", IsEnabled));
          return els;
        }
        catch (Exception) { return null; }
      }
    }

    private bool LoadConditions(XElement el)
    {

      try
      {
        // Clearing comes first, so a null element or a parse failure leaves an empty list rather
        // than stale entries.
        Conditions.Clear();
        if (el == null) return false;

        // OrderBy sorts on the Index attribute before anything is added, so Index values 2, 0, 1
        // load as 0, 1, 2. A missing or non-numeric Index throws, and the catch turns that into
        // false with the list still empty.
        var els = el.Elements("OutContactsCondition").OrderBy(el2 => int.Parse(el2.Attribute("Index").Value));
        if (els == null) return false;
        foreach (var e in els)
        {
          Conditions.Add(new OutContactCondition(e));
        }
        return true;
      }
      catch (Exception) { return false; }
    }

    public bool LoadFromXElement(XElement el)
    {
      try
      {
        if (el == null) return false;
        el = el.Element("OutContactsConditions");
        if (el == null) return false;
        // Enabled falls back to true when the attribute is missing or is not a valid boolean.
        IsEnabled = true;
        bool bVal = false;
        var attr = el.Attribute("Enabled");
        if (attr != null && bool.TryParse(attr.Value, out bVal))
          IsEnabled = bVal;
        return LoadConditions(el);
      }
      catch { return false; }
    }

  }
}
