/*
 * Supplies the named CT values offered for a virtual analog output, picked by the output's source
 * type. Two lookup tables are filled by reflection over the public fields of Ret10CTEnum and
 * RetTNCTEnum. Convert puts a single "Manual" entry of 1 in front of the chosen table and returns
 * the combined key/value sequence. A value that is not a VirtualAnalogOutputInfo, or a source type
 * other than Manual or RetTN, gives null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DranoVan.RetomConfig.Enums;
using DranoVan.Windows.Base;

// ReSharper disable once CheckNamespace
namespace DranoVan.RetomConfig.Converters {
    internal class AnalogCTValuesConverter : ConvertorBase<AnalogCTValuesConverter> {
        /// <summary>
        /// Concat puts this entry first, so "Manual" heads every list that Convert returns.
        /// </summary>
        private static readonly Dictionary<string, double> default_dictionary = new Dictionary<string, double>() { { "Manual", 1 } };

        /// <summary>
        /// Filled once, when the class is first used; each field's value is unboxed to double, so
        /// every public field must hold a double.
        /// </summary>
        private static readonly Dictionary<string, double> ret10_dictionary = typeof(Ret10CTEnum).GetFields()
                                                                                                  .ToDictionary(f => f.Name, f => (double)f.GetValue(f));

        private static readonly Dictionary<string, double> rettn_dictionary = typeof(RetTNCTEnum).GetFields()
                                                                                                  .ToDictionary(f => f.Name, f => (double)f.GetValue(f));

        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (value is QuaneDor.Info.VirtualAnalogOutputInfo) {
                switch (((QuaneDor.Info.VirtualAnalogOutputInfo)value).SourceType) {
                    case QuaneDor.Info.Base.SourceTypeEnum.Manual:
                        return default_dictionary.Concat(ret10_dictionary);
                    case QuaneDor.Info.Base.SourceTypeEnum.RetTN:
                        return default_dictionary.Concat(rettn_dictionary);
                }
            }
            return null;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return 1;
        }
    }
}
