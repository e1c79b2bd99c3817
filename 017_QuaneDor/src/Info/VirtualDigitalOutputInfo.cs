/*
 * Models a virtual digital output that groups other digital outputs as children and pushes its own
 * settings down to them. Setting Trigger, Delay, Hold or InitState copies the value into every
 * child, while Value is copied only when Union is not None. When no explicit name is stored, Name
 * is rebuilt on each read from the devices and channel types of the grouped channels. Collection
 * changes ask the parent group to raise Name again. Union is the only state added here and travels
 * as its own XML element after the base content.
 */
namespace QuaneDor.Info
{
    using RetBase.NotifyPropertyChanged;
    using QuaneDor.Info.Base;
    using QuaneDor.Resources;
    using System;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Xml;

    public class VirtualDigitalOutputInfo : DigitalOutputInfo, IDisposable, IVirtualGroupChanel
    {
        #region Field
        /// <summary>
        /// Backing value of Union; with None, Value changes stay on this object, and any other
        /// member makes Value propagate to the children.
        /// </summary>
        private DigitalIOUnionEnum m_eUnion;
        #endregion

        #region Properity
        public DigitalIOUnionEnum Union
        {
            get
            {
                return this.m_eUnion;
            }
            set
            {
                if (this.m_eUnion != value)
                {
                    this.m_eUnion = value;
                    this.RaisePropertyChanged("Union");
                }
            }
        }

        [NoMagic]
        [Description("Тригер переключения")]
        public override DigitalOutputTriggerEnum Trigger
        {
            get { return base.Trigger; }
            set
            {
                // Compares against the base field rather than base.Trigger, so an unchanged
                // trigger skips both the base setter and the loop over children.
                if (this.m_eTriger == value)
                    return;

                base.Trigger = value;

                if (this.Childs.Count > 0)
                {
                    // Each child is cast to DigitalOutputInfo by the foreach, so an element of
                    // another type throws InvalidCastException here and in the other setters.
                    foreach (DigitalOutputInfo item in this.Childs)
                        item.Trigger = value;
                }
            }
        }

        [Description("Задержка срабатывания")]
        [NoMagic]
        public override double Delay
        {
            get { return base.Delay; }
            set
            {
                // Unlike Trigger there is no equality check, so assigning the same delay still
                // reassigns it on every child and brings back in line any child that was changed
                // on its own.
                base.Delay = value;

                if (this.Childs.Count > 0)
                {
                    foreach (DigitalOutputInfo item in this.Childs)
                        item.Delay = value;
                }

                Raise();
            }
        }

        [NoMagic]
        [Description("Время удержания")]
        public override double Hold
        {
            get { return base.Hold; }
            set
            {
                base.Hold = value;

                if (this.Childs.Count > 0)
                {
                    foreach (DigitalOutputInfo item in this.Childs)
                        item.Hold = value;
                }

                Raise();
            }
        }

        [NoMagic]
        public override bool Value
        {
            get
            {
                return base.Value;
            }

            set
            {
                //если значение такоге же как и есть то выходим
                if (base.Value == value)
                    return;

                // The base is updated before the children, so each child already sees this object
                // reporting the new value.
                base.Value = value;

                //если объединение 
                if (this.Union != DigitalIOUnionEnum.None)
                {
                    //если есть еще каналы то устанавливаем таоке значение
                    if (this.Childs.Count > 0)
                    {
                        foreach (DigitalOutputInfo item in this.Childs)
                            item.Value = value;
                    }
                }

                Raise();
            }
        }

        [NoMagic]
        public override DigitalOutputTypeEnum InitState
        {
            get { return base.InitState; }
            set
            {
                //если есть еще каналы то устанавливаем таоке значение 
                if (this.Childs.Count > 0)
                {
                    // Here the children are updated before the base, the reverse of Value; with no
                    // children only the base changes.
                    foreach (DigitalOutputInfo item in this.Childs)
                        item.InitState = value;
                }

                base.InitState = value;
                Raise();
            }
        }
        #endregion

        public VirtualDigitalOutputInfo(IInfo InfoBase = null)
            : base(null, InfoBase, -1, true)
        { }

        public VirtualDigitalOutputInfo()
            : this(null)
        { }

        #region Methods
        [NoMagic]
        public string Name
        {
            get
            {
                // An empty stored name means the name is generated: with channels on devices A and
                // B it yields "A[snA] B[snB] " followed by the output type text, one entry per
                // distinct Retom in the set.
                if (string.IsNullOrEmpty(base.Name))
                {
                    ILanguageResource m_eResources = LanguageResource.GetResource();

                    //список устройств для получения имени устройств
                    var listRetom = new System.Collections.Generic.HashSet<Retom>();
                    var listTypes = new System.Collections.Generic.HashSet<DigitalIOTypeEnum>();

                    //имя
                    string sName = "";

                    //перебираем все выходы
                    foreach (var o in this)
                    {
                        foreach (var item in o)
                        {
                            //если канал НЕ ПОДКЛЮЧЕН
                            if (item.ParentRetom == null)
                                break;

                            //добавляем модуль для которго создается канал в список
                            listRetom.Add(item.ParentRetom);

                            //добавляем тип в список
                            listTypes.Add(item.ChanelType);
                        }
                    }

                    //перебираем устройства по переключать и составляем имя
                    foreach (var item in listRetom)
                        sName += LanguageResource.GetNameByType(m_eResources, item.Type) + "["
                            + LanguageResource.GetSerialNumberByType(m_eResources, item.Type, item.RetomSN) + "] ";

                    //если есть каналы
                    if (listTypes.Count() > 0)
                        sName += LanguageResource.GetDiscreteOutputType(m_eResources, listTypes.First());

                    return sName;
                }

                return base.Name;
            }

            set
            {
                base.Name = value;
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);

            // The parent's generated name depends on its children, so a change in this collection
            // must reach it.
            if (this.Parent != null)
                this.Parent.ChildCollectionChanged();
        }

        private void ChildCollectionChanged()
        {
            // Only a generated name can change with the children, so an explicitly set name raises
            // nothing.
            if (string.IsNullOrEmpty(base.Name))
                this.RaisePropertyChanged("Name");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RaisePropertyChanged(string propertyName = "")
        {
            base.RaisePropertyChanged(propertyName);
        }

        //метод для запрета оператором whitch
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void Raise() { }
        #endregion

        #region Parser
        public new static VirtualDigitalOutputInfo XDeserialize(XmlReader reader, Type type, object sender)
        {
            IInfo m_eInfo = null;

            // An IInfo sender is used directly; a VirtualDigitalOutputInfo sender that is not an
            // IInfo lends its RetomInfo; any other sender leaves RetomInfo null.
            if (sender is IInfo)
                m_eInfo = (IInfo)sender;
            else if (sender is VirtualDigitalOutputInfo)
                m_eInfo = ((VirtualDigitalOutputInfo)sender).RetomInfo;

            // type needs a parameterless constructor and must be assignable to
            // VirtualDigitalOutputInfo, otherwise CreateInstance or the cast throws.
            VirtualDigitalOutputInfo item = (VirtualDigitalOutputInfo)Activator.CreateInstance(type);
            item.RetomInfo = m_eInfo;
            return item;
        }

        public override void WriteXml(XmlWriter writer)
        {
            base.WriteXml(writer);

            // Written after the base content as the enum member name, the same text
            // ParseXmlElement parses back.
            writer.WriteStartElement("Union");
            writer.WriteValue(this.m_eUnion.ToString());
            writer.WriteEndElement();
        }

        protected override void ParseXmlElement(XmlReader reader)
        {
            switch (reader.LocalName)
            {
                case "Union":
                    // Writes the field directly, so no Union change notification is raised; if the
                    // text does not parse, TryParse leaves the default enum value.
                    Enum.TryParse<DigitalIOUnionEnum>(reader.ReadElementContentAsString(), out this.m_eUnion);
                    break;

                default:
                    base.ParseXmlElement(reader);
                    break;
            }
        }
        #endregion
    }
}
