using System;
using System.ComponentModel;

namespace Ralvevel.Frameworks.Relay.Models.Transformers
{
  /// <summary>
  /// Измерительный трансформатор: описание (обозначение номинала), первичное и вторичное значения.
  /// IsNominal - уставки задаются в долях номинала (вторичного значения), иначе в абсолютных единицах.
  /// Неизменяемый объект; равенство - по всем полям.
  /// </summary>
  [TypeConverter(typeof(AnalogTransformerTypeConverter))]
  public class AnalogTransformer
  {
    public AnalogTransformer()
      : this(string.Empty, 1, 1, false)
    {
    }

    public AnalogTransformer(string description, double primary, double secondary, bool isNominal = true)
    {
      Description = description ?? string.Empty;
      Primary = primary;
      Secondary = secondary;
      IsNominal = isNominal;
    }

    public string Description { get; private set; }

    public double Primary { get; private set; }

    public double Secondary { get; private set; }

    public bool IsNominal { get; private set; }

    public override bool Equals(object obj)
    {
      var other = obj as AnalogTransformer;
      return other != null && other.Description == Description && other.Primary.Equals(Primary) && other.Secondary.Equals(Secondary) && other.IsNominal == IsNominal;
    }

    public override int GetHashCode()
    {
      return Description.GetHashCode() ^ Primary.GetHashCode() ^ (Secondary.GetHashCode() << 1) ^ IsNominal.GetHashCode();
    }

    public override string ToString()
    {
      return new AnalogTransformerTypeConverter().ConvertToString(this);
    }
  }
}
