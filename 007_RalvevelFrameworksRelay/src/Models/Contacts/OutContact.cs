/*
 * Holds an output contact as a Number and a NormalOpen flag, with changes routed through
 * SetStructureProperty and copies made by Clone.
 */
using System;
using Ralvevel.Frameworks.Relay.Xaml;
using Ralvevel.Frameworks.Relay.Xaml.Windows.ViewModel;
using Ralvevel.Frameworks.Relay.ComponentModel;
using System.ComponentModel;

namespace Ralvevel.Frameworks.Relay.Models.Contacts
{
  [TypeConverter(typeof (OutContactTypeConverter))]
  public class OutContact : NotificationBaseStructure, ICloneable
  {
    public OutContact()
    {
    }

    public OutContact(int number, bool normalopen)
    {
      _Number = CoerceData(number);
      _NormalOpen = normalopen;
    }

    public int Number
    {
      get { return _Number; }
      set
      {
        this.SetStructureProperty("Number", CoerceData(value), ref _Number);
      }
    }

    public bool NormalOpen
    {
      get { return _NormalOpen; }
      set
      {
        this.SetStructureProperty("NormalOpen", value, ref _NormalOpen);
      }
    }

    /// <summary>
    /// Clamps the number to at least 1, so the constructor and the setter turn 0 or -5 into 1; the
    /// field default of 1 keeps the same floor.
    /// </summary>
    static int CoerceData(int value)
    {
      return Math.Max(value, 1);
    }
    int _Number = 1;
    bool _NormalOpen = true;

    public object Clone()
    {
      return new OutContact(_Number, _NormalOpen);
    }
  }
}
