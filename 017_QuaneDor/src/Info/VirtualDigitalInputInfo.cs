/*
 * Models a virtual discrete input that groups nested digital input channels. Setting a Union other
 * than None makes a new Trigger cascade to every child. An empty stored name is replaced by one
 * composed from the Retom objects and input type of the nested subchannels. Collection changes are
 * reported to the parent through ChildCollectionChanged, and the Union value is carried through
 * XML alongside the base format.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using QuaneDor.Info.Base;
using QuaneDor.Info.ViewModel;
using QuaneDor.Resources;
using RetBase.NotifyPropertyChanged;

namespace QuaneDor.Info
{
    /// <summary>
    /// Параметры виртуального канала выброда ретома.
    /// </summary>
    public class VirtualDigitalInputInfo : DigitalInputInfo, IVirtualGroupChanel
    {
        #region static methods

        /// <summary>
        /// Провести десерилизацию xml в объект.
        /// </summary>
        /// <param name="reader">
        /// XML читатель.
        /// </param>
        /// <param name="type">
        /// Тип десерилизуемого объекта.
        /// </param>
        /// <param name="sender">
        /// Родительский объект.
        /// </param>
        /// <returns>
        /// Экземпляр объекта.
        /// </returns>
        public static new VirtualDigitalInputInfo XDeserialize(XmlReader reader, Type type, object sender)
        {
            // Uses the sender itself when it is an IInfo, otherwise the RetomInfo of a
            // VirtualDigitalInputInfo sender; any other sender leaves the info null.
            IInfo info = null;
            if (sender is IInfo)
                info = sender as IInfo;
            else if (sender is VirtualDigitalInputInfo)
                info = (sender as VirtualDigitalInputInfo).RetomInfo;

            // Builds a blank instance through the public parameterless constructor. The cast
            // throws InvalidCastException unless type is VirtualDigitalInputInfo or derives from
            // it.
            var out_info = (VirtualDigitalInputInfo)Activator.CreateInstance(type);
            out_info.RetomInfo = info;

            return out_info;
        }

        #endregion static methods

        #region constructor

        /// <summary>   
        /// Инициализирует новый экземпляр класса.  
        /// </summary>   
        /// <param name="InfoBase">
        /// Инфа о ретоме.
        /// </param>   
        /// <param name="chanelType">
        /// Тип дискретного канала.
        /// </param>   
        /// <param name="Union">
        /// Тип объединения.
        /// </param>   
        public VirtualDigitalInputInfo(IInfo InfoBase = null, DigitalIOTypeEnum chanelType = DigitalIOTypeEnum.None, DigitalIOUnionEnum Union = DigitalIOUnionEnum.None)
            : base(null, InfoBase, -1, true, chanelType)
        {
            // The union goes straight into the field, so no Union change notification is raised
            // during construction.
            m_eUnion = Union;
        }

        /// <summary>   
        /// Инициализирует новый экземпляр класса.  
        /// </summary>   
        /// <param name="InfoBase">
        /// Инфа о ретоме.
        /// </param>   
        /// <param name="chanelType">
        /// Тип дискретного канала.
        /// </param>   
        public VirtualDigitalInputInfo(IInfo InfoBase = null, DigitalIOTypeEnum chanelType = DigitalIOTypeEnum.None) : this(InfoBase, chanelType, DigitalIOUnionEnum.None) { }

        /// <summary>   
        /// Инициализирует новый экземпляр класса.  
        /// </summary>   
        /// <param name="InfoBase">
        /// Инфа о ретоме.
        /// </param>   
        public VirtualDigitalInputInfo(IInfo InfoBase = null)
            : base(null, InfoBase, -1, true, DigitalIOTypeEnum.None)
        {
        }


        /// <summary>   
        /// Инициализирует новый экземпляр класса.  
        /// </summary>
        public VirtualDigitalInputInfo() : this(null) { }

        #endregion constructor

        #region fields

        /// <summary>
        /// Backing field for Union; it is also written to and read from XML.
        /// </summary>
        private DigitalIOUnionEnum m_eUnion;

        #endregion

        #region properties

        /// <summary>
        /// Возвращает или устанавливает тип объединения.
        /// </summary>
        public DigitalIOUnionEnum Union
        {
            get { return m_eUnion; }
            set
            {
                // Equal values are ignored, so setting the same union raises no notification.
                if (m_eUnion != value)
                {
                    m_eUnion = value;
                    RaisePropertyChanged("Union");
                    RaisePropertyChanged("Union");
                }
            }
        }

        /// <summary>
        /// Возвращает или устанавливает тригер для канала.
        /// </summary>
        /// <remarks>
        /// Если устанавливается то изменяются тригеры на вложеных дочерних каналах.
        /// </remarks>
        [NoMagic]
        public override InputTriggerEnum Trigger
        {
            get
            {
                return base.Trigger;
            }
            set
            {
                // The value is compared with the backing field, so an unchanged trigger does not
                // cascade to the children again.
                if (m_eTriger == value) return;
                base.Trigger = value;

                // Only a combined channel with children pushes the trigger down; with Union None
                // the children keep their own triggers.
                if (Union != DigitalIOUnionEnum.None && this.Count > 0)
                {
                    foreach (DigitalInputInfo child in this.Childs)
                    {
                        child.Trigger = value;
                    }
                }

                Raise();
            }
        }

        /// <summary>
        /// Возвращает или устанавливает имя канала.
        /// </summary>
        [NoMagic]
        public new String Name
        {
            get
            {
                // A stored name wins; otherwise the name is built from the nested subchannels.
                if (String.IsNullOrEmpty(base.Name))
                {
                    var language = LanguageResource.GetResource(null);
                    var hs_retoms = new HashSet<Retom>();
                    var hs_types = new HashSet<DigitalIOTypeEnum>();
                    var format = "";
                    // для каждого подканала в группах
                    foreach (var data in this)
                    {
                        // для каждого подканала в подгруппах
                        foreach (DigitalInputInfo item in data)
                        {
                            // Scanning of this child stops at the first subchannel without a
                            // ParentRetom.
                            if (item.ParentRetom == null)
                                break;
                            hs_retoms.Add(item.ParentRetom);
                            hs_types.Add(item.ChanelType);
                        }
                    }
                    // Each distinct Retom contributes its name and bracketed serial, so two
                    // subchannels of one Retom give a single prefix. The input type of the first
                    // collected type is then appended.
                    foreach (var item in hs_retoms)
                    {
                        format += LanguageResource.GetNameByType(language, item.Type)
                            + "[" + LanguageResource.GetSerialNumberByType(language, item.Type, item.RetomSN) + "] ";
                    }

                    if (hs_types.Count() > 0)
                        format += LanguageResource.GetDiscreteInputType(language, hs_types.First());

                    return format;
                }
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        #endregion

        #region methods

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            // The parent is told that its child set changed, because a composed parent name
            // depends on the children.
            if (Parent != null)
                Parent.ChildCollectionChanged();
        }

        private void ChildCollectionChanged()
        {
            // Only a composed name depends on the children, so Name is re-announced only when no
            // name is stored.
            if (String.IsNullOrEmpty(base.Name))
                RaisePropertyChanged("Name");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RaisePropertyChanged(string propertyName = "")
        {
            base.RaisePropertyChanged(propertyName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void Raise()
        {
        }

        #region ICS methods

        public override void WriteXml(XmlWriter writer)
        {
            base.WriteXml(writer);
            writer.WriteStartElement("Union");
            // Union is written as its enum member name, which ParseXmlElement parses back.
            writer.WriteValue(m_eUnion.ToString());
            writer.WriteEndElement(); 

        }

        protected override void ParseXmlElement(XmlReader reader)
        {
            switch (reader.LocalName)
            {
                case "Union":
                    {
                        DigitalIOUnionEnum markValue;
                        // The value is parsed by member name. If parsing fails, TryParse leaves
                        // the enum's default value, which then replaces the field. The field is
                        // set directly, without a notification.
                        Enum.TryParse<DigitalIOUnionEnum>(reader.ReadElementContentAsString(), out markValue);
                        m_eUnion = markValue;
                        break;
                    }
                default:
                    {
                        base.ParseXmlElement(reader);
                        break;
                    }
            }
        }

        #endregion ICS methods

        #endregion
    }
}
