/*
 * Runs the main form against a small FTP responder on a background thread and checks that
 * reloading stream 0 loads both the sampled-value stream and the contacts file. The responder
 * answers login and passive-mode commands, serves each RETR from an in-memory dictionary filled
 * from files Inputs writes, and loops until cleanup sets the shared stop flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace DiagramsOscilograms.Tests
{
    /// <summary>Stream files fetched from the device over FTP, here from a small FTP responder on 127.0.0.1:21.</summary>
    public class FtpJobTests
    {
        /// <summary>
        /// Volatile because the responder thread reads it while the test thread's cleanup writes
        /// it.
        /// </summary>
        static volatile bool stop;

        static void Serve(TcpListener control, Dictionary<string, byte[]> files)
        {
            while (!stop)
            {
                // polled, so no thread sits in Accept when the listener is stopped
                if (!control.Pending()) { Thread.Sleep(20); continue; }
                using (var c = control.AcceptTcpClient())
                {
                    var r = new StreamReader(c.GetStream());
                    var w = new StreamWriter(c.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
                    TcpListener data = null;
                    w.WriteLine("220 ready");
                    for (string line; (line = r.ReadLine()) != null;)
                    {
                        // The command is the first word, upper-cased; the argument is the rest
                        // after one space, so "RETR /contsin" gives "/contsin", and a bare command
                        // gives an empty argument.
                        string cmd = line.Split(' ')[0].ToUpper(), arg = line.Length > cmd.Length ? line.Substring(cmd.Length + 1) : "";
                        if (cmd == "USER") w.WriteLine("331 password");
                        else if (cmd == "PASS") w.WriteLine("230 ok");
                        else if (cmd == "PWD") w.WriteLine("257 \"/\"");
                        else if (cmd == "PASV")
                        {
                            data = new TcpListener(IPAddress.Loopback, 0); data.Start();
                            int port = ((IPEndPoint)data.LocalEndpoint).Port;
                            // The data port goes out as high and low bytes: port 50000 is sent as
                            // 195,80, since 195 × 256 + 80 = 50000.
                            w.WriteLine("227 Entering Passive Mode (127,0,0,1," + port / 256 + "," + port % 256 + ")");
                        }
                        else if (cmd == "RETR")
                        {
                            w.WriteLine("150 sending");
                            // Each RETR uses and then stops the listener from the last PASV, so
                            // every transfer needs its own PASV; the leading slash is trimmed to
                            // match the dictionary keys.
                            using (var d = data.AcceptTcpClient()) { var b = files[arg.TrimStart('/')]; d.GetStream().Write(b, 0, b.Length); }
                            data.Stop();
                            w.WriteLine("226 done");
                        }
                        else if (cmd == "QUIT") { w.WriteLine("221 bye"); break; }
                        else w.WriteLine("200 ok");
                    }
                }
            }
        }

        [Fact]
        public void StreamFromFtp_LoadsStreamAndThenItsContacts()
        {
            string dir = Path.Combine(Path.GetTempPath(), "oscftp" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var files = new Dictionary<string, byte[]> {
                { "svrgstream1", File.ReadAllBytes(Inputs.SvStream(dir)) }, { "contsin", File.ReadAllBytes(Inputs.GooseContacts(dir)) } };
            // Fixed port 21 on loopback, so the test needs that port free.
            var control = new TcpListener(IPAddress.Loopback, 21);
            control.Start();
            new Thread(() => Serve(control, files)) { IsBackground = true }.Start();
            // Keeps creating the form from installing a Windows Forms synchronization context on
            // this thread.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            var main = new f_MainForm("127.0.0.1");
            try
            {
                main.Show();
                main.OSC.ReloadFile(0);
                var until = DateTime.Now.AddSeconds(15);
                // Pumps messages until the contacts stream appears or 15 seconds pass; the asserts
                // run either way.
                while (DateTime.Now < until && !main.OSC.PotoksList.Any(p => p.PotokName == "contin"))
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
                // 200 points match the default packet count of Inputs.SvStream.
                Assert.Contains(main.OSC.PotoksList, p => p.PotokName == "gstream1" && p.Signals[0].RealPoints.Count == 200);
                Assert.Contains(main.OSC.PotoksList, p => p.PotokName == "contin" && p.Signals.Count == 66);
            }
            finally
            {
                stop = true;
                control.Stop();
                main.Close();
                Directory.Delete(dir, true);
            }
        }
    }
}
