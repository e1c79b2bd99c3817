/*
 * Converts a source type to a boolean telling whether it equals the enum given as the converter
 * parameter.
 */
using System;
using System.Globalization;
using QuaneDor.Info.Base;
using DranoVan.Windows.Base;

namespace DalriRex.AnalogOutput.Converters
{
    public class AnalogDataTypeSelectorConverter : ConvertorBase
    {
        public AnalogDataTypeSelectorConverter():base()
        {

        }
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (SourceTypeEnum)value == (SourceTypeEnum) parameter;
        }
    }
}
