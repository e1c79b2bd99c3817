/*
 * An analog output model that passes null as its parent to the AnalogInfoModel constructor.
 */
using RetBase.NotifyPropertyChanged;
using QuaneDor.Info.Base;

namespace QuaneDor.Info.Model
{
    public class AnalogOutputInfoModel : AnalogInfoModel
    {
        public AnalogOutputInfoModel() : base(null) { }
    }
}
