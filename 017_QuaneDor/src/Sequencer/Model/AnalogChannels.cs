/*
 * Models analog output channels. Each AnalogChannel adds type, phase, amplitude, angle and
 * frequency to the common BaseItem fields and round-trips them through an Output XML element.
 * AnalogChannels holds the ordered list that is loaded from or saved to an Outputs element.
 * Loading starts from defaults and overwrites whatever attributes are present. A failed list load
 * falls back to the six default channels.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Linq;
using System.Xml.Linq;

namespace QuaneDor.Sequencer.Model
{
  using Core;

  public class AnalogChannel : BaseItem, IItem
  {
    private double _amp;
    private double _angle;

    public int Type { get; set; }
    public int Phase { get; set; }
    public int? DataType { get; set; }
    public int? StepsCount { get; set; }

    /// <summary>
    /// Setting Amp or Angle raises Changed only when the value actually differs.
    /// </summary>
    public double Amp
    {
      get { return _amp; }
      set
      {
        if (_amp != value)
        {
          _amp = value;
          OnChanged();
        }
      }
    }

    public double Angle
    {
      get { return _angle; }
      set
      {
        if (_angle != value)
        {
          _angle = value;
          OnChanged();
        }
      }
    }

    public Complex ComplexVal
    {
      get { return Complex.FromPolarCoordinates(Amp, Angle); }
    }

    public double Freq { get; set; }

    /* Constructors */
    private void SetDefaultValues()
    {
       IsEnabled = true;
      Index = 0;
      Type = (int)emAnalogChannelType.Current;
      Phase = (int)emPhase.A;
      Name = ChanelName(Type, Index);
      Title = ChanelName(Type, Index);
      Amp = DefaultChanelAmp(Type);
      Angle = DefaultChanelAngle(Phase);
      Freq = DefaultFeq();


    }

    private string ChanelName(int type, int phase)
    {
      var typeName = string.Empty;
      // An unknown type leaves the prefix empty; a phase value not defined in emPhase prints as
      // its number, as Enum.ToString does.
      if (type == (int)emAnalogChannelType.Current) typeName = Constants.I;
      if (type == (int)emAnalogChannelType.Voltage) typeName = Constants.U;

      return typeName + ((emPhase)phase).ToString();
    }

    private double DefaultChanelAmp(int type)
    {
      // Current defaults to 1·√2 ≈ 1.414 and voltage to 57.735·√2 ≈ 81.65.
      return type == (int)emAnalogChannelType.Current ? Constants.cstIxx * Constants.cstSqrt2 : Constants.cstUxx * Constants.cstSqrt2;
    }

    private double DefaultChanelAngle(int index)
    {
      // The argument is a phase index: 0 and 3 give 0, 1 gives Account.GtoR(240.0), 2 gives
      // Account.GtoR(120.0), and any other value gives 0.
      switch (index)
      {
        case 0:
          return 0.0;
        case 1:
          return Account.GtoR(240.0);
        case 2:
          return Account.GtoR(120.0);
        case 3:
          return 0.0;
        default:
          return 0.0;
      }
    }

    private double DefaultFeq()
    {
      return Constants.cstNominalFreq;
    }

    public AnalogChannel()
    {
      SetDefaultValues();
    }

    /// <summary>
    /// Copies every field except DataType and StepsCount, which stay null.
    /// </summary>
    public AnalogChannel(AnalogChannel val)
    {
      IsEnabled = val.IsEnabled;
      Index = val.Index;
      Type = val.Type;
      Phase = val.Phase;
      Name = val.Name;
      Title = val.Title;
      Amp = val.Amp;
      Angle = val.Angle;
	  Freq = val.Freq;
    }

    /// <summary>
    /// this() runs first, so the defaults are built and then replaced; here the name is made from
    /// Phase.
    /// </summary>
    public AnalogChannel(int index, int type, int phase)
      : this()
    {
      Index = index;
      Type = type;
      Phase = phase;
      Name = ChanelName(Type, Phase);
      Title = ChanelName(Type, Phase);
      Amp = DefaultChanelAmp(Type);
      Angle = DefaultChanelAngle(Phase);
      Freq = DefaultFeq();
    }

    public AnalogChannel(int index, int type, int phase, Complex val)
      : this()
    {
      Index = index;
      Type = type;
      Phase = phase;
      Name = ChanelName(Type, Phase);
      Title = ChanelName(Type, Phase);
      // Amplitude and angle come from the phasor; Complex.Phase returns the angle in the range -π
      // to π.
      Amp = val.Magnitude;
      Angle = val.Phase;
      Freq = DefaultFeq();
    }

    public AnalogChannel(XElement el)
      : this()
    {
      // Attributes missing from el keep the defaults set by this().
      LoadFromXElement(el);
    }
    /* Constructors */

    public void SetAmplitudeAngle(double amp, double angle)
    {
      // Writes the backing field directly, so an amplitude-only change raises no Changed. The
      // angle is normalized by Account.NormAngle and goes through the setter.
      _amp = amp;
      Angle = Account.NormAngle(angle);
    }

    public void SetAmplitudeAngle(Complex val)
    {
      _amp = val.Magnitude;
      Angle = Account.NormAngle(val.Phase);
    }

    public void Rotate(double angle, bool acw = true)
    {
      // Adds or subtracts angle, normalizes the result, and raises Changed if it differs.
      Angle = Account.NormAngle(_angle + (acw ? angle : -angle));
    }

    public bool LoadFromXElement(XElement el)
    {
      try
      {
        // Rejects any element not named Output and leaves the channel untouched.
        if (el.Name != Constants.Output) return false;

        // Reuses the attr, nVal and dVal scratch fields inherited from BaseItem.
        LoadBaseFromXElement(el);
        // Type
        attr = el.Attribute(Constants.Type);
        // Missing or unparsable values fall back: Type to Current, Phase to A, Amp and Angle to 0,
        // and Freq to 50.
        Type = ((attr != null && int.TryParse(attr.Value, out nVal)) ? nVal : (int)emAnalogChannelType.Current);

        // Phase
        attr = el.Attribute(Constants.Phase);
        Phase = ((attr != null && int.TryParse(attr.Value, out nVal)) ? nVal : (int)emPhase.A);

        // Amp
        attr = el.Attribute(Constants.Amp);
        // double.TryParse here and ToString in GetXElement both use the current culture, so a file
        // reads back correctly only under a matching number format.
        Amp = ((attr != null && double.TryParse(attr.Value, out dVal)) ? dVal : 0);

        // Angle
        attr = el.Attribute(Constants.Angle);
        Angle = ((attr != null && double.TryParse(attr.Value, out dVal)) ? dVal : 0);

        // Freq
        attr = el.Attribute(Constants.Freq);
        Freq = ((attr != null && double.TryParse(attr.Value, out dVal)) ? dVal : Constants.cstNominalFreq);

        return true;
      }
      catch (Exception)
      {
        // After an exception the values read so far stay in place.
        return false;
      }
    }

    public XElement GetXElement
    {
      get
      {
        try
        {
          // Returns null when the base element cannot be built, for example when Name or Title is
          // null.
          var element = GetBaseXElement(Constants.Output);
          if (element == null) return null;

          element.Add(new XAttribute(Constants.Type, Type.ToString()));
          element.Add(new XAttribute(Constants.Phase, Phase.ToString()));
          element.Add(new XAttribute(Constants.Amp, Amp.ToString()));
          element.Add(new XAttribute(Constants.Angle, Angle.ToString()));
          element.Add(new XAttribute(Constants.Freq, Freq.ToString()));
          // The optional attributes are written only when they have a value.
          if (DataType != null) element.Add(new XAttribute(Constants.DataType, DataType.Value.ToString()));
          if (StepsCount != null) element.Add(new XAttribute(Constants.StepsCount, StepsCount.Value.ToString()));

          return element;
        }
        catch (Exception)
        {
          return null;
        }
      }
    }
  }

  public class AnalogChannels
  {
    /* Constructors */
    private void SetDefaultValues()
    {
      Channels = DefaultChannels;
    }

    public AnalogChannels()
    {
      SetDefaultValues();
    }

    public AnalogChannels(AnalogChannels val)
    {
      // Makes a new list that holds the same AnalogChannel objects, so edits to a channel show in
      // both copies.
      Channels = new List<AnalogChannel>(val.Channels);
    }
    /* Constructors */

    /* Properties */
    public List<AnalogChannel> Channels { get; set; }
    public List<AnalogChannel> NullValueChannels
    {
      get
      {
        // Same layout as DefaultChannels but with zero amplitude and angle; each get builds new
        // objects.
        return new List<AnalogChannel>
        {
          new AnalogChannel(0, (int)emAnalogChannelType.Current, (int)emPhase.A) {Amp = 0, Angle = 0 },
          new AnalogChannel(1, (int)emAnalogChannelType.Current, (int)emPhase.B) {Amp = 0, Angle = 0 },
          new AnalogChannel(2, (int)emAnalogChannelType.Current, (int)emPhase.C) {Amp = 0, Angle = 0 },
          new AnalogChannel(4, (int)emAnalogChannelType.Voltage, (int)emPhase.A) {Amp = 0, Angle = 0 },
          new AnalogChannel(5, (int)emAnalogChannelType.Voltage, (int)emPhase.B) {Amp = 0, Angle = 0 },
          new AnalogChannel(6, (int)emAnalogChannelType.Voltage, (int)emPhase.C) {Amp = 0, Angle = 0 }
        };
      }
    }
    public List<AnalogChannel> DefaultChannels
    {
      get
      {
        // Indices 0 to 2 are current and 4 to 6 voltage, on phases A, B and C; index 3 is not
        // used.
        return new List<AnalogChannel>
        {
          new AnalogChannel(0, (int)emAnalogChannelType.Current, (int)emPhase.A),
          new AnalogChannel(1, (int)emAnalogChannelType.Current, (int)emPhase.B),
          new AnalogChannel(2, (int)emAnalogChannelType.Current, (int)emPhase.C),
          new AnalogChannel(4, (int)emAnalogChannelType.Voltage, (int)emPhase.A),
          new AnalogChannel(5, (int)emAnalogChannelType.Voltage, (int)emPhase.B),
          new AnalogChannel(6, (int)emAnalogChannelType.Voltage, (int)emPhase.C)
        };
      }
    }
    /* Properties */

    public XElement GetXElement
    {
      get
      {
        try
        {
          // Delegates to ItemsList with Outputs as the element name.
          return new ItemsList<AnalogChannel>(Channels).GetXElement(Constants.Outputs);
        }
        catch (Exception)
        {
          return null;
        }
      }
    }

    /* Load data from config */
    private bool LoadChannels(XElement el)
    {
      try
      {
        // Clears first, so a null el would leave the list empty; LoadFromXElement handles null
        // before calling this.
        Channels.Clear();
        if (el == null) return false;
        // OrderBy runs only when enumerated. A missing or non-integer Index therefore throws
        // inside the foreach, and the catch restores the defaults, dropping channels already
        // added. With no Output children the list ends empty and true is returned.
        var tmpChannels = el.Elements(Constants.Output).OrderBy(el2 => int.Parse(el2.Attribute(Constants.Index).Value));

        if (tmpChannels == null)
        {
          SetDefaultValues();
          return false;
        }
        foreach (var tmpChannel in tmpChannels)
        {
          Channels.Add(new AnalogChannel(tmpChannel));
        }
        return true;
      }
      catch (Exception)
      {
        SetDefaultValues();
        return false;
      }
    }

    public bool LoadFromXElement(XElement el)
    {
      try
      {
        if (el == null)
        {
          SetDefaultValues();
          return false;
        }

        return LoadChannels(el);
      }
      catch
      {
        SetDefaultValues();
        return false;
      }
    }
    /* Load data from config */
  }

  /*
   * <Output Amp="1" Angle="0.0" />
   **/
}
