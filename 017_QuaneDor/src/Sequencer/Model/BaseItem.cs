/*
 * Base for configuration items. It holds IsEnabled, Index, Name and Title, reads and writes them
 * as XML attributes, orders items by Index, and raises Changed on request. Derived loaders reuse
 * the protected attr, nVal and dVal fields as scratch space.
 */
using System;
using System.Xml.Linq;

namespace QuaneDor.Sequencer.Model
{
  using Core;

  public class BaseItem : IComparable<BaseItem>
  {
    protected XAttribute attr;
    protected int nVal;
    protected double dVal;

    public bool IsEnabled { get; set; }
    public int Index { get; set; }
    public string Name { get; set; }
    public string Title { get; set; }

    /* Events */
    public event EventHandler Changed;
    /* Events */

    /* Common methods */
    public bool Equals(BaseItem item)
    {
      // Items match on Index alone, whatever their names or values.
      return Index == item.Index;
    }

    public int CompareTo(BaseItem item)
    {
      // Negative when this index is smaller: 2 against 5 gives -3, so lower indices sort first.
      return Index - item.Index;
    }
    /* Common methods */

    public void OnChanged()
    {
      // The sender is the item itself; the event arguments are null.
      if (Changed != null)
        Changed(this, null);
    }

    /* Load data from config */
    public bool LoadBaseFromXElement(XElement el)
    {
      bool bVal = true;
      int iVal;
      try
      {
        // Enabled
        attr = el.Attribute(Constants.Enabled);
        // Each attribute is optional; a missing or unparsable value leaves the current property
        // unchanged. bool.TryParse ignores case, so the "true" or "false" written by
        // GetBaseXElement reads back.
        if (attr != null && bool.TryParse(attr.Value, out bVal))
        {
          IsEnabled = bVal;
        }

        // Item index
        attr = el.Attribute(Constants.Index);
        if (attr != null && int.TryParse(attr.Value, out iVal))
        {
          Index = iVal;
        }

        // Channel name
        attr = el.Attribute(Constants.Name);
        if (attr != null)
        {
          Name = attr.Value.ToString();
        }

        // Channel title
        attr = el.Attribute(Constants.Title);
        if (attr != null)
        {
          Title = attr.Value.ToString();
        }

        return true;
      }
      catch (Exception)
      {
        // Reached, for example, when el is null.
        return false;
      }
    }
    /* Load data from config */

    public XElement GetBaseXElement(string name)
    {
      try
      {
        // XAttribute rejects null values, so a null Name or Title makes this method return null.
        return new XElement(name,
          new XAttribute(Constants.Enabled, IsEnabled),
          new XAttribute(Constants.Index, Index),
          new XAttribute(Constants.Name, Name),
          new XAttribute(Constants.Title, Title)
          );
      }
      catch (Exception)
      {
        return null;
      }
    }

    public BaseItem() { }
  }
}
