/*
 * Holds three ranges (magnitude, phase, frequency) plus a DC flag, and serializes them through
 * IXmlSerializable with a GUID attribute. ReadXml consumes elements by position, so it must keep
 * WriteXml's order: IsDC, Magnitude, Phase, Freq. ReadXml fills the existing range objects in
 * place, so all three must already be assigned before reading. The GUID is created lazily on first
 * access unless it is supplied to the constructor or read from XML.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using RetBase.Log;

namespace QuaneDor.Info.Base
{
    public class AnalogRange : IXmlSerializable
    {
        #region Свойство

        public AnalogRangeBase Magnitude { get; private set; }
        public AnalogRangeBase Phase { get; private set; }
        public AnalogRangeBase Freq { get; private set; }
        public bool IsDC { get; private set; }

        #endregion

        #region Реализация

        /// <summary>
        /// Empty means no identifier yet; GUID assigns a fresh one the first time it is read.
        /// </summary>
        private Guid _guid = Guid.Empty;
        
        public Guid GUID
        {
            get
            {
                if (_guid == Guid.Empty)
                {
                    _guid = Guid.NewGuid();
                }
                return _guid;
            }
        }


        public AnalogRange(AnalogRangeBase magnitude, AnalogRangeBase phase, AnalogRangeBase freq,string guid, bool isDC = false)
        {
            Magnitude = magnitude;
            Phase = phase;
            Freq = freq;
            IsDC = isDC;
            // Null or empty keeps the lazy GUID; any other text must be a valid GUID or Guid.Parse
            // throws.
            if (!String.IsNullOrEmpty(guid))
            {
                _guid = Guid.Parse(guid);
            }
        }

        public virtual void WriteXml(XmlWriter writer)
        {

            // Written before any child element, because attributes must precede content; reading
            // GUID here fixes a new identifier if none was set.
            writer.WriteAttributeString("GUID", GUID.ToString());

            writer.WriteStartElement("IsDC");
            writer.WriteValue(IsDC);
            writer.WriteEndElement();

            writer.WriteStartElement("Magnitude");
            Magnitude.WriteXml(writer);
            writer.WriteEndElement();

            writer.WriteStartElement("Phase");
            Phase.WriteXml(writer);
            writer.WriteEndElement();

            writer.WriteStartElement("Freq");
            Freq.WriteXml(writer);
            writer.WriteEndElement();


        }

        public virtual void ReadXml(XmlReader reader)
        {
            // A missing or malformed attribute is logged and the previous identifier kept, so
            // reading continues with the elements.
            try
            {
                string gui  = reader["GUID"];
                _guid = Guid.Parse(gui);
            }
            catch (Exception exGui)
            {
                Logging.LogWriteException(exGui);
            }

            // Steps into the element whose attribute was just read; the ReadEndElement at the end
            // leaves it.
            reader.ReadStartElement();

            reader.ReadStartElement("IsDC");
            IsDC = reader.ReadContentAsBoolean();
            reader.ReadEndElement();

            reader.ReadStartElement("Magnitude");
            Magnitude.ReadXml(reader);
            reader.ReadEndElement();

            reader.ReadStartElement("Phase");
            Phase.ReadXml(reader);
            reader.ReadEndElement();

            reader.ReadStartElement("Freq");
            Freq.ReadXml(reader);
            reader.ReadEndElement();

            reader.ReadEndElement();
        }
        

        public XmlSchema GetSchema() { return (null); }
        #endregion


        /// <summary>
        /// Lists the type name and the minimum and maximum of each of the three ranges.
        /// </summary>
        public string ToString()
        {
            return string.Format("{0} Magnitude.Min='{1}' Magnitude.Max='{2}' " +
                                 "Phase.Min='{3}' Phase.Max='{4}' " +
                                 "Freq.Min='{5}' Freq.Max='{6}'",
                GetType().Name,
                Magnitude.MinValue,Magnitude.MaxValue,
                Phase.MinValue, Phase.MaxValue,
                Freq.MinValue, Freq.MaxValue
                );
        }
    }

    
}
