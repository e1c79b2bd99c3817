/*
 * Runs a client and a server of Pool over one named pipe in the same process. It checks a command
 * with a result and a later post action, an error code turned into PoolException, and an event
 * pushed from server to client. TestPool picks its side in the constructor and runs its own accept
 * loop on the server side. It answers in ParseQuery by the root name of each message: Results,
 * Commands or Events.
 */
using System;
using System.IO.Pipes;
using System.Threading;
using System.Xml.Linq;
using RetBase.Threading;
using RetBase.Threading.PipePool;
using Xunit;

namespace RetBase.Tests
{
    public class PoolTests
    {
        enum TestCommands { Echo, Fail, Changed }

        /// <summary>
        /// A non-numeric or missing result leaves Result at 0. Event arguments are built with
        /// IsCommandResive true and result arguments with false.
        /// </summary>
        class TestArgs : EventArgsHandled, ICommandEventArgs
        {
            public TestArgs(Enum command, string result, XElement query, bool isPostAction, bool isCommandResive)
            {
                Command = command;
                Query = query;
                IsPostAction = isPostAction;
                IsCommandResive = isCommandResive;
                int val;
                if (int.TryParse(result, out val)) Result = val;
            }
            public Enum Command { get; private set; }
            public XElement Query { get; private set; }
            public int Result { get; private set; }
            public bool IsPostAction { get; private set; }
            public bool IsCommandResive { get; private set; }
        }

        /// <summary>
        /// Shaped like the real subclasses (DriverPool, BasePool): own server loop, own ParseQuery.
        /// </summary>
        class TestPool : Pool<TestArgs>
        {
            /// <summary>
            /// The same giud value on both sides names the pipe they meet on, and in the test the
            /// server is built first.
            /// </summary>
            public TestPool(bool isClient, string giud)
            {
                _isClient = isClient;
                if (isClient) InitClient(giud);
                else InitServer(giud, Constants.NumThreads);
            }

            /// <summary>
            /// On the server side StartQuery only starts the background read thread and returns
            /// true at once, while the client keeps the base behaviour.
            /// </summary>
            public override bool StartQuery(int millisecondsTimeout = -1)
            {
                if (_isClient) return base.StartQuery(millisecondsTimeout);
                _readThread = new Thread(ReadThread) { IsBackground = true };
                _readThread.Start(this);
                return true;
            }

            /// <summary>
            /// Server loop: each pass drops a connection still open from before, clears the hello
            /// flag and waits for a client or the cancel event. It then greets the client and reads
            /// until the base loop returns, marks itself disconnected, and listens again while
            /// _isListening holds.
            /// </summary>
            protected override void ReadThread(object inData)
            {
                if (_isClient) { base.ReadThread(inData); return; }
                while (_isListening)
                {
                    if (_pipeStream.IsConnected) ((NamedPipeServerStream)_pipeStream).Disconnect();
                    _isSendHelloMesage = false;
                    if (WaitForConnectionEx((NamedPipeServerStream)_pipeStream, _cancelEvent))
                    {
                        SendHelloMesage();
                        base.ReadThread(inData);
                    }
                    _isConnected = false;
                }
            }

            /// <summary>
            /// Messages are told apart by root name, and any other root is ignored.
            /// </summary>
            protected override void ParseQuery(XElement query, XElement xresult)
            {
                switch (query.Name.ToString())
                {
                    case "Results":
                        foreach (XElement r in query.Elements("Result"))
                        {
                            bool post = false;
                            // IsPostAction is optional and defaults to false, and a Result whose
                            // Command is not a TestCommands name is skipped.
                            if (r.Attribute("IsPostAction") != null) bool.TryParse(r.Attribute("IsPostAction").Value, out post);
                            TestCommands c;
                            if (Enum.TryParse(r.Attribute("Command").Value, out c))
                                InvokeQueryEvent(new TestArgs(c, r.Attribute("Result")?.Value, r, post, false));
                        }
                        break;
                    case "Commands":
                        foreach (XElement item in query.Elements("Command"))
                        {
                            TestCommands c;
                            if (!Enum.TryParse(item.Attribute("ID").Value, out c)) continue;
                            // Each reply is built and sent on a thread-pool thread, away from the
                            // thread running ParseQuery. c and item belong to each iteration, so
                            // every work item sees its own command.
                            ThreadPool.QueueUserWorkItem(_ =>
                            {
                                var xroot = new XElement("Results");
                                if (c == TestCommands.Echo)
                                {
                                    // Echo answers twice. First comes a Result of 1 with the
                                    // upper-cased text, which the client's Echo returns. Then
                                    // comes a separate Results message marked IsPostAction with
                                    // the text done, which reaches the post callback.
                                    xroot.Add(new XElement("Result", new XAttribute("Command", c), new XAttribute("Result", 1), new XText(item.Value.ToUpper())));
                                    SendQuery(xroot);
                                    SendQuery(new XElement("Results", new XElement("Result", new XAttribute("Command", c), new XAttribute("IsPostAction", true), new XText("done"))));
                                }
                                else
                                {
                                    // Any other command gets result code 4097, which the test
                                    // shows surfacing on the client as a PoolException with that
                                    // code and command.
                                    xroot.Add(new XElement("Result", new XAttribute("Command", c), new XAttribute("Result", 4097)));
                                    SendQuery(xroot);
                                }
                            });
                        }
                        break;
                    case "Events":
                        foreach (XElement item in query.Elements("Event"))
                            InvokeQueryEvent(new TestArgs((TestCommands)Enum.Parse(typeof(TestCommands), item.Attribute("ID").Value), null, item, false, true));
                        break;
                }
            }

            public string Echo(string text, Action<XElement> post) { return SendCommandFunctionXML<string>(TestCommands.Echo, new XText(text), post); }
            public void Fail() { SendCommandFunction(TestCommands.Fail); }
            /// <summary>
            /// The value goes out as CDATA and arrives as the text of the client's event query.
            /// </summary>
            public void Changed(string value) { SendEventFunction(TestCommands.Changed, new XCData(value)); }
        }

        [Fact]
        public void ClientAndServerExchangeCommandAndEvent()
        {
            // A fresh name for each run keeps this pipe apart from any other run.
            string giud = "RetBaseTest_" + Guid.NewGuid().ToString("N");
            using (var server = new TestPool(false, giud))
            using (var client = new TestPool(true, giud))
            {
                Assert.True(client.IsConnected);
                Assert.True(client.IsClient);
                Assert.False(server.IsClient);

                // команда клиента: результат возвращается вызову, отложенное действие выполняется отдельно
                var postDone = new ManualResetEventSlim();
                string postText = null;
                Assert.Equal("HELLO", client.Echo("hello", x => { postText = x.Value; postDone.Set(); }));
                Assert.True(postDone.Wait(5000));
                Assert.Equal("done", postText);

                // код ошибки в результате даёт PoolException
                var ex = Assert.Throws<PoolException>(() => client.Fail());
                Assert.Equal(4097, ex.ResultCode);
                Assert.Equal(TestCommands.Fail, ex.CommandEnum);

                // событие сервера доходит до клиента
                var received = new ManualResetEventSlim();
                string eventValue = null;
                client.QueryEvent += (s, e) => { if (TestCommands.Changed.Equals(e.Command)) { eventValue = e.Query.Value; received.Set(); } };
                // The client is already connected from its side, and the test waits until the
                // server's accept loop also reports the connection before pushing the event.
                Assert.True(SpinWait.SpinUntil(() => server.IsConnected, 5000));
                server.Changed("42");
                Assert.True(received.Wait(5000));
                Assert.Equal("42", eventValue);
            }
        }
    }
}
