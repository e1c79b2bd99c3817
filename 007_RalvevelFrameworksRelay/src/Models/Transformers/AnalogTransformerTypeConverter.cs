/*
 * Converts an AnalogTransformer to and from one semicolon-joined text holding description,
 * primary, secondary and nominal flag, in that order.
 */
using System;
using Ralvevel.Frameworks.Relay.ComponentModel;
using System.ComponentModel;

namespace Ralvevel.Frameworks.Relay.Models.Transformers
{
  public class AnalogTransformerTypeConverter : TextGenericTypeConverter<AnalogTransformer>
  {
    protected override AnalogTransformer ConvertGenericFromText(string stringValue)
    {
      var items = stringValue.Split(';');
      // Any other part count, such as a description that itself contains a semicolon, or any
      // failed number or bool parse, yields null rather than throwing.
      if (items.Length == 4)
      {
        var name = items[0];
        double primary;
        double secondary;
        bool nominal;
        var convertionPrimary = items[1].TryConvertToDouble(out primary);
        var convertionSecondary = items[2].TryConvertToDouble(out secondary);
        var convertionNominal = items[3].TryConvert<bool>(out nominal);
        if (convertionPrimary && convertionSecondary && convertionNominal)
          return new AnalogTransformer(name, primary, secondary, nominal);
      }
      return null;
    }
    protected override string ConvertGenericToText(AnalogTransformer value)
    {
      // The field order here must match the split indices used when reading back.
      return String.Join(";", new[] { value.Description, value.Primary.ConvertToString(), value.Secondary.ConvertToString(), value.IsNominal.ConvertToString() });
    }
  }
}
