/*
 * Exercises the static Logging class end to end. A typed line and an exception extension both go
 * into the log file and raise LogEvent. A message rebuilt from XML lands in MessagesList with its
 * text, level and source unchanged.
 */
using System;
using System.IO;
using RetBase.Log;
using Xunit;

namespace RetBase.Tests
{
    public class LoggingTests
    {
        [Fact]
        public void LogWritesFileMessagesListAndEvent()
        {
            string dir = Path.Combine(Path.GetTempPath(), "RetBaseLog_" + Guid.NewGuid().ToString("N"));
            // The folder does not exist yet, and the test later reads the file and deletes the
            // folder, so writing the first line has to create it.
            Logging.LogFileName = Path.Combine(dir, "test.log");
            LoggingEvent raised = null;
            EventHandler<LoggingEvent> handler = (s, e) => raised = e;
            Logging.LogEvent += handler;
            try
            {
                Logging.LogWriteLine<LoggingTests>("first line", Logging.LogLevelEnum.Important);
                new InvalidOperationException("broken").LogWriteException();

                string text = File.ReadAllText(Logging.LogFileName);
                Assert.Contains("[Important] LoggingTests: first line", text);
                Assert.Contains("InvalidOperationException: broken", text);
                // raised keeps only the last event, which comes from the exception and carries
                // level Error.
                Assert.Equal(Logging.LogLevelEnum.Error, raised.Message.Level);

                // сообщение, переданное через XML (от другой программы), попадает в журнал как есть
                var item = new LogMessageItem(Logging.LogLevelEnum.Warning, "Remote", "from client");
                Logging.LogWriteLine(item.ToXElement());
                LogMessageItem last = Logging.MessagesList[Logging.MessagesList.Count - 1];
                Assert.Equal("from client", last.Message);
                Assert.Equal(Logging.LogLevelEnum.Warning, last.Level);
                Assert.Equal("Remote", last.Source);
            }
            finally
            {
                // Logging is static, so the handler and the file name are put back for other tests
                // before the folder is removed.
                Logging.LogEvent -= handler;
                Logging.LogFileName = null;
                Directory.Delete(dir, true);
            }
        }
    }
}
