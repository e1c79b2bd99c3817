/*
 * Scales one parameter of a grouped channel by a ratio and derives its hard limits from the
 * parent's child channels. HardMin and HardMax find which of the parent's Magnitude, Phase or Freq
 * this object is, take the matching data from each non-null child, and fold their limits using the
 * parent's Union mode. Max, Min, Value and Step return the base values times the ratio. The ratio
 * is kept in a Ratio XML attribute, read and written before the base serialization.
 */
namespace QuaneDor.Info.ViewModel
{
    using RetBase.NotifyPropertyChanged;
    using QuaneDor.Info.Base;
    using RetBase.Log;
    using System;
    using System.Globalization;
    using System.Xml;

    /// <summary>
    /// Характеристики группового канала
    /// </summary>
    /// <typeparam name="T">Тип входящих аналоговых характеристик</typeparam>
    public class VirtualAnalogData<T> : AnalogData where T : class, IAnalogInfo
    {
        /// <summary>
        /// Отношение максимального значения данного параметра к максимальному значению общего канала
        /// </summary>
        private double _ratio = 1;

        #region ctor

        /// <summary>
        /// Конструктор
        /// </summary>
        public VirtualAnalogData()
            : this(null, null)
        { }

        /// <summary>
        /// Конструктор
        /// </summary>
        public VirtualAnalogData(AnalogInfo parent)
            : this(parent, null)
        { }

        /// <summary>
        /// Конструктор
        /// </summary>
        public VirtualAnalogData(AnalogInfo parent, IAnalogData model, bool CheckMinMax=true)
            : base(parent, model, CheckMinMax)
        {
        }

        #endregion //ctor

        /// <summary>
        /// Окончательный минимальный предел, по результату работы итого ретома
        /// </summary>
        public double HardMin
        {
            get
            {
                // Without a virtual parent there are no child channels to combine, so the limit is
                // undefined (NaN).
                if (Parent == null || !(Parent is IVirtualAnalogInfo<T>))
                    return Double.NaN;
                var virtualParent = (Parent as IVirtualAnalogInfo<T>);
                var combinedMin = Double.NaN;
                // The first non-null child seeds the result and later children are folded in, so
                // with no usable children NaN is returned. Example for Parallel with child
                // minimums 1 and 3: seed 1, then Max(1, 3) = 3.
                foreach (var chanel in virtualParent.ChildChanels)
                {
                    if (chanel == null)
                        continue;
                    IAnalogData childData = null;
                    // The parent exposes three data objects; comparing references picks the
                    // child's data of the same kind as this one.
                    if (Parent.Magnitude == this)
                    {
                        childData = chanel.Magnitude;
                    }
                    else if (Parent.Phase == this)
                    {
                        childData = chanel.Phase;
                    }
                    else if (Parent.Freq == this)
                    {
                        childData = chanel.Freq;
                    }

                    // NaN marks that no child has been seen yet, so the first child's Min is taken
                    // as is.
                    if (Double.IsNaN(combinedMin))
                        combinedMin = childData.Min;
                    else
                    {
                        switch (((IVirtualAnalogInfo<T>)Parent).Union)
                        {
                            // None keeps the first child's value and ignores the rest.
                            case AnalogDataUnionEnum.None:
                                break;
                            case AnalogDataUnionEnum.Parallel:
                                // Parallel takes the highest of the minimums, the narrowest common
                                // lower bound.
                                combinedMin = Math.Max(combinedMin, childData.Min);
                                break;
                            case AnalogDataUnionEnum.Summ:
                                // Summ keeps the lowest minimum.
                                combinedMin = Math.Min(combinedMin, childData.Min);
                                break;
                            case AnalogDataUnionEnum.Mul:
                            // Mul and Sub both multiply, e.g. minimums 2 and 3 give 6.
                            case AnalogDataUnionEnum.Sub:
                                combinedMin *= childData.Min;
                                break;
                            default:
                                break;
                        }
                    }
                }
                // The combined limit is in child units and is scaled into this channel's units;
                // NaN stays NaN.
                return combinedMin*_ratio;
            }
        }

        /// <summary>
        /// Окончательный максимальный предел, по результату работы итого ретома
        /// </summary>
        public double HardMax
        {
            get
            {
                // Same guard as HardMin: no virtual parent gives NaN.
                if (Parent == null || !(Parent is IVirtualAnalogInfo<T>))
                    return Double.NaN;
                var virtualParent = (Parent as IVirtualAnalogInfo<T>);
                var combinedMax = Double.NaN;
                foreach (var chanel in virtualParent.ChildChanels)
                {
                    // As in HardMin, null children are skipped here.
                    if (chanel == null)
                        continue;
                    IAnalogData childData = null;
                    // Same reference match as in HardMin, picking Magnitude, Phase or Freq of each
                    // child.
                    if (Parent.Magnitude == this)
                    {
                        childData = chanel.Magnitude;
                    }
                    else if (Parent.Phase == this)
                    {
                        childData = chanel.Phase;
                    }
                    else if (Parent.Freq == this)
                    {
                        childData = chanel.Freq;
                    }
                    // The first child's Max seeds the result.
                    if (Double.IsNaN(combinedMax))
                        combinedMax = childData.Max;
                    else
                    {
                        switch (((IVirtualAnalogInfo<T>)Parent).Union)
                        {
                            case AnalogDataUnionEnum.None:
                                break;
                            case AnalogDataUnionEnum.Parallel:
                                // Parallel takes the lowest of the maximums.
                                combinedMax = Math.Min(combinedMax, childData.Max);
                                break;
                            case AnalogDataUnionEnum.Summ:
                                // Summ adds the maximums: 10 and 20 give 30, and with a ratio of
                                // 0.5 the result is 15.
                                combinedMax += childData.Max;
                                break;
                            case AnalogDataUnionEnum.Mul:
                            case AnalogDataUnionEnum.Sub:
                                // Mul and Sub both multiply the maximums.
                                combinedMax *= childData.Max;
                                break;
                            default:
                                break;
                        }
                    }
                }
                return combinedMax * _ratio;
            }
        }

        /// <summary>
        /// Отношение максимального значения данного параметра к максимальному значению общего канала
        /// </summary>
        public double Ratio
        {
            // Read-only here; the value changes only through ReadXml.
            get { return _ratio; }
        }

        /// <summary>
        /// Максимальное измереняемое значение
        /// </summary>
        public override double Max
        {
            get
            {
                // Ratio 2 and a base Max of 5 give 10.
                return base.Max*_ratio;
            }
        }
        /// <summary>
        /// Минимальное измереняемое значение
        /// </summary>
        public override double Min
        {
            get
            {
                return base.Min * _ratio;
            }
           
        }
        /// <summary>
        /// Вычисленное значение, по сумме всех ретомов 
        /// </summary>
        public override double Value
        {
            get
            {
                // Value is scaled the same way as the limits.
                return base.Value * _ratio;
            }
        }
        /// <summary>
        /// Шаг изменения значения
        /// </summary>
        public override double Step
        {
            get
            {
                // The step is scaled too, so steps stay proportional to the scaled range.
                return base.Step * _ratio;
            }
        }

        /// <summary>
        /// Производит считывание данных из XML
        /// </summary>
        /// <param name="reader">Считывающий объект</param>
        public override void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();
            try
            {
                // The ratio is an attribute, so it must be read before base.ReadXml moves the
                // reader into the element content.
                var dcstr = reader["Ratio"];
                if (!String.IsNullOrEmpty(dcstr))
                {
                    double parsed;
                    _ratio = Double.TryParse(dcstr, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed)
                        ? parsed
                        : Convert.ToDouble(dcstr);
                }
            }
            catch (Exception ec)
            {
                // A failed parse is logged and the ratio keeps its previous value; base reading
                // still goes ahead.
                Logging.LogWriteException<VirtualAnalogData<T>>(ec);
            }
            base.ReadXml(reader);
        }

        /// <summary>
        /// Парсит XML элемент.
        /// </summary>
        /// <param name="reader"></param>
        protected override void ParseXmlElement(XmlReader reader)
        {
            switch (reader.LocalName)
            {
                default:
                    // No elements of its own, so every element goes to the base parser.
                    base.ParseXmlElement(reader);
                    break;
            }
        }

        /// <summary>
        /// Записывает данные в XML
        /// </summary>
        /// <param name="writer">Записывающий объект</param>
        public override void WriteXml(XmlWriter writer)
        {
            // XmlWriter accepts attributes only before element content, so the Ratio attribute is
            // written before base.WriteXml adds anything.
            writer.WriteAttributeString("Ratio", Convert.ToString(this.Ratio, CultureInfo.InvariantCulture));

            base.WriteXml(writer);
        }
    }
}
