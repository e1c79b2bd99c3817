/*
 * Backs the driver check window. It checks for ZRetEx.exe beside the assembly and for the
 * registered COM driver, keeps the resulting status key and both versions, and lets the user run
 * the exe as the setup. InitUpdate fills these fields at construction and runs again after setup
 * finishes; change notifications then refresh the Message, ServerVersion and FileVersion bindings.
 * Status text comes from ShellDriverPlugin.StatusMessage so it matches the shell tile. An
 * "install" command-line argument runs setup from the constructor and then asks the application to
 * shut down.
 */
using System;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using DranoVan.Windows.Base;
using RetBase.Programms;
using ZRetEx;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using RetBase;
using System.Globalization;

namespace NorteFen.ViewModel
{
    public class ZRetExMainWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Created on the first read of SetupCommand and reused after that.
        /// </summary>
        private RelayCommand _setupCommand;
        /// <summary>
        /// Status key resolved by Message; it stays empty until InitUpdate assigns it.
        /// </summary>
        private string _driverStatusString = string.Empty;
        private string _zretexVersion = string.Empty;
        /// <summary>
        /// Empty until the exe is found; CanSetup depends on it.
        /// </summary>
        private string _fileVersion = string.Empty;
        private Task _waitTask;
        /// <summary>
        /// конструктор
        /// </summary>
        public ZRetExMainWindowViewModel()
        {

            // The first element is the program path, so normally only a later argument matches
            // "install".
            string[] args = Environment.GetCommandLineArgs();
            if (args.Length > 0)
            {
                foreach (string p in args)
                {
                    // The match ignores case, so "INSTALL" and "Install" also trigger setup.
                    if (p.ToLower().Equals("install"))
                    {
                        // Runs before InitUpdate and blocks until the installer process exits.
                        DoSetup();// устанавливаем сервер автоматически
                        // Shutdown only requests exit; the loop and InitUpdate below still run.
                        Application.Current.Shutdown();
                    }
                }
            }
         

            InitUpdate();
        }
        /// <summary>
        /// Runs the same checks as the shell plugin's constructor, but in a different order (file
        /// first, then COM driver), and records only the status key, not a severity. Fields not
        /// reached before an early return keep their previous values.
        /// </summary>
        private void InitUpdate()
        {

            bool fileError = false;
            #region проверка наличия файлов
            string currentFolder = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase.Replace("file:///", ""));
            string fileServer = currentFolder + "\\ZRetEx.exe";


            if (!File.Exists(fileServer))
            {
                // Leaves _fileVersion as it was, so on the first run CanSetup stays false.
                _driverStatusString = "Driver_Err_File_Not_Exist"; fileError = true;
            }
            #endregion


            if (!fileError)
            {
                // The file version is read before the driver is created. It is therefore known
                // even when the driver isn't installed, and setup can still be offered.
                FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(fileServer);
                _fileVersion = fileVersionInfo.ProductVersion;

                ZRetEx.CZRetExDoc f = null;

                try
                {
                    Type ff = Type.GetTypeFromCLSID(new Guid("FB9495A5-A63A-4F4A-AA83-30C27CC41866"));
                    // Failure here means the COM driver isn't registered, and there is no instance
                    // to release.
                    f = new ZRetEx.CZRetExDoc();

                }
                catch (Exception)
                {
                    _driverStatusString = "Driver_Not_Install";
                    return;
                }

                f.GetVersion(out _zretexVersion);
                if (!fileVersionInfo.ProductVersion.Equals(_zretexVersion))
                {
                    {
                        // Parts are compared by position with major, minor, build and private.
                        // Non-numeric parts are skipped and parts past the fourth are ignored.
                        string[] vs = _zretexVersion.Split('.');
                        int i;
                        for (int v = 0; v < vs.Length; v++)
                        {
                            if (int.TryParse(vs[v], out i))
                            {
                                switch (v)
                                {
                                    case 0:
                                        {
                                            if (i < fileVersionInfo.ProductMajorPart)
                                            {
                                                _driverStatusString = "Driver_Is_Old";

                                                f.DestroyRetomDriver();
                                                f = null;
                                                return;
                                            }
                                        }
                                        break;
                                    case 1:
                                        {
                                            if (i < fileVersionInfo.ProductMinorPart)
                                            {
                                                _driverStatusString = "Driver_Is_Old";

                                                f.DestroyRetomDriver();
                                                f = null;
                                                return;
                                            }
                                        }
                                        break;
                                    case 2:
                                        {
                                            if (i < fileVersionInfo.ProductBuildPart)
                                            {
                                                _driverStatusString = "Driver_Is_Old";

                                                f.DestroyRetomDriver();
                                                f = null;
                                                return;
                                            }
                                        }
                                        break;
                                    case 3:
                                        {
                                            if (i < fileVersionInfo.ProductPrivatePart)
                                            {
                                                _driverStatusString = "Driver_Is_Old";

                                                f.DestroyRetomDriver();
                                                f = null;
                                                return;
                                            }
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    _driverStatusString = "Driver_Version_Is_Not_Equal";

                    f.DestroyRetomDriver();
                    f = null;
                    return;
                }

                // Only exact equality reaches OK. Each path after the driver's creation releases
                // it with DestroyRetomDriver.
                _driverStatusString = "Driver_OK";

                f.DestroyRetomDriver();
                f = null;
            }
        }
        /// <summary>
        /// версия сервера
        /// </summary>
        public string ServerVersion { get { return _zretexVersion; } }
        /// <summary>
        /// версии дистрибутива
        /// </summary>
        public string FileVersion { get { return _fileVersion; } }
        /// <summary>
        /// сообщение с ошибкой
        /// </summary>
        public string Message
        {
            // The status's text in the program's dictionary, as the shell tile shows it.
            get { return ShellDriverPlugin.StatusMessage(_driverStatusString, _zretexVersion, _fileVersion, CultureInfo.CurrentCulture, Assembly.GetAssembly(GetType())); }
        }
        /// <summary>
        /// команда для установки и обновление
        /// </summary>
        public ICommand SetupCommand
        {
            get
            {
                // The command is built once, and WPF asks CanSetup to decide whether the bound
                // control is enabled.
                if (_setupCommand == null)
                {
                    _setupCommand = new RelayCommand(param => DoSetup(), param => CanSetup);
                }
                return _setupCommand;
            }
        }


        /// <summary>
        /// действия по установке/обновлению 
        /// </summary>
        public void DoSetup()
        {

            // The admin check decides whether the exe must be started elevated.
            System.Security.Principal.WindowsIdentity identity = System.Security.Principal.WindowsIdentity.GetCurrent();
            System.Security.Principal.WindowsPrincipal principal = new System.Security.Principal.WindowsPrincipal(identity);
            bool isAdmin = principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);


            // Same folder resolution as InitUpdate: the CodeBase URI with the file scheme prefix
            // removed.
            string currentFolder = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase.Replace("file:///", ""));
            string fileServer = currentFolder + "\\ZRetEx.exe";

            if (!File.Exists(fileServer))
            {


                // The error text comes from the current culture's dictionary. Any failure while
                // loading it falls back to fixed English text that includes the path.
                ResourceDictionary localization = new ResourceDictionary();
                try
                {
                    string culture = CultureInfo.CurrentCulture.ToString();
                    string applicationName = Assembly.GetAssembly(GetType()).GetName().Name;
                    localization.Source = new Uri(applicationName + ";component/Resources/" + culture + "/LocalizationDictionary." + culture + ".xaml", UriKind.Relative);
                    // localization returns null for a missing key, so the message may show empty text
                    // without an exception.
                    MessageBox.Show(string.Format(localization["Error_No_FileServer_Message"] as string, fileServer), localization["Error_No_FileServer_Caption"] as string, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (Exception exc)
                {
                    Console.WriteLine(exc.Message);
                    MessageBox.Show(string.Format("File {0} not found.", fileServer), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }

                return;
            }


            // Launch Driver setup.
            ProcessStartInfo processStartInfo = new ProcessStartInfo(fileServer);


            // Shell execution is needed for the "runas" verb to take effect.
            processStartInfo.UseShellExecute = true;

            // "runas" makes Windows ask for elevation. If the user declines, Process.Start throws
            // and the outer catch shows the error.
            if (!isAdmin)
                processStartInfo.Verb = "runas";
            try
            {
                // Start the process.
                Process processDeviceDriver = Process.Start(processStartInfo);
                // Blocks the calling thread until the installer exits; when invoked through the
                // command, that is the UI thread. The exit code isn't read, so the completion
                // message follows any exit.
                processDeviceDriver.WaitForExit();


               

                    // Rechecks the file and the driver. The following change notifications make
                    // bound text show the new status and versions.
                    InitUpdate();
                    RaisePropertyChanged("Message");
                    RaisePropertyChanged("ServerVersion");
                    RaisePropertyChanged("FileVersion");
                    // Completion text comes from the culture's dictionary, with a fixed English
                    // fallback if loading fails.
                    ResourceDictionary localization = new ResourceDictionary();
                    try
                    {
                        string culture = CultureInfo.CurrentCulture.ToString();
                        string applicationName = Assembly.GetAssembly(GetType()).GetName().Name;
                        localization.Source = new Uri(applicationName + ";component/Resources/" + culture + "/LocalizationDictionary." + culture + ".xaml", UriKind.Relative);
                        MessageBox.Show(localization["SetupComplite_Message"] as string, localization["SetupComplite_Caption"] as string, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    catch (Exception exc)
                    {
                        Console.WriteLine(exc.Message);
                        MessageBox.Show("Server setup complite.", "Server Setup Complite", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
            }
            catch (Exception exc)
            {
                // Covers failures to start or wait on the process, such as a declined elevation
                // prompt.
                Console.WriteLine(exc.Message);
                MessageBox.Show(exc.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// можно ли выполнить установку или обновление
        /// </summary>
        public bool CanSetup
        {
            get
            {
                // True once the exe's product version was read; null or empty keeps the command
                // disabled.
                return !string.IsNullOrEmpty(_fileVersion);
            }
        }
        /// <summary>
        /// переопределяем диспоузер - убираем из него очистку объектов
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the task only when one was set, then lets the base class finish.
            if (_waitTask != null)
            {
                _waitTask.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
