/*
 * Attaches a help topic and a help file source to elements through attached properties. The static
 * constructor registers a class-wide handler for ApplicationCommands.Help on FrameworkElement; the
 * command can execute only where a topic is set. Executing it calls ShowHelpTopic, which first
 * checks a Windows service and, if that service is running, asks a local named pipe for a server
 * address to open the topic over HTTP. When any of those steps gives nothing, it opens an .html
 * file from the Resources\Help folder next to this assembly, using the WinForms Help.ShowHelp call
 * in both cases.
 */
using RetBase.Helper;
using RetBase.Log;
using System;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Input;

namespace DranoVan.Windows
{
    public class HelpProvider
    {
        public HelpProvider()
        {
        }

        /// <summary>
        /// A non-null topic here is what lets ShowHelpCanExecute enable the Help command for the
        /// element.
        /// </summary>
        public static readonly DependencyProperty HelpTopicProperty =
            System.Windows.DependencyProperty.RegisterAttached("HelpString", typeof(string), typeof(HelpProvider));

        public static readonly DependencyProperty HelpFileSourceProperty =
            System.Windows.DependencyProperty.RegisterAttached("HelpPath", typeof(string), typeof(HelpProvider));

        static HelpProvider()
        {
            // The static constructor runs once, the first time the type is used, so the class
            // binding exists only after some member of HelpProvider has been touched.
            CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement),
                                                       new CommandBinding(
                                                           ApplicationCommands.Help,
                                                           ShowHelpExecuted,
                                                           ShowHelpCanExecute));
        }
        public static string GetHelpTopic(DependencyObject obj)
        {
            return (string)obj.GetValue(HelpTopicProperty);
        }

        public static void SetHelpTopic(DependencyObject obj, string value)
        {
            obj.SetValue(HelpTopicProperty, value);
        }

        public static string GetHelpFileSource(DependencyObject obj)
        {
            return (string)obj.GetValue(HelpFileSourceProperty);
        }

        public static void SetHelpFileSource(DependencyObject obj, string value)
        {
            obj.SetValue(HelpFileSourceProperty, value);
        }

        /// <summary>
        /// Help is served over HTTP when the "BralaRo" service is running and the pipe returns an
        /// address. Otherwise local files under Resources\Help are used. The path argument is not
        /// read.
        /// </summary>
        public static void ShowHelpTopic(String path, String helpTopic)
        {
            var sc = new ServiceController("BralaRo");
            bool serviceRunning;
            try
            {
                // Reading Status throws when the service is not installed; that case is logged and
                // handled as not running.
                serviceRunning = sc != null && sc.Status == ServiceControllerStatus.Running;
            }
            catch (Exception e)
            {
                Logging.LogWriteException(e);
                serviceRunning = false;
            }

            if (serviceRunning)
            {
                var helpAddress = GetHelpServerAddress();

                if (!string.IsNullOrEmpty(helpAddress))
                {
                    // Strips a trailing dot only when the first dot is the last character:
                    // "Intro." becomes "Intro", but "v1.2." is kept as is.
                    if (helpTopic.Length > 0 && helpTopic.IndexOf(".") == (helpTopic.Length - 1))
                        helpTopic = helpTopic.Substring(0, helpTopic.Length - 1);

                    // Spaces and the characters \ : * ? " < > | become underscores, and ".html" is
                    // appended unless already present, so "Getting Started" turns into
                    // "Getting_Started.html".
                    helpTopic = helpTopic.Replace(" ", "_").Replace("\\", "_").Replace(":", "_")
                                         .Replace("*", "_")
                                         .Replace("?", "_").Replace("\"", "_").Replace(">", "_")
                                         .Replace("<", "_")
                                         .Replace("|", "_") + (helpTopic.IndexOf(".html") == -1 ? ".html" : "");

                    System.Windows.Forms.Help.ShowHelp(null, String.Format("http://{0}/", helpAddress),
                                                       System.Windows.Forms.HelpNavigator.Topic,
                                                       helpTopic);
                    // Returning here skips the local-file fallback below.
                    return;
                }
            }

            // Uses the executing assembly's location, the file that contains this class, rather
            // than the entry assembly.
            string localPath = Assembly.GetExecutingAssembly().Location;
            string localFolder = Path.GetDirectoryName(localPath);
            localFolder = Path.Combine(localFolder, @"Resources\Help");

            if (helpTopic.Length > 0 && helpTopic.IndexOf(".") == (helpTopic.Length - 1))
                helpTopic = helpTopic.Substring(0, helpTopic.Length - 1);

            helpTopic = helpTopic.Replace(" ", "_").Replace("\\", "_").Replace(":", "_").Replace("*", "_")
                                 .Replace("?", "_")
                                 .Replace("\"", "_").Replace(">", "_").Replace("<", "_")
                                 .Replace("|", "_") +
                        (helpTopic.IndexOf(".html") == -1 ? ".html" : "");

            // Every '#' is removed from the file path but kept in the topic argument: "a#b" opens
            // the file "ab.html" with topic "a#b.html".
            System.Windows.Forms.Help.ShowHelp(null, Path.Combine(localFolder, helpTopic.Replace("#", "")),
                                               System.Windows.Forms.HelpNavigator.Topic,
                                               helpTopic);
        }

        private static void ShowHelpCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            FrameworkElement elem = sender as FrameworkElement;
            // With no topic, CanExecute stays at its default false.
            if (HelpProvider.GetHelpTopic(elem) != null)
                e.CanExecute = true;
        }

        private static void ShowHelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            HelpProvider.ShowHelpTopic(HelpProvider.GetHelpFileSource(sender as FrameworkElement),
                                       HelpProvider.GetHelpTopic(sender as FrameworkElement));
        }

        private static string GetHelpServerAddress()
        {
            // Connects on the local machine (".") to the pipe named by
            // HelperConstants.PipeServiceName, in duplex mode, with impersonation allowed.
            var pipeClient = new NamedPipeClientStream(".", HelperConstants.PipeServiceName,
                                                         PipeDirection.InOut, PipeOptions.Asynchronous,
                                                         System.Security.Principal.TokenImpersonationLevel.
                                                             Impersonation);

            System.Console.WriteLine("Connecting to server...\n");
            try
            {
                // Waits up to 1000 ms; a timeout or any other connect failure is logged and yields
                // null, which sends the caller to local files.
                pipeClient.Connect(1000);
            }
            catch (Exception e)
            {
                Logging.LogWriteException(e);
                return null;
            }

            if (!pipeClient.IsConnected)
            {
                return null;
            }

            var ss = new StreamString(pipeClient);

            // The exchange order is fixed: one string is read from the server first, and only then
            // is "OK" written back.
            var retval = ss.ReadString();

            // Отправку данных оставим в любом случае.
            ss.WriteString("OK");
            try
            {
                // Errors while waiting for the drain are swallowed, so the pipe is still closed
                // and the address already read is still returned.
                pipeClient.WaitForPipeDrain();
            }catch
            {}
            pipeClient.Close();

            return retval;
        }
    }
}
