/*
 * Holds oscilloscope settings and writes them as child XML elements. ParseXmlElement reads each
 * element back by its local name and passes unknown names to ChildNode. Selected inputs are stored
 * as the GUIDs of channels. On reading, they are resolved against the owner's virtual inputs and
 * the inputs of its working devices. The owner's channels and devices must therefore be loaded
 * before these elements are read, or the references are dropped without error.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using QuaneDor.Info.Base;

namespace QuaneDor.Info.Osilloscope
{
    /// <summary>
    /// Настройки осциллографа конфигурации: режим, запуск, времена и выбранные входы
    /// </summary>
    public class OsilloscopeConfig : ChildNode
    {
        /// <summary>
        /// This is the configuration the selected-input GUIDs are resolved in. When it is null,
        /// every SelectedAnalogInput and SelectedDigitalInput element is read and discarded.
        /// </summary>
        private readonly InfoBase _owner;

        /// <summary>
        /// These defaults stay in effect for any element missing from the XML being read. The three
        /// trigger-level and sync fields keep their enum default values.
        /// </summary>
        public OsilloscopeConfig(InfoBase owner)
        {
            _owner = owner;
            Mode = OscilloscopeModeEnum.Single;
            Triggering = OscilloscopeTriggeringEnum.NoTrigger;
            LatchTime = 1;
            UpdateTime = 1;
            SamplingFreq = 2000;
            SelectedAnalogInputList = new ObservableCollection<AnalogInputInfo>();
            SelectedDigitalInputList = new ObservableCollection<DigitalInputInfo>();
        }

        public OscilloscopeModeEnum Mode { get; set; }
        public OscilloscopeTriggeringEnum Triggering { get; set; }
        public OscilloscopeExternalSyncEnum ExternalSync { get; set; }
        public OscilloscopeTriggeringLevelEnum AnalogInputTriggeringLevel { get; set; }
        public OscilloscopeTriggeringLevelEnum DigitalInputTriggeringLevel { get; set; }
        public double AnalogInputTriggeringValue { get; set; }
        /// <summary>Время записи, с</summary>
        public double LatchTime { get; set; }
        /// <summary>Период обновления, с</summary>
        public double UpdateTime { get; set; }
        public bool LoadDigitalInputs { get; set; }
        /// <summary>Частота выборки, Гц</summary>
        public double SamplingFreq { get; set; }
        public IList<AnalogInputInfo> SelectedAnalogInputList { get; private set; }
        public IList<DigitalInputInfo> SelectedDigitalInputList { get; private set; }

        /// <summary>
        /// Numbers and booleans go through XmlConvert, which formats them independently of culture,
        /// so 0.5 is written as "0.5". This round-trips with the ReadElementContentAs calls in
        /// ParseXmlElement. Enums are written by name.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            base.WriteXml(writer);
            writer.WriteElementString("Mode", Mode.ToString());
            writer.WriteElementString("Triggering", Triggering.ToString());
            writer.WriteElementString("ExternalSync", ExternalSync.ToString());
            writer.WriteElementString("AnalogInputTriggeringLevel", AnalogInputTriggeringLevel.ToString());
            writer.WriteElementString("DigitalInputTriggeringLevel", DigitalInputTriggeringLevel.ToString());
            writer.WriteElementString("AnalogInputTriggeringValue", XmlConvert.ToString(AnalogInputTriggeringValue));
            writer.WriteElementString("LatchTime", XmlConvert.ToString(LatchTime));
            writer.WriteElementString("UpdateTime", XmlConvert.ToString(UpdateTime));
            writer.WriteElementString("LoadDigitalInputs", XmlConvert.ToString(LoadDigitalInputs));
            writer.WriteElementString("SamplingFreq", XmlConvert.ToString(SamplingFreq));
            // Выбранные входы сохраняются ссылками (GUID) на каналы конфигурации
            foreach (var input in SelectedAnalogInputList)
                writer.WriteElementString("SelectedAnalogInput", input.GUID.ToString());
            // One element is written per selected input, so a list of three analog inputs gives
            // three SelectedAnalogInput elements in list order.
            foreach (var input in SelectedDigitalInputList)
                writer.WriteElementString("SelectedDigitalInput", input.GUID.ToString());
        }

        protected override void ParseXmlElement(XmlReader reader)
        {
            switch (reader.LocalName)
            {
                // A name that does not parse resets the field to the enum's default value; it does
                // not keep the previous value.
                case "Mode": Mode = ParseEnum<OscilloscopeModeEnum>(reader); break;
                case "Triggering": Triggering = ParseEnum<OscilloscopeTriggeringEnum>(reader); break;
                case "ExternalSync": ExternalSync = ParseEnum<OscilloscopeExternalSyncEnum>(reader); break;
                case "AnalogInputTriggeringLevel": AnalogInputTriggeringLevel = ParseEnum<OscilloscopeTriggeringLevelEnum>(reader); break;
                case "DigitalInputTriggeringLevel": DigitalInputTriggeringLevel = ParseEnum<OscilloscopeTriggeringLevelEnum>(reader); break;
                // ReadElementContentAsDouble and ReadElementContentAsBoolean throw on text they
                // cannot convert, instead of skipping the element.
                case "AnalogInputTriggeringValue": AnalogInputTriggeringValue = reader.ReadElementContentAsDouble(); break;
                case "LatchTime": LatchTime = reader.ReadElementContentAsDouble(); break;
                case "UpdateTime": UpdateTime = reader.ReadElementContentAsDouble(); break;
                case "LoadDigitalInputs": LoadDigitalInputs = reader.ReadElementContentAsBoolean(); break;
                case "SamplingFreq": SamplingFreq = reader.ReadElementContentAsDouble(); break;
                case "SelectedAnalogInput":
                    {
                        Guid guid;
                        // The element content is consumed even when the GUID does not parse or
                        // there is no owner. This keeps the reader positioned correctly for the
                        // next element.
                        if (Guid.TryParse(reader.ReadElementContentAsString(), out guid) && _owner != null)
                        {
                            // Virtual channels are searched before the working devices' own
                            // channels. A GUID with no match adds nothing. The Contains check
                            // keeps a repeated GUID from adding the same input twice.
                            var input = _owner.VirtualAnalogInputChanels.Concat(_owner.WorkingRetoms.SelectMany(r => r.RetomAnalogInputChanels)).FirstOrDefault(x => x.GUID == guid);
                            if (input != null && !SelectedAnalogInputList.Contains(input))
                                SelectedAnalogInputList.Add(input);
                        }
                    }
                    break;
                case "SelectedDigitalInput":
                    {
                        Guid guid;
                        if (Guid.TryParse(reader.ReadElementContentAsString(), out guid) && _owner != null)
                        {
                            // This works the same way as the analog case, but over the virtual
                            // digital inputs and each working device's RetomDigitalInputs.
                            var input = _owner.VirtualDigitalInputs.Concat(_owner.WorkingRetoms.SelectMany(r => r.RetomDigitalInputs)).FirstOrDefault(x => x.GUID == guid);
                            if (input != null && !SelectedDigitalInputList.Contains(input))
                                SelectedDigitalInputList.Add(input);
                        }
                    }
                    break;
                default:
                    base.ParseXmlElement(reader);
                    break;
            }
        }

        /// <summary>
        /// Enum.TryParse leaves value at default(T) when the text is not a known name or number.
        /// That default is returned silently.
        /// </summary>
        private static T ParseEnum<T>(XmlReader reader) where T : struct
        {
            T value;
            Enum.TryParse(reader.ReadElementContentAsString(), out value);
            return value;
        }
    }
}
