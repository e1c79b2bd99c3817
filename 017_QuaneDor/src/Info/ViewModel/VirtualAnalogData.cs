/*
 * Holds one parameter of a grouped channel stored in base units and shown multiplied by a ratio.
 * Min and Max convert in both directions, so setting Min to 10 with a ratio of 2 stores 5 and
 * reads back 10. HardMin and HardMax are stored limits; when they are set, Min is raised or Max is
 * lowered to fit. The ratio is written as a Ratio child element before the base data and read back
 * in ParseXmlElement.
 */
namespace QuaneDor.Info.ViewModel
{
    using RetBase.NotifyPropertyChanged;
    using QuaneDor.Info.Base;
    using System.Xml;

    /// <summary>
    /// Характеристики группового канала
    /// </summary>
    public class VirtualAnalogData:AnalogData 
    {
        private double _hardMax;
        private double _hardMin;
        /// <summary>
        /// Saved and restored around each base setter call in Min, Max and Value.
        /// </summary>
        private bool _isLocked;

        /// <summary>
        /// Минимальное измереняемое значение
        /// </summary>
        [NoMagic]
        public override double Min
        {
            get
            {
                return base.Min*_ratio;
            }
            set
            {
                // The old flag is saved, the flag stays set during the base assignment, and then
                // the old value is put back.
                bool gt;
                lock (this)
                {
                    gt = _isLocked;
                }
                _isLocked = true;
                // Stored in base units, so the getter's multiply gives back the value that was
                // set.
                base.Min = value/_ratio;
                lock (this)
                {
                    _isLocked = gt;
                }
            }
        }

        /// <summary>
        /// Максимальное измереняемое значение
        /// </summary>
        [NoMagic]
        public override double Max
        {
            get
            {
                return base.Max*_ratio;
            }
            set
            {
                bool gt;
                lock (this)
                {
                    gt = _isLocked;
                }
                _isLocked = true;
                // Converted back to base units like Min.
                base.Max = value/_ratio;
                lock (this)
                {
                    _isLocked = gt;
                }
            }
        }

        /// <summary>
        /// Вычисленное значение, по сумме всех ретомов 
        /// </summary>
        [Value(true)]
        [NoMagic]
        public override double Value
        {
            get
            {
                // Unlike Min and Max, Value is not scaled by the ratio here.
                return base.Value;
            }
            set
            {
                bool gt;
                lock (this)
                {
                    gt = _isLocked;
                }
                _isLocked = true;
                base.Value = value;
                lock (this)
                {
                    _isLocked = gt;
                }
            }
        }

        /// <summary>
        /// Окончательный минимальный предел, по результату работы итого ретома
        /// </summary>
        public double HardMin
        {
            get { return _hardMin*_ratio; }
            set
            {
                // The comparison uses the scaled getter, so the new value is compared in the same
                // units.
                if (HardMin != value)
                {
                    _hardMin = value/_ratio;
                    RaisePropertyChanged("HardMin");
                    // Raising the hard minimum pulls Min up to it through the scaling Min setter.
                    if (Min < value)
                    {
                        Min = value;
                    }
                }
            }
        }

        /// <summary>
        /// Окончательный максимальный предел, по результату работы итого ретома
        /// </summary>
        public double HardMax
        {
            get { return _hardMax*_ratio; }
            set
            {
                if (HardMax != value)
                {
                    _hardMax = value/_ratio;
                    RaisePropertyChanged("HardMax");
                    // Lowering the hard maximum pulls Max down to it.
                    if (Max > value)
                    {
                        Max = value;
                    }
                }
            }
        }

        /// <summary>
        /// Отношение максимального значения данного параметра к максимальному значению общего канала
        /// </summary>
        public double Ratio
        {
            get { return _ratio; }
            set
            {
                if (_ratio != value)
                {
                    _ratio = value;
                    RaisePropertyChanged("Ratio");
                    // HardMax, HardMin, Max and Min are all multiplied by the ratio, so their
                    // shown values change with it.
                    RaisePropertyChanged("HardMax");
                    RaisePropertyChanged("HardMin");
                    RaisePropertyChanged("Max");
                    RaisePropertyChanged("Min");
                }
            }
        }

        /// <summary>
        /// 1 means no scaling.
        /// </summary>
        private double _ratio = 1;

        /// <summary>
        /// Конструктор
        /// </summary>
        public VirtualAnalogData(AnalogInfo parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Записывает XML.
        /// </summary>
        /// <param name="writer"></param>
        public override void WriteXml(XmlWriter writer)
        {
            // Written as a child element ahead of the base data; ParseXmlElement reads it back.
            writer.WriteStartElement("Ratio");
            writer.WriteValue(_ratio);
            writer.WriteEndElement();
            base.WriteXml(writer);
        }

        /// <summary>
        /// Парсит XML элемент.
        /// </summary>
        /// <param name="reader"></param>
        protected override void ParseXmlElement(XmlReader reader)
        {
            switch (reader.LocalName)
            {
                case "Ratio":
                    reader.ReadStartElement();
                    // Assigned to the field directly, so the setter's HardMax, HardMin, Max and
                    // Min notifications are not raised.
                    _ratio = reader.ReadContentAsDouble();
                    reader.ReadEndElement();
                    RaisePropertyChanged("Ratio");
                    break;
                default:
                    base.ParseXmlElement(reader);
                    break;
            }
        }
    }
}
