/*
 * Downloads a named file from an FTP server in the background and passes the received bytes to the
 * owning form. The constructor stores the server address, credentials, temp folder and form.
 * DownloadFileFromFtp checks the address and pings it before starting an asynchronous download.
 * FileLoadComplete then reads back the generated file name and uses it to pick one of the form's
 * two conversion callbacks. A true result only means the download was started, not that it
 * finished.
 */
using System;
using System.Linq;
using System.Windows;
using System.Net;
using System.Timers;
using Microsoft.Win32;
using System.Net.NetworkInformation;
using System.Windows.Forms;


namespace DiagramsOscilograms
{
    class WebMethodes
    {

        #region Фундаментальные переменные
        /// <summary>
        /// Ip адрес FTP подключения
        /// </summary>
        public string FtpServerIp;
        /// <summary>
        /// Имя пользователя 
        /// </summary>
        string UserName;
        /// <summary>
        /// Пароль 
        /// </summary>
        string Password;
        /// <summary>
        /// Директория для сохраннения файлов
        /// </summary>
        string TempDirectory; 
        #endregion


        #region Ссылки 

        OSC_Form MfOb;
        #endregion

        /// <summary>
        /// This constructor leaves FtpServerIp null, so it must be set before DownloadFileFromFtp
        /// is called, or the Split there throws.
        /// </summary>
        public WebMethodes() { }

        public WebMethodes(string FtpServerT, string UsernameT, string PasswordT, OSC_Form MfObT, string TempDirectoryT = "\\Html_61850\\Tmp\\")
        {
            FtpServerIp = FtpServerT;
            UserName = UsernameT;
            Password = PasswordT;
            // The suffix is appended directly to the startup folder, which has no trailing
            // separator, so the suffix must start with a backslash.
            TempDirectory = System.Windows.Forms.Application.StartupPath + TempDirectoryT;
            MfOb = MfObT;
        }

        public bool DownloadFileFromFtp(string file)
        {
            bool res = true;
            if ((FtpServerIp.Split('.').Length == 4)&& CanPing(FtpServerIp)) 
            {
                try
                {

                    file = file.ToLower();
                    WebClient wc;
                    wc = new WebClient(); wc.BaseAddress = "ftp://" + FtpServerIp;
                    wc.Credentials = new NetworkCredential(UserName, Password);
                    wc.Proxy = null;
                    // A tick-count prefix keeps names unique. For example, ticks 123 and file
                    // "A.cfg" give "123a.cfg". The name is kept in the client's Headers so the
                    // completion handler can read it back from the same client.
                    string Name = DateTime.Now.Ticks.ToString() + file;
                    wc.Headers.Add("filename", Name);
                    wc.DownloadDataCompleted += new DownloadDataCompletedEventHandler(FileLoadComplete);
                    if (!wc.IsBusy)
                    {
                        try
                        { wc.DownloadDataAsync(new Uri(wc.BaseAddress + file)); }
                        catch { return false; }
                    }
                }
                catch { res = false; }
            }
            else return false;
            // The method returns before any data arrives. The bytes are delivered later through
            // FileLoadComplete.
            return res;
        }

        /// <summary>
        /// Проверка наличия адреса в сети
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        private static bool CanPing(string address)
        {
            Ping ping = new Ping();

            try
            {
                // The 200 ms timeout keeps the calling thread from blocking long on a host that
                // does not answer. Only PingException is turned into false.
                PingReply reply = ping.Send(address, 200);

                if (reply == null)
                    return false;

                return reply.Status == IPStatus.Success;
            }
            catch (PingException)
            {
                return false;
            }
        }

        private void FileLoadComplete(object o, DownloadDataCompletedEventArgs d)
        {
            WebClient client = (WebClient)o;
            string NameFile = client.Headers["filename"];
            if (!d.Cancelled && d.Error == null)
            {
                // Cancelled or failed transfers call neither callback. Because the name includes
                // the lowercased file, any file whose name contains "cont" goes to
                // CallBackConvertCont.
                if (NameFile.Contains("cont")) 
                    MfOb.CallBackConvertCont(NameFile, d.Result);
                else
                    MfOb.CallBackConvertFile(NameFile, d.Result);
            }
        }
    }
}
