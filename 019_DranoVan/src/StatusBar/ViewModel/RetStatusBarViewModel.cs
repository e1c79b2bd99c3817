/*
 * Holds the status bar state the view binds to: archive name, running flag, the working retoms,
 * the master retom, channel status and log output. It mirrors the shared Info object from
 * Info.GetInfo(), turning its property and collection notifications into PropertyChanged events
 * for Master, RetomChanelStatus and IsRunning. Logging events reset the Reports provider and
 * append to a bounded LogMessages collection through Invoke. RetomsList is built lazily on first
 * read and then kept in step with WorkingRetoms, and RetomChanelsStatus wraps its items in
 * RetomChanelsStatus elements. Two commands open and close the analog channel status view by
 * setting AnalogChanelStatusOpen.
 */
namespace DranoVan.StatusBar.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;
    using RetBase;
    using RetBase.Log;
    using RetBase.NotifyPropertyChanged;
    using QuaneDor.Info;
    using QuaneDor.Info.Base;
    using DranoVan.Windows.Base;

    /// <summary>
    /// Модель представления панели состояния
    /// </summary>
    public class RetStatusBarViewModel : ViewModelBase
    {
        /// <summary>
        /// Источник данных для представления лог файла
        /// </summary>
        private System.Windows.Data.XmlDataProvider _logingProvider;

        /// <summary>
        /// Информация
        /// </summary>
        private Info _retomInfo = Info.GetInfo();

        /// <summary>
        /// Список реторомов
        /// </summary>
        private ObservableCollectionEx<Retom> _retoms;

        /// <summary>
        /// Starts as a copy of Logging.MessagesList and then receives each new message;
        /// AddNewLogMessage keeps it at about 100 entries.
        /// </summary>
        private IList<LogMessageItem> _logMessages;

        /// <summary>
        /// Created on the first read of MouseEnterCommand and reused afterwards; the leave command
        /// below works the same way.
        /// </summary>
        private RelayCommand _mouseEnterCommand;

        private RelayCommand _mouseLeaveCommand;

        private string _archiveFileName;

        private bool _analogChanelStatusOpen;

        /// <summary>
        /// null until the model first reports running or stopped.
        /// </summary>
        private bool? _isRunning;

        #region Конструктор
        /// <summary>
        /// Конструктор класса
        /// </summary>
        public RetStatusBarViewModel()
        {
            // Same "..." default as RetStatusBar.ArchiveFileNameProperty, so both sides agree
            // before any change is forwarded.
            this.ArchiveFileName = "...";
            this.AnalogChanelStatusOpen = false;
            // When GetInfo() returned null, none of the model subscriptions below are made, but
            // log messages are still collected.
            if (this._retomInfo != null)
            {
                this._retomInfo.PropertyChanged += this.model_PropertyChanged;
                // Each log event drops the cached provider under the same lock Reports uses, then
                // raises Reports so bindings read it again and get a new, empty XmlDataProvider.
                Logging.LogEvent += (sende, e) =>
                    {
                        lock (this._retomInfo)
                        {
                            this._logingProvider = null;
                        }
                        
                        this.RaisePropertyChanged("Reports");
                    };
                // Master depends on the number of working retoms, so every add or remove re-raises
                // it.
                this._retomInfo.WorkingRetoms.CollectionChanged += (sender, e) =>
                    {
                        this.RaisePropertyChanged("Master");
                    };
                this._retomInfo.PropertyChanged += (sender, e) =>
                    {
                        // Master is computed from the model's Master and IsEnabledMasterSlaveSync,
                        // so a change to either name re-raises it.
                        if (e.PropertyName.Equals("Master") || e.PropertyName.Equals("IsEnabledMasterSlaveSync"))
                        {
                            this.RaisePropertyChanged("Master");
                        }
                        else if (e.PropertyName.Equals("IsRunning"))
                        {
                            // Only a true IsRunning is copied; a false value is ignored, and the
                            // flag becomes false only through IsStoped. Before either event
                            // arrives, IsRunning stays null.
                            if (this._retomInfo.IsRunning)
                            {
                                this.IsRunning = true;
                            }
                        }
                        else if (e.PropertyName.Equals("IsStoped"))
                        {
                            if (this._retomInfo.IsStoped)
                            {
                                this.IsRunning = false;
                            }
                        }
                    };
            }

            // Subscribed whether or not _retomInfo exists, so LogMessages grows in both cases.
            Logging.LogEvent += (o, e) => this.AddNewLogMessage(e);
            // The ObservableCollection constructor copies the current messages, so later entries
            // reach this list only through AddNewLogMessage.
            this._logMessages = new System.Collections.ObjectModel.ObservableCollection<LogMessageItem>(Logging.MessagesList);
        }

        #endregion

        #region Свойства
        /// <summary>
        /// Получаем имя архива
        /// </summary>
        public string ArchiveFileName
        {
            get { return this._archiveFileName; }
            set
            {
                // Raises ArchiveFileName only on a real change, so the bar forwarding the same
                // name again causes no notification.
                if (this._archiveFileName != value)
                {
                    this._archiveFileName = value;
                    this.RaisePropertyChanged("ArchiveFileName");
                }
            }
        }

        /// <summary>
        /// Список реторомов
        /// </summary>
        public IList<Retom> RetomsList
        {
            get
            {
                // The copy and its subscription are made once, on first read; until then
                // RetomChanelsStatus returns null.
                if (this._retoms == null)
                {
                    this._retoms = new ObservableCollectionEx<Retom>(this._retomInfo.WorkingRetoms);
                    // Each change in WorkingRetoms is replayed on the copy inside Invoke rather
                    // than directly in the event handler.
                    this._retomInfo.WorkingRetoms.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler((sender, e) =>
                        this.Invoke(new Action(() =>
                        {
                            // Add and Remove copy the changed items, and Reset rebuilds the copy
                            // from the source. Replace and Move leave the copy unchanged but still
                            // raise RetomChanelsStatus.
                            switch (e.Action)
                            {
                                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                                    this._retoms.AddRange(e.NewItems);
                                    break;
                                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                                    this._retoms.RemoveRange(e.OldItems);
                                    break;
                                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                                    this._retoms.Clear();
                                    this._retoms.AddRange(this._retomInfo.WorkingRetoms);
                                    break;
                            }

                            this.RaisePropertyChanged("RetomChanelsStatus");
                        })));
                    // Raised once after the copy is created, because RetomChanelsStatus returned
                    // null before it existed.
                    this.RaisePropertyChanged("RetomChanelsStatus");
                }

                return this._retoms;
            }
        }

        /// <summary>
        /// Ведущий ретом
        /// </summary>
        /// <value>Ведущий ретом</value>
        public Retom Master
        {
            get
            {
                // Example: with two working retoms and sync enabled, the model's Master is
                // returned; with one retom, or with sync disabled, the result is null.
                if (this._retomInfo != null && this._retomInfo.WorkingRetoms.Count > 1 &&
                    this._retomInfo.IsEnabledMasterSlaveSync)
                {
                    return this._retomInfo.Master;
                }

                return null;
            }
        }

        /// <summary>
        /// Получаем состояенить канала
        /// </summary>
        /// <value>Состояние каналов</value>
        public AnalogChanelStatusEnum RetomChanelStatus
        {
            get
            {
                // Read from the model on every access; model_PropertyChanged re-raises this name
                // when the model reports a change.
                return this._retomInfo.RetomChanelStatus;
            }
        }

        /// <summary>
        /// Открываем представление состояния каналов
        /// </summary>
        public ICommand MouseEnterCommand
        {
            get
            {
                if (this._mouseEnterCommand == null)
                {
                    // The can-execute check always returns true, so the command is enabled
                    // wherever it is bound.
                    this._mouseEnterCommand = new RelayCommand(
                        (object param) =>
                        {
                            this.DoMouseEnterCommand(param);
                        },
                        (object param) =>
                        {
                            return this.CanMouseEnterCommand;
                        });
                }

                return this._mouseEnterCommand;
            }
        }

        /// <summary>
        /// Открываем представление состояния каналов
        /// </summary>
        /// <param name="parameter">Параметр</param>
        public void DoMouseEnterCommand(object parameter)
        {
            // The parameter must be a boxed bool; null or any other type makes this cast throw.
            bool isOpen = (bool)parameter;
            // Opens the view only when the caller reports it as closed; true leaves the state as
            // it is.
            if (!isOpen)
            {
                this.AnalogChanelStatusOpen = true;
            }
        }

        private bool CanMouseEnterCommand
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Закрываем представление состояния каналов
        /// </summary>
        public ICommand MouseLeaveCommand
        {
            get
            {
                if (this._mouseLeaveCommand == null)
                {
                    this._mouseLeaveCommand = new RelayCommand(
                        (object param) =>
                        {
                            this.DoMouseLeaveCommand(param);
                        },
                        (object param) =>
                        {
                            return this.CanMouseLeaveCommand;
                        });
                }

                return this._mouseLeaveCommand;
            }
        }

        /// <summary>
        /// Закрываем представление состояния каналов
        /// </summary>
        /// <param name="parameter">Параметр</param>
        public void DoMouseLeaveCommand(object parameter)
        {
            // The parameter is ignored; leaving always closes the view.
            this.AnalogChanelStatusOpen = false;
        }

        private bool CanMouseLeaveCommand
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Открыт ли вид состояния аналоговых каналов
        /// </summary>
        /// <value>Вид состояния аналоговых каналов</value>
        public bool AnalogChanelStatusOpen
        {
            get
            {
                return this._analogChanelStatusOpen;
            }

            set
            {
                if (this._analogChanelStatusOpen != value)
                {
                    this._analogChanelStatusOpen = value;
                    this.RaisePropertyChanged("AnalogChanelStatusOpen");
                }
            }
        }

        /// <summary>
        /// Получаем коллекцию представлений ретомов
        /// </summary>
        public IEnumerable<System.Windows.UIElement> RetomChanelsStatus
        {
            get
            {
                // Returns null until RetomsList has been read once, since _retoms is created
                // there.
                if (this._retoms == null)
                {
                    return null;
                }

                // The query is deferred, so each enumeration creates a new RetomChanelsStatus
                // element for every retom in the copy, and each re-read by the view yields fresh
                // elements.
                return from x in this._retoms
                       select new RetomChanelsStatus { Retom = x };
            }
        }

        /// <summary>
        /// Получаем источник данных
        /// </summary>
        /// <value>Источник данных для представления лог файла об операции исполнения</value>
        public System.Windows.Data.XmlDataProvider Reports
        {
            get
            {
                // Locks on the shared Info object, the same lock the log handlers take when they
                // clear the field.
                lock (this._retomInfo)
                {
                    if (this._logingProvider == null)
                    {
                        // Created with no source or document, so it starts empty.
                        this._logingProvider = new System.Windows.Data.XmlDataProvider();
                    }
                }

                return this._logingProvider;
            }
        }

        public IEnumerable<LogMessageItem> LogMessages
        {
            // Exposed as IEnumerable, but the object is the ObservableCollection, so bindings
            // still receive its change notifications.
            get { return this._logMessages; }
        }

        /// <summary>Gets or sets a value indicating whether this instance is running.</summary>
        /// <value><c>true</c> if this instance is running; otherwise, <c>false</c>.</value>
        public bool? IsRunning
        {
            get
            {
                return this._isRunning;
            }

            set
            {
                // Equality on bool? treats null as a separate value, so going from null to false
                // raises a change.
                if (this._isRunning != value)
                {
                    this._isRunning = value;
                    this.RaisePropertyChanged("IsRunning");
                }
            }
        }
        #endregion

        /// <summary>
        /// Представляем лог сообщений
        /// </summary>
        /// <param name="e">Аргумент события</param>
        private void AddNewLogMessage(LoggingEvent e)
        {
            // The work item only calls Invoke, so the thread raising the log event does not wait
            // for the list update.
            ThreadPool.QueueUserWorkItem(param =>
            this.Invoke(new Action(() =>
            {
                // Removes the oldest entries while more than 100 remain, then adds the new one.
                // Example: with 101 entries, one is removed and the add makes 101 again.
                while (this._logMessages.Count > 100)
                {
                    this._logMessages.RemoveAt(0);
                }

                this._logMessages.Add(e.Message);
            })));
        }

        /// <summary>
        /// Обрабатываем событие об изменении свойства Logging
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргумент события</param>
        private void Logging_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Same reset as the LogEvent handler in the constructor: clear the provider under the
            // lock, then raise Reports.
            lock (this._retomInfo)
            {
                this._logingProvider = null;
            }
            
            this.RaisePropertyChanged("Reports");
        }

        /// <summary>
        /// Обрабатываем событие об изменении свойств модели
        /// </summary>
        /// <param name="sender">Источник</param>
        /// <param name="e">Аргумент события</param>
        private void model_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only RetomChanelStatus is forwarded here; the constructor's other PropertyChanged
            // handler deals with the remaining model properties.
            if (e.PropertyName.Equals("RetomChanelStatus"))
            {
                this.RaisePropertyChanged("RetomChanelStatus");
            }
        }
    }
}
