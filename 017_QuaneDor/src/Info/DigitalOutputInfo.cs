/*
 * Models one discrete output channel as a tree node whose settable properties raise change
 * notifications. Most setters ignore changes below an epsilon. When the channel sits under a
 * virtual parent whose Union is not None, the Value setter recomputes the parent's combined value
 * from all of the parent's children. The Delay, Hold, Trigger, OperatingTime and ReleaseTime
 * setters copy the new value up to that parent. XDeserialize reuses or creates the channel on a
 * device found by Index and a RETOM guid, and detaches it from its parent. WriteXml and
 * ParseXmlElement then save and restore fields by element name, and loading writes most fields
 * directly so no triggers are counted and nothing is pushed to the parent.
 */
using RetBase.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using RetBase.NotifyPropertyChanged;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using QuaneDor.Info;
using System.Runtime.CompilerServices;
using System.ComponentModel.Composition;
using QuaneDor.Info.Base;

namespace QuaneDor.Info
{
    /// <summary>
    /// Класс описывает свойства дискретного выхода
    /// </summary>
    public class DigitalOutputInfo : RetomChildNode<DigitalOutputInfo>, IDigitalData
    {
        /// <summary>
        /// Starts as NaN, meaning unset. When the field is NaN, the != check is true and
        /// Math.Abs(NaN - value) is NaN, so the epsilon test is false and the first real value, for
        /// example 0.5, is always stored.
        /// </summary>
        [Description("Время события")]
        public double Time
        {
            get
            {
                return m_dTime;
            }
            set
            {
                if (m_dTime != value)
                {
                    // Differences smaller than GlobalConstants.epsilon count as no change, so no
                    // notification is raised for float noise.
                    if (Math.Abs(m_dTime - value) < GlobalConstants.epsilon)
                    {
                        return;
                    }

                    m_dTime = value;
                    RaisePropertyChanged("Time");
                }
            }
        }
        /// <summary>
        /// Besides direct assignment, this count is increased by one each time Value changes from
        /// false to true, and that goes through this setter so its notification fires.
        /// </summary>
        [Description("Кол-во срабатываний")]
        public int TriggerCount
        {
            get
            {
                return m_iTriggerCount;
            }
            set
            {
                if (m_iTriggerCount != value)
                {
                    if (m_iTriggerCount == value)
                        return;
                    m_iTriggerCount = value;
                    RaisePropertyChanged("TriggerCount");
                }
            }
        }
        /// <summary>
        /// Delay is copied to the parent only when there is a parent, its Union is not None, and
        /// ParentRetom is set.
        /// </summary>
        [Description("Задержка срабатывания")]
        public virtual double Delay
        {
            get
            {
                return m_dDelayTime;
            }
            set
            {
                if (m_dDelayTime != value)
                {
                    // Uses Constant.epsilon, whereas Time and the XML parser use
                    // GlobalConstants.epsilon.
                    if (Math.Abs(m_dDelayTime - value) < Constant.epsilon)
                    {
                        return;
                    }
                    m_dDelayTime = value;
                    if (this.Parent != null && this.Parent.Union != DigitalIOUnionEnum.None && this.ParentRetom != null) 
                        this.Parent.Delay = value; // Дублирую в РЭТОМ/Общие/СодержимоеРЭТОМ

                    RaisePropertyChanged("Delay");
                }
            }
        }
        [Description("Время удержания")]
        public virtual double Hold
        {
            get
            {
                return m_dHoldTime;
            }
            set
            {
                if (m_dHoldTime != value)
                {
                    if (Math.Abs(m_dHoldTime - value) < Constant.epsilon)
                    {
                        return;
                    }
                    m_dHoldTime = value;
                    if (this.Parent != null && this.Parent.Union != DigitalIOUnionEnum.None && this.ParentRetom != null)
                        this.Parent.Hold = value; // Дублирую в РЭТОМ/Общие/СодержимоеРЭТОМ

                    RaisePropertyChanged("Hold");
                }
            }
        }
        /// <summary>
        /// Setting a new value does three things in order: it stores the value, counts a rising
        /// edge in TriggerCount, and then recomputes the combined parent channel.
        /// </summary>
        [Description("Статус")]
        public virtual bool Value
        {
            get
            {
                return m_bValue;
            }
            set
            {
                if (m_bValue != value)
                {
                    // Накопление сработок
                    if (m_bValue == value)
                        return;
                    // The field must be stored before the loop below, because the loop reads this
                    // channel's Value along with its siblings.
                    m_bValue = value;
                    if (m_bValue) TriggerCount++;
                    if (this.Parent != null && this.Parent != null && this.Parent.Union != DigitalIOUnionEnum.None)
                    {
                        VirtualDigitalOutputInfo parent = this.Parent;
                        // AND starts from true and ANDs every child; OR and XOR both start from
                        // false and OR every child. For example, children true and false give AND
                        // true&true&false = false and OR false|true|false = true.
                        bool bValue = parent.Union == DigitalIOUnionEnum.AND;
                        foreach (DigitalOutputInfo digitalOutput in this.Parent) // расчитываем значение объединённого канала
                        {
                            if (parent.Union == DigitalIOUnionEnum.AND)
                                bValue &= digitalOutput.Value;
                            else // OR, XOR
                                bValue |= digitalOutput.Value;
                        }
                        // The result goes through the parent's Value setter.
                        parent.Value = bValue;
                    }
                    RaisePropertyChanged("Value");
                    RaisePropertyChanged("Value");
                }
            }
        }


        /// <summary>
        /// Тип канала(датчик-актуатор)
        /// </summary>
        public DigitalIOTypeEnum ChanelType
        {
            get
            {
                return m_eChanelType;
            }
            set
            {
                if (m_eChanelType != value)
                {
                    if (m_eChanelType == value)
                        return;
                    m_eChanelType = value;
                    RaisePropertyChanged("ChanelType");
                }
            }
        }
        /// <summary>
        /// Время срабатывания ключа.
        /// </summary>
        public double OperatingTime
        {
            get
            {
                return m_dOperatingTime;
            }
            set
            {
                if (m_dOperatingTime != value)
                {
                    if (Math.Abs(m_dOperatingTime - value) < Constant.epsilon)
                    {
                        return;
                    }

                    m_dOperatingTime = value;
                    // Unlike Delay, Hold and Trigger, this copy does not require ParentRetom to be
                    // set.
                    if (this.Parent != null && this.Parent.Union != DigitalIOUnionEnum.None)
                        this.Parent.OperatingTime = m_dOperatingTime; // Дублирую в РЭТОМ/Общие/СодержимоеРЭТОМ

                    RaisePropertyChanged("OperatingTime");
                    RaisePropertyChanged("OperatingTime");
                }
            }
        }
        /// <summary>
        /// Время на возврат ключа в исходное состояние.
        /// </summary>
        public double ReleaseTime
        {
            get
            {
                return m_dReleaseTime;
            }
            set
            {
                if (m_dReleaseTime != value)
                {
                    if (Math.Abs(m_dReleaseTime - value) < Constant.epsilon)
                    {
                        return;
                    }

                    m_dReleaseTime = value;
                    // Copied under the same condition as OperatingTime, with no ParentRetom check.
                    if (this.Parent != null && this.Parent.Union != DigitalIOUnionEnum.None)
                        this.Parent.ReleaseTime = m_dReleaseTime; // Дублирую в РЭТОМ/Общие/СодержимоеРЭТОМ

                    RaisePropertyChanged("ReleaseTime");
                }
            }
        }
        [Description("Тригер переключения")]
        public virtual DigitalOutputTriggerEnum Trigger
        {
            get
            {
                return m_eTriger;
            }
            set
            {
                if (m_eTriger != value)
                {
                    if (m_eTriger == value)
                        return;
                    m_eTriger = value;
                    // Copied to the parent under the same three conditions as Delay.
                    if (this.Parent != null && this.Parent.Union != DigitalIOUnionEnum.None && ParentRetom != null)
                        this.Parent.Trigger = value; // Дублирую в РЭТОМ/Общие/СодержимоеРЭТОМ

                    RaisePropertyChanged("Trigger");
                    RaisePropertyChanged("Trigger");
                }
            }
        }
        /// <summary>
        /// Исходное состояние ключа.
        /// </summary>
        public virtual DigitalOutputTypeEnum InitState
        {
            get
            {
                return m_eInitState;
            }
            set
            {
                if (m_eInitState != value)
                {
                    if (m_eInitState == value)
                        return;
                    m_eInitState = value;
                    // Changing the initial state also drives Value: NC gives true, anything else
                    // gives false. Because this goes through the Value setter, switching to NC
                    // increases TriggerCount and recomputes a combined parent.
                    this.Value = m_eInitState == DigitalOutputTypeEnum.NC;
                    RaisePropertyChanged("InitState");
                    RaisePropertyChanged("InitState");
                }
            }
        }

        /// <summary>
        /// Родительский виртуальный дискретный канал, собираемый на той же плате(РЭТОМ)
        /// </summary>
        /// <remarks>
        /// Для выходов на разных платах не действует!
        /// </remarks>
        public new VirtualDigitalOutputInfo Parent
        {
            get
            {
                // A parent of another type makes this explicit cast throw InvalidCastException,
                // and a null parent returns null.
                return (VirtualDigitalOutputInfo)base.Parent;
            }
        }

        /// <summary>
        /// Index defaults to -1 when no position is given.
        /// </summary>
        protected DigitalOutputInfo(Retom retom, IInfo infoBase, int Index = -1, bool isVirtual = false) : base(retom, infoBase, isVirtual, Index)
        {
        }
        public DigitalOutputInfo(int Index = -1,Retom parent = null) : this(parent, null, Index)
        {
        }
        /// <summary>
        /// Creates a detached channel with no device, no info object and Index -1; the Activator
        /// fallback in XDeserialize needs this constructor.
        /// </summary>
        public DigitalOutputInfo() : this(null, null)
        {
        }
        /// <summary>
        /// Yields lazily with zero-based Index and one-based Name, so count 3 gives indices 0, 1, 2
        /// named "1", "2", "3". A count of zero or less yields nothing.
        /// </summary>
        public static new IEnumerable<DigitalOutputInfo> GenerateEnumerable(int count)
        {
            for (int i = 1; i <= count; i++)
            {
                DigitalOutputInfo output = new DigitalOutputInfo(i-1);
                output.Name = i.ToString();
                yield return output;
            }
        }

        /// <summary>
        /// Backing fields for the properties above. The three time fields below default to NaN,
        /// which stands for "not set", and the XML parser compares against that.
        /// </summary>
        bool m_bValue;
        int m_iTriggerCount;
        double m_dDelayTime;
        double m_dHoldTime;
        DigitalIOTypeEnum m_eChanelType;
        protected DigitalOutputTriggerEnum m_eTriger;
        protected DigitalOutputTypeEnum m_eInitState;
        /// <summary>
        /// Время до начала срабатывания
        /// </summary>
        double m_dTime = double.NaN;
        /// <summary>
        /// Время срабатывания ключа.
        /// </summary>
        double m_dOperatingTime = double.NaN;
        /// <summary>
        /// Время на возврат ключа в исходное состояние.
        /// </summary>
        double m_dReleaseTime = double.NaN;

        #region Реализация INotifyPropertyChanged с использованием CallerMemberName
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RaisePropertyChanged(string propertyName = "")
        {
            // Forwards every notification to the base implementation unchanged.
            base.RaisePropertyChanged(propertyName);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void Raise()
        {
            
        }
        #endregion

        #region Методы
        #region Сравнение объектов
        /// <summary>
        /// Сравнение свойств элемента с текущим
        /// </summary>
        /// <param name="obj">Другой узел</param>
        /// <returns>истина если элемент равен элементу</returns>
        public  bool Equals(object obj)
        {
            DigitalOutputInfo digital = obj as DigitalOutputInfo;
            if (digital == null)
                return false;

            if (!digital.Name.Equals(this.Name))
                return false;
            if (digital.Trigger != this.Trigger)
                return false;
            if (digital.InitState != this.InitState)
                return false;
            if (digital.ChanelType != this.ChanelType)
                return false;
            if (!digital.ReleaseTime.Equals(this.ReleaseTime))
                return false;
            if (!digital.OperatingTime.Equals(this.OperatingTime))
                return false;
            if (!digital.Value.Equals(this.Value))
                return false;
            if (digital.TriggerCount != this.TriggerCount)
                return false;
            if (!digital.Time.Equals(this.Time))
                return false;
            if (!digital.Delay.Equals(this.Delay))
                return false;
            if (!digital.Hold.Equals(this.Hold))
                return false;
    
            return true;
        }
        #endregion

        /// <summary>
        /// Получить элементы контейнера дискретных каналов, содержащих в списке доступных плат заданный РЭТОМ
        /// </summary>
        /// <param name="retom">РЭТОМ, который проверяется на включение</param>
        public IEnumerable<DigitalOutputInfo> GetChanelsContainsRetom(Retom retom)
        {
            // The three lookups below delegate to generic helpers with this type as the element
            // type.
            return this.GetChanelsContainsRetom<DigitalOutputInfo>(retom);
        }
        /// <summary>
        /// Получить элементы контейнера дискретных каналов, содержащих в списке доступных плат любой из заданных РЭТОМов
        /// </summary>
        /// <param name="retoms">Список РЭТОМов, которые проверяется на включение</param>
        public IEnumerable<DigitalOutputInfo> GetChanelsContainsAnyRetom(IEnumerable<Retom> retoms)
        {
            return this.GetChanelsContainsAnyRetoms<DigitalOutputInfo>(retoms);
        }
        /// <summary>
        /// Получить элементы контейнера дискретных каналов, содержащих в списке доступных плат все из заданных РЭТОМов
        /// </summary>
        /// <param name="retoms">Список РЭТОМов, которые проверяется на включение</param>
        public IEnumerable<DigitalOutputInfo> GetChanelsContainsAllRetom(IEnumerable<Retom> retoms)
        {
            return this.GetChanelsContainsAllRetoms<DigitalOutputInfo>(retoms);
        }

        #region Десериализация из XML
        /// <summary>
        /// Десериализация дискретного выхода из XML
        /// </summary>
        /// <param name="reader">Reader открытый на текущем элементе</param>
        /// <param name="type">Реальный тип объекта</param>
        /// <param name="sender">Родитель десериализуемого объекта(p_IInfoBase или p_Retom при отсутствии)</param>
        /// <returns>Десериализованный объект, при ошибке - простой экземпляр</returns>
        public static new DigitalOutputInfo XDeserialize(XmlReader reader, Type type, object sender)
        {
            // The owning info object comes from the sender directly when it is an IInfo, or from
            // the sender's RetomInfo when it is another DigitalOutputInfo; otherwise it stays
            // null.
            IInfo p_IInfoBase = null;
            if (sender is IInfo)
                p_IInfoBase = (IInfo)sender;
            else if (sender is DigitalOutputInfo)
                p_IInfoBase = ((DigitalOutputInfo)sender).RetomInfo;

            if (reader.NodeType == XmlNodeType.Element)
            {
                int index = -1;
                // Both the Index and the RETOM values are XML attributes of the current element.
                string index_s = reader["Index"]; string RetomGuid = reader["RETOM"];
                // An existing channel is looked up only when Index is present and parses as an
                // int; otherwise control falls to the fresh instance at the end.
                if (!String.IsNullOrEmpty(index_s) && Int32.TryParse(index_s, out index))
                {
                    Retom retom = null;
                    if (!String.IsNullOrEmpty(RetomGuid) && p_IInfoBase != null)
                    {
                        Guid retom_guid = Guid.Empty;
                        if (Guid.TryParse(RetomGuid, out retom_guid))
                        {
                            try
                            {
                                var retoms = p_IInfoBase.WorkingRetoms.Where(p => p.GUID == retom_guid);
                                // A device is taken only when exactly one working device has that
                                // GUID. No match or several matches leave retom null, and so does
                                // any exception thrown during the query, because it is swallowed.
                                if (retoms.Count() == 1)
                                {
                                    retom = retoms.First();
                                }
                            }
                            catch { }
                        }
                    }
                    else if (sender is Retom)
                        retom = sender as Retom;

                    // Если не указан РЭТОМ, то будет использоваться Общие/СодержимоеРЭТОМ
                    if (retom != null) // Если указан РЭТОМ
                    {
                        DigitalOutputInfo result = null;
                        var LocalInfoCollection = retom.RetomDigitalOutputs.Where(p => p.Index == index);
                        // A channel with this Index on the device is reused only when it matches
                        // exactly once; otherwise a new channel is built for that index and
                        // device.
                        if (LocalInfoCollection.Count() == 1)
                        {
                            result = LocalInfoCollection.First();
                        }
                        if (result == null)
                            result = new DigitalOutputInfo(index, retom);

                        result.RetomInfo = p_IInfoBase;
                        // The channel is removed from any combined parent, so the result is
                        // returned as a standalone channel.
                        if (result.Parent != null && result.Parent != null)
                        {
                            result.Parent.Remove(result);
                        }
                        return result;
                    }

                }

            }

            // Used for a missing or unparsable Index and for an unresolved device. It needs a
            // parameterless constructor on type, and type must be DigitalOutputInfo or derive from
            // it, or the cast fails.
            DigitalOutputInfo good = (DigitalOutputInfo)Activator.CreateInstance(type);
            good.RetomInfo = p_IInfoBase;
            return good;
        }
        /// <summary>
        /// Сериализация в XML
        /// </summary>
        /// <param name="writer">Записывающий в поток Writer</param>
        public override void WriteXml(XmlWriter writer)
        {
            // Base elements are written first, then one element per field. Enums are written as
            // their names, which is the form the Enum.TryParse calls in ParseXmlElement read back.
            base.WriteXml(writer);

            writer.WriteStartElement("Time");
            writer.WriteValue(m_dTime);
            writer.WriteEndElement();
            writer.WriteStartElement("TriggerCount");
            writer.WriteValue(m_iTriggerCount);
            writer.WriteEndElement();

            writer.WriteStartElement("Trigger");
            writer.WriteValue(m_eTriger.ToString());
            writer.WriteEndElement();
            writer.WriteStartElement("Value");
            writer.WriteValue(m_bValue);
            writer.WriteEndElement();
            writer.WriteStartElement("OperatingTime");
            writer.WriteValue(m_dOperatingTime);
            writer.WriteEndElement();
            writer.WriteStartElement("ReleaseTime");
            writer.WriteValue(m_dReleaseTime);
            writer.WriteEndElement();
            writer.WriteStartElement("ChanelType");
            writer.WriteValue(m_eChanelType.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("Delay");
            writer.WriteValue(m_dDelayTime);
            writer.WriteEndElement();
            writer.WriteStartElement("Hold");
            writer.WriteValue(m_dHoldTime);
            writer.WriteEndElement();
            writer.WriteStartElement("InitState");
            writer.WriteValue(m_eInitState.ToString());
            writer.WriteEndElement();

        }
        /// <summary>
        /// Разбор прочитанного элемента контейнера
        /// </summary>
        /// <param name="reader">Resder открытый на текущем элементе</param>
        protected override void ParseXmlElement(XmlReader reader)
        {
            // Dispatches on the element's local name, so the cases in this method do not depend on
            // the order WriteXml uses.
            switch (reader.LocalName)
            {
                case "Time":
                    {
                        double value = reader.ReadElementContentAsDouble();
                        // This handles NaN, which the epsilon test alone cannot. If the field is
                        // NaN and 2.0 is read, the NaN flags differ and 2.0 is stored. If both are
                        // NaN, the flags match and Math.Abs(NaN) > epsilon is false, so nothing
                        // changes.
                        if (double.IsNaN(value) != double.IsNaN(m_dTime) || Math.Abs((value - m_dTime))> GlobalConstants.epsilon)
                        {
                            m_dTime = value;
                            RaisePropertyChanged("Time");
                        }
                    }
                    break;
                case "TriggerCount":
                    // Unlike the other cases, this one goes through the property setter, so it
                    // only stores the value and notifies.
                    TriggerCount = reader.ReadElementContentAsInt();
                    break;
                case "Value":
                    {
                        // The field is set directly, so loading neither counts a trigger nor
                        // recomputes the combined channel.
                        bool value = reader.ReadElementContentAsBoolean();
                        if (m_bValue != value)
                        {
                            m_bValue = value;
                            RaisePropertyChanged("Value");
                        }
                    }
                    break;
                case "Trigger":
                    DigitalOutputTriggerEnum trigger = DigitalOutputTriggerEnum.None;
                    // Fields are assigned directly, bypassing the setters. Loading therefore does
                    // not copy values to the parent.
                    Enum.TryParse(reader.ReadElementContentAsString(), out trigger);
                    // If the name does not parse, trigger holds TryParse's failure result, the
                    // enum's zero value, and that value is stored.
                    if (m_eTriger != trigger)
                    {
                        m_eTriger = trigger;
                        RaisePropertyChanged("Trigger");
                    }
                    break;
                case "OperatingTime":
                    {
                        double value = reader.ReadElementContentAsDouble();
                        if (double.IsNaN(value) != double.IsNaN(m_dOperatingTime) || Math.Abs((value - m_dOperatingTime))> GlobalConstants.epsilon)
                        {
                            m_dOperatingTime = value;
                            RaisePropertyChanged("OperatingTime");
                        }
                    }
                    break;
                case "ReleaseTime":
                    {
                        double value = reader.ReadElementContentAsDouble();
                        if (double.IsNaN(value) != double.IsNaN(m_dReleaseTime) || Math.Abs((value - m_dReleaseTime))> GlobalConstants.epsilon)
                        {
                            m_dReleaseTime = value;
                            RaisePropertyChanged("ReleaseTime");
                        }
                    }
                    break;
            case "ChanelType":
                    DigitalIOTypeEnum chType = DigitalIOTypeEnum.None;
                    // Read as a name; a name that does not parse yields the enum's zero value.
                    Enum.TryParse(reader.ReadElementContentAsString(), out chType);
                    if (m_eChanelType != chType)
                    {
                        m_eChanelType = chType;
                        RaisePropertyChanged("ChanelType");

                    }

                    break;
                case "Delay":
                    {
                        double value = reader.ReadElementContentAsDouble();
                        // There is no NaN branch here: a NaN that is read makes the comparison
                        // false and leaves the field unchanged.
                        if (Math.Abs((value - m_dDelayTime))> GlobalConstants.epsilon)
                        {
                            m_dDelayTime = value;
                            RaisePropertyChanged("Delay");
                        }
                    }
                    break;
                case "Hold":
                    {
                        double value = reader.ReadElementContentAsDouble();
                        // Behaves like Delay: it is stored only when it differs by more than
                        // GlobalConstants.epsilon.
                        if (Math.Abs((value - m_dHoldTime))> GlobalConstants.epsilon)
                        {
                            m_dHoldTime = value;
                            RaisePropertyChanged("Hold");
                        }
                    }
                    break;
                case "InitState":
                    DigitalOutputTypeEnum InitStateEnum = DigitalOutputTypeEnum.NO;
                    // Because the field is written directly, loading InitState does not reset
                    // Value the way the InitState setter does.
                    Enum.TryParse(reader.ReadElementContentAsString(), out InitStateEnum);
                    if (m_eInitState != InitStateEnum)
                    {
                        m_eInitState = InitStateEnum;
                        RaisePropertyChanged("InitState");

                    }

                    break;
                default:
                    // Names not listed here go to the base parser.
                    base.ParseXmlElement(reader);
                    break;

            }
        }
        #endregion
        #endregion
    }
}
