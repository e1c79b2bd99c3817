/*
 * Holds the connection settings and live status for a Retom across three transports: network (IP
 * address, mask, gateway, MAC strings), serial port and USB. Every property setter stores a value
 * only when it differs from the current one, and then raises PropertyChanged through
 * RaisePropertyChanged. The Retom constructor applies the parameterless defaults, then lets
 * LowLevelInit narrow the supported connection types by device type, and then picks the active
 * type. WriteXml and ParseXmlElement persist the same set of elements. The parser writes backing
 * fields directly, and it reads the status elements only when IsLoadValue allows.
 */
using System;
using RetBase.NotifyPropertyChanged;
using System.Net.NetworkInformation;
using QuaneDor.Info.Find;
using QuaneDor.Info.Base;
using System.ComponentModel;
using System.Xml;
using System.Net;
using System.IO.Ports;
using System.Runtime.CompilerServices;


namespace QuaneDor.Info.ViewModel
{
    /// <summary>
    /// Combines ChildNode XML persistence with change notification. The five properties marked
    /// [Value] are exactly the ones whose XML elements the parser gates with IsLoadValue.
    /// </summary>
    [Magic]
    public class Communication : ChildNode, ICommunication, INotifyPropertyChanged
    {
        /// <summary>
        /// Set only by the Retom constructor. When it is null, as after the parameterless
        /// constructor, LowLevelInit does nothing.
        /// </summary>
        private Retom _retom;

        /// <summary>
        /// Treated as a bit set throughout: SetConnectType, LowLevelInit and the Retom constructor
        /// test it with bitwise AND against SupportedConnectionTypes.
        /// </summary>
        private ConnectTypeEnum m_eConnectionType = ConnectTypeEnum.NET;

        /// <summary>
        /// Bit mask of the allowed transports. LowLevelInit replaces it per device type, so its
        /// initial NET value survives only when there is no Retom or the type is not handled.
        /// </summary>
        private ConnectTypeEnum m_eSupportedConnectionTypes = ConnectTypeEnum.NET;

        private bool m_bIsConnected;

        private bool m_bIsBusy;

        /// <summary>
        /// Three states: true, false, or null for "not known". ParseXmlElement reads an empty
        /// element back as null, and WriteXml writes null as an empty element, so null survives a
        /// save and reload.
        /// </summary>
        private bool? m_bIsAssociated = false;
        
        private IPAddress m_pNET_IPAddress;


        private IPAddress m_pNET_Netmask;


        private IPAddress m_pNET_IPGateway;


        private IPStatus m_eIPStatus = IPStatus.Unknown;


        private RetomStatusEnum m_pRetomStatus = RetomStatusEnum.Testing;


        private string m_sNET_RETOM_MAC = string.Empty;


        private string m_sNET_Associated_MAC = string.Empty;


        /// <summary>
        /// The parameterless constructor overwrites this with "COM1", and the stop bits below with
        /// StopBits.One, so these initial values only show if a path skips that constructor.
        /// </summary>
        private string m_sComPort_Name = "Com1";

        private int m_iComPort_BaudRate = 115200;


        private Parity m_pComPort_Parity;


        private int m_iComPort_DataBits = 8;


        private StopBits m_pComPort_StopBits = StopBits.OnePointFive;

        private string _usb_identify = string.Empty;

        public ConnectTypeEnum ConnectionType
        {
            get
            {
                return this.m_eConnectionType;
            }
            set
            {
                if (this.m_eConnectionType != value)
                {
                    this.m_eConnectionType = value;
                    // Raised only after the field has changed, so repeated assignment of the same
                    // value causes no notification.
                    this.RaisePropertyChanged("ConnectionType");
                }
            }
        }

        public ConnectTypeEnum SupportedConnectionTypes
        {
            get
            {
                return this.m_eSupportedConnectionTypes;
            }
            set
            {
                if (this.m_eSupportedConnectionTypes != value)
                {
                    this.m_eSupportedConnectionTypes = value;
                    this.RaisePropertyChanged("SupportedConnectionTypes");
                }
            }
        }

        [Value]
        public bool IsConnected
        {
            get
            {
                return this.m_bIsConnected;
            }
            set
            {
                if (this.m_bIsConnected != value)
                {
                    this.m_bIsConnected = value;
                    this.RaisePropertyChanged("IsConnected");
                }
            }
        }

        [Value]
        public bool IsBusy
        {
            get
            {
                return this.m_bIsBusy;
            }
            set
            {
                if (this.m_bIsBusy != value)
                {
                    this.m_bIsBusy = value;
                    this.RaisePropertyChanged("IsBusy");
                }
            }
        }


        [Value]
        public bool? IsAssociated
        {
            get
            {
                return this.m_bIsAssociated;
            }
            set
            {
                if (this.m_bIsAssociated != value)
                {
                    this.m_bIsAssociated = value;
                    this.RaisePropertyChanged("IsAssociated");
                }
            }
        }

        public IPAddress NET_IPAddress
        {
            get
            {
                return this.m_pNET_IPAddress;
            }
            set
            {
                // IPAddress does not overload the != operator, so this compares references:
                // assigning a new but equal address instance still raises a notification.
                if (this.m_pNET_IPAddress != value)
                {
                    this.m_pNET_IPAddress = value;
                    this.RaisePropertyChanged("NET_IPAddress");
                }
            }
        }

        public IPAddress NET_Netmask
        {
            get
            {
                return this.m_pNET_Netmask;
            }
            set
            {
                if (this.m_pNET_Netmask != value)
                {
                    this.m_pNET_Netmask = value;
                    this.RaisePropertyChanged("NET_Netmask");
                }
            }
        }

        public IPAddress NET_IPGateway
        {
            get
            {
                return this.m_pNET_IPGateway;
            }
            set
            {
                if (this.m_pNET_IPGateway != value)
                {
                    this.m_pNET_IPGateway = value;
                    this.RaisePropertyChanged("NET_IPGateway");
                }
            }
        }

        [Value]
        public IPStatus NET_IPStatus
        {
            get
            {
                return this.m_eIPStatus;
            }
            set
            {
                if (this.m_eIPStatus != value)
                {
                    this.m_eIPStatus = value;
                    this.RaisePropertyChanged("NET_IPStatus");
                }
            }
        }

        [Value]
        public RetomStatusEnum NET_RetomFindStatus
        {
            get
            {
                return this.m_pRetomStatus;
            }
            set
            {
                if (this.m_pRetomStatus != value)
                {
                    this.m_pRetomStatus = value;
                    this.RaisePropertyChanged("NET_RetomFindStatus");
                }
            }
        }

        public string NET_RETOM_MAC
        {
            get
            {
                return this.m_sNET_RETOM_MAC;
            }
            set
            {
                // Ordinal string comparison, so a MAC that differs only in letter case counts as a
                // change.
                if (this.m_sNET_RETOM_MAC != value)
                {
                    this.m_sNET_RETOM_MAC = value;
                    this.RaisePropertyChanged("NET_RETOM_MAC");
                }
            }
        }

        public string NET_Associated_MAC
        {
            get
            {
                return this.m_sNET_Associated_MAC;
            }
            set
            {
                if (this.m_sNET_Associated_MAC != value)
                {
                    this.m_sNET_Associated_MAC = value;
                    this.RaisePropertyChanged("NET_Associated_MAC");
                }
            }
        }

        public string ComPort_Name
        {
            get
            {
                return this.m_sComPort_Name;
            }
            set
            {
                if (this.m_sComPort_Name != value)
                {
                    this.m_sComPort_Name = value;
                    this.RaisePropertyChanged("ComPort_Name");
                }
            }
        }

        public int ComPort_BaudRate
        {
            get
            {
                return this.m_iComPort_BaudRate;
            }
            set
            {
                if (this.m_iComPort_BaudRate != value)
                {
                    this.m_iComPort_BaudRate = value;
                    this.RaisePropertyChanged("ComPort_BaudRate");
                }
            }
        }

        public Parity ComPort_Parity
        {
            get
            {
                return this.m_pComPort_Parity;
            }
            set
            {
                if (this.m_pComPort_Parity != value)
                {
                    this.m_pComPort_Parity = value;
                    this.RaisePropertyChanged("ComPort_Parity");
                }
            }
        }

        public int ComPort_DataBits
        {
            get
            {
                return this.m_iComPort_DataBits;
            }
            set
            {
                if (this.m_iComPort_DataBits != value)
                {
                    this.m_iComPort_DataBits = value;
                    this.RaisePropertyChanged("ComPort_DataBits");
                }
            }
        }

        public StopBits ComPort_StopBits
        {
            get
            {
                return this.m_pComPort_StopBits;
            }
            set
            {
                if (this.m_pComPort_StopBits != value)
                {
                    this.m_pComPort_StopBits = value;
                    this.RaisePropertyChanged("ComPort_StopBits");
                }
            }
        }

        public string USB_Identify
        {
            get
            {
                return this._usb_identify;
            }
            set
            {
                if (_usb_identify != value)
                {
                    _usb_identify = value;
                    // This property is also assigned through its setter by ParseXmlElement, which
                    // then raises the event again.
                    RaisePropertyChanged("USB_Identify");
                }
            }
        }

        public Communication()
        {
            NET_IPAddress = IPAddress.Parse("192.168.0.2");
            NET_Netmask = IPAddress.Parse("255.255.255.0");
            NET_IPGateway = IPAddress.Parse("0.0.0.0");
            ComPort_Name = "COM1";
            ComPort_BaudRate = 115200;
            ComPort_Parity = System.IO.Ports.Parity.None;
            ComPort_DataBits = 8;
            ComPort_StopBits = System.IO.Ports.StopBits.One;            
        }

        /// <summary>
        /// Chaining to this() runs the defaults first, so LowLevelInit sees ConnectionType NET. The
        /// final choice prefers NET, then USB, then COMPort among the supported types. For example,
        /// Retom52 supports USB|NET and ends on NET, while Retom51 supports COMPort|USB and ends on
        /// USB.
        /// </summary>
        public Communication(Retom retom)
            :this()
        {
            _retom = retom;

            LowLevelInit();

            // Runs after LowLevelInit and can override its pick. With a null Retom or an unhandled
            // type, the mask is still NET, so NET is chosen.
            if ((SupportedConnectionTypes & ConnectTypeEnum.NET) > 0)
                ConnectionType = ConnectTypeEnum.NET;
            else if ((SupportedConnectionTypes & ConnectTypeEnum.USB) > 0)
                ConnectionType = ConnectTypeEnum.USB;
            else if ((SupportedConnectionTypes & ConnectTypeEnum.COMPort) > 0)
                ConnectionType = ConnectTypeEnum.COMPort;
        }

        /// <summary>
        /// Maps the device type to its allowed transports. It keeps the current ConnectionType if
        /// it shares any bit with the new mask; otherwise it falls back to a fixed type for that
        /// model. It can be called again after the device type changes. Types without a case leave
        /// both properties untouched.
        /// </summary>
        public void LowLevelInit()
        {
            if (_retom == null)
                return;

            switch (_retom.Type)
            {
                case RetomTypeEnum.Retom51:
                    SupportedConnectionTypes = ConnectTypeEnum.COMPort | ConnectTypeEnum.USB;
                    // For example, the default NET does not intersect COMPort|USB, so the type
                    // becomes USB. An earlier COMPort choice would be kept.
                    if ((ConnectionType & SupportedConnectionTypes) == 0)
                        ConnectionType = ConnectTypeEnum.USB;
                    return;
                case RetomTypeEnum.Retom52:
                    SupportedConnectionTypes = ConnectTypeEnum.USB | ConnectTypeEnum.NET;
                    if ((ConnectionType & SupportedConnectionTypes) == 0)
                        ConnectionType = ConnectTypeEnum.NET;
                    return;
                case RetomTypeEnum.Retom54:
                    SupportedConnectionTypes = ConnectTypeEnum.NET;
                    if ((ConnectionType & SupportedConnectionTypes) == 0)
                        ConnectionType = ConnectTypeEnum.NET;
                    return;
                case RetomTypeEnum.Retom61:
                    SupportedConnectionTypes = ConnectTypeEnum.COMPort | ConnectTypeEnum.USB;
                    if ((ConnectionType & SupportedConnectionTypes) == 0)
                        ConnectionType = ConnectTypeEnum.USB;
                    return;
                case RetomTypeEnum.Retom62:
                    SupportedConnectionTypes = ConnectTypeEnum.NET;
                    if ((ConnectionType & SupportedConnectionTypes) == 0)
                        ConnectionType = ConnectTypeEnum.NET;
                    return;
                case RetomTypeEnum.Retom71:
                    SupportedConnectionTypes = ConnectTypeEnum.NET;
                    if ((ConnectionType & SupportedConnectionTypes) == 0)
                        ConnectionType = ConnectTypeEnum.NET;
                    // Whether a case ends with break or return, nothing follows the switch, so
                    // both end the method the same way.
                    break;
                case RetomTypeEnum.Retom61850:
                    SupportedConnectionTypes = ConnectTypeEnum.NET;
                    if ((ConnectionType & SupportedConnectionTypes) == 0)
                        ConnectionType = ConnectTypeEnum.NET;
                    break;
            }
        }

        /// <summary>
        /// Accepts the request when any bit of type is in the supported mask, and stores type
        /// exactly as passed. Returns false and leaves ConnectionType unchanged otherwise; for
        /// instance, USB on a NET-only device returns false.
        /// </summary>
        public bool SetConnectType(ConnectTypeEnum type)
        {
            if ((SupportedConnectionTypes & type) > 0)
            {
                this.ConnectionType = type;
                return true;
            }
            return false;
        }


        /// <summary>
        /// Assigns all three values without validation or null checks and always returns true.
        /// Callers who need checking can use IsValidIp first.
        /// </summary>
        public bool SetNetworkSettings(IPAddress ipaddress, IPAddress netmask, IPAddress gateway)
        {
            NET_IPAddress = ipaddress;
            NET_Netmask = netmask;
            NET_IPGateway = gateway;
            return true;
        }

        /// <summary>
        /// Возвращает, является ли заданный ip адрес верным
        /// </summary>
        /// <returns></returns>
        public bool IsValidIp(string addr)
        {
            //проверяем полученное значение на пустоту
            if (string.IsNullOrEmpty(addr))
            {
                // Null and empty strings are rejected before parsing.
                return false;
            }

            //пробуем преобразовать
            System.Net.IPAddress address;
            // Any text IPAddress cannot parse, such as "abc", gives false.
            if (!System.Net.IPAddress.TryParse(addr, out address))
            {
                return false;
            }
            
            // действительно корректный ip-адрес не имеет приставки типа ::ffff: 
            return address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork;
        }

        /// <summary>
        /// Copies every ICommunication property through the setters, so only the values that differ
        /// raise notifications. ConnectionType is assigned before SupportedConnectionTypes, and
        /// nothing checks that the copied type lies within the copied mask. A null source throws on
        /// the first access.
        /// </summary>
        public void CopyFrom(ICommunication source)
        {
            ConnectionType = source.ConnectionType;
            SupportedConnectionTypes = source.SupportedConnectionTypes;
            IsConnected = source.IsConnected;
            IsBusy = source.IsBusy;
            IsAssociated = source.IsAssociated;
            NET_IPAddress = source.NET_IPAddress;
            NET_Netmask = source.NET_Netmask;
            NET_IPGateway = source.NET_IPGateway;
            NET_IPStatus = source.NET_IPStatus;
            NET_RetomFindStatus = source.NET_RetomFindStatus;
            NET_RETOM_MAC = source.NET_RETOM_MAC;
            NET_Associated_MAC = source.NET_Associated_MAC;
            ComPort_Name = source.ComPort_Name;
            ComPort_BaudRate = source.ComPort_BaudRate;
            ComPort_Parity = source.ComPort_Parity;
            ComPort_DataBits = source.ComPort_DataBits;
            ComPort_StopBits = source.ComPort_StopBits;
            USB_Identify = source.USB_Identify;
        }

        /// <summary>
        /// The base content is written first, then one element per property in a fixed order that
        /// ParseXmlElement does not depend on, because it dispatches by name. Booleans and enums
        /// use ToString, so they come out as names such as True or One, which the TryParse calls in
        /// the parser read back.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            base.WriteXml(writer);
            writer.WriteElementString("ConnectionType", ConnectionType.ToString());
            writer.WriteElementString("SupportedConnectionTypes", SupportedConnectionTypes.ToString());
            
            writer.WriteElementString("IsConnected", IsConnected.ToString());
            writer.WriteElementString("IsBusy", IsBusy.ToString());
            // A null IsAssociated is written as an empty string, giving an empty element that the
            // parser turns back into null.
            writer.WriteElementString("IsAssociated", IsAssociated.HasValue ? IsAssociated.ToString() : "");

            // A null address is passed as a null value, which XmlWriter writes as an empty
            // element. On reading, IPAddress.TryParse fails on the empty text and the field
            // becomes null again.
            writer.WriteElementString("NET_IPAddress", NET_IPAddress != null ? NET_IPAddress.ToString() : null);
            writer.WriteElementString("NET_Netmask", NET_Netmask != null ? NET_Netmask.ToString() : null);
            writer.WriteElementString("NET_IPGateway", NET_IPGateway != null ? NET_IPGateway.ToString() : null);

            writer.WriteElementString("NET_IPStatus", NET_IPStatus.ToString());
            writer.WriteElementString("NET_RetomFindStatus", NET_RetomFindStatus.ToString());
            writer.WriteElementString("NET_RETOM_MAC", NET_RETOM_MAC);
            writer.WriteElementString("NET_Associated_MAC", NET_Associated_MAC);

           
            writer.WriteElementString("ComPort_Name", ComPort_Name);
            writer.WriteElementString("ComPort_BaudRate", ComPort_BaudRate.ToString());
            writer.WriteElementString("ComPort_Parity", ComPort_Parity.ToString());
            writer.WriteElementString("ComPort_DataBits", ComPort_DataBits.ToString());
            writer.WriteElementString("ComPort_StopBits", ComPort_StopBits.ToString());
            writer.WriteElementString("USB_Identify", USB_Identify);
        }

        /// <summary>
        /// Called once per child element, dispatched by local name. Each handled case consumes the
        /// whole element with ReadElementContentAsString, which leaves the reader on the following
        /// node. Most cases write the backing field directly and then raise unconditionally, so
        /// listeners are notified even when the value did not change.
        /// </summary>
        protected override void ParseXmlElement(XmlReader reader)
        {
            switch (reader.LocalName)
            {
                case "ConnectionType":
                    // TryParse assigns its out argument even on failure, so unparsable text sets
                    // the field to the enum's default value rather than keeping the old one. The
                    // same holds for the int, IPAddress (null) and other TryParse cases below.
                    Enum.TryParse(reader.ReadElementContentAsString(), out m_eConnectionType);
                    RaisePropertyChanged("ConnectionType");
                    break;
                case "SupportedConnectionTypes":
                    Enum.TryParse(reader.ReadElementContentAsString(), out m_eSupportedConnectionTypes);
                    RaisePropertyChanged("SupportedConnectionTypes");
                    break;
                case "IsConnected":
                    // Run-time status is loaded only when IsLoadValue permits; otherwise the
                    // element is handed to the base parser and the current value stays.
                    if (this.IsLoadValue("IsConnected")){
                        bool.TryParse(reader.ReadElementContentAsString(), out m_bIsConnected);
                        RaisePropertyChanged("IsConnected");
                    } else base.ParseXmlElement(reader);
                    break;
                case "IsBusy":
                    if(this.IsLoadValue("IsBusy")) { 
                        bool.TryParse(reader.ReadElementContentAsString(), out m_bIsBusy);
                        RaisePropertyChanged("IsBusy");
                    } else base.ParseXmlElement(reader);
                    break;
                case "IsAssociated":
                    if(this.IsLoadValue("IsAssociated"))
                    {
                        // An empty element means null, as written by WriteXml. The reader is
                        // advanced past it by hand because no content read happens here.
                        if (reader.IsEmptyElement)
                        {
                            m_bIsAssociated = null;
                            RaisePropertyChanged("IsAssociated");
                            reader.Read();
                        }
                        else
                        { 
                            bool isassociated = false;
                            // Parsing into a local keeps the previous value when the text is not a
                            // boolean, unlike the other cases that parse straight into the field.
                            if (bool.TryParse(reader.ReadElementContentAsString(), out isassociated))
                            {
                                m_bIsAssociated = isassociated;
                                RaisePropertyChanged("IsAssociated");
                            }
                        }
                    } else base.ParseXmlElement(reader);
                    break;
                case "NET_IPAddress":
                    System.Net.IPAddress.TryParse(reader.ReadElementContentAsString(), out m_pNET_IPAddress);
                    RaisePropertyChanged("NET_IPAddress");
                    break;
                case "NET_Netmask":
                    System.Net.IPAddress.TryParse(reader.ReadElementContentAsString(), out m_pNET_Netmask);
                    RaisePropertyChanged("NET_Netmask");
                    break;
                case "NET_IPGateway":
                    System.Net.IPAddress.TryParse(reader.ReadElementContentAsString(), out m_pNET_IPGateway);
                    RaisePropertyChanged("NET_IPGateway");
                    break;
                case "NET_IPStatus":
                    if (this.IsLoadValue("NET_IPStatus"))
                    {
                        Enum.TryParse(reader.ReadElementContentAsString(), out m_eIPStatus);
                        RaisePropertyChanged("NET_IPStatus");
                    }
                    else base.ParseXmlElement(reader);
                    break;
                case "NET_RetomFindStatus":
                    if (this.IsLoadValue("NET_RetomFindStatus"))
                    {
                        Enum.TryParse(reader.ReadElementContentAsString(), out m_pRetomStatus);
                        RaisePropertyChanged("NET_RetomFindStatus");
                    }
                    else
                    {
                        // Unlike the other gated elements, a skipped find status is not kept: it
                        // is reset to Unknown before the base parser handles the element.
                        m_pRetomStatus = RetomStatusEnum.Unknown;
                        RaisePropertyChanged("NET_RetomFindStatus");
                        
                        base.ParseXmlElement(reader);
                    }
                    break;
                case "NET_RETOM_MAC":
                    m_sNET_RETOM_MAC = reader.ReadElementContentAsString();
                    RaisePropertyChanged("NET_RETOM_MAC");
                    break;
                case "NET_Associated_MAC":
                    m_sNET_Associated_MAC = reader.ReadElementContentAsString();
                    RaisePropertyChanged("NET_Associated_MAC");
                    break;
                case "ComPort_Name":
                    m_sComPort_Name = reader.ReadElementContentAsString();
                    RaisePropertyChanged("ComPort_Name");
                    break;
                case "ComPort_BaudRate":
                    int.TryParse(reader.ReadElementContentAsString(), out m_iComPort_BaudRate);
                    RaisePropertyChanged("ComPort_BaudRate");
                    break;
                case "ComPort_Parity":
                    Enum.TryParse(reader.ReadElementContentAsString(), out m_pComPort_Parity);
                    RaisePropertyChanged("ComPort_Parity");
                    break;
                case "ComPort_DataBits":
                    int.TryParse(reader.ReadElementContentAsString(), out m_iComPort_DataBits);
                    RaisePropertyChanged("ComPort_DataBits");
                    break;
                case "ComPort_StopBits":
                    Enum.TryParse(reader.ReadElementContentAsString(), out m_pComPort_StopBits);
                    RaisePropertyChanged("ComPort_StopBits");
                    break;
                case "USB_Identify":
                    // Goes through the setter, which raises if the value changed, and then raises
                    // once more. Listeners get one notification for an unchanged value and two for
                    // a changed one.
                    USB_Identify = reader.ReadElementContentAsString();
                    RaisePropertyChanged("USB_Identify");
                    break;
                default:
                    // Unknown element names, including those written by base.WriteXml, are left to
                    // ChildNode.
                    base.ParseXmlElement(reader);
                    break;
            }
        }

        #region INotifyPropertyChanged

        /// <summary>
        /// Raised by every property setter and by ParseXmlElement, always with this instance as the
        /// sender.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Records the name from the most recent RaisePropertyChanged call, even when no handler is
        /// attached.
        /// </summary>
        private string _lastPropertyChanged;
        public string LastPropertyChanged { get { return _lastPropertyChanged; } }
        public virtual void OnPropertyChanged(PropertyChangedEventArgs arg)
        {
            // Copying the delegate means a handler removed on another thread between the check and
            // the call cannot cause a null invocation.
            var ev = PropertyChanged; // store in local variable to avoid race conditions
            if (ev != null)
                ev(this, arg);
        }

        
        /// <summary>
        /// The default empty name follows the INotifyPropertyChanged convention of signalling that
        /// all properties may have changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void RaisePropertyChanged(string propertyName = "")
        {
            _lastPropertyChanged = propertyName;
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));                        
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void Raise()  // Automagically calls OnPropertyChanged in property setter. Also useful to call it manually.
        {
        }


        #endregion

        public override string ToString()
        {
            switch (this.ConnectionType)
            {
                case ConnectTypeEnum.USB:
                    return string.Format("USB");
                case ConnectTypeEnum.NET:
                    return string.Format("Ip-address:'{0}' Netmask:'{1}' Gateway:'{2}'"
                        , this.NET_IPAddress, this.NET_Netmask, this.NET_IPGateway);
                case ConnectTypeEnum.COMPort:
                    return string.Format("COM-port {0} {1}", this.ComPort_Name, this.ComPort_BaudRate);
            }

            // Reached for any ConnectionType that is not exactly one of the three single values,
            // such as a combined mask or the default value left by a failed parse.
            return "{Communication}";
        }
    }
}
