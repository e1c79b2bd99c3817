/*
 * Models one device as a ChildNode that reports its settings through PropertyChanged. Its channel
 * lists are created once in the constructor. Any channel later added to the analog output or aux
 * DC list has its ChanelStatus changes re-raised as the aggregated RetomChanelStatus or
 * AuxDCOutputsStatus. Driver builds the driver lazily, and its events become IsConnected,
 * IsPowerOn and channel status updates. DriverDisconnect, also called from Dispose, releases it.
 * WriteXml and ParseXmlElement store settings and child lists. Static methods give the valid
 * serial number range per type.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml;
using RetBase.NotifyPropertyChanged;
using QuaneDor.Driver;
using QuaneDor.Info.Base;
using QuaneDor.Info.Enums;
using QuaneDor.Info.ViewModel;
using QuaneDor.Sequencer.Model;
using QuaneDor.Server;

namespace QuaneDor.Info
{
    /// <summary>
    /// Устройство РЕТОМ: тип, серийный номер, связь, каналы, состояние и драйвер
    /// </summary>
    public class Retom : ChildNode, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Auto with serial -1 is the starting state. Auto is not among the cases in GetMinValidSN
        /// or GetMaxValidSN, so both return -1 for it. IsValidSN(Auto, -1) is therefore true and
        /// any other number is false.
        /// </summary>
        private RetomTypeEnum _type = RetomTypeEnum.Auto;
        private int _retomSN = -1;
        private RetomStatusFlags _statusFlags = RetomStatusFlags.None;
        private IInfo _retomInfo;
        private IDriver _driver;
        private bool _isOscilloscopeOn;
        private double _oscilloscopeTime = 5d;
        private Version _firmwareVersion;
        private Version _requiredVersion;
        /// <summary>
        /// This is set by RaisePropertyChanged just before handlers are called, and read through
        /// LastPropertyChanged.
        /// </summary>
        private string _lastPropertyChanged;
        private bool _isPowerSynchronization;
        private bool _isWorkWithoutFaults;
        private bool _isAllowOverload;
        private int _discreteInputDeBounceTime;

        #endregion

        #region Constructor

        /// <summary>
        /// The child lists are never null after construction. Both lists are still empty when the
        /// two subscriptions below are made, so every analog output or aux DC channel added
        /// afterwards passes through FollowChanels.
        /// </summary>
        public Retom()
        {
            Communication = new Communication(this);
            RetomAnalogOutputChanels = new ObservableCollectionEx<AnalogOutputInfo>();
            RetomAnalogInputChanels = new ObservableCollectionEx<AnalogInputInfo>();
            RetomAuxDCChanels = new ObservableCollectionEx<AnalogOutputInfo>();
            RetomDigitalInputs = new ObservableCollectionEx<DigitalInputInfo>();
            RetomDigitalOutputs = new ObservableCollectionEx<DigitalOutputInfo>();
            SystemOscillatorList = new ObservableCollectionEx<SystemOscillator>();
            Sequencer = new Banks();
            ((INotifyCollectionChanged)RetomAnalogOutputChanels).CollectionChanged += (s, e) => FollowChanels(e, "RetomChanelStatus");
            ((INotifyCollectionChanged)RetomAuxDCChanels).CollectionChanged += (s, e) => FollowChanels(e, "AuxDCOutputsStatus");
        }

        /// <summary>
        /// Смена состояния канала меняет состояние выходов устройства
        /// </summary>
        private void FollowChanels(NotifyCollectionChangedEventArgs e, string statusProperty)
        {
            // Only added items are hooked. Remove and Reset notifications carry no NewItems and
            // return here. Each added channel gets a handler that raises the device-level property
            // named in statusProperty, so a binding to RetomChanelStatus or AuxDCOutputsStatus
            // refreshes when one channel's ChanelStatus changes.
            if (e.NewItems == null)
                return;
            foreach (AnalogOutputInfo chanel in e.NewItems)
                chanel.PropertyChanged += (s, a) =>
                {
                    if (a.PropertyName == "ChanelStatus")
                        RaisePropertyChanged(statusProperty);
                };
        }

        #endregion

        #region Properties

        /// <summary>
        /// Тип устройства; смена типа перестраивает состав каналов под модель
        /// </summary>
        public RetomTypeEnum Type
        {
            get { return _type; }
            set
            {
                // Assigning the current type returns early, so the channel set is not rebuilt.
                // SetRetomType runs while _type still holds the old type. LowLevelInit and the
                // notification come only after the new value is stored.
                if (_type == value)
                    return;
                this.SetRetomType(value);
                _type = value;
                Communication.LowLevelInit();
                RaisePropertyChanged("Type");
            }
        }

        public int RetomSN
        {
            get { return _retomSN; }
            set
            {
                if (_retomSN == value)
                    return;
                _retomSN = value;
                RaisePropertyChanged("RetomSN");
            }
        }

        public RetomStatusFlags StatusFlags
        {
            get { return _statusFlags; }
            set
            {
                if (_statusFlags == value)
                    return;
                _statusFlags = value;
                RaisePropertyChanged("StatusFlags");
            }
        }

        public Communication Communication { get; private set; }

        public IInfo RetomInfo
        {
            get { return _retomInfo; }
            set
            {
                if (_retomInfo == value)
                    return;
                _retomInfo = value;
                RaisePropertyChanged("RetomInfo");
            }
        }

        public IList<AnalogOutputInfo> RetomAnalogOutputChanels { get; private set; }
        public IList<AnalogInputInfo> RetomAnalogInputChanels { get; private set; }
        public IList<AnalogOutputInfo> RetomAuxDCChanels { get; private set; }
        public IList<DigitalInputInfo> RetomDigitalInputs { get; private set; }
        public IList<DigitalOutputInfo> RetomDigitalOutputs { get; private set; }
        public IList<SystemOscillator> SystemOscillatorList { get; private set; }

        /// <summary>
        /// Банки секвенсора, выдаваемые устройству
        /// </summary>
        public Banks Sequencer { get; set; }

        /// <summary>
        /// FirmwareVersion, RequiredVersion and the four settings further down raise
        /// PropertyChanged on every assignment, even with an unchanged value. This differs from the
        /// equality-checked setters above.
        /// </summary>
        public Version FirmwareVersion
        {
            get { return _firmwareVersion; }
            set { _firmwareVersion = value; RaisePropertyChanged("FirmwareVersion"); }
        }

        public Version RequiredVersion
        {
            get { return _requiredVersion; }
            set { _requiredVersion = value; RaisePropertyChanged("RequiredVersion"); }
        }

        public bool IsOscilloscopeOn
        {
            get { return _isOscilloscopeOn; }
            set
            {
                if (_isOscilloscopeOn == value)
                    return;
                _isOscilloscopeOn = value;
                RaisePropertyChanged("IsOscilloscopeOn");
            }
        }

        public double OscilloscopeTime
        {
            get { return _oscilloscopeTime; }
            set
            {
                if (_oscilloscopeTime == value)
                    return;
                _oscilloscopeTime = value;
                RaisePropertyChanged("OscilloscopeTime");
            }
        }

        /// <summary>
        /// Группировка токовых выходов по умолчанию
        /// </summary>
        public DefaultVirtualOutputConfigEnum CurrentOutputsGrouping { get; set; }

        /// <summary>
        /// Группировка выходов напряжения по умолчанию
        /// </summary>
        public DefaultVirtualOutputConfigEnum VoltageOutputsGrouping { get; set; }

        public bool IsPowerSynchronization
        {
            get { return _isPowerSynchronization; }
            set { _isPowerSynchronization = value; RaisePropertyChanged("IsPowerSynchronization"); }
        }

        public bool IsWorkWithoutFaults
        {
            get { return _isWorkWithoutFaults; }
            set { _isWorkWithoutFaults = value; RaisePropertyChanged("IsWorkWithoutFaults"); }
        }

        public bool IsAllowOverload
        {
            get { return _isAllowOverload; }
            set { _isAllowOverload = value; RaisePropertyChanged("IsAllowOverload"); }
        }

        /// <summary>
        /// Время антидребезга дискретных входов, тики
        /// </summary>
        public int DiscreteInputDeBounceTime
        {
            get { return _discreteInputDeBounceTime; }
            set { _discreteInputDeBounceTime = value; RaisePropertyChanged("DiscreteInputDeBounceTime"); }
        }

        /// <summary>
        /// Состояние дополнительных выходов постоянного напряжения
        /// </summary>
        public AnalogChanelStatusEnum AuxDCOutputsStatus
        {
            // This is the bitwise OR of every aux DC channel's status as an int. An empty list
            // gives 0. Two channels with values 1 and 4 give 5.
            get { return (AnalogChanelStatusEnum)RetomAuxDCChanels.Aggregate(0, (flags, x) => flags | (int)x.ChanelStatus); }
        }

        public bool IsConnected
        {
            // This is false while no driver exists. Reading it does not create one, unlike reading
            // Driver.
            get { return _driver != null && _driver.IsConnected; }
        }

        public bool IsPowerOn
        {
            get { return _driver != null && _driver.IsPowerOn; }
        }

        #endregion

        #region Driver

        /// <summary>
        /// Драйвер устройства. Создается при первом обращении: если драйвер этого устройства уже
        /// держит другая программа, работа идет через нее по именованному каналу, иначе драйвер
        /// создается здесь и предоставляется другим программам.
        /// </summary>
        public IDriver Driver
        {
            get
            {
                if (_driver == null)
                {
                    // The name comes from the type and serial at first access. Retom61 with serial
                    // 1500 gives "Retom_Retom61_1500". Changing Type or RetomSN later does not
                    // rename an existing driver's pipe.
                    string pipeName = string.Format("Retom_{0}_{1}", Type, RetomSN);
                    var driver = new DriverRetomServer(pipeName, this);
                    if (!driver.IsPipeConnected)
                    {
                        // The probe instance is disposed before a second server with the same pipe
                        // name is built around a new local RetomDriver.
                        driver.Dispose();
                        driver = new DriverRetomServer(pipeName, new RetomDriver(this));
                    }
                    // Handlers are attached only here, once per created driver. DriverDisconnect
                    // detaches the same two.
                    driver.RetomEvent += Driver_RetomEvent;
                    driver.ADCEvent += Driver_ADCEvent;
                    _driver = driver;
                }
                return _driver;
            }
        }

        /// <summary>
        /// This lets callers check for a driver without triggering its creation through Driver.
        /// </summary>
        public bool IsDriver
        {
            get { return _driver != null; }
        }

        /// <summary>
        /// Отключение и уничтожение драйвера (освобождение портов)
        /// </summary>
        public void DriverDisconnect()
        {
            // The field is cleared before disposal. IsConnected and IsPowerOn therefore already
            // read false when the two notifications at the end go out. A later read of Driver
            // builds a new driver.
            IDriver driver = _driver;
            if (driver == null)
                return;
            _driver = null;
            driver.RetomEvent -= Driver_RetomEvent;
            driver.ADCEvent -= Driver_ADCEvent;
            // Disposal happens only when the driver implements IDisposable. Otherwise the
            // reference is just dropped.
            if (driver is IDisposable)
                (driver as IDisposable).Dispose();
            RaisePropertyChanged("IsConnected");
            RaisePropertyChanged("IsPowerOn");
        }

        /// <summary>
        /// Готовность записи АЦП устройства
        /// </summary>
        public event EventHandler<RetomADCEventArgs> RetomADCEvent;

        /// <summary>
        /// The handler is copied to a local before the null check, and the event is re-raised with
        /// this device as sender rather than the driver.
        /// </summary>
        private void Driver_ADCEvent(object sender, RetomADCEventArgs e)
        {
            EventHandler<RetomADCEventArgs> handler = RetomADCEvent;
            if (handler != null)
                handler(this, e);
        }

        private void Driver_RetomEvent(object sender, RetomEventArgs e)
        {
            // Connected, Disconnected, PowerOn and PowerOff only raise notifications, because
            // IsConnected and IsPowerOn read the driver directly. Signals not listed here are
            // ignored.
            switch (e.Signal)
            {
                case RetomStatusEnum.Connected:
                case RetomStatusEnum.Disconnected:
                    RaisePropertyChanged("IsConnected");
                    break;
                case RetomStatusEnum.PowerOn:
                case RetomStatusEnum.PowerOff:
                    RaisePropertyChanged("IsPowerOn");
                    break;
                case RetomStatusEnum.Started:
                    // выдача идет на включенные выходы
                    foreach (var chanel in RetomAnalogOutputChanels)
                        chanel.ChanelStatus = chanel.IsEnabled == true ? AnalogChanelStatusEnum.Run : AnalogChanelStatusEnum.NC;
                    break;
                case RetomStatusEnum.Stoped:
                    // Every analog output channel is reset to NC, whether or not it was enabled.
                    foreach (var chanel in RetomAnalogOutputChanels)
                        chanel.ChanelStatus = AnalogChanelStatusEnum.NC;
                    break;
            }
        }

        #endregion

        #region State read by the framework (019)

        private bool _isGooseEnabled;

        /// <summary>
        /// GOOSE (IEC 61850) exchange is set up for this device.
        /// </summary>
        public bool IsGooseEnabled
        {
            get { return _isGooseEnabled; }
            set
            {
                if (_isGooseEnabled != value)
                {
                    _isGooseEnabled = value;
                    RaisePropertyChanged("IsGooseEnabled");
                }
            }
        }

        /// <summary>
        /// Faults of the device's analog output channels together.
        /// </summary>
        public AnalogChanelStatusEnum RetomChanelStatus
        {
            get
            {
                // This has the same bitwise OR as AuxDCOutputsStatus, over the analog output
                // channels, and gives 0 for an empty list.
                int flags = 0;
                foreach (AnalogOutputInfo chanel in RetomAnalogOutputChanels)
                    flags |= (int)chanel.ChanelStatus;
                return (AnalogChanelStatusEnum)flags;
            }
        }

        #endregion

        #region Serial numbers

        /// <summary>
        /// Both bounds are inclusive. For Retom52 the range is 3000 to 3999, so 3500 passes and
        /// 4000 fails. Types not listed in the switches have -1 as both bounds.
        /// </summary>
        public static bool IsValidSN(RetomTypeEnum type, int checkedSN)
        {
            return checkedSN >= GetMinValidSN(type) && checkedSN <= GetMaxValidSN(type);
        }

        public static int GetMinValidSN(RetomTypeEnum type)
        {
            // Retom51, Retom52 and Retom54 split the numbers at 3000 and 4000. Retom61 and Retom62
            // split them at 2000. Retom71 and Retom61850 accept any number from 1 up, with no
            // upper limit from GetMaxValidSN.
            switch (type)
            {
                case RetomTypeEnum.Retom52:
                    return 3000;
                case RetomTypeEnum.Retom54:
                    return 4000;
                case RetomTypeEnum.Retom62:
                    return 2000;
                case RetomTypeEnum.Retom51:
                case RetomTypeEnum.Retom61:
                case RetomTypeEnum.Retom71:
                case RetomTypeEnum.Retom61850:
                    return 1;
                default:
                    return -1;
            }
        }

        public static int GetMaxValidSN(RetomTypeEnum type)
        {
            switch (type)
            {
                case RetomTypeEnum.Retom51:
                    return 2999;
                case RetomTypeEnum.Retom52:
                    return 3999;
                case RetomTypeEnum.Retom61:
                    return 1999;
                case RetomTypeEnum.Retom54:
                case RetomTypeEnum.Retom62:
                case RetomTypeEnum.Retom71:
                case RetomTypeEnum.Retom61850:
                    return int.MaxValue;
                default:
                    return -1;
            }
        }

        #endregion

        #region XML

        public override void WriteXml(XmlWriter writer)
        {
            base.WriteXml(writer);
            // Тип пишется первым: при чтении он строит состав каналов, в который затем читаются
            // сохраненные каналы.
            writer.WriteElementString("Type", Type.ToString());
            writer.WriteElementString("RetomSN", XmlConvert.ToString(RetomSN));
            writer.WriteElementString("StatusFlags", StatusFlags.ToString());
            writer.WriteElementString("CurrentOutputsGrouping", CurrentOutputsGrouping.ToString());
            writer.WriteElementString("VoltageOutputsGrouping", VoltageOutputsGrouping.ToString());
            writer.WriteElementString("IsPowerSynchronization", XmlConvert.ToString(IsPowerSynchronization));
            writer.WriteElementString("IsWorkWithoutFaults", XmlConvert.ToString(IsWorkWithoutFaults));
            writer.WriteElementString("IsAllowOverload", XmlConvert.ToString(IsAllowOverload));
            writer.WriteElementString("DiscreteInputDeBounceTime", XmlConvert.ToString(DiscreteInputDeBounceTime));
            // Communication writes inside its own element, and the "Communication" case hands that
            // element back to Communication.ReadXml.
            writer.WriteStartElement("Communication");
            Communication.WriteXml(writer);
            writer.WriteEndElement();
            // Each container element name here must match a case in ParseXmlElement, or the list
            // is passed to base.ParseXmlElement on reading.
            WriteXmlChild(writer, SystemOscillatorList, "SystemOscillatorList");
            WriteXmlChild(writer, RetomAnalogOutputChanels, "RetomAnalogOutputChanels");
            WriteXmlChild(writer, RetomAnalogInputChanels, "RetomAnalogInputChanels");
            WriteXmlChild(writer, RetomAuxDCChanels, "RetomAuxDCChanels");
            WriteXmlChild(writer, RetomDigitalInputs, "RetomDigitalInputs");
            WriteXmlChild(writer, RetomDigitalOutputs, "RetomDigitalOutputs");
        }

        protected override void ParseXmlElement(XmlReader reader)
        {
            switch (reader.LocalName)
            {
                case "Type":
                    RetomTypeEnum type;
                    // When the text is not a known type name, Type keeps its current value and no
                    // rebuild happens. When it parses, the setter's rebuild runs before the later
                    // channel elements are read.
                    if (Enum.TryParse(reader.ReadElementContentAsString(), out type))
                        Type = type;
                    break;
                case "RetomSN":
                    // ReadElementContentAsInt throws on non-numeric content instead of skipping
                    // the element. The enum cases below keep the current value on unparsable text
                    // instead.
                    RetomSN = reader.ReadElementContentAsInt();
                    break;
                case "StatusFlags":
                    RetomStatusFlags flags;
                    if (Enum.TryParse(reader.ReadElementContentAsString(), out flags))
                        StatusFlags = flags;
                    break;
                case "CurrentOutputsGrouping":
                    DefaultVirtualOutputConfigEnum current;
                    if (Enum.TryParse(reader.ReadElementContentAsString(), out current))
                        CurrentOutputsGrouping = current;
                    break;
                case "VoltageOutputsGrouping":
                    DefaultVirtualOutputConfigEnum voltage;
                    if (Enum.TryParse(reader.ReadElementContentAsString(), out voltage))
                        VoltageOutputsGrouping = voltage;
                    break;
                case "IsPowerSynchronization":
                    IsPowerSynchronization = reader.ReadElementContentAsBoolean();
                    break;
                case "IsWorkWithoutFaults":
                    IsWorkWithoutFaults = reader.ReadElementContentAsBoolean();
                    break;
                case "IsAllowOverload":
                    IsAllowOverload = reader.ReadElementContentAsBoolean();
                    break;
                case "DiscreteInputDeBounceTime":
                    DiscreteInputDeBounceTime = reader.ReadElementContentAsInt();
                    break;
                case "Communication":
                    Communication.ReadXml(reader);
                    break;
                case "SystemOscillatorList":
                    ReadXmlChild(this, reader, SystemOscillatorList);
                    break;
                case "RetomAnalogOutputChanels":
                    ReadXmlChild(this, reader, RetomAnalogOutputChanels);
                    break;
                case "RetomAnalogInputChanels":
                    ReadXmlChild(this, reader, RetomAnalogInputChanels);
                    break;
                case "RetomAuxDCChanels":
                    // When the aux DC list already holds channels, its first channel is passed to
                    // ReadXmlChild instead of this device.
                    ReadXmlChild(RetomAuxDCChanels.Count > 0 ? RetomAuxDCChanels[0] : this, reader, RetomAuxDCChanels);
                    break;
                case "RetomDigitalInputs":
                    ReadXmlChild(this, reader, RetomDigitalInputs);
                    break;
                case "RetomDigitalOutputs":
                    ReadXmlChild(this, reader, RetomDigitalOutputs);
                    break;
                default:
                    // Names not handled above go to ChildNode's own parsing.
                    base.ParseXmlElement(reader);
                    break;
            }
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        public string LastPropertyChanged
        {
            get { return _lastPropertyChanged; }
        }

        /// <summary>
        /// Handlers are invoked synchronously on the calling thread.
        /// </summary>
        public virtual void OnPropertyChanged(PropertyChangedEventArgs arg)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, arg);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void RaisePropertyChanged(string propertyName = "")
        {
            // The name is stored before handlers run, so a handler can read LastPropertyChanged.
            // The default empty name is the standard signal that all properties changed.
            _lastPropertyChanged = propertyName;
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // Only an explicit dispose releases the driver. The finalizer path, with disposing
            // false, goes straight to the base class.
            if (disposing)
                DriverDisconnect();
            base.Dispose(disposing);
        }

        public override string ToString()
        {
            // Retom61 with serial 1500 prints "Retom61 [1500]". A new instance prints "Auto [-1]".
            return string.Format("{0} [{1}]", Type, RetomSN);
        }
    }
}
