/*
 * Holds the ordered bank switch conditions and the flag that allows switching from contacts, and
 * converts them to and from a BankSwitchConditions XML element. LoadFromXElement reads the flag,
 * then rebuilds the list from BankSwitchCondition children sorted by Index. GetXElement writes the
 * same names back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using QuaneDor.Sequencer.Core;

namespace QuaneDor.Sequencer.Model
{
  public class SwitchConditions
  {
    public bool IsEnabledSwitchFromContacts { get; set; }
    public List<SwitchCondition> Conditions { get; set; }

    public SwitchConditions(bool addContactMaskConditions = false)
    {
      IsEnabledSwitchFromContacts = true;
      // Every new set begins with one default condition at index 0. The optional mask conditions
      // follow at indices 1 and 2.
      Conditions = new List<SwitchCondition> { new SwitchCondition() };
      if (addContactMaskConditions) AddContactMaskConditions();
    }

    public SwitchConditions(SwitchConditions val)
    {
      IsEnabledSwitchFromContacts = val.IsEnabledSwitchFromContacts;
      Conditions = new List<SwitchCondition>(val.Conditions);
    }

    /// <summary>
    /// Index 1 is an OR mask over input contacts 0–2, and index 2 is an AND mask over inputs 3–5.
    /// </summary>
    private void AddContactMaskConditions()
    {
      var condition = new SwitchCondition(1, (int)emBankSwitchContidionType.OrContactsMask, true);
      for (int i = 0; i < 3; i++) condition.ListContacts.Add(new InContact(i, 0, true));
      Conditions.Add(condition);
      var condition2 = new SwitchCondition(2, (int)emBankSwitchContidionType.AndContactsMask, true);
      for (int i = 3; i < 6; i++) condition2.ListContacts.Add(new InContact(i, 0, true));
      Conditions.Add(condition2);

    }

    public XElement GetXElement
    {
      get
      {
        try
        {
          var els = new ItemsList<SwitchCondition>(Conditions).GetXElement("BankSwitchConditions");
          if (els != null)
            els.Add(new XAttribute("BankSwitchFromContacts", IsEnabledSwitchFromContacts));
          return els;
        }
        catch (Exception) { return null; }
      }
    }

    private bool LoadSwitchConditions(XElement el)
    {
      try
      {
        // Clearing happens before the null check, so a failed load also drops the default
        // condition the constructor added.
        Conditions.Clear();
        if (el == null) return false;

        var els = el.Elements("BankSwitchCondition").OrderBy(el2 => int.Parse(el2.Attribute("Index").Value));
        if (els == null) return false;
        foreach (var e in els)
        {
          Conditions.Add(new SwitchCondition(e));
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
        el = el.Element("BankSwitchConditions");
        if (el == null) return false;
        // The flag falls back to true when the attribute is missing or can't be parsed.
        IsEnabledSwitchFromContacts = true;
        bool bVal = false;
        var attr = el.Attribute("BankSwitchFromContacts");
        if (attr != null && bool.TryParse(attr.Value, out bVal))
          IsEnabledSwitchFromContacts = bVal;
        return LoadSwitchConditions(el);
      }
      catch { return false; }
    }

  }
}
