/*
 * Keeps the ordered list of banks together with a name, a title and the index of the selected
 * bank. A new instance starts with four default banks or an empty list. Loading from a Banks XML
 * element replaces the list, sorted by each bank's Index, and falls back to the defaults on
 * failure. Saving writes the name, the selected index and each bank's own element, in full or in
 * its Retom form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace QuaneDor.Sequencer.Model
{
  using Core;

  public class Banks
  {
    public string Name { get; set; }
    public string Title { get; set; }
    public int SelectedBankIndex { get; set; }
    public event EventHandler BanksChanged;

    /// <summary>
    /// Each get builds four new Bank objects with indices 0 to 3.
    /// </summary>
    private List<Bank> DefaultBanks
    {
      get
      {
        return new List<Bank>
        {
          new Bank(0, 1),
          new Bank(1, 1.1),
          new Bank(2, 1.2),
          new Bank(3, 1.3)
        };
      }
    }

    public int BanksCount
    {
      get { return BanksList.Count; }
    }

    private List<Bank> _banksList;
    public List<Bank> BanksList
    {
      get
      {
        return _banksList;
      }
      set { _banksList = value; }
    }

    public Banks(bool setDefaut = true)
    {
        Name = "Test1";
        Title = "Test1";
      // With setDefaut false the list is empty, and SelectedBankIndex 0 points at no bank.
      if (setDefaut)
      {
        SetDefaultValues();
      }
      else
      {
        _banksList = new List<Bank>();
        SelectedBankIndex = 0;
        AddEventHahdlersForAllBanks();
      }
      
    }

    public Banks(Banks val)
    {
      Name = val.Name;
      Title = val.Title;
      // Shallow copy: a new list that holds the same Bank objects.
      _banksList = new List<Bank>(val._banksList);
      SelectedBankIndex = val.SelectedBankIndex;
      AddEventHahdlersForAllBanks();
    }
    /* Constructors */

    public Banks(XElement elRoot)
      : this(true)
    {
      // If elRoot has no Banks child, the four default banks remain.
      LoadFromRoot(elRoot);
    }

    private void SetDefaultValues()
    {
      Name = "Test1";
      Title = "Test1";
      _banksList = new List<Bank>(DefaultBanks);
      SelectedBankIndex = 0;
      AddEventHahdlersForAllBanks();
    }

    private void OnBanksChanged(object sender, EventArgs e)
    {
      if (BanksChanged != null)
      {
        // Raises BanksChanged with this as the sender and null arguments, whatever sender came in.
        BanksChanged(this, null);
      }
    }

    private void OnBankChanged(object sender, EventArgs e)
    {
      OnBanksChanged(this, null);
    }

    /* Load data from config */
    private bool LoadItems(XElement el)
    {
      try
      {
        _banksList.Clear();
        // Sorting is deferred until Count() enumerates, so a missing or non-integer Index throws
        // there and the method returns false. With zero Bank children the list is empty and true
        // is returned.
        var tmpBanks = el.Elements(Constants.Bank).OrderBy(el2 => int.Parse(el2.Attribute(Constants.Index).Value));

        var count = tmpBanks.Count();

        if (tmpBanks == null)
        {
          return false;
        }
        count = 0;
        foreach (var tmpBank in tmpBanks)
        {
          _banksList.Add(new Bank(tmpBank));
          ++count;
        }
        AddEventHahdlersForAllBanks();
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    private void AddEventHahdlersForAllBanks()
    {
    }

    public bool LoadFromXElement(XElement el)
    {
      int a = 0;
      try
      {
        SelectedBankIndex = 0;
        // A null el throws here, and the catch restores the defaults.
        if (el.Name != Constants.Banks)
        {
          SetDefaultValues();
          return false;
        }

        // Name
        var xAttr = el.Attribute(Constants.Name);
        // Name keeps its value when the attribute is missing; Title is neither read nor written.
        if (xAttr != null) Name = xAttr.Value;

        // SelectedBankIndex
        xAttr = el.Attribute(Constants.SelectedBankIndex);
        if (xAttr != null && int.TryParse(xAttr.Value, out a))
        {
          SelectedBankIndex = a;
        }

        if (!LoadItems(el))
        {
          SetDefaultValues();
          return false;
        }

        // An out-of-range selection resets to 0: with 5 banks and a stored 7, bank 0 is selected;
        // with no banks it stays 0.
        if (SelectedBankIndex < 0 || SelectedBankIndex >= BanksList.Count)
        {
          SelectedBankIndex = 0;
        }

        return true;
      }
      catch
      {
        SetDefaultValues();
        return false;
      }
    }

    public bool LoadFromRoot(XElement elRoot)
    {
      var el = elRoot.Element(Constants.Banks);
      // Returns false and leaves the banks unchanged when elRoot has no Banks child.
      if (el == null) return false;
      return LoadFromXElement(el);
    }
    /* Load data from config */

    public XElement GetXElement
    {
      get
      {
        try
        {
          // A null Name makes XAttribute throw, so the getter returns null.
          var element = new XElement(Constants.Banks, 
            new XAttribute(XName.Get(Constants.Name), Name),
            new XAttribute(XName.Get(Constants.SelectedBankIndex), SelectedBankIndex)
            );

          foreach (var bank in BanksList)
          {
            element.Add(bank.GetXElement);
          }
          return element;
        }
        catch
        {
          return null;
        }
      }
    }

    public XElement GetXElementForRetom
    {
      get
      {
        try
        {
          var element = new XElement(Constants.Banks,
            new XAttribute(XName.Get(Constants.Name), Name),
            new XAttribute(XName.Get(Constants.SelectedBankIndex), SelectedBankIndex)
            );

          foreach (var bank in BanksList)
          {
            element.Add(bank.GetXElementForRetom);
          }
          return element;
        }
        catch
        {
          return null;
        }
      }
    }
    /* Save data to config */

    /* Common methods */
    public List<string> AllNames
    {
        get
        {
            return new List<string>(from tmpBank in _banksList
                select tmpBank.Name);
        }
    }

    public void Add(Bank bank)
    {
      BanksList.Add(bank);
    }

    public void Insert(int index, Bank bank)
    {
      try
      {
        // A negative index appends the bank at the end.
        if (index < 0)
        {
          BanksList.Add(bank);
          return;
        }
        // An index greater than the count throws and the exception is swallowed, so the bank is
        // not added.
        BanksList.Insert(index, bank);
      }
      catch (Exception)
      {
      }
    }

    public void Delete(Bank bank)
    {
      BanksList.Remove(bank);
      // Clamps the selection to the last bank: with 3 banks and index 2 selected, one delete
      // leaves 2 banks with index 1 selected; emptying the list gives -1.
      if (SelectedBankIndex >= BanksList.Count)
      {
        SelectedBankIndex = BanksList.Count - 1;
      }
    }

    public void UpdateBank(Bank bank)
    {
    }
    /* Common methods */

  } // Banks
}
