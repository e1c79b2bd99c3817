/*
 * Holds oscilloscope recording settings for the driver and moves them to and from XML one element
 * at a time, on top of the GUID and namespace handling of ChildNode. WriteXml first lets the base
 * class write its attributes, then writes one child element per property in a fixed order, with
 * the four text properties wrapped in CDATA. When reading, ChildNode.ReadXml walks the node and
 * hands each element to ParseXmlElement, which picks the property by element name, so the order of
 * elements in the input does not matter. Empty elements leave most properties as they were, except
 * IsOscillEnabled, which becomes null.
 */
using RetBase.NotifyPropertyChanged;
using QuaneDor.Info.Base;
using System;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace QuaneDor.Driver
{
    /// <summary>
    /// Параметры осциллографа
    /// </summary> 
    [DataContract]
    public class OscilloscopeSettingsStructure : ChildNode
    {
        /// <summary>
        /// Признак того, что запись осциллограмм возможна, то есть определена настройка записи
        /// </summary>        
        public Nullable<bool> IsOscillEnabled{ get; set; }

        /// <summary>
        /// Признак загрузки состояния дискретных входов: 0нет/1да
        /// </summary>        
        public bool IsLoadDiskreteInputsBuffer { get; set; }

        /// <summary>
        /// Режим осциллографа: 0нет/1однократный пуск/2разрешение
        /// </summary>
        [DataMember]
        public byte Mode { get; set; }

        /// <summary>
        /// Номер дискретного входа, срез которого используется при включении осциллографа
        /// </summary>
        [DataMember]
        public byte IndexOfTriggeringDigitalInput { get; set; }

        /// <summary>
        /// Тип среза для дискретного входа: 0нет/1вкл/2откл/3вкл-откл
        /// </summary>
        [DataMember]
        public byte TypeOfTriggeringDigitalInput { get; set; }

        /// <summary>
        /// Номер АЦП, значение которого используется при включении осциллографа
        /// </summary>
        [DataMember]
        public byte IndexOfTriggeringAnalogInput { get; set; }

        /// <summary>
        /// Уставка (в Вольтах) для срабатывания осциллографа
        /// </summary>
        [DataMember]
        public double ValueOfTriggeringAnalogInput { get; set; }

        /// <summary>
        /// Разрешение или запрет осциллографирования входов АЦП 1
        /// </summary>
        [DataMember]
        public bool IsEnableADC1 { get; set; }

        /// <summary>
        /// Разрешение или запрет осциллографирования входов АЦП 2
        /// </summary>
        [DataMember]
        public bool IsEnableADC2 { get; set; }

        /// <summary>
        /// Диапазон измерения АЦП 1
        /// </summary>
        [DataMember]
        public byte RangeOfADC1 { get; set; }

        /// <summary>
        /// Диапазон измерения АЦП 2
        /// </summary>
        [DataMember]
        public byte RangeOfADC2 { get; set; }

        /// <summary>
        /// Задержка среза
        /// </summary>
        [DataMember]
        public double LatchTime { get; set; }

        /// <summary>
        /// Период обслуживания драйвера
        /// </summary>
        [DataMember]
        public double UpdateTime { get; set; }

        /// <summary>
        /// Количество точек осциллограммы
        /// </summary>
        [DataMember]
        public byte PointsByPeriod { get; set; }
        
        /// <summary>
        /// Полное имя файла с осциллограммой в формате COMTRADE
        /// </summary>
        [DataMember]
        public string FullComtradeFileName { get; set; }

        /// <summary>
        /// NameADC1, NameADC2 and NameDiscreteInputs have no documentation; in this class they are
        /// only stored and round-tripped through XML, never used in a computation.
        /// </summary>
        [DataMember]
        public string NameADC1 { get; set; }

        [DataMember]
        public string NameADC2 { get; set; }

        [DataMember]
        public string NameDiscreteInputs { get; set; }

        /// <summary>
        /// Called by ChildNode.ReadXml with the reader on an element start tag; every branch must
        /// move the reader forward, past the element or at least one node, otherwise the calling
        /// loop would see the same element again and make no progress.
        /// </summary>
        protected override void ParseXmlElement(XmlReader reader)
        {
            switch (reader.LocalName)
            {
                // IsOscillEnabled is the only property that keeps three states: an empty element
                // means null, which matches WriteXml writing an empty element when the value is
                // null.
                case "IsOscillEnabled":
                    {
                        // The empty check is needed because an empty element reads as an empty
                        // string, and XmlConvert.ToBoolean would throw a FormatException on that.
                        if (!reader.IsEmptyElement)
                        {
                            // XmlConvert.ToBoolean accepts true, false, 1 and 0, so
                            // <IsOscillEnabled>1</IsOscillEnabled> yields true; any other text
                            // throws and the exception leaves ReadXml.
                            IsOscillEnabled = XmlConvert.ToBoolean(reader.ReadElementContentAsString());
                        }
                        else
                        {
                            IsOscillEnabled = null;
                            // A single Read steps over the self-closing tag so the next call
                            // starts at the following node.
                            reader.Read();
                        }
                    }
                    break;
                // IsLoadDiskreteInputsBuffer has no DataMember attribute, yet it still travels
                // through this XML path in both directions.
                case "IsLoadDiskreteInputsBuffer":
                    {
                        if (!reader.IsEmptyElement)
                        {
                            IsLoadDiskreteInputsBuffer = XmlConvert.ToBoolean(reader.ReadElementContentAsString());
                        }
                        else
                        {
                            // For non-nullable properties an empty element keeps whatever value
                            // the property already had, here false on a freshly created object.
                            reader.Read();
                        }

                    }
                    break;
                case "Mode":
                    {
                        if (!reader.IsEmptyElement)
                        {
                            // XmlConvert.ToByte accepts only 0 to 255: text such as 300 throws an
                            // OverflowException and letters throw a FormatException.
                            Mode = XmlConvert.ToByte(reader.ReadElementContentAsString());
                        }
                        else
                        {
                            // The current value is not reset: if Mode is 2 and the input holds
                            // <Mode/>, Mode stays 2.
                            reader.Read();
                        }
                    }
                    break;
                // The digital trigger index and edge type are stored as raw bytes; nothing here
                // checks them against the number of inputs or the listed edge codes.
                case "IndexOfTriggeringDigitalInput":
                    {
                        if (!reader.IsEmptyElement)
                        {
                            IndexOfTriggeringDigitalInput = XmlConvert.ToByte(reader.ReadElementContentAsString());
                        }
                        else
                        {
                            reader.Read();
                        }

                    }
                    break;
                case "TypeOfTriggeringDigitalInput":
                    {
                        if (!reader.IsEmptyElement)
                        {
                            TypeOfTriggeringDigitalInput = XmlConvert.ToByte(reader.ReadElementContentAsString());
                        }
                        else
                        {
                            reader.Read();
                        }

                    }
                    break;
                case "IndexOfTriggeringAnalogInput":
                    {
                        if (!reader.IsEmptyElement)
                        {
                            IndexOfTriggeringAnalogInput = XmlConvert.ToByte(reader.ReadElementContentAsString());
                        }
                        else
                        {
                            reader.Read();
                        }

                    }
                    break;
                case "ValueOfTriggeringAnalogInput":
                    {
                        if (!reader.IsEmptyElement)
                        {
                            // XmlConvert parses doubles in invariant form, so a setpoint written
                            // as 2.5 reads back the same whatever the system culture; INF, -INF
                            // and NaN are also accepted.
                            ValueOfTriggeringAnalogInput = XmlConvert.ToDouble(reader.ReadElementContentAsString());
                        }
                        else
                        {
                            reader.Read();
                        }

                    }
                    break;
                case "IsEnableADC1":
                    {
                        if (!reader.IsEmptyElement)
                        {
                            IsEnableADC1 = XmlConvert.ToBoolean(reader.ReadElementContentAsString());
                        }
                        else
                        {
                            reader.Read();
                        }

                    }
                    break;
                case "IsEnableADC2":
                    {
                        if (!reader.IsEmptyElement)
                        {
                            IsEnableADC2 = XmlConvert.ToBoolean(reader.ReadElementContentAsString());
                        }
                        else
                        {
                            reader.Read();
                        }

                    }
                    break;
                // Range codes are bytes whose meaning is not interpreted here; any value from 0 to
                // 255 is accepted.
                case "RangeOfADC1":
                    {
                        if (!reader.IsEmptyElement)
                        {
                            RangeOfADC1 = XmlConvert.ToByte(reader.ReadElementContentAsString());
                        }
                        else
                        {
                            reader.Read();
                        }

                    }
                    break;
                case "RangeOfADC2":
                    {
                        if (!reader.IsEmptyElement)
                        {
                            RangeOfADC2 = XmlConvert.ToByte(reader.ReadElementContentAsString());
                        }
                        else
                        {
                            reader.Read();
                        }

                    }
                    break;
                // LatchTime and UpdateTime are plain doubles with no unit conversion on either
                // read or write.
                case "LatchTime":
                    {
                        if (!reader.IsEmptyElement)
                        {
                            LatchTime = XmlConvert.ToDouble(reader.ReadElementContentAsString());
                        }
                        else
                        {
                            reader.Read();
                        }

                    }
                    break;
                case "UpdateTime":
                    {
                        if (!reader.IsEmptyElement)
                        {
                            UpdateTime = XmlConvert.ToDouble(reader.ReadElementContentAsString());
                        }
                        else
                        {
                            reader.Read();
                        }

                    }
                    break;
                // PointsByPeriod is a byte, so a count above 255 cannot be held and fails parsing
                // with an OverflowException.
                case "PointsByPeriod":
                    {
                        if (!reader.IsEmptyElement)
                        {
                            PointsByPeriod = XmlConvert.ToByte(reader.ReadElementContentAsString());
                        }
                        else
                        {
                            reader.Read();
                        }

                    }
                    break;
                // Text properties skip the empty check: an empty element gives an empty string,
                // never null, and CDATA content comes back as ordinary text.
                case "FullComtradeFileName":
                    {
                        FullComtradeFileName = reader.ReadElementContentAsString();
                    }
                    break;
                case "NameADC1":
                    {
                        NameADC1 = reader.ReadElementContentAsString();
                    }
                    break;
                case "NameADC2":
                    {
                        NameADC2 = reader.ReadElementContentAsString();
                    }
                    break;
                case "NameDiscreteInputs":
                    {
                        NameDiscreteInputs = reader.ReadElementContentAsString();
                    }
                    break;
                // Unknown names, including the node's own start tag met on the first pass of
                // ReadXml, go to the base method, which advances one node, so the children of an
                // unknown element are then visited one at a time.
                default:
                    base.ParseXmlElement(reader);
                    break;
            }
        }
        /// <summary>
        /// Writes the content of an element whose start tag the caller has already opened, as
        /// XmlSerializer or ChildNode.WriteXmlChild do.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            // Must come first: the base writes the GUID and Namespace attributes, and attributes
            // can only be written before any child element of the open tag.
            base.WriteXml(writer);

            // Start and end are written separately so that a null value produces an empty element,
            // which ParseXmlElement turns back into null.
            writer.WriteStartElement("IsOscillEnabled");
            if (IsOscillEnabled != null)
                writer.WriteValue(IsOscillEnabled.Value);
            writer.WriteEndElement();
            // XmlConvert.ToString gives culture-independent text, booleans as true or false and
            // numbers with a dot separator (0.02 stays 0.02), matching the XmlConvert parsers used
            // on read.
            writer.WriteElementString("IsLoadDiskreteInputsBuffer", XmlConvert.ToString(IsLoadDiskreteInputsBuffer));
            writer.WriteElementString("Mode", XmlConvert.ToString(Mode));
            writer.WriteElementString("IndexOfTriggeringDigitalInput", XmlConvert.ToString(IndexOfTriggeringDigitalInput));
            writer.WriteElementString("TypeOfTriggeringDigitalInput", XmlConvert.ToString(TypeOfTriggeringDigitalInput));
            writer.WriteElementString("IndexOfTriggeringAnalogInput", XmlConvert.ToString(IndexOfTriggeringAnalogInput));
            writer.WriteElementString("ValueOfTriggeringAnalogInput", XmlConvert.ToString(ValueOfTriggeringAnalogInput));
            writer.WriteElementString("IsEnableADC1", XmlConvert.ToString(IsEnableADC1));
            writer.WriteElementString("IsEnableADC2", XmlConvert.ToString(IsEnableADC2));
            writer.WriteElementString("RangeOfADC1", XmlConvert.ToString(RangeOfADC1));
            writer.WriteElementString("RangeOfADC2", XmlConvert.ToString(RangeOfADC2));
            writer.WriteElementString("LatchTime", XmlConvert.ToString(LatchTime));
            writer.WriteElementString("UpdateTime", XmlConvert.ToString(UpdateTime));
            writer.WriteElementString("PointsByPeriod", XmlConvert.ToString(PointsByPeriod));

            // CDATA keeps characters such as & and < in a file path without entity escaping; the
            // reader returns the same text.
            writer.WriteStartElement("FullComtradeFileName");
            writer.WriteCData(FullComtradeFileName);
            writer.WriteEndElement();

            // The ADC and input names use the same CDATA form as the file name.
            writer.WriteStartElement("NameADC1");
            writer.WriteCData(NameADC1);

            writer.WriteEndElement();

            writer.WriteStartElement("NameADC2");
            writer.WriteCData(NameADC2);

            writer.WriteEndElement();

            writer.WriteStartElement("NameDiscreteInputs");
            writer.WriteCData(NameDiscreteInputs);

            writer.WriteEndElement();
        }
    }
}
