/*
 * Filters a collection of digital outputs or digital inputs down to the channels of the type named
 * in the converter parameter. The parameter text is parsed into DigitalIOTypeEnum. SAT, SP and DP
 * are handled as one group, and any other type matches only itself. A value that is neither
 * collection type gives null.
 */
using System;
using System.Linq;
using RetBase.NotifyPropertyChanged;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using DranoVan.Windows.Base;

namespace DranoVan.RetomConfig.Converters {
    internal class DigitalChanelConverter : ConvertorBase<DigitalChanelConverter> {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            DigitalIOTypeEnum chanelType;
            // If parsing fails, chanelType keeps the enum's default value and the filter runs with
            // that value.
            Enum.TryParse((string)parameter, out chanelType);

            var doutput = value as ObservableCollectionEx<DigitalOutputInfo>;

            if (doutput != null) {
                switch (chanelType) {
                    case DigitalIOTypeEnum.SAT:
                    case DigitalIOTypeEnum.SP:
                    case DigitalIOTypeEnum.DP:
                        // The grouped filter matches SP and DP channels only, so asking for SAT
                        // returns the SP and DP channels.
                        return doutput.Where(chanel => chanel.ChanelType == DigitalIOTypeEnum.SP || chanel.ChanelType == DigitalIOTypeEnum.DP);
                    default:
                        return doutput.Where(chanel => chanel.ChanelType == chanelType);
                }
            }

            var dinput = value as ObservableCollectionEx<DigitalInputInfo>;
            
            if (dinput != null) {
                switch (chanelType) {
                    case DigitalIOTypeEnum.SAT:
                    case DigitalIOTypeEnum.SP:
                    case DigitalIOTypeEnum.DP:
                        return dinput.Where(chanel => chanel.ChanelType == DigitalIOTypeEnum.SP || chanel.ChanelType == DigitalIOTypeEnum.DP);
                    default:
                        return dinput.Where(chanel => chanel.ChanelType == chanelType);
                }
            }
            return null;
        }
    }
}
