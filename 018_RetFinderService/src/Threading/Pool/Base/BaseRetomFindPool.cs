/*
 * Carries Retom find commands and their acknowledgements between two processes over the named-pipe
 * pool it derives from, with one side built as client and the other as server. The public send
 * methods wrap a Retom, a RetomPingReplay or nothing in a Query element and hand it to
 * SendCommandFunction. On the receiving side ParseQuery reads "Commands" and "Results" elements.
 * Each recognised command is handled on a thread-pool thread by its ...CommandResive method, which
 * parses the payload, queues a virtual hook or an Action callback, and adds a Result element
 * holding "1" or "0" to a fresh Results element that is sent back with SendQuery. Incoming Result
 * elements, and every Command element that has an ID, are turned into BaseFindeEventArgs and
 * raised through InvokeQueryEvent. The server end also runs its own read thread, which accepts one
 * client after another on the same pipe.
 */
using System;
using System.Threading;
using System.Xml.Linq;
using System.IO.Pipes;
using QuaneDor.Info.Find;
using QuaneDor.Info;

namespace RetFinderService.Threading.Pool.Base
{
    /// <summary>
    /// Client and server ends share this class. Subclasses act on command-style messages by
    /// overriding the protected virtual On...Resive hooks, while result-style messages are
    /// delivered through the public Action properties.
    /// </summary>
    internal class BaseRetomFindPool : RetBase.Threading.PipePool.Pool<BaseFindeEventArgs>
    {
        /// <summary>
        /// Passed only to InitServer; the client path of the constructor does not use it.
        /// </summary>
        public const int MaxServerCount = 50;
        /// <summary>
        /// The same name is handed to both InitClient and InitServer, so a client and a server
        /// built from this class are initialised with the same value.
        /// </summary>
        public const string GUID = "RetomFinderPool";


        /// <summary>
        /// isClient defaults to true. Passing false makes this instance the server end, and
        /// StartQuery and ReadThread then take their server branches through _isClient.
        /// </summary>
        internal BaseRetomFindPool(bool isClient = true)
        {
            if (isClient) InitClient(GUID);
            else
                InitServer(GUID, MaxServerCount);
        }

        /// <summary>
        /// Dispatches an incoming element by its name. Names other than Results and Commands are
        /// ignored, and neither branch writes to xresult.
        /// </summary>
        protected override void ParseQuery(XElement query, XElement xresult)
        {
            switch (query.Name.ToString())
            {
                // Acknowledgements from the peer: each Result child becomes one event carrying its
                // Command, its Result text (null when the attribute is absent) and the
                // IsPostAction flag.
                case "Results":

                    foreach (XElement item in query.Elements("Result"))
                    {
                        bool isPostAction = false;
                        XAttribute xAttributeCommand = item.Attribute("Command");
                        XAttribute xAttribute = item.Attribute("Result");

                        // IsPostAction is optional; when it is missing or not "true"/"false",
                        // isPostAction stays false.
                        XAttribute xAttrPostAction = item.Attribute("IsPostAction");
                        if (xAttrPostAction != null) Boolean.TryParse(xAttrPostAction.Value, out isPostAction);

                        CommandEnum command = new CommandEnum();
                        // A Result without a Command attribute, or one whose Command is not a
                        // CommandEnum name or number, raises no event and is skipped silently.
                        if (xAttributeCommand != null && Enum.TryParse(xAttributeCommand.Value, out command))
                            InvokeQueryEvent(new BaseFindeEventArgs(command, (xAttribute != null ? xAttribute.Value : null), item, isPostAction));
                    }
                    break;
                // Commands from the peer: a Command element without an ID attribute is skipped
                // entirely, with no handler, no reply and no event.
                case "Commands":

                    foreach (XElement item in query.Elements("Command"))
                    {
                        XAttribute xAttributeCommand = item.Attribute("ID");
                        if (xAttributeCommand == null)
                            continue;

                        CommandEnum command = new CommandEnum();
                        // Each recognised ID queues its handler and returns at once, so the
                        // handlers for several commands in one message may run concurrently and
                        // finish in any order. IDs that are not listed in the switch get no
                        // handler and no reply.
                        if (Enum.TryParse(xAttributeCommand.Value, out command))
                            switch (command)
                            {
                                case CommandEnum.StartCheckAccess:
                                    // Each work item builds its own Results element, lets the
                                    // handler add one Result with "1" or "0", and sends it back
                                    // with SendQuery. The lambda captures item, which is a new
                                    // variable on each pass of the foreach.
                                    ThreadPool.QueueUserWorkItem(x =>
                                    {
                                        XElement xResult = new XElement("Results");
                                        StartCheckAccessRetomCommandResive(item, xResult);
                                        SendQuery(xResult);
                                    });
                                    break;
                                case CommandEnum.StopCheckAccess:
                                    ThreadPool.QueueUserWorkItem(x =>
                                   {
                                       XElement xResult = new XElement("Results");
                                       StopCheckAccessRetomCommandResive(item, xResult);
                                       SendQuery(xResult);
                                   });
                                    break;
                                case CommandEnum.CheckAccessResult:
                                    ThreadPool.QueueUserWorkItem(x =>
                                    {
                                        XElement xResult = new XElement("Results");
                                        CheckAccessRetomResultCommandResive(item, xResult);
                                        SendQuery(xResult);
                                    });
                                    break;
                                case CommandEnum.StartRetomPing:
                                    ThreadPool.QueueUserWorkItem(x =>
                                    {
                                        XElement xResult = new XElement("Results");
                                        StartPingRetomCommandResive(item, xResult);
                                        SendQuery(xResult);
                                    });
                                    break;
                                case CommandEnum.StopRetomPing:
                                    ThreadPool.QueueUserWorkItem(x =>
                                   {
                                       XElement xResult = new XElement("Results");
                                       StopPingRetomCommandResive(item, xResult);
                                       SendQuery(xResult);
                                   });
                                    break;
                                case CommandEnum.PingResult:
                                    ThreadPool.QueueUserWorkItem(x =>
                                    {
                                        XElement xResult = new XElement("Results");
                                        PingRetomResultCommandResive(item, xResult);
                                        SendQuery(xResult);
                                    });
                                    break;
                                case CommandEnum.SearchCommand:
                                    ThreadPool.QueueUserWorkItem(x =>
                                    {
                                        XElement xResult = new XElement("Results");
                                        SearchCommandResive(item, xResult);
                                        SendQuery(xResult);
                                    });
                                    break;
                                case CommandEnum.SearchComplite:
                                    ThreadPool.QueueUserWorkItem(x =>
                                    {
                                        XElement xResult = new XElement("Results");
                                        SearchCommandCompliteResive(item, xResult);
                                        SendQuery(xResult);
                                    });
                                    break;
                                case CommandEnum.StopSearchCommand:
                                    ThreadPool.QueueUserWorkItem(x =>
                                   {
                                       XElement xResult = new XElement("Results");
                                       StopSearchCommandResive(item, xResult);
                                       SendQuery(xResult);
                                   });
                                    break;
                                case CommandEnum.SearchResult:
                                    ThreadPool.QueueUserWorkItem(x =>
                                    {
                                        XElement xResult = new XElement("Results");
                                        SearchRetomResultCommandResive(item, xResult);
                                        SendQuery(xResult);
                                    });
                                    break;
                                case CommandEnum.SetDemoAssocciate:
                                    ThreadPool.QueueUserWorkItem(x =>
                                    {
                                        XElement xResult = new XElement("Results");
                                        SetDemoAssocciateCommandResive(item, xResult);
                                        SendQuery(xResult);
                                    });
                                    break;
                            }

                        // Raised for every Command that has an ID, whether or not the ID parsed or
                        // had a handler, and possibly before the queued handler has run. When
                        // TryParse fails, command holds the enum's default value. Unlike the
                        // Results branch, this call passes no result text, false for the
                        // post-action flag and an extra true argument.
                        InvokeQueryEvent(new BaseFindeEventArgs(command, null, item, false, true));
                    }
                    break;
            }
        }

        /// <summary>
        /// Clients defer to the base pool. The server starts its accept loop on a new thread and
        /// returns true at once without waiting for a client, so millisecondsTimeout has no effect
        /// on this path.
        /// </summary>
        public override bool StartQuery(int millisecondsTimeout = -1)
        {
            if (_isClient)
                return base.StartQuery(millisecondsTimeout);

            _readThread = new Thread(ReadThread);
            _readThread.Start(this);

            return true;
        }

        /// <summary>
        /// On the server, one pipe instance serves clients in turn until _isListening is cleared or
        /// _pipeStream becomes null.
        /// </summary>
        protected override void ReadThread(Object inData)
        {
            if (_isClient)
            {
                base.ReadThread(inData);
                return;
            }

            while (_isListening && _pipeStream != null)
            {
                // A NamedPipeServerStream must be disconnected from its previous client before it
                // can wait for a new connection.
                if (_pipeStream.IsConnected)
                ((NamedPipeServerStream)_pipeStream).Disconnect();

                // Cleared so that the hello message is sent again to each new client.
                _isSendHelloMesage = false;
                // When WaitForConnectionEx returns false, for example after _cancelEvent is
                // signalled, no hello is sent and the loop re-checks its conditions.
                if (WaitForConnectionEx(((NamedPipeServerStream)_pipeStream), _cancelEvent))
                {
                    SendHelloMesage();
                    // The base read loop runs on this thread for the connected client. When it
                    // returns, the connection is marked closed and the loop goes round to accept
                    // the next client.
                    base.ReadThread(inData);
                }
                _isConnected = false;
            }
            _isConnected = false;
        }

        /// <summary>
        /// The Retom is the only child of Query; the null second argument adds nothing to the
        /// element. There is no try here, so send errors reach the caller.
        /// </summary>
        public void StartCheckAccessRetom(Retom retom)
        {
            SendCommandFunction(CommandEnum.StartCheckAccess, new XElement("Query", retom.ToXElement(), null));
        }

        /// <summary>
        /// Expects query to be a Command element whose first child is Query, and that Query's first
        /// child to be the Retom. Nothing is written when xroot is null. A missing Retom element or
        /// an exception from FromXElementWithValue writes Result "0"; otherwise Result "1".
        /// Example: &lt;Command ID="StartCheckAccess"&gt;&lt;Query&gt;&lt;Retom
        /// .../&gt;&lt;/Query&gt;&lt;/Command&gt; yields &lt;Result Command="StartCheckAccess"
        /// Result="1"/&gt;.
        /// </summary>
        protected void StartCheckAccessRetomCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
                return;

            XElement xRoot = query.FirstNode as XElement;
            if (query != null)
            {
                XElement xElement = xRoot.FirstNode as XElement;
                if (xElement != null)
                {
                    Retom retom = new Retom();
                    try
                    {
                        retom.FromXElementWithValue(xElement);
                        // The hook is queued, not called, so Result "1" means the Retom parsed and
                        // the hook was scheduled, not that the hook finished. An exception thrown
                        // later by the hook does not change the reply.
                        ThreadPool.QueueUserWorkItem(x => OnStartCheckAccessRetomCommandResive(retom));
                    }
                    catch { goto Abort; }

                    xroot.Add(new XElement("Result", new XAttribute("Command", CommandEnum.StartCheckAccess), new XAttribute("Result", "1")));
                    return;
                }
            }


        // Reached either by goto from the catch or by falling through when the payload element is
        // missing.
        Abort:
            xroot.Add(new XElement("Result", new XAttribute("Command", CommandEnum.StartCheckAccess), new XAttribute("Result", "0")));
        }

        /// <summary>
        /// Empty by default. It runs on a thread-pool thread, so an override must do its own
        /// synchronisation.
        /// </summary>
        protected virtual void OnStartCheckAccessRetomCommandResive(Retom retom)
        {
        }

        /// <summary>
        /// Same message shape as StartCheckAccessRetom, but with the StopCheckAccess ID. Send
        /// errors reach the caller.
        /// </summary>
        public void StopCheckAccessRetom(Retom retom)
        {
            SendCommandFunction(CommandEnum.StopCheckAccess, new XElement("Query", retom.ToXElement(), null));
        }

        /// <summary>
        /// Same parsing and "1"/"0" reply as StartCheckAccessRetomCommandResive, tagged
        /// StopCheckAccess, and it queues its own hook.
        /// </summary>
        protected void StopCheckAccessRetomCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
                return;

            XElement xRoot = query.FirstNode as XElement;
            if (query != null)
            {
                XElement xElement = xRoot.FirstNode as XElement;
                if (xElement != null)
                {
                    Retom retom = new Retom();
                    try
                    {
                        retom.FromXElementWithValue(xElement);

                        ThreadPool.QueueUserWorkItem(x => OnStopCheckAccessRetomCommandResive(retom));
                    }
                    catch { goto Abort; }

                    xroot.Add(new XElement("Result", new XAttribute("Command", CommandEnum.StopCheckAccess), new XAttribute("Result", "1")));
                    return;
                }
            }


        Abort:
            xroot.Add(new XElement("Result", new XAttribute("Command", CommandEnum.StopCheckAccess), new XAttribute("Result", "0")));
        }

        /// <summary>
        /// Empty by default and runs on a thread-pool thread.
        /// </summary>
        protected virtual void OnStopCheckAccessRetomCommandResive(Retom retom)
        {
        }

        /// <summary>
        /// Any exception from building or sending the message is swallowed, including one caused by
        /// a null retom, so the caller gets no sign of failure.
        /// </summary>
        public void CheckAccessRetomResult(Retom retom)
        {
            try
            {
                SendCommandFunction(CommandEnum.CheckAccessResult, new XElement("Query", retom.ToXElement(), null));
            }
            catch { }
        }
        /// <summary>
        /// The callback here is an Action property rather than a virtual hook. When the property is
        /// unset, the Retom is still parsed and Result "1" is still returned.
        /// </summary>
        protected void CheckAccessRetomResultCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
                return;

            XElement xRoot = query.FirstNode as XElement;
            if (query != null)
            {
                XElement xElement = xRoot.FirstNode as XElement;
                if (xElement != null)
                {
                    Retom retom = new Retom();
                    try
                    {
                        retom.FromXElementWithValue(xElement);

                        if (OnCheckAccessRetomResultCommandResive != null)
                            ThreadPool.QueueUserWorkItem(x => OnCheckAccessRetomResultCommandResive(retom));
                    }
                    catch { goto Abort; }

                    xroot.Add(new XElement("Result", new XAttribute("Command", CommandEnum.CheckAccessResult), new XAttribute("Result", "1")));
                    return;
                }
            }


        Abort:
            xroot.Add(new XElement("Result", new XAttribute("Command", CommandEnum.CheckAccessResult), new XAttribute("Result", "0")));
        }

        /// <summary>
        /// Set by the owner to receive CheckAccessResult payloads; it is invoked on a thread-pool
        /// thread.
        /// </summary>
        public Action<Retom> OnCheckAccessRetomResultCommandResive { get; set; }

        /// <summary>
        /// Sends StartRetomPing with the Retom as the sole Query child. Send errors reach the
        /// caller.
        /// </summary>
        public void StartPingRetom(Retom retom)
        {
            SendCommandFunction(CommandEnum.StartRetomPing, new XElement("Query", retom.ToXElement(), null));
        }

        /// <summary>
        /// Same parsing and reply pattern as the check-access handlers, tagged StartRetomPing.
        /// </summary>
        protected void StartPingRetomCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
                return;

            XElement xRoot = query.FirstNode as XElement;
            if (query != null)
            {
                XElement xElement = xRoot.FirstNode as XElement;
                if (xElement != null)
                {
                    Retom retom = new Retom();
                    try
                    {
                        retom.FromXElementWithValue(xElement);

                        ThreadPool.QueueUserWorkItem(x => OnStartPingRetomCommandResive(retom));
                    }
                    catch { goto Abort; }

                    xroot.Add(new XElement("Result", new XAttribute("Command", CommandEnum.StartRetomPing), new XAttribute("Result", "1")));
                    return;
                }
            }


        Abort:
            xroot.Add(new XElement("Result", new XAttribute("Command", CommandEnum.StartRetomPing), new XAttribute("Result", "0")));
        }

        /// <summary>
        /// Empty by default and runs on a thread-pool thread.
        /// </summary>
        protected virtual void OnStartPingRetomCommandResive(Retom retom)
        {
        }

        /// <summary>
        /// Sends StopRetomPing with the Retom as the sole Query child. Send errors reach the
        /// caller.
        /// </summary>
        public void StopPingRetom(Retom retom)
        {
            SendCommandFunction(CommandEnum.StopRetomPing, new XElement("Query", retom.ToXElement(), null));
        }

        /// <summary>
        /// Same parsing and reply pattern, tagged StopRetomPing.
        /// </summary>
        protected void StopPingRetomCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
                return;

            XElement xRoot = query.FirstNode as XElement;
            if (query != null)
            {
                XElement xElement = xRoot.FirstNode as XElement;
                if (xElement != null)
                {
                    Retom retom = new Retom();
                    try
                    {
                        retom.FromXElementWithValue(xElement);

                        ThreadPool.QueueUserWorkItem(x => OnStopPingRetomCommandResive(retom));
                    }
                    catch { goto Abort; }

                    xroot.Add(new XElement("Result", new XAttribute("Command", CommandEnum.StopRetomPing), new XAttribute("Result", "1")));
                    return;
                }
            }


        Abort:
            xroot.Add(new XElement("Result", new XAttribute("Command", CommandEnum.StopRetomPing), new XAttribute("Result", "0")));
        }

        /// <summary>
        /// Empty by default and runs on a thread-pool thread.
        /// </summary>
        protected virtual void OnStopPingRetomCommandResive(Retom retom)
        {
        }

        /// <summary>
        /// Sends a RetomPingReplay rather than a Retom. Failures are swallowed, including one
        /// caused by a null pingReplay.
        /// </summary>
        public void PingRetomResult(RetomPingReplay pingReplay)
        {
            try
            {
                SendCommandFunction(CommandEnum.PingResult, new XElement("Query", pingReplay.ToXElement(), null));
            }
            catch { }
        }

        /// <summary>
        /// Deserialises the payload with RetomPingReplay.XDeserialize instead of a From... method,
        /// and a null return leads to Result "0". The try covers only the queuing of the callback;
        /// an unset callback still yields Result "1".
        /// </summary>
        protected void PingRetomResultCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
                return;

            XElement xRoot = query.FirstNode as XElement;
            if (query != null)
            {
                XElement xElement = xRoot.FirstNode as XElement;
                if (xElement != null)
                {
                    RetomPingReplay pingResult = RetomPingReplay.XDeserialize(xElement);
                    if (pingResult != null)
                    {
                        try
                        {
                            if (OnPingRetomResultCommandResive != null)
                                ThreadPool.QueueUserWorkItem(x => OnPingRetomResultCommandResive(pingResult));
                        }
                        catch { goto Abort; }

                        xroot.Add(new XElement("Result", new XAttribute("Command", CommandEnum.PingResult), new XAttribute("Result", "1")));
                        return;
                    }
                }
            }


        Abort:
            xroot.Add(new XElement("Result", new XAttribute("Command", CommandEnum.PingResult), new XAttribute("Result", "0")));
        }

        /// <summary>
        /// Receives each PingResult payload on a thread-pool thread.
        /// </summary>
        public Action<RetomPingReplay> OnPingRetomResultCommandResive { get; set; }

        /// <summary>
        /// Sends SearchCommand with no payload; the receiving handler does not read query.
        /// </summary>
        public void SearchCommand()
        {
            SendCommandFunction(CommandEnum.SearchCommand);
        }

        /// <summary>
        /// With a non-null xroot, replies "1" once the hook is queued. It replies "0" only if
        /// QueueUserWorkItem itself throws.
        /// </summary>
        protected void SearchCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
                return;

            try
            {
                ThreadPool.QueueUserWorkItem(x => OnSearchCommandResive());
            }
            catch { goto Abort; }

            xroot.Add(new XElement("Result", new XAttribute("Command", CommandEnum.SearchCommand), new XAttribute("Result", "1")));
            return;

        Abort:
            xroot.Add(new XElement("Result", new XAttribute("Command", CommandEnum.SearchCommand), new XAttribute("Result", "0")));
        }

        /// <summary>
        /// Empty by default and runs on a thread-pool thread.
        /// </summary>
        protected virtual void OnSearchCommandResive()
        {
        }

        /// <summary>
        /// Sends StopSearchCommand with no payload. Send errors reach the caller.
        /// </summary>
        public void StopSearchCommand()
        {
            SendCommandFunction(CommandEnum.StopSearchCommand);
        }

        /// <summary>
        /// Mirrors SearchCommandResive for StopSearchCommand and ignores query.
        /// </summary>
        protected void StopSearchCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
                return;

            try
            {
                ThreadPool.QueueUserWorkItem(x => OnStopSearchCommandResive());
            }
            catch { goto Abort; }

            xroot.Add(new XElement("Result", new XAttribute("Command", CommandEnum.StopSearchCommand), new XAttribute("Result", "1")));
            return;

        Abort:
            xroot.Add(new XElement("Result", new XAttribute("Command", CommandEnum.StopSearchCommand), new XAttribute("Result", "0")));
        }

        /// <summary>
        /// Empty by default and runs on a thread-pool thread.
        /// </summary>
        protected virtual void OnStopSearchCommandResive()
        {
        }

        /// <summary>
        /// Query carries two children, the Retom and then the RetomPingReplay. The receiver finds
        /// them by element name, so their order does not matter there. Failures are swallowed,
        /// including those caused by a null retom or result.
        /// </summary>
        public void SearchRetomResult(Retom retom, RetomPingReplay result)
        {
            try
            {
                SendCommandFunction(CommandEnum.SearchResult, new XElement("Query", retom.ToXElement(), result.ToXElement()));
            }
            catch { }
        }

        /// <summary>
        /// Looks up children named Retom and RetomPingReplay inside Query instead of taking the
        /// first node, so the elements produced by ToXElement must carry exactly these names. If
        /// either is missing, or parsing throws, the reply is "0". The Retom is read with
        /// FromXElementWithValue and the reply with FromXElement.
        /// </summary>
        protected void SearchRetomResultCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
                return;

            XElement xRoot = query.FirstNode as XElement;
            if (query != null)
            {
                XElement xRetom = xRoot.Element("Retom");
                if (xRetom != null)
                {
                    XElement xPingReplay = xRoot.Element("RetomPingReplay");
                    if (xPingReplay != null)
                    {
                        Retom retom = new Retom();
                        RetomPingReplay result = new RetomPingReplay();
                        try
                        {
                            retom.FromXElementWithValue(xRetom);
                            result.FromXElement(xPingReplay);
                            if (OnSearchRetomResultCommandResive != null)
                                ThreadPool.QueueUserWorkItem(x => OnSearchRetomResultCommandResive(retom, result));

                        }
                        catch { goto Abort; }

                        xroot.Add(new XElement("Result", new XAttribute("Command", CommandEnum.SearchResult), new XAttribute("Result", "1")));
                        return;
                    }
                }
            }

        Abort:
            xroot.Add(new XElement("Result", new XAttribute("Command", CommandEnum.SearchResult), new XAttribute("Result", "0")));

        }
        /// <summary>
        /// Receives the parsed Retom and RetomPingReplay of each SearchResult together, on a
        /// thread-pool thread.
        /// </summary>
        public Action<Retom, RetomPingReplay> OnSearchRetomResultCommandResive { get; set; }

        /// <summary>
        /// Sends SearchComplite with no payload and swallows any send failure.
        /// </summary>
        public void SearchCompliteCommand()
        {
            try
            {
                SendCommandFunction(CommandEnum.SearchComplite);
            }
            catch { }
        }

        /// <summary>
        /// Parses nothing. It queues the Action when one is set and replies "1" either way; it
        /// replies "0" only if queuing throws.
        /// </summary>
        protected void SearchCommandCompliteResive(XElement query, XElement xroot)
        {
            if (xroot == null)
                return;

            try
            {
                if (OnSearchCompliteCommandResive != null)
                    ThreadPool.QueueUserWorkItem(x => OnSearchCompliteCommandResive());
            }
            catch { goto Abort; }

            xroot.Add(new XElement("Result", new XAttribute("Command", CommandEnum.SearchComplite), new XAttribute("Result", "1")));
            return;

        Abort:
            xroot.Add(new XElement("Result", new XAttribute("Command", CommandEnum.SearchComplite), new XAttribute("Result", "0")));
        }
        /// <summary>
        /// Invoked without arguments on a thread-pool thread when the peer reports that the search
        /// is complete.
        /// </summary>
        public Action OnSearchCompliteCommandResive { get; set; }

        /// <summary>
        /// Sends SetDemoAssocciate with the Retom as the sole Query child. Send errors reach the
        /// caller.
        /// </summary>
        public void SetDemoAssocciate(Retom retom)
        {
            SendCommandFunction(CommandEnum.SetDemoAssocciate, new XElement("Query", retom.ToXElement(), null));
        }

        /// <summary>
        /// Same parsing and reply as the other single-Retom handlers, tagged SetDemoAssocciate, and
        /// it queues its own virtual hook.
        /// </summary>
        protected void SetDemoAssocciateCommandResive(XElement query, XElement xroot)
        {
            if (xroot == null)
                return;

            XElement xRoot = query.FirstNode as XElement;
            if (query != null)
            {
                XElement xElement = xRoot.FirstNode as XElement;
                if (xElement != null)
                {
                    Retom retom = new Retom();
                    try
                    {
                        retom.FromXElementWithValue(xElement);

                        ThreadPool.QueueUserWorkItem(x => OnSetDemoAssocciateCommandResive(retom));
                    }
                    catch { goto Abort; }

                    xroot.Add(new XElement("Result", new XAttribute("Command", CommandEnum.SetDemoAssocciate), new XAttribute("Result", "1")));
                    return;
                }
            }


        Abort:
            xroot.Add(new XElement("Result", new XAttribute("Command", CommandEnum.SetDemoAssocciate), new XAttribute("Result", "0")));
        }

        /// <summary>
        /// Empty by default and runs on a thread-pool thread after the reply has been built.
        /// </summary>
        protected virtual void OnSetDemoAssocciateCommandResive(Retom retom)
        {
        }
    }
}
