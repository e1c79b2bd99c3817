/*
 * Groups a bank's analog setup: a Type number, the independent channel list and the fault values.
 * It is saved as an Analog element with Outputs and Faults children and loaded back from the
 * Analog child of a Bank element.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace QuaneDor.Sequencer.Model
{
  using Core;

  public class AnalogValues
  {
    /* Constructors */
    private void SetDefaultValues()
    {
      Type = 0;
      IndependendValues = new AnalogChannels();
      FaultValues = new Faults();
    }

    public AnalogValues()
    {
      SetDefaultValues();
    }

    public AnalogValues(AnalogValues val)
    {
      Type = val.Type;
      // Builds new containers; the new AnalogChannels still shares its channel objects with val.
      IndependendValues = new AnalogChannels(val.IndependendValues);
      FaultValues = new Faults(val.FaultValues);
    }
    /* Constructors */

    /* Properties */
    public int Type { get; set; }
    public AnalogChannels IndependendValues { get; set; }
    public Faults FaultValues { get; set; }

    public XElement GetXElement
    {
      get
      {
        try
        {
          var element = new XElement(Constants.Analog, new XAttribute(Constants.Type, Type.ToString()));
          if (element == null) return null;
          // XElement.Add ignores null, so a child whose GetXElement failed is simply left out.
          element.Add(IndependendValues.GetXElement);
          element.Add(FaultValues.GetXElement);

          return element;
        }
        catch (Exception)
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
          var element = new XElement(Constants.Analog, new XAttribute(Constants.Type, Type.ToString()));
          if (element == null) return null;
          // Same as GetXElement but without the Faults child.
          element.Add(IndependendValues.GetXElement);

          return element;
        }
        catch (Exception)
        {
          return null;
        }
      }
    }
    /* Properties */

    /* Load data from config */
    public bool LoadFromXElement(XElement el)
    {
      try
      {
        // Expects the Bank element, not Analog itself; a wrong or missing element resets
        // everything to defaults.
        if (el == null || el.Name != Constants.Bank)
        {
          SetDefaultValues();
          return false;
        }

        el = el.Element(Constants.Analog);
        if (el == null)
        {
          SetDefaultValues();
          return false;
        }

        // Type
        int nVal;
        XAttribute attr = el.Attribute(Constants.Type);
        // Type falls back to 0 when the attribute is missing or not an integer.
        Type = ((attr != null && int.TryParse(attr.Value, out nVal)) ? nVal : 0);

        // A missing Outputs child makes the channel list fall back to its six defaults.
        IndependendValues.LoadFromXElement(el.Element(Constants.Outputs));
        FaultValues.LoadFromXElement(el.Element(Constants.Faults));

        return true;
      }
      catch
      {
        // An exception returns false without resetting, so anything already loaded is kept.
        return false;
      }
    }
    /* Load data from config */
  } // AnalogValues 
}
