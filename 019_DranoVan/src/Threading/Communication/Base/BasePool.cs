/*
 * Runs one end of a named-pipe command channel, as a client or as a server depending on the
 * constructor, and exchanges XML with the other end. On the client side the public methods turn
 * calls into commands through SendCommandFunction. On the server side ParseQuery takes a
 * "Commands" element and passes each command to its matching ...CommandResive handler on the
 * thread pool; the handler fills a "Results" element that SendQuery sends back. When a "Results"
 * element arrives instead, each result becomes a BaseCommandEventArgs raised through
 * InvokeQueryEvent. Many server answers come from delegate properties that the host assigns; when
 * one is null, its handler replies with Result 0. Each constructor also stores the instance in a
 * static field, which GetPool returns and which StartFind and StopFind use to decide between
 * forwarding a request and running it locally.
 */
using System;
using System.IO.Pipes;
using RetBase.Log;
using RetBase.Threading.PipePool;
using System.Security.AccessControl;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using RetBase.Tools;
using System.Windows;
using DranoVan.Threading.Communication.Enums;
using RetBase.Programms;
using RetBase.Threading;
using QuaneDor.Server;
using DranoVan.Windows.Base;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using QuaneDor.Info.Find;

namespace DranoVan.Threading.Communication.Base
{
    /// <summary>
    /// Базавый класс для работы через консольное консоляционное приложение или Windows Service
    /// Если преполагается, что будет короткая команда, то смысла создавать класс "Pool" нет.
    /// нужно использовать только наследования от этого, только если работа предполагается долгой 
    /// Конструктор инициализирует работу, но для полноценного использования нужно настроить свои IOperationsWithPipe и Выполнения задачи в "ParseQuery"
    /// </summary>
    public class BasePool : RetBase.Threading.PipePool.Pool<BaseCommandEventArgs>, ILogging, ILocalizationClassBase, IInfoClientServer, IMainWindowVMClientServer, IPool
    {
        /// <summary>
        /// Статический глобальный доступ ко всему объекту
        /// </summary>
        static BasePool _pool = null;

        /// <summary>
        /// The IsMaster setter raises this event on every assignment, including when the new value
        /// equals the old one, so subscribers must not assume that a change happened.
        /// </summary>
        public event EventHandler MasterChangeEvent;

        /// <summary>
        /// Флаг того, что разрешен доступ к функции StartFind
        /// </summary>
        protected bool _isMaster = false;
        
        /// <summary>
        /// Инициализация в качестве Клиента
        /// </summary>
        /// <param name="giud">уникальное имя пайпа для работы</param>
        public BasePool(string giud)
        {
            // Replaces the static instance, so after several pools are built, GetPool, StartFind
            // and StopFind all work with the one constructed last.
            _pool = this;
            // The pipe name given here must match the one the server side was created with for the
            // two ends to meet.
            InitClient(giud);
        }
        /// <summary>
        /// Стандартный Конструктор, инициализирует работу
        /// </summary>
        /// <param name="isClient">true - будет инициализирован в качестве клиента, false - будет инициализирован в качестве сервера</param>
        /// <param name="giud">уникальное имя пайпа для работы</param>
        public BasePool(bool isClient, string giud)
        {
            // Set before InitClient or InitServer runs, because StartQuery, ReadThread,
            // SetRetomConfigCommandResive and Dispose all branch on _isClient.
            _isClient = isClient;
            _pool = this;
            if (isClient)
            {
                InitClient(giud);
            }
            else
            {
                // The server is given Constants.NumThreads as its thread count; in client mode no
                // such count is passed.
                InitServer(giud, Constants.NumThreads);
            }
        }

        /// <summary>
        /// Запускает слушание и прием команд
        /// </summary>
        public override bool StartQuery(int millisecondsTimeout = -1)
        {
            // Only the client path honours millisecondsTimeout; the server path below ignores it
            // and returns at once.
            if (_isClient)
            {
                //инициализируем в качестве клиента 
                return base.StartQuery(millisecondsTimeout);
            }

            //запускаем цикл чтения (приема команд) со стороны сервера
            _readThread = new Thread(ReadThread);
            // The pool passes itself as the thread argument, which ReadThread receives as inData
            // and hands on to base.ReadThread unchanged.
            _readThread.Start(this);
            // Returns true as soon as the thread is started, before any client has connected, so
            // true here does not mean a session is open.
            return true;
        }

        /// <summary>
        /// Цикл приема команд
        /// </summary>
        protected override void ReadThread(object inData)
        {
            // работаем в качестве клиента
            if (_isClient)
            {
                // The client reuses the base read loop unchanged; only the server needs the
                // reconnect loop below.
                base.ReadThread(inData);
                return;
            }

            // мы в качестве сервера
            while (_isListening)
            {
                // A server stream left connected from the previous session is disconnected first,
                // so the same NamedPipeServerStream can accept the next client; this gives one
                // client at a time, one session after another.
                if (_pipeStream.IsConnected)
                {
                    ((NamedPipeServerStream)_pipeStream).Disconnect();
                }

                // Reset on each pass so that every new connection gets its own hello message.
                _isSendHelloMesage = false;
                // When WaitForConnectionEx returns false, for example after _cancelEvent is
                // signalled, nothing is read and the loop tests _isListening again; Dispose clears
                // that flag to end the loop.
                if (WaitForConnectionEx((NamedPipeServerStream)_pipeStream, _cancelEvent))
                {
                    // The hello goes out before any reading starts, so the client receives it as
                    // the first message of the session.
                    SendHelloMesage();
                    // Runs the base read loop for this connection; control returns here only when
                    // that loop returns, after which the session is treated as over.
                    base.ReadThread(inData);
                }

                // Cleared after each session so that IsConnected reports false while the server
                // waits for the next client.
                _isConnected = false;
            }
        }

        /// <summary>
        /// Обработка полученных команд
        /// </summary>
        /// <param name="query">входные данные - команда</param>
        /// <param name="xresult">выходные данные - ответ</param>
        protected override void ParseQuery(XElement query, XElement xresult)
        {
            // Dispatches on the root element name; roots other than "Results" and "Commands" are
            // ignored without a reply.
            switch (query.Name.ToString())
            {
                // если пришли результаты выполнения команд
                case "Results":
                    // Each "Result" child is handled on its own, so one reply may carry several
                    // results, for example one per command queued on the other side.
                    foreach (XElement result in query.Elements("Result"))
                    {
                        bool isPostAction = false;
                        XAttribute command = result.Attribute("Command");
                        XAttribute res = result.Attribute("Result");
                        XAttribute isPost = result.Attribute("IsPostAction");
                        if (isPost != null)
                        {
                            // bool.TryParse leaves isPostAction false when the text cannot be
                            // parsed, so "yes" or an empty attribute both count as not a post
                            // action.
                            bool.TryParse(isPost.Value, out isPostAction);
                        }

                        BasePoolCommands e;
                        // Results without a Command attribute, or whose name is not a
                        // BasePoolCommands member, are dropped with no event.
                        if (command != null && Enum.TryParse(command.Value, out e))
                        {
                            // res?.Value passes null when the Result attribute is missing; the
                            // whole result element goes along so listeners can read any payload in
                            // it.
                            InvokeQueryEvent(new BaseCommandEventArgs(e, res?.Value, result, isPostAction));
                        }
                    }
                    break;

                case "Commands":
                    // Only commands that carry an ID attribute are processed; others are skipped
                    // with no reply and no event.
                    foreach (XElement item in query.Elements("Command"))
                    {
                        XAttribute id = item.Attribute("ID");
                        if (id != null)
                        {
                            BasePoolCommands bpc;
                            if (Enum.TryParse(id.Value, out bpc))
                            {
                                switch (bpc)
                                {
                                    case BasePoolCommands.LogWriteLine:
                                        // Every command runs on the thread pool, so ParseQuery
                                        // returns quickly to the read loop; handlers can run at
                                        // the same time and their replies can arrive in any order,
                                        // each in its own "Results" element. Each lambda captures
                                        // the current item, and because the foreach variable is a
                                        // new one per pass, each queued handler sees its own
                                        // command.
                                        ThreadPool.QueueUserWorkItem(_ =>
                                        {
                                            // A fresh root per command keeps the reply of one
                                            // handler separate from the replies of others running
                                            // at the same time.
                                            var xroot = new XElement("Results");
                                            LogWriteLineCommandResive(item, xroot);
                                            // The reply is sent even when the handler added
                                            // nothing to xroot.
                                            SendQuery(xroot);
                                        });
                                        break;
                                    case BasePoolCommands.GetLocalization:
                                        ThreadPool.QueueUserWorkItem(_ =>
                                        {
                                            var xroot = new XElement("Results");
                                            GetLocalizationCommandResive(item, xroot);
                                            SendQuery(xroot);
                                        });
                                        break;
                                    case BasePoolCommands.SetLocalization:
                                        ThreadPool.QueueUserWorkItem(_ =>
                                        {
                                            var xroot = new XElement("Results");
                                            SetLocalizationCommandResive(item, xroot);
                                            SendQuery(xroot);
                                        });
                                        break;
                                    case BasePoolCommands.GetTemplate:
                                        ThreadPool.QueueUserWorkItem(_ =>
                                        {
                                            var xroot = new XElement("Results");
                                            GetTemplateCommandResive(item, xroot);
                                            SendQuery(xroot);
                                        });
                                        break;
                                    case BasePoolCommands.SetTemplate:
                                        ThreadPool.QueueUserWorkItem(_ =>
                                        {
                                            var xroot = new XElement("Results");
                                            SetTemplateCommandResive(item, xroot);
                                            SendQuery(xroot);
                                        });
                                        break;
                                    case BasePoolCommands.GetRetomConfig:
                                        ThreadPool.QueueUserWorkItem(_ =>
                                        {
                                            var xroot = new XElement("Results");
                                            GetRetomConfigCommandResive(item, xroot);
                                            SendQuery(xroot);
                                        });
                                        break;
                                    case BasePoolCommands.SetRetomConfig:
                                        ThreadPool.QueueUserWorkItem(_ =>
                                        {
                                            var xroot = new XElement("Results");
                                            SetRetomConfigCommandResive(item, xroot);
                                            SendQuery(xroot);
                                        });
                                        break;
                                    case BasePoolCommands.GetDemoMode:
                                        ThreadPool.QueueUserWorkItem(_ =>
                                        {
                                            var xroot = new XElement("Results");
                                            GetDemoModeCommandResive(item, xroot);
                                            SendQuery(xroot);
                                        });
                                        break;
                                    case BasePoolCommands.SetDemoMode:
                                        ThreadPool.QueueUserWorkItem(_ =>
                                        {
                                            var xroot = new XElement("Results");
                                            SetDemoModeCommandResive(item, xroot);
                                            SendQuery(xroot);
                                        });
                                        break;
                                    case BasePoolCommands.GetRetomDriverGUID:
                                        ThreadPool.QueueUserWorkItem(_ =>
                                        {
                                            var xroot = new XElement("Results");
                                            GetRetomDriverGUIDCommandResive(item, xroot);
                                            SendQuery(xroot);
                                        });
                                        break;
                                    // The wire name is IsMaster, but the handler sets the flag on
                                    // this side rather than reading it.
                                    case BasePoolCommands.IsMaster:
                                        ThreadPool.QueueUserWorkItem(_ =>
                                        {
                                            var xroot = new XElement("Results");
                                            SetIsMasterCommandResive(item, xroot);
                                            SendQuery(xroot);
                                        });
                                        break;
                                    // CheckAccess is answered by the GetMasterMode delegate, not
                                    // by the local _isMaster field.
                                    case BasePoolCommands.CheckAccess:
                                        ThreadPool.QueueUserWorkItem(_ =>
                                        {
                                            var xroot = new XElement("Results");
                                            CheckAccessCommandResive(item, xroot);
                                            SendQuery(xroot);
                                        });
                                        break;
                                    case BasePoolCommands.Release:
                                        ThreadPool.QueueUserWorkItem(_ =>
                                        {
                                            var xroot = new XElement("Results");
                                            ReleaseCommandResive(item, xroot);
                                            SendQuery(xroot);
                                        });
                                        break;
                                    case BasePoolCommands.SetAdvancedMode:
                                        ThreadPool.QueueUserWorkItem(_ =>
                                        {
                                            var xroot = new XElement("Results");
                                            SetAdvancedModeCommandResive(item, xroot);
                                            SendQuery(xroot);
                                        });
                                        break;
                                    case BasePoolCommands.GetAdvancedMode:
                                        ThreadPool.QueueUserWorkItem(_ =>
                                        {
                                            var xroot = new XElement("Results");
                                            GetAdvancedModeCommandResive(item, xroot);
                                            SendQuery(xroot);
                                        });
                                        break;
                                    case BasePoolCommands.CheckProgrammRun:
                                        ThreadPool.QueueUserWorkItem(_ =>
                                        {
                                            var xroot = new XElement("Results");
                                            CheckProgrammRunCommandResive(item, xroot);
                                            SendQuery(xroot);
                                        });
                                        break;
                                    case BasePoolCommands.ServerIsBusy:
                                        ThreadPool.QueueUserWorkItem(_ =>
                                        {
                                            var xroot = new XElement("Results");
                                            ServerIsBusyCommandResive(item, xroot);
                                            SendQuery(xroot);
                                        });
                                        break;
                                    case BasePoolCommands.ServerIsFree:
                                        ThreadPool.QueueUserWorkItem(_ =>
                                        {
                                            var xroot = new XElement("Results");
                                            ServerIsFreeCommandResive(item, xroot);
                                            SendQuery(xroot);
                                        });
                                        break;
                                    // The search runs on the receiving side; the result only
                                    // confirms that it was started, not that anything was found.
                                    case BasePoolCommands.StartFind:
                                        ThreadPool.QueueUserWorkItem(_ =>
                                        {
                                            var xroot = new XElement("Results");
                                            StartFindCommandResive(item, xroot);
                                            SendQuery(xroot);
                                        });
                                        break;
                                    case BasePoolCommands.StopFind:
                                        ThreadPool.QueueUserWorkItem(_ =>
                                        {
                                            var xroot = new XElement("Results");
                                            StopFindCommandResive(item, xroot);
                                            SendQuery(xroot);
                                        });
                                        break;
                                }
                            }
                            // This event is raised on the reading thread right after the work item
                            // is queued, so listeners may see the command before its handler has
                            // run or its reply has been sent.
                            InvokeQueryEvent(new BaseCommandEventArgs(bpc, null, item, false, true));
                        }
                    }
                    break;
            }
        }

        #region Методы обработки команд

        public void SetIsMaster(bool isMaster)
        {
            // bool.ToString gives "True" or "False", which bool.TryParse on the receiving side
            // accepts.
            SendCommandFunction(BasePoolCommands.IsMaster, new XElement("Query", isMaster.ToString()));
        }
        protected void SetIsMasterCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
            {
                return;
            }
            
            bool ret = false;
            // Text that cannot be parsed yields Result 0 and leaves IsMaster unchanged, so
            // MasterChangeEvent does not fire.
            if (!bool.TryParse(query.Value, out ret))
            {
                xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.IsMaster), new XAttribute("Result", 0)));
                return;
            }

            // Assigned through the property rather than the field, so MasterChangeEvent fires on
            // this side.
            IsMaster = ret;
            xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.IsMaster), new XAttribute("Result", 1)));
        }
        /// <summary>
        /// Receives the parsed flag and this pool, so one handler can serve several pools and tell
        /// them apart.
        /// </summary>
        public Action<bool, object> SetAdvancedModeAction { get; set; }
        public Func<bool> GetAdvancedModeFunction { get; set; }
        public void SetAdvancedMode(bool isAdvanced)
        {
            // When the pipe is not connected the call is dropped silently; no exception is raised
            // and nothing is queued.
            if (IsConnected)
            {
                SendCommandFunction(BasePoolCommands.SetAdvancedMode, new XText(isAdvanced.ToString()));
            }
        }
        public void SetAdvancedModeCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
            {
                return;
            }
            bool isAdvanced = false;
            if (!bool.TryParse(query.Value, out isAdvanced))
            {
                xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.SetAdvancedMode), new XAttribute("Result", 0)));
                return;
            }

            // A missing action is not an error: the reply is still Result 1, and the value is
            // discarded.
            if (SetAdvancedModeAction != null)
            {
                SetAdvancedModeAction(isAdvanced, this);
            }
            xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.SetAdvancedMode), new XAttribute("Result", 1)));
        }
        public bool GetAdvancedMode()
        {
            // Returns false without asking the server when disconnected or when this pool is a
            // server, so false can mean either "off" or "not asked".
            if (!IsConnected || !IsClient)
                return false;
            return SendCommandFunction<bool>(BasePoolCommands.GetAdvancedMode, null);
        }
        public void GetAdvancedModeCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
            {
                return;
            }
            if (GetAdvancedModeFunction == null)
            {
                xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.GetAdvancedMode), new XAttribute("Result", 0)));
                return;
            }
         
            // The value travels as text after the attributes, "True" or "False", which
            // SendCommandFunction<bool> on the caller is expected to read.
            xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.GetAdvancedMode), new XAttribute("Result", 1), new XText(GetAdvancedModeFunction().ToString())));
        }

        /// <summary>
        /// Посылает запрос на запись события в Лог файл на сервере
        /// </summary>
        /// <param name="logMessage">сообщение для записи в лог</param>
        public void LogWriteLine(LogMessageItem logMessage)
        {
            // Calls the two-argument overload explicitly with a null action.
            LogWriteLine(logMessage, null);
        }
        public void LogWriteLine(LogMessageItem logMessage, Action postCommandAction = null)
        {
            // The optional action is passed to SendCommandFunction along with the log element
            // produced by ToXElement.
            SendCommandFunction(BasePoolCommands.LogWriteLine, logMessage.ToXElement(), postCommandAction, true);
        }
        protected void LogWriteLineCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
            {
                return;
            }

            // Takes the first child node as the log element; when that node is text rather than an
            // element, null is passed to Logging.LogWriteLine.
            Logging.LogWriteLine(query.FirstNode as XElement);
            xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.LogWriteLine), new XAttribute("Result", 1)));
            return;
        }

        public void SetLocalization(string Loc)
        {
            // The language name is sent as plain text, so on the other side query.Value is the
            // name itself.
            SendCommandFunction(BasePoolCommands.SetLocalization, new XText(Loc));
        }
        protected void SetLocalizationCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
            {
                return;
            }

            // The whole text value of the command is taken as the language name, and this pool is
            // passed as the owner of the change.
            LocalizationClassBase.SetLanguage(this, query.Value);
            xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.SetLocalization), new XAttribute("Result", 1)));
        }
        public string GetLocalization()
        {
            return SendCommandFunction<string>(BasePoolCommands.GetLocalization, null);
        }
        protected void GetLocalizationCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
            {
                return;
            }

            // Replies with whatever language is current on this side, as text after the
            // attributes.
            xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.GetLocalization), new XAttribute("Result", 1), new XText(LocalizationClassBase.GetLanguage())));
        }

        public void SetTemplate(string Loc)
        {
            // A null or empty template is never sent, so the caller gets no reply and no
            // exception.
            if (string.IsNullOrEmpty(Loc))
                return;

            SendCommandFunction(BasePoolCommands.SetTemplate, new XText(Loc));
        }
        protected void SetTemplateCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
            {
                return;
            }

            // An empty template is ignored on this side too, yet it is still answered with Result
            // 1.
            if (!string.IsNullOrEmpty(query.Value))
            {
                LocalizationClassBase.SetTemplate(this, query.Value);
            }
            xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.SetTemplate), new XAttribute("Result", 1)));
        }
        public string GetTemplate()
        {
            return SendCommandFunction<string>(BasePoolCommands.GetTemplate, null);
        }
        protected void GetTemplateCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
            {
                return;
            }

            // When no template is set, the reply is still Result 1 but has no text, so the caller
            // must treat a missing value as "no template".
            if (LocalizationClassBase.GetTemplate() != null)
                xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.GetTemplate), new XAttribute("Result", 1), new XText(LocalizationClassBase.GetTemplate())));
            else
                xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.GetTemplate), new XAttribute("Result", 1)));
        }
        /// <summary>
        /// These delegates are how the host supplies data and decisions; each one is read when its
        /// command arrives, so it can be set or replaced at any time.
        /// </summary>
        public Func<XElement> GetRetomConfigXMLFunc { get; set; }
        public Action<XElement, Action> SetRetomConfigXMLAction { get; set; }
        /// <summary>
        /// Consulted only by SetRetomConfigCommandResive; when it is null, access is granted.
        /// </summary>
        public Func<IPool, bool> SetRetomConfigCheckAccess { get; set; }
        public Func<RetomTypeEnum, int, string> GetRetomDriverGUIDFunc { get; set; }
        public Func<BasePool, bool> GetMasterMode { get; set; }
        public Action<BasePool> ReleaseMasterMode { get; set; }
        public Func<int, bool> GetProgrammRunByUIDFunc { get; set; }
        /// <summary>
        /// Returns whatever XElement the reply holds; when GetRetomConfigXMLFunc is not set on the
        /// other side, the reply carries Result 0.
        /// </summary>
        public XElement GetRetomConfig()
        {
            return SendCommandFunction<XElement>(BasePoolCommands.GetRetomConfig, null);
        }
        protected void GetRetomConfigCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
            {
                return;
            }
            if (GetRetomConfigXMLFunc == null)
            {
                xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.GetRetomConfig), new XAttribute("Result", 0)));
                return;
            }

            // The configuration element is added as a child of the Result element, next to its
            // attributes.
            xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.GetRetomConfig), new XAttribute("Result", 1), GetRetomConfigXMLFunc()));
            return;
        }
        public void SetRetomConfig(XElement config = null)
        {
            try
            {
                // A null config sends the command with no payload; on the other side
                // query.FirstNode is then not an element, and the action receives null.
                SendCommandFunction(BasePoolCommands.SetRetomConfig, config);
            }
            catch (RetBase.Threading.PoolException poolException)
            {
                // Codes above 4096 are wrapped in a BasePoolException with the same command and
                // code before being logged and thrown; for example, 4097 becomes a
                // BasePoolException, while 4096 or 1 rethrows the original PoolException. In both
                // cases the exception is logged before the throw.
                if(poolException.ResultCode > 4096)
                {
                    BasePoolException exception = new BasePoolException(poolException.CommandEnum, poolException.ResultCode);
                    Logging.LogWriteException(exception);
                    throw exception;
                }
                else
                {
                    Logging.LogWriteException(poolException);
                    throw poolException;
                }
            }
        }
        protected void SetRetomConfigCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
            {
                return;
            }

            // Without a check delegate, access is granted by default.
            bool canNext = true;

            if(SetRetomConfigCheckAccess != null)
            {
                canNext = SetRetomConfigCheckAccess(this);
            }

            // Refused only when all three hold: this side is not master, the check returned false,
            // and this pool is a server. For example, a server that is not master, with a check
            // that returns false, answers SettingsNotAllowed, while a master server goes on
            // whatever the check says.
            if (!_isMaster && !canNext && !_isClient)
            {
                xroot.Add(new XElement("Result", new XAttribute[]
                {
                    new XAttribute("Command", BasePoolCommands.SetRetomConfig),
                    // установлены параметры которые не разрешены пользователям
                    new XAttribute("Result", ((int)BasePoolException.BasePoolErrorCodes.SettingsNotAllowed).ToString())
                }));
                return;
            }

            // The access test comes first, so a refused request never reaches the null-action
            // check.
            if (SetRetomConfigXMLAction == null)
            {
                xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.SetRetomConfig), new XAttribute("Result", 0)));
                return;
            }

            // Lets the action signal completion through a callback, which may run on another
            // thread.
            ManualResetEvent isComplite = new ManualResetEvent(false);
            // The first child of the command is taken as the new configuration; when that child is
            // not an element, null is passed.
            SetRetomConfigXMLAction(query.FirstNode as XElement, () =>
            {
                isComplite.Set();
            });

            // Waits at most one second for the callback; the return value of WaitOne is not
            // checked, so Result 1 is added whether or not the callback fired in time.
            isComplite.WaitOne(1000);
            xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.SetRetomConfig), new XAttribute("Result", 1)));
            return;
        }
        
        public bool GetDemoMode()
        {
            return SendCommandFunction<bool>(BasePoolCommands.GetDemoMode, null);
        }
        protected void GetDemoModeCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
            {
                return;
            }

            // Without an Info instance the demo flag cannot be read, and the reply is Result 0.
            Info info = Info.GetInfo();
            if (info == null)
            {
                xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.GetDemoMode), new XAttribute("Result", 0)));
                return;
            }

            // The flag travels as "True" or "False" text after the attributes.
            xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.GetDemoMode), new XAttribute("Result", 1), new XText(info.IsDemoMode.ToString())));
            return;
        }
        public void SetDemoMode(bool value)
        {
            SendCommandFunction(BasePoolCommands.SetDemoMode, new XText(value.ToString()));
        }
        protected void SetDemoModeCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
            {
                return;
            }

            Info info = Info.GetInfo();
            bool demo;
            // A missing Info instance and a value that cannot be parsed both give Result 0 and
            // leave IsDemoMode unchanged.
            if (info == null || !bool.TryParse(query.Value, out demo))
            {
                xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.SetDemoMode), new XAttribute("Result", 0)));
                return;
            }
            info.IsDemoMode = demo;
            xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.SetDemoMode), new XAttribute("Result", 1)));
        }
        public string GetRetomDriverGUID(RetomTypeEnum typer, int RetomSN)
        {
            // Type and serial number go as attributes of a Query element; the handler on the other
            // side reads them back by the same names.
            return SendCommandFunction<string>(BasePoolCommands.GetRetomDriverGUID, new XElement("Query", new XAttribute("Type", typer.ToString()), new XAttribute("SN", RetomSN.ToString())));
        }
        protected void GetRetomDriverGUIDCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
            {
                return;
            }

            // Moves from the command element to the Query child that carries the Type and SN
            // attributes.
            query = query.FirstNode as XElement;

            RetomTypeEnum typer;
            XAttribute type = query.Attribute("Type");
            // Enum.TryParse also accepts numeric strings, so a Type given as a number string can
            // pass this test.
            if (type == null || !Enum.TryParse(type.Value, out typer))
            {
                xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.GetRetomDriverGUID), new XAttribute("Result", 0)));
                return;
            }

            int SN;
            // The same variable is reused for the SN attribute.
            type = query.Attribute("SN");
            if (type == null || !int.TryParse(type.Value, out SN))
            {
                xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.GetRetomDriverGUID), new XAttribute("Result", 0)));
                return;
            }

            // Both attributes must parse before a missing delegate is reported, so every one of
            // these failures looks the same to the caller: Result 0.
            if (GetRetomDriverGUIDFunc == null)
            {
                xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.GetRetomDriverGUID), new XAttribute("Result", 0)));
                return;
            }

            // The GUID string from the delegate becomes the text of the reply.
            xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.GetRetomDriverGUID), new XAttribute("Result", 1), new XText(GetRetomDriverGUIDFunc(typer, SN))));
            return;
        }
        public bool CheckAccess()
        {
            // Returns true or false as decided by GetMasterMode on the other side.
            return SendCommandFunction<bool>(BasePoolCommands.CheckAccess, null);
        }
        protected void CheckAccessCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
            {
                return;
            }

            // With no GetMasterMode delegate, the answer is Result 0 rather than false.
            if (GetMasterMode == null)
            {
                xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.CheckAccess), new XAttribute("Result", 0)));
                return;
            }

            // Passes this pool to the delegate, so the host can decide per connection; the boolean
            // travels as text.
            xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.CheckAccess), new XAttribute("Result", 1), new XText(GetMasterMode(this).ToString())));
            return;
        }
        public void Release()
        {
            SendCommandFunction(BasePoolCommands.Release, null);
        }
        protected void ReleaseCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
            {
                return;
            }

            if (ReleaseMasterMode != null)
            {
                // Releases master mode for this pool's connection; the decision belongs to the
                // host's delegate.
                ReleaseMasterMode(this);
            }

            // Result is 1 only when a release delegate exists; otherwise 0, even though nothing
            // failed.
            xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.Release), new XAttribute("Result", (ReleaseMasterMode != null ? 1 : 0).ToString())));
            return;
        }
        public bool CheckProgrammRun(int programmUID)
        {
            // The program UID is sent in an attribute named "Type", which is the name
            // CheckProgrammRunCommandResive reads.
            return SendCommandFunction<bool>(BasePoolCommands.CheckProgrammRun, new XElement("Query", new XAttribute("Type", programmUID.ToString())));
        }
        protected void CheckProgrammRunCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
            {
                return;
            }

            query = query.FirstNode as XElement;

            int programmUID;
            XAttribute type = query.Attribute("Type");
            // A missing or non-numeric UID gives Result 0 before the delegate is even looked at.
            if (type == null || !int.TryParse(type.Value, out programmUID))
            {
                xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.CheckProgrammRun), new XAttribute("Result", 0)));
                return;
            }

            if (GetProgrammRunByUIDFunc == null)
            {
                xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.CheckProgrammRun), new XAttribute("Result", 0)));
                return;
            }

            // Result 1 carries the delegate's answer as "True" or "False" text.
            xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.CheckProgrammRun), new XAttribute("Result", 1), new XText(GetProgrammRunByUIDFunc(programmUID).ToString())));
        }
        internal void ServerIsBusy(int ProgrammUID)
        {
            // Reports that the server is busy with the program of this UID.
            SendCommandFunction(BasePoolCommands.ServerIsBusy, new XElement("Query", new XAttribute("Type", ProgrammUID.ToString())));
        }
        internal void ServerIsBusyCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
            {
                xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.ServerIsBusy), new XAttribute("Result", 0)));
                return;
            }

            query = query.FirstNode as XElement;

            XAttribute type = query.Attribute("Type");
            // A missing or non-numeric UID skips the hook, but the reply is still Result 1.
            if (type != null)
            {
                int programmUID = -1;
                if (int.TryParse(type.Value, out programmUID))
                {
                    // OnServerBusy runs on a thread-pool thread, because the handler was queued by
                    // ParseQuery.
                    OnServerBusy(programmUID);
                }
            }

            xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.ServerIsBusy), new XAttribute("Result", 1)));
        }
        /// <summary>
        /// Empty hook that a subclass can override to react when the other side reports the server
        /// busy with a program.
        /// </summary>
        protected virtual void OnServerBusy(int ProgrammUID)
        {

        }
        internal void ServerIsFree(int ProgrammUID)
        {
            // Sent with the same "Type" attribute layout as ServerIsBusy.
            SendCommandFunction(BasePoolCommands.ServerIsFree, new XElement("Query", new XAttribute("Type", ProgrammUID.ToString())));
        }
        internal void ServerIsFreeCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
            {
                xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.ServerIsFree), new XAttribute("Result", 0)));
                return;
            }

            query = query.FirstNode as XElement;

            XAttribute type = query.Attribute("Type");
            if (type != null)
            {
                int programmUID = -1;
                if (int.TryParse(type.Value, out programmUID))
                {
                    // OnServerFree, like OnServerBusy, runs on a thread-pool thread.
                    OnServerFree(programmUID);
                }
            }

            xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.ServerIsFree), new XAttribute("Result", 1)));
        }
        /// <summary>
        /// Empty hook that a subclass can override to react when the other side reports the server
        /// free.
        /// </summary>
        protected virtual void OnServerFree(int ProgrammUID)
        {

        }
        /// <summary>
        /// Decides by the static pool rather than by this instance: when that pool is a connected
        /// client, the search is forwarded to the server; otherwise it runs here. Exceptions from
        /// the local search are swallowed, so the caller gets no sign of failure.
        /// </summary>
        public void StartFind(RetomFind.FindInterfacesEnum interfaces = RetomFind.FindInterfacesEnum.ALL, int count = 5)
        {
            if (_pool != null)
            {
                if (_pool.IsConnected && _pool.IsClient)
                {
                    SendCommandFunction(BasePoolCommands.StartFind, new XElement("Query",
                        new XAttribute(XName.Get("interfaces"), interfaces.ToString()),
                        new XAttribute(XName.Get("count"), XmlConvert.ToString(count))));
                    return;
                }
            }
            try
            {
                // Local fallback, used when this process is the server or has no connection.
                RetomFind.StartFind(interfaces, count, 1);
            }
            catch { }
        }
        internal void StartFindCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
            {
                xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.StartFind), new XAttribute("Result", 0)));
                return;
            }

            // These defaults match the defaults of StartFind, so a Query element without these
            // attributes behaves like a call with no arguments.
            RetomFind.FindInterfacesEnum interfaces = RetomFind.FindInterfacesEnum.ALL;
            int count = 5;

            query = query.FirstNode as XElement;

            XAttribute tmp = query.Attribute(XName.Get("interfaces"));
            if (tmp != null)
            {
                // When parsing fails, Enum.TryParse sets interfaces to the enum's default value,
                // not to ALL, so a wrong name changes the search rather than keeping the default.
                Enum.TryParse(tmp.Value, out interfaces);
            }
            tmp = query.Attribute(XName.Get("count"));
            if (tmp != null)
            {
                // The same holds for count: text such as "abc" makes int.TryParse write 0,
                // replacing the default 5.
                int.TryParse(tmp.Value, out count);
            }

            // The search runs on the thread-pool thread that handles the command, and the reply is
            // queued only after this call returns.
            RetomFind.StartFind(interfaces, count, 1);

            xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.StartFind), new XAttribute("Result", 1)));
        }
        public void StopFind(bool fireEvent = true)
        {
            if (_pool != null)
            {
                // Uses the same static-pool test as StartFind: a connected client forwards the
                // stop request, anything else stops locally.
                if (_pool.IsConnected && _pool.IsClient)
                {
                    SendCommandFunction(BasePoolCommands.StopFind, new XElement("Query",
                        new XAttribute(XName.Get("fireEvent"), XmlConvert.ToString(fireEvent))));
                    return;
                }
            }
            try
            {
                // Exceptions from a local stop are swallowed, as in StartFind.
                RetomFind.StopFind(fireEvent);
            }
            catch { }
        }
        internal void StopFindCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
            {
                xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.StopFind), new XAttribute("Result", 0)));
                return;
            }
            // With no fireEvent attribute, the stop fires its event by default.
            bool fireEvent = true;

            query = query.FirstNode as XElement;
            XAttribute tmp = query.Attribute(XName.Get("fireEvent"));
            if (tmp != null)
            {
                // Text that cannot be parsed makes bool.TryParse set fireEvent to false, so the
                // stop then runs without its event.
                bool.TryParse(tmp.Value, out fireEvent);
            }
            RetomFind.StopFind(fireEvent);

            xroot.Add(new XElement("Result", new XAttribute("Command", BasePoolCommands.StopFind), new XAttribute("Result", 1)));
        }
        #endregion
        
        /// <summary>
        /// Уничтожение объекта и всех запущенных процессов и потоков
        /// </summary>
        /// <param name="disposing">true если объект уничтожается, false если процесс уничтожения завершил работу</param>
        protected override void Dispose(bool disposing)
        {
            // Cleared first so the server loop in ReadThread does not start another accept once
            // the current session ends.
            _isListening = false;

            // закрываем пайп к серверу
            if (disposing && _isClient && _pipeStream != null && _pipeStream.IsConnected)
            {
                ((NamedPipeClientStream)_pipeStream).Close();
            }

            // The base class is disposed after the client pipe is closed and listening has
            // stopped.
            base.Dispose(disposing);

            // Nulled after base disposal, so a later ReadThread pass would hand null to
            // WaitForConnectionEx.
            _cancelEvent = null;
        }

        /// <summary>
        /// Полученный от удаленного соединения UID программы
        /// </summary>
        public int Remote_UID { get { return _connected_uid; } }

        /// <summary>
        /// Полученный от удаленного соединения Тип программы
        /// </summary>
        public ApplicationPluginConstants.ProgrammType Remote_Type { get { return _connected_programm_type; } }

        /// <summary>
        /// Флаг того, что разрешен доступ к функции StartFind
        /// </summary>
        public bool IsMaster
        {
            // Returns the flag set either locally or by an IsMaster command from the other side.
            get { return _isMaster; }
            set
            {
                // The field is updated before the event fires, so handlers that read IsMaster see
                // the new value.
                _isMaster = value;
                if (MasterChangeEvent != null)
                {
                    // The event is raised on the thread that assigned the property, which is a
                    // thread-pool thread when an IsMaster command triggered it.
                    MasterChangeEvent(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Метод для получения AppPool из любого места приложения
        /// </summary>
        /// <returns></returns>
        public static BasePool GetPool()
        {
            // Returns the most recently constructed pool, or null when none has been built yet.
            return _pool;
        }
    }
}
