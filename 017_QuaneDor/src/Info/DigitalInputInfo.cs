using RetBase.NotifyPropertyChanged;
using RetBase.Tools;
using QuaneDor.Info.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace QuaneDor.Info
{
    /// <summary>
    /// Для дискретных входов.
    /// </summary>
    [MagicAttribute]
    public class DigitalInputInfo : RetomChildNode<DigitalInputInfo>, 
                                    IDigitalData, IHardwareDigitalData
    {
        #region Поля в iDigitalData:
        /// <summary>
        /// Время принудительной блокировки канала.
        /// </summary>
        [System.ComponentModel.Description("Время события")]
        public double Time
        {
            get { return m_dTime; }
            set
            {
                if (m_dTime != value)
                {
                    // The field starts as NaN. Math.Abs(NaN - value) is NaN, and NaN compared with
                    // < is false, so the first real assignment is always stored. Later changes
                    // smaller than GlobalConstants.epsilon are ignored and raise no notification.
                    if (Math.Abs(m_dTime - value) < GlobalConstants.epsilon) return;
                    m_dTime = value;
                    RaisePropertyChanged("Time");
                }
            }
        } double m_dTime = double.NaN;
        
        /// <summary>
        /// Кол-во срабатываний (используется при Tst=5).
        /// </summary>
        [System.ComponentModel.Description("Кол-во срабатываний")]
        public int TriggerCount
        {
            get { return m_iTriggerCount; }
            set
            {
                if (m_iTriggerCount != value)
                {
                    if (m_iTriggerCount == value) return;
                    m_iTriggerCount = value;
                    RaisePropertyChanged("TriggerCount");
                    RaisePropertyChanged("TriggerCount");
                }
            }
        }  int m_iTriggerCount;
        
        /// <summary>
        /// Триггер (когда Tst=5 и Time!=0).
        /// </summary>
        [System.ComponentModel.Description("Триггер")]
        public virtual InputTriggerEnum Trigger
        {
            get
            {
                return m_eTriger;
            }
            set
            {
                if (m_eTriger != value)
                {
                    if (m_eTriger == value) return;
                    m_eTriger = value;
                    if (Parent != null && Parent != null && Parent.Union != DigitalIOUnionEnum.None)
                    {
                        // The group trigger is the bitwise OR of every member's trigger flags. It
                        // is rebuilt from all members rather than from this one, so clearing a
                        // flag here clears it on the group only if no other member still has it.
                        InputTriggerEnum tgr = InputTriggerEnum.None;
                        foreach (var chanel in Parent)
                        {
                            tgr |= chanel.Trigger;
                        }
                        Parent.Trigger = tgr;
                    }
                    RaisePropertyChanged("Trigger");
                    RaisePropertyChanged("Trigger");
                }
            }
        } protected InputTriggerEnum m_eTriger;
        
        /// <summary>
        /// Состояние канала.
        /// </summary>
        public bool Value
        {
            get { return m_bValue; }
            set
            {
                if (m_bValue != value)
                {
                    if (m_bValue == value) return;
                    m_bValue = value;
                    // TriggerCount rises only on a false-to-true change. A true-to-false change,
                    // or setting the same value again, leaves it unchanged.
                    if (m_bValue) TriggerCount++;
                    if (Parent != null && Parent != null && Parent.Union != DigitalIOUnionEnum.None)
                    {
                        var parent = Parent;
                        // AND starts from true and OR from false, so each starts from the value
                        // that leaves the fold unchanged. For example, AND over members true and
                        // false gives false, and OR over the same gives true. The loop reads this
                        // channel's new value, because the field is assigned before the group is
                        // recomputed.
                        bool res = (parent.Union == DigitalIOUnionEnum.AND) ? true : false;
                        foreach (var chanel in Parent)
                        {
                            if (parent.Union == DigitalIOUnionEnum.AND)
                            {
                                res &= chanel.Value;
                            }
                            else
                            {
                                res |= chanel.Value;
                            }
                        }
                        parent.Value = res;
                    }
                    RaisePropertyChanged("Value");
                    RaisePropertyChanged("Value");
                }
            }
        } private bool m_bValue;

        /// <summary>
        /// Выдержка перед включением.
        /// </summary>
        public double OperatingTime
        {
            get { return m_dOperatingTime; }
            set
            {
                if (m_dOperatingTime != value)
                {
                    // Changes smaller than 1e-9 are dropped. A NaN on either side always passes
                    // this test and is stored.
                    if (Math.Abs(m_dOperatingTime - value) < Constant.epsilon) return;
                    m_dOperatingTime = value;
                    if (Parent != null && Parent != null && Parent.Union != DigitalIOUnionEnum.None)
                    {
                        // In a combined group the group delay simply follows the member that
                        // changed most recently. It is not aggregated over the members.
                        Parent.OperatingTime = m_dOperatingTime;
                    }
                    RaisePropertyChanged("OperatingTime");
                    RaisePropertyChanged("OperatingTime");
                }
            }
        } double m_dOperatingTime = Double.NaN;
        
        /// <summary>
        /// Выдержка перед выключением.
        /// </summary>
        public double ReleaseTime
        {
            get { return m_dReleaseTime; }
            set
            {
                if (m_dReleaseTime != value)
                {
                    if (Math.Abs(m_dReleaseTime - value) < Constant.epsilon) return;
                    m_dReleaseTime = value;
                    if (Parent != null && Parent != null && Parent.Union != DigitalIOUnionEnum.None)
                    {
                        // In a combined group the group release delay follows the member that
                        // changed most recently.
                        Parent.ReleaseTime = m_dReleaseTime;
                    }
                    RaisePropertyChanged("ReleaseTime");
                    RaisePropertyChanged("ReleaseTime");
                }
            }
        } double m_dReleaseTime = Double.NaN;
        #endregion

        #region IHardwareDigitalData
        /// <summary>
        /// Родительское устройство.
        /// </summary>
        public new VirtualDigitalInputInfo Parent
        {
            // This is a direct cast, so a base parent of any other type throws
            // InvalidCastException. A null parent stays null.
            get { return (VirtualDigitalInputInfo)base.Parent; }
        }
        /// <summary>
        /// Типаж.
        /// </summary>
        public DigitalIOTypeEnum ChanelType
        {
            get { return m_eChanelType; }
            set
            {
                if (m_eChanelType != value)
                {
                    m_eChanelType = value;
                    if (Parent != null && Parent != null && Parent.Union != DigitalIOUnionEnum.None)
                    {
                        // The group channel type is rebuilt as the bitwise OR of all member types,
                        // the same way Trigger is rebuilt.
                        DigitalIOTypeEnum tgr = DigitalIOTypeEnum.None;
                        foreach (var chanel in Parent)
                        {
                            tgr |= chanel.ChanelType;
                        }
                        Parent.ChanelType = tgr;
                    }
                    RaisePropertyChanged("ChanelType");
                }
            }
        }
        DigitalIOTypeEnum m_eChanelType;
        #endregion

        #region Конструкторы
        protected DigitalInputInfo(Retom retom, IInfo infoBase, int Index = -1,
                                   bool isVirtual = false,
                                   DigitalIOTypeEnum chanelType = DigitalIOTypeEnum.None)
            : base(retom, infoBase, isVirtual, Index)
        {
            m_eChanelType = chanelType;
        }
        /// <summary>
        /// Только для XAML
        /// </summary>
        public DigitalInputInfo(int Index = -1, Retom parent = null,
                                DigitalIOTypeEnum chanelType = DigitalIOTypeEnum.None)
            : this(retom: parent, infoBase: null, Index: Index, isVirtual: false, chanelType: chanelType)
        {
        }
        /// <summary>
        /// Только для XAML
        /// </summary>
        public DigitalInputInfo()
            : this(retom: null, infoBase: null, Index: -1, isVirtual: false, chanelType: DigitalIOTypeEnum.None)
        {
        }
        #endregion

        #region GenerateEnumerable
        /// <summary>
        /// Создает указанное количество каналов без ретома,
        /// с индексами от 0 и именами от 1.
        /// </summary>
        public static IEnumerable<DigitalInputInfo> GenerateEnumerable(int count)
        {
            for (int i = 1; i <= count; i++)
            {
                // Indexes are zero-based and names are one-based. For example, count 3 gives
                // indexes 0, 1, 2 with names "1", "2", "3". A count of zero or less yields
                // nothing. The channels are created lazily, one per enumeration step.
                var chanel = new DigitalInputInfo(i - 1, null);
                chanel.Name = i.ToString();
                yield return chanel;
            }
        }
        #endregion

        #region RaisePropertyChanged
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void RaisePropertyChanged(string propertyName = "")
        {
            base.RaisePropertyChanged(propertyName);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected static void Raise()
        {
        }
        #endregion

        #region Equals
        public bool Equals(object obj)
        {
            var info = obj as DigitalInputInfo;
            if (info == null) return false;
            if (!info.Name.Equals(this.Name)) return false;
            if (info.Trigger != this.Trigger) return false;
            if (info.ChanelType != this.ChanelType) return false;
            // double.Equals treats NaN as equal to NaN, so two channels whose delays were never
            // set still compare equal.
            if (!info.ReleaseTime.Equals(this.ReleaseTime)) return false;
            if (!info.OperatingTime.Equals(this.OperatingTime)) return false;
            if (!info.Value.Equals(this.Value)) return false;
            if (info.TriggerCount != this.TriggerCount) return false;
            // Time starts as NaN, so this comparison relies on the same NaN equality as the delays
            // above.
            if (!info.Time.Equals(this.Time)) return false;
            return true;
        }
        #endregion

        #region VirtualInput functions
        /// <summary>
        /// Gets all channels which contains the specified retom in generic collection if availible.
        /// In contrast Parent.IndexOfInputChanelsContainsRetom returns index of first item.
        /// This method would work faster when call Any() on result enumerable.
        /// </summary>
        /// <param name="retom"></param>
        /// <returns></returns>
        public IEnumerable<DigitalInputInfo> GetChanelsContainsRetom(Retom retom)
        {
            // The result is enumerated lazily, so calling Any() stops at the first match.
            return this.GetChanelsContainsRetom<DigitalInputInfo>(retom);
        }
        /// <summary>
        /// Gets all channels which contains at least one of specified retom in enumerable if availible.
        /// This method would work faster when call Any() on result enumerable.
        /// </summary>
        public IEnumerable<DigitalInputInfo> GetChanelsContainsAnyRetom(IEnumerable<Retom> retoms)
        {
            return this.GetChanelsContainsAnyRetoms<DigitalInputInfo>(retoms);
        }
        /// <summary>
        /// Gets all channels which contains all of specified retom in collection if availible.
        /// This method would work faster when call Any() on result enumerable.
        /// </summary>
        public IEnumerable<DigitalInputInfo> GetChanelsContainsAllRetom(IEnumerable<Retom> retoms)
        {
            return this.GetChanelsContainsAllRetoms<DigitalInputInfo>(retoms);
        }
        #endregion

        #region Serialize / Deserialize
        /// <summary>
        /// Возвращает новый экземпляр объекта, либо существующий из коллекции RetomDigitalInputs,
        /// если есть уже существующий объект укзанного ретома и индекса.
        /// При этом возвращаемый объект является текущим элементом чтения.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="type">Тип объекта, с котором помещен читатель.
        /// Переменная type используется для создания экземпляра объекта типа DigitalInputInfo.
        /// Он может являтся DigitalInputInfo или производным от него.</param>
        /// <param name="sender">Объект, который асоциируется с считанным из xml данными.
        /// Если Sender является Retom, то взывается конструктор нового объекта с sender.</param>
        /// <returns></returns>
        public static new DigitalInputInfo XDeserialize(XmlReader reader, Type type, object sender)
        {
            IInfo retomInfo = null;
            if (sender is IInfo) // если sender это IInfo (Driver)
            {
                retomInfo = (IInfo)sender;
            }
            else if (sender is DigitalInputInfo)
            {
                // A nested channel inherits the retom info of the channel it is read under.
                retomInfo = ((DigitalInputInfo)sender).RetomInfo;
            }

            // обработка элемента Retom
            if (reader.NodeType == XmlNodeType.Element)
            {
                // считывание атрибутов элемента Retom
                var retomAttribute = reader["RETOM"];
                var indexAttribute = reader["Index"];
                if (!string.IsNullOrEmpty(indexAttribute))
                {
                    int index = -1;
                    if (int.TryParse(indexAttribute, out index)) // если есть индекс реторта
                    {
                        // в декодере должно работать линейно:
                        // определяем пин реторт
                        // определяем у этого реторта существующую ссылку на входную цепь с этим индексом
                        // если нет, то создаем новый

                        Retom retom = null;
                        // The GUID lookup needs both the RETOM attribute and a retomInfo. Without
                        // them, a Retom passed as sender is used directly.
                        if (!string.IsNullOrEmpty(retomAttribute) && retomInfo != null) // если есть имя реторта
                        {
                            Guid retom_guid = Guid.Empty;
                            if (Guid.TryParse(retomAttribute, out retom_guid))
                            {
                                try
                                {
                                    var retom_Collection = retomInfo.WorkingRetoms.Where(p => p.GUID == retom_guid);
                                    // The retom is taken only when exactly one working retom has
                                    // this GUID. Finding none or several, or an exception during
                                    // the lookup, leaves retom null, and the code falls through to
                                    // creating a fresh object.
                                    if (retom_Collection.Count() == 1)
                                    {
                                        retom = retom_Collection.First();
                                    }
                                }
                                catch
                                { }
                            }
                        }
                        else if (sender is Retom)
                        {
                            retom = sender as Retom;
                        }

                        if (retom != null)
                        {
                            DigitalInputInfo chanel = null;
                            // The existing channel with the same index is reused only when there
                            // is exactly one such channel. Otherwise a new channel is bound to the
                            // retom.
                            var epu_info_collection = retom.RetomDigitalInputs.Where(p => p.Index == index);
                            if (epu_info_collection.Count() == 1)
                            {
                                chanel = epu_info_collection.First();
                            }
                            if (chanel == null)
                            {
                                chanel = new DigitalInputInfo(index, retom);
                            }
                            // RetomInfo is reassigned even on a reused channel, so it reflects the
                            // document currently being read.
                            chanel.RetomInfo = retomInfo;

                            // The channel is detached from its previous group so that the group
                            // being read can add it again without leaving it in two places.
                            if (chanel.Parent != null && chanel.Parent != null) // Если канал ранее быд в группе, то удлаляем его из этой группы
                            {
                                chanel.Parent.Remove(chanel);
                            }
                            return chanel;
                        }
                    }
                }
            }

            // если не удалось определить по принципу линейной логики определить ссылку, то создаем новый объект
            DigitalInputInfo newObj = (DigitalInputInfo)Activator.CreateInstance(type);
            newObj.RetomInfo = retomInfo;
            return newObj;
        }
        /// <summary>
        /// Запись объекта в XML формат.
        /// Текущий элемент при записи - завершенный элемент.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            base.WriteXml(writer);
            // Время принудительной блокировки канала
            writer.WriteStartElement("Time");
            writer.WriteValue(this.m_dTime);
            writer.WriteEndElement();
            // Кол-во срабатываний (используется при Tst=5)
            writer.WriteStartElement("TriggerCount");
            writer.WriteValue(this.m_iTriggerCount);
            writer.WriteEndElement();
            // Триггер (когда Tst=5 и Time != 0)
            writer.WriteStartElement("Trigger");
            // Enums are written by name so that Enum.TryParse can read them back. If parsing fails
            // on read, the out field is set to the enum's default value.
            writer.WriteValue(m_eTriger.ToString());
            writer.WriteEndElement();
            // Состояние канала
            writer.WriteStartElement("Value");
            writer.WriteValue(this.m_bValue);
            writer.WriteEndElement();
            // Выдержка перед включением
            writer.WriteStartElement("OperatingTime");
            writer.WriteValue(this.m_dOperatingTime);
            writer.WriteEndElement();
            // Выдержка перед выключением
            writer.WriteStartElement("ReleaseTime");
            writer.WriteValue(this.m_dReleaseTime);
            writer.WriteEndElement();
            // Типаж
            writer.WriteStartElement("ChanelType");
            writer.WriteValue(m_eChanelType.ToString());
            writer.WriteEndElement();
        }
        /// <summary>
        /// Разбор элемента <paramref name="reader"/> и его параметров.
        /// Текущий считывается элемент xml только для чтения.
        /// После завершения работы метода, текущим элементом должен быть завершенный элемент.
        /// Вызывается методом XDeserialize, когда текущий элемент является элементом, который описывает данный объект.
        /// </summary>
        /// <param name="reader">XmlReader, расположенный на идентифицированном элементе.</param>
        protected override void ParseXmlElement(XmlReader reader)
        {
            // Names not handled here are passed to the base parser.
            switch (reader.LocalName) // в зависимости от имени элемента вызывается наследуемый или текущий метод парсинга очередного элемента
            {
                // Время принудительной блокировки канала
                case "Time":
                    // Fields are assigned directly, with no property notifications and no
                    // propagation to the parent group.
                    m_dTime = reader.ReadElementContentAsDouble();
                    return;
                // Кол-во срабатываний (используется при Tst=5)
                case "TriggerCount":
                    m_iTriggerCount = reader.ReadElementContentAsInt();
                    return;
                // Состояние канала
                case "Value":
                    m_bValue = reader.ReadElementContentAsBoolean();
                    return;
                // Триггер (когда Tst=5 и Time != 0)
                case "Trigger":                    
                    // If the text is not a valid name, TryParse sets the field to the default
                    // value of InputTriggerEnum.
                    Enum.TryParse(reader.ReadElementContentAsString(), out m_eTriger);
                    return;
                // Выдержка перед включением
                case "OperatingTime":
                    m_dOperatingTime = reader.ReadElementContentAsDouble();
                    return;
                // Выдержка перед выключением
                case "ReleaseTime":
                    m_dReleaseTime = reader.ReadElementContentAsDouble();
                    return;
                // Типаж
                case "ChanelType":                    
                    Enum.TryParse(reader.ReadElementContentAsString(), out m_eChanelType);
                    return;
            }
            base.ParseXmlElement(reader);
        }
        #endregion
        #region ToString
        public string ToString()
        {
            // The placeholders are out of argument order. Index 3 is IsEnabled and index 4 is the
            // parent's name, or empty when there is no parent.
            return string.Format("DigitalInputInfo Name='{0}' IsEnabled='{3}' ChanelType='{1}' Trigger='{2}' Parent='{4}'", Name, ChanelType, Trigger,
                IsEnabled, Parent == null ? null : Parent.Name);
        }
        #endregion
    }
}
