/*
 * An analog model for a virtual channel made up of child channels of type T. It holds the children
 * in an observable collection, the way they combine (Union, set to Summ by the constructor) and a
 * virtual type. The parameterless constructor passes default(T) as the parent.
 */
using System.Xml.Schema;
using System.Xml.Serialization;
using RetBase.NotifyPropertyChanged;
using QuaneDor.Info.Base;

namespace QuaneDor.Info.Model
{
    public class VirtualAnalogInfoModel<T> : AnalogInfoModel where T: IAnalogInfo
    {
        #region Свойства
        public ObservableCollectionEx<T> ChildChanels { get; set; }
        public AnalogDataUnionEnum Union { get; set; }
        public VirtualTypeEnum VirtualType { get; set; }
        #endregion

        #region Конструкторы
        public VirtualAnalogInfoModel() : this(default(T))
        {}
        public VirtualAnalogInfoModel(T parent) : base(parent)
        {
            ChildChanels = new ObservableCollectionEx<T>();
            Union = AnalogDataUnionEnum.Summ;
        }
        #endregion
    }
}
