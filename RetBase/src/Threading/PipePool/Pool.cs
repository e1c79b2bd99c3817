using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using RetBase.Log;
using RetBase.Programms;

namespace RetBase.Threading.PipePool
{
    /// <summary>
    /// Клиент или сервер именованного канала, обменивающийся XML-сообщениями.
    /// Каждое сообщение на канале: длина (4 байта, little-endian) и XML в UTF-8.
    /// Команда уходит как &lt;Commands&gt;&lt;Command ID="..."&gt;query&lt;/Command&gt;&lt;/Commands&gt;,
    /// событие как &lt;Events&gt;&lt;Event ID="..."&gt;value&lt;/Event&gt;&lt;/Events&gt;; ответы приходят
    /// в &lt;Results&gt;, их разбирает наследник (ParseQuery) и отдаёт в InvokeQueryEvent.
    /// После соединения стороны обмениваются &lt;Hello UID="..." Type="..."/&gt;.
    /// </summary>
    public abstract class Pool<T> : IPool where T : ICommandEventArgs
    {
        /// <summary>
        /// Сколько ждать результата команды
        /// </summary>
        const int CommandTimeout = 60000;

        /// <summary>
        /// Сколько клиент ждёт соединения с сервером
        /// </summary>
        const int ConnectTimeout = 1000;

        /// <summary>
        /// Ожидающая результата команда
        /// </summary>
        class PendingCommand
        {
            public Enum Command;
            public T Result;
            public bool IsDone;
            public ManualResetEventSlim Done = new ManualResetEventSlim(false);
        }

        /// <summary>
        /// Действие, которое выполнится по приходу результата с IsPostAction
        /// </summary>
        class PostAction
        {
            public Enum Command;
            public Action<XElement> Action;
        }

        protected PipeStream _pipeStream;
        protected bool _isClient = true;
        protected bool _isListening;
        protected bool _isConnected;
        protected bool _isSendHelloMesage;
        protected Thread _readThread;
        protected ManualResetEventSlim _cancelEvent;
        protected int _connected_uid = -1;
        protected ApplicationPluginConstants.ProgrammType _connected_programm_type = ApplicationPluginConstants.ProgrammType.Undefined;

        private readonly object _writeLock = new object();
        private readonly List<PendingCommand> _pending = new List<PendingCommand>();
        private readonly List<PostAction> _postActions = new List<PostAction>();
        private readonly ManualResetEventSlim _helloEvent = new ManualResetEventSlim(false);
        private bool _isDisposed;

        /// <summary>
        /// Пришли команда, событие или результат (после разбора наследником)
        /// </summary>
        public event EventHandler<T> QueryEvent;

        public bool IsConnected
        {
            get { return _isConnected && _pipeStream != null && _pipeStream.IsConnected; }
        }

        public bool IsClient
        {
            get { return _isClient; }
        }

        #region Init

        /// <summary>
        /// Подключиться к серверу giud и дождаться его приветствия
        /// </summary>
        protected void InitClient(string giud)
        {
            _isClient = true;
            if (String.IsNullOrEmpty(giud)) return;
            _pipeStream = new NamedPipeClientStream(".", giud, PipeDirection.InOut, PipeOptions.Asynchronous);
            try
            {
                ((NamedPipeClientStream)_pipeStream).Connect(ConnectTimeout);
            }
            catch (Exception ex)
            {
                Logging.LogWriteLine(String.Format("Pool {0}: no server ({1})", giud, ex.Message), Logging.LogLevelEnum.Debug);
                return;
            }
            StartQuery(CommandTimeout);
        }

        /// <summary>
        /// Открыть канал giud как сервер и начать ждать клиентов
        /// </summary>
        protected void InitServer(string giud, int maxNumberOfServerInstances)
        {
            _isClient = false;
            _cancelEvent = new ManualResetEventSlim(false);
            _pipeStream = new NamedPipeServerStream(giud, PipeDirection.InOut, maxNumberOfServerInstances,
                                                    PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
            _isListening = true;
            StartQuery();
        }

        /// <summary>
        /// Запускает поток чтения. Клиент ждёт приветствия сервера не дольше millisecondsTimeout
        /// и возвращает, пришло ли оно.
        /// </summary>
        public virtual bool StartQuery(int millisecondsTimeout = -1)
        {
            _helloEvent.Reset();
            _readThread = new Thread(ReadThread) { IsBackground = true };
            _readThread.Start(this);
            if (!_isClient)
                return true;
            return _helloEvent.Wait(millisecondsTimeout);
        }

        /// <summary>
        /// Ждёт клиента, пока не взведено cancelEvent. true - клиент подключился.
        /// </summary>
        protected bool WaitForConnectionEx(NamedPipeServerStream pipeStream, ManualResetEventSlim cancelEvent)
        {
            try
            {
                IAsyncResult ar = pipeStream.BeginWaitForConnection(null, null);
                if (cancelEvent != null)
                    WaitHandle.WaitAny(new[] { ar.AsyncWaitHandle, cancelEvent.WaitHandle });
                else
                    ar.AsyncWaitHandle.WaitOne();
                if (!ar.IsCompleted || (cancelEvent != null && cancelEvent.IsSet))
                    return false;
                pipeStream.EndWaitForConnection(ar);
                _isConnected = true;
                return true;
            }
            catch (Exception ex)
            {
                if (_isListening)
                    Logging.LogWriteLine("Pool: " + ex.Message, Logging.LogLevelEnum.Debug);
                return false;
            }
        }

        /// <summary>
        /// Посылает приветствие (один раз на соединение): UID и тип этой программы
        /// </summary>
        protected void SendHelloMesage()
        {
            if (_isSendHelloMesage)
                return;
            _isSendHelloMesage = true;
            ApplicationPluginConstants.ProgrammType type;
            int uid = GetProgrammUID(out type);
            SendQuery(new XElement(XMLBaseElements.Hello,
                                   new XAttribute(XMLBaseElements.UID, uid),
                                   new XAttribute(XMLBaseElements.Type, type)));
        }

        /// <summary>
        /// UID и тип программы берутся из метаданных экспорта IApplicationPlugin запущенной сборки
        /// </summary>
        public static int GetProgrammUID(out ApplicationPluginConstants.ProgrammType type)
        {
            type = ApplicationPluginConstants.ProgrammType.Undefined;
            int uid = -1;
            try
            {
                Assembly entry = Assembly.GetEntryAssembly();
                if (entry == null)
                    return uid;
                Type plugin = entry.GetTypes().FirstOrDefault(x => typeof(IApplicationPlugin).IsAssignableFrom(x) && !x.IsAbstract);
                if (plugin == null)
                    return uid;
                foreach (ExportMetadataAttribute atr in plugin.GetCustomAttributes(typeof(ExportMetadataAttribute), true))
                {
                    if (atr.Name == "ProgrammUID" && atr.Value is int)
                        uid = (int)atr.Value;
                    else if (atr.Name == "ProgrammType" && atr.Value is ApplicationPluginConstants.ProgrammType)
                        type = (ApplicationPluginConstants.ProgrammType)atr.Value;
                }
            }
            catch (Exception) { }
            return uid;
        }

        #endregion

        #region Read

        /// <summary>
        /// Цикл чтения сообщений одного соединения (сервер сначала ждёт клиента)
        /// </summary>
        protected virtual void ReadThread(object inData)
        {
            try
            {
                if (!_isClient && !_pipeStream.IsConnected)
                {
                    _isSendHelloMesage = false;
                    if (!WaitForConnectionEx((NamedPipeServerStream)_pipeStream, _cancelEvent))
                        return;
                    SendHelloMesage();
                }
                if (_isClient)
                    _isConnected = _pipeStream.IsConnected;

                while (!_isDisposed && _pipeStream.IsConnected)
                {
                    XElement query = ReadMessage();
                    if (query == null)
                        break;
                    if (query.Name == XMLBaseElements.Hello)
                    {
                        ReceiveHello(query);
                        continue;
                    }
                    try
                    {
                        XElement xresult = new XElement(XMLBaseElements.Results);
                        ParseQuery(query, xresult);
                        if (xresult.HasElements)
                            SendQuery(xresult);
                    }
                    catch (Exception ex)
                    {
                        Logging.LogWriteException(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                if (!_isDisposed)
                    Logging.LogWriteLine("Pool: " + ex.Message, Logging.LogLevelEnum.Debug);
            }
            finally
            {
                _isConnected = false;
                ReleasePending();
            }
        }

        private void ReceiveHello(XElement hello)
        {
            int uid;
            XAttribute atr = hello.Attribute(XMLBaseElements.UID);
            if (atr != null && int.TryParse(atr.Value, out uid))
                _connected_uid = uid;
            ApplicationPluginConstants.ProgrammType type;
            atr = hello.Attribute(XMLBaseElements.Type);
            if (atr != null && Enum.TryParse(atr.Value, out type))
                _connected_programm_type = type;
            _isConnected = true;
            // ответное приветствие
            SendHelloMesage();
            _helloEvent.Set();
        }

        /// <summary>
        /// Читает одно сообщение; null - канал закрыт
        /// </summary>
        private XElement ReadMessage()
        {
            byte[] head = ReadExactly(4);
            if (head == null)
                return null;
            int length = BitConverter.ToInt32(head, 0);
            if (length <= 0)
                return null;
            byte[] body = ReadExactly(length);
            if (body == null)
                return null;
            return XElement.Parse(Encoding.UTF8.GetString(body));
        }

        private byte[] ReadExactly(int count)
        {
            byte[] buffer = new byte[count];
            int offset = 0;
            while (offset < count)
            {
                int read = _pipeStream.Read(buffer, offset, count - offset);
                if (read <= 0)
                    return null;
                offset += read;
            }
            return buffer;
        }

        /// <summary>
        /// Разбор пришедшего сообщения (Commands / Events / Results). Ответ можно добавить в xresult.
        /// </summary>
        protected abstract void ParseQuery(XElement query, XElement xresult);

        /// <summary>
        /// Результат команды отдаётся ожидающему SendCommandFunction или выполняет отложенное
        /// действие; затем всё сообщается событием QueryEvent.
        /// </summary>
        protected void InvokeQueryEvent(T e)
        {
            if (e == null)
                return;
            if (!e.IsCommandResive && e.Command != null)
            {
                if (e.IsPostAction)
                {
                    PostAction post = null;
                    lock (_postActions)
                    {
                        post = _postActions.FirstOrDefault(p => p.Command.Equals(e.Command));
                        if (post != null)
                            _postActions.Remove(post);
                    }
                    if (post != null)
                    {
                        XElement query = e.Query;
                        ThreadPool.QueueUserWorkItem(_ =>
                        {
                            try { post.Action(query); }
                            catch (Exception ex) { Logging.LogWriteException(ex); }
                        });
                    }
                }
                else
                {
                    PendingCommand pending = null;
                    lock (_pending)
                    {
                        pending = _pending.FirstOrDefault(p => !p.IsDone && p.Command.Equals(e.Command));
                        if (pending != null)
                        {
                            pending.Result = e;
                            pending.IsDone = true;
                            _pending.Remove(pending);
                        }
                    }
                    if (pending != null)
                        pending.Done.Set();
                }
            }
            EventHandler<T> handler = QueryEvent;
            if (handler != null)
                handler(this, e);
        }

        private void ReleasePending()
        {
            lock (_pending)
            {
                foreach (PendingCommand p in _pending)
                    p.Done.Set();
                _pending.Clear();
            }
        }

        #endregion

        #region Send

        /// <summary>
        /// Посылает XML-сообщение другой стороне. false - канал не подключён.
        /// </summary>
        public bool SendQuery(XElement query)
        {
            PipeStream stream = _pipeStream;
            if (query == null || stream == null || !stream.IsConnected)
                return false;
            byte[] body = Encoding.UTF8.GetBytes(query.ToString(SaveOptions.DisableFormatting));
            byte[] head = BitConverter.GetBytes(body.Length);
            try
            {
                lock (_writeLock)
                {
                    stream.Write(head, 0, head.Length);
                    stream.Write(body, 0, body.Length);
                    stream.Flush();
                }
                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteLine("Pool: " + ex.Message, Logging.LogLevelEnum.Debug);
                return false;
            }
        }

        /// <summary>
        /// Посылает событие eventID с данными value, не дожидаясь ответа
        /// </summary>
        protected void SendEventFunction(Enum eventID, XObject value)
        {
            SendQuery(new XElement(XMLBaseElements.Events,
                        new XElement(XMLBaseElements.Event, new XAttribute(XMLBaseElements.ID, eventID), value)));
        }

        /// <summary>
        /// Посылает команду и ждёт её результата (если не isAsync). Результат с кодом, отличным
        /// от 1, даёт PoolException. postCommandAction выполнится по приходу результата с IsPostAction.
        /// </summary>
        protected void SendCommandFunction(Enum command, XObject query = null, Action postCommandAction = null, bool isAsync = false)
        {
            SendCommandFunction(command, query, postCommandAction != null ? (x => postCommandAction()) : null, isAsync);
        }

        protected void SendCommandFunction(Enum command, XObject query, Action<XElement> postCommandAction, bool isAsync = false)
        {
            SendCommand(command, query, postCommandAction, !isAsync);
        }

        /// <summary>
        /// Посылает команду и возвращает содержимое её результата, приведённое к TResult
        /// (XElement - первый вложенный элемент, иначе текст результата)
        /// </summary>
        protected TResult SendCommandFunction<TResult>(Enum command, XObject query, Action postCommandAction = null)
        {
            return SendCommandFunctionXML<TResult>(command, query, postCommandAction != null ? (x => postCommandAction()) : null);
        }

        protected TResult SendCommandFunctionXML<TResult>(Enum command, XObject query, Action<XElement> postCommandAction)
        {
            T result = SendCommand(command, query, postCommandAction, true);
            if (result == null || result.Query == null)
                return default(TResult);
            return ConvertResult<TResult>(result.Query);
        }

        private T SendCommand(Enum command, XObject query, Action<XElement> postCommandAction, bool wait)
        {
            if (!IsConnected)
            {
                Logging.LogWriteLine(String.Format("Pool: command {0} not sent, no connection", command), Logging.LogLevelEnum.Debug);
                return default(T);
            }
            PendingCommand pending = null;
            if (wait)
            {
                pending = new PendingCommand { Command = command };
                lock (_pending)
                    _pending.Add(pending);
            }
            if (postCommandAction != null)
                lock (_postActions)
                    _postActions.Add(new PostAction { Command = command, Action = postCommandAction });

            bool sent = SendQuery(new XElement(XMLBaseElements.Commands,
                                    new XElement(XMLBaseElements.Command, new XAttribute(XMLBaseElements.ID, command), query)));
            if (!wait)
                return default(T);
            if (!sent || !pending.Done.Wait(CommandTimeout) || !pending.IsDone)
            {
                lock (_pending)
                    _pending.Remove(pending);
                Logging.LogWriteLine(String.Format("Pool: no result of command {0}", command), Logging.LogLevelEnum.Debug);
                return default(T);
            }
            if (pending.Result.Result != 1)
                throw new PoolException(command, pending.Result.Result);
            return pending.Result;
        }

        private static TResult ConvertResult<TResult>(XElement result)
        {
            if (typeof(TResult) == typeof(XElement))
                return (TResult)(object)result.Elements().FirstOrDefault();
            string text = result.Value;
            if (typeof(TResult) == typeof(string))
                return (TResult)(object)text;
            if (String.IsNullOrEmpty(text))
                return default(TResult);
            Type type = Nullable.GetUnderlyingType(typeof(TResult)) ?? typeof(TResult);
            if (type.IsEnum)
                return (TResult)Enum.Parse(type, text);
            return (TResult)Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;
            _isDisposed = true;
            _isListening = false;
            _isConnected = false;
            if (disposing)
            {
                if (_cancelEvent != null)
                    _cancelEvent.Set();
                ReleasePending();
                if (_pipeStream != null)
                {
                    try { _pipeStream.Dispose(); }
                    catch (Exception) { }
                }
            }
        }

        #endregion
    }
}
