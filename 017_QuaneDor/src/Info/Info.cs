using System;
using System.Linq;
using QuaneDor.Driver;
using QuaneDor.Info.Base;
using QuaneDor.Info.RetomCommands;
using QuaneDor.Server;

namespace QuaneDor.Info
{
    /// <summary>
    /// Конфигурация программы (одна на процесс): устройства, виртуальные каналы, групповые
    /// команды и связь с главной программой
    /// </summary>
    public class Info : InfoBase
    {
        private static Info _retomInfo;
        private static readonly object _lock = new object();

        public Info()
        {
            RetomCommands = new Commands(this);
            FollowWorkingRetoms();
        }

        /// <summary>
        /// Конфигурация процесса
        /// </summary>
        public static Info RetomInfo
        {
            get { return GetInfo(); }
        }

        public static Info GetInfo()
        {
            lock (_lock)
            {
                if (_retomInfo == null)
                    _retomInfo = new Info();
                return _retomInfo;
            }
        }

        /// <summary>
        /// Текущие ретомы
        /// </summary>
        public new RetomCollection WorkingRetoms
        {
            get { return (RetomCollection)base.WorkingRetoms; }
        }

        /// <summary>
        /// Групповые команды рабочим устройствам
        /// </summary>
        public Commands RetomCommands { get; private set; }

        /// <summary>
        /// Код программы, выдавшей команды (UID программы XOR 999)
        /// </summary>
        public long? InfoStatus { get; set; }

        /// <summary>
        /// Программа управляет устройствами (получила доступ у главной программы)
        /// </summary>
        public bool IsMaster { get; set; }

        /// <summary>
        /// Связь с главной программой
        /// </summary>
        public IInfoClientServer Client
        {
            get { return _pool; }
            set { _pool = value; }
        }

        #region State of the working devices, as the framework (019) reads it

        /// <summary>
        /// Demo mode: the programs build their data but send nothing to the devices.
        /// </summary>
        public bool IsDemoMode
        {
            get { return Model.IsDemoMode; }
            set
            {
                if (Model.IsDemoMode != value)
                {
                    // хранится в модели: так его пишет и читает XML конфигурации
                    Model.IsDemoMode = value;
                    RaisePropertyChanged("IsDemoMode");
                }
            }
        }

        /// <summary>
        /// Every working device is connected.
        /// </summary>
        public bool IsConnected
        {
            get { return WorkingRetoms.Count > 0 && WorkingRetoms.All(r => r.IsConnected); }
        }

        /// <summary>
        /// Every working device is powered.
        /// </summary>
        public bool IsPowerOn
        {
            get { return WorkingRetoms.Count > 0 && WorkingRetoms.All(r => r.IsPowerOn); }
        }

        /// <summary>
        /// A working device runs a test (its driver reported the start).
        /// </summary>
        public bool IsRunning
        {
            get { return WorkingRetoms.Any(r => r.IsDriver && r.Driver.IsStarted); }
        }

        /// <summary>
        /// No working device runs a test.
        /// </summary>
        public bool IsStoped
        {
            get { return !IsRunning; }
        }

        /// <summary>
        /// Channel faults of all working devices together.
        /// </summary>
        public AnalogChanelStatusEnum RetomChanelStatus
        {
            get { return (AnalogChanelStatusEnum)WorkingRetoms.Aggregate(0, (flags, r) => flags | (int)r.RetomChanelStatus); }
        }

        /// <summary>
        /// События драйверов рабочих устройств; отправитель - устройство
        /// </summary>
        public event EventHandler<RetomEventArgs> RetomEvent;
        public event EventHandler<RetomStartStopEventArgs> StartEvent;
        public event EventHandler<RetomStartStopEventArgs> StopEvent;
        public event EventHandler<ChangeCurrentBankEventArgs> CurrentBankChangeEvent;
        public event EventHandler<RetomEventResultArgs> EventResult;
        public event EventHandler<RetomStateArgs> MasterSlaveSyncEvent;

        private static void Raise<T>(EventHandler<T> handler, Retom retom, T args) where T : EventArgs
        {
            if (handler != null)
                handler(retom, args);
        }

        /// <summary>
        /// Создает драйверы рабочих устройств, получая их состояние (подключение, питание, выдача)
        /// </summary>
        public void GetLowLevelInit()
        {
            foreach (Retom retom in WorkingRetoms.ToList())
            {
                // обращение к Driver создает драйвер
                if (retom.Driver != null)
                    FollowDriver(retom);
            }
        }

        /// <summary>
        /// Faults reported by the drivers of the working devices; the sender is the device.
        /// </summary>
        public event EventHandler<RetomFaultArgs> RetomFaults;

        /// <summary>
        /// Follows the drivers of the working devices: test start and stop change IsRunning and
        /// IsStoped, faults are passed on through RetomFaults.
        /// </summary>
        private void FollowWorkingRetoms()
        {
            WorkingRetoms.CollectionChanged += (sender, e) =>
            {
                if (e.NewItems != null)
                    foreach (Retom retom in e.NewItems.OfType<Retom>())
                        FollowRetom(retom);
            };
            foreach (Retom retom in WorkingRetoms)
                FollowRetom(retom);
        }

        /// <summary>
        /// A device's driver is made when first used; it is followed from then on (the device
        /// reports its connection through PropertyChanged).
        /// </summary>
        private void FollowRetom(Retom retom)
        {
            if (retom == null)
                return;
            FollowDriver(retom);
            retom.PropertyChanged += (sender, e) => FollowDriver(retom);
        }

        private readonly System.Collections.Generic.HashSet<IDriver> _followedDrivers = new System.Collections.Generic.HashSet<IDriver>();

        private void FollowDriver(Retom retom)
        {
            if (!retom.IsDriver)
                return;
            IDriver driver = retom.Driver;
            lock (_followedDrivers)
            {
                if (driver == null || !_followedDrivers.Add(driver))
                    return;
            }
            driver.StartEvent += (sender, e) => { RaisePropertyChanged("IsRunning"); RaisePropertyChanged("IsStoped"); };
            driver.StopEvent += (sender, e) => { RaisePropertyChanged("IsRunning"); RaisePropertyChanged("IsStoped"); };
            driver.RetomEvent += (sender, e) => Raise(RetomEvent, retom, e);
            driver.StartEvent += (sender, e) => Raise(StartEvent, retom, e);
            driver.StopEvent += (sender, e) => Raise(StopEvent, retom, e);
            driver.CurrentBankChangeEvent += (sender, e) => Raise(CurrentBankChangeEvent, retom, e);
            driver.EventResult += (sender, e) => Raise(EventResult, retom, e);
            driver.MasterSlaveSyncEvent += (sender, e) => Raise(MasterSlaveSyncEvent, retom, e);
            driver.RetomFaults += (sender, e) =>
            {
                EventHandler<RetomFaultArgs> handler = RetomFaults;
                if (handler != null)
                    handler(retom, e);
            };
        }

        #endregion
    }
}
