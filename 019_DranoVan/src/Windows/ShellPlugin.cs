/*
 * Starts the plugin's own assembly as a separate child process and tracks that process until it
 * exits. ApplicationRun uses IsRunning under a lock to block a second launch. It builds the
 * command line from the message server GUID and the working device types, then passes the work to
 * a background thread. That thread starts the process, polls until a main window appears,
 * publishes MainWindowHandle, sets the taskbar application id on that window and waits for exit
 * before clearing IsRunning. Title, icon and version come from the assembly of the concrete
 * subclass, and the title falls back to the assembly name.
 */
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System;
using RetBase.Log;
using RetBase.NotifyPropertyChanged;
using RetBase.Programms;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using DranoVan.Threading.Communication.Server;
using Microsoft.WindowsAPICodePack.Taskbar;
using System.Runtime.CompilerServices;
namespace DranoVan.Windows
{
    /// <summary>
    /// Плагин запуска программы в отдельном окне 
    /// </summary>
    [Export(typeof(IApplicationPlugin)), ExportMetadata("ProgrammUID", -1),
    ExportMetadata("ProgrammType", ApplicationPluginConstants.ProgrammType.Shell), ExportMetadata("PluginVersion", "0.4.0"), ExportMetadata("ProgrammWeight", 99)]
    public abstract class ShellPlugin : PropertyChangedBase, IApplicationPlugin
    {
        #region fields
        /// <summary>
        /// Read only by ApplicationTitle to pick the localization dictionary folder and file name;
        /// it starts as the culture current when the plugin is constructed.
        /// </summary>
        protected System.Globalization.CultureInfo _culture = System.Globalization.CultureInfo.CurrentCulture;
        IntPtr _MainWindowHandle;
        Process _Process;
        #endregion

        #region IApplicationPlugin

        /// <summary>
        /// Write-only and raises no notification, so a new culture takes effect the next time
        /// ApplicationTitle is read.
        /// </summary>
        public System.Globalization.CultureInfo ApplicationCulture
        {
            set
            {
                _culture = value;
            }
        }

        /// <summary>
        /// Название окна при запуске плагина (Оно же название)
        /// </summary>
        public virtual object ApplicationTitle
        {
            get
            {
                string locale = this._culture.ToString();
                string assemblyName = ApplicationAssembly.GetName().Name;
                ResourceDictionary myRes = new ResourceDictionary();
                string result = string.Empty;
                try
                {
                    // For culture "ru-RU" and assembly "Foo" this gives
                    // "Foo;component/Resources/ru-RU/LocalizationDictionary.ru-RU.xaml". An
                    // exception while loading it, such as a missing dictionary, is caught below
                    // and the title falls back to the assembly name.
                    myRes.Source = new Uri(assemblyName + ";component/Resources/" + locale + "/LocalizationDictionary." + locale + ".xaml", UriKind.Relative);
                    // The "as" cast gives null for a value that is not a string, which the
                    // fallback below treats the same as an empty title.
                    result = myRes["Window_Title"] as String;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
                if (String.IsNullOrEmpty(result))
                    result = assemblyName;
                return result;
            }
        }

        /// <summary>
        /// Сборка плагина
        /// </summary>
        public Assembly ApplicationAssembly
        {
            get
            {
                // GetType() returns the runtime type, so for a derived plugin this is the
                // subclass's assembly, not the one declaring ShellPlugin.
                return Assembly.GetAssembly(GetType());
            }
        }

        /// <summary>
        /// Иконка плагина
        /// </summary>
        public virtual object ApplicationIcon
        {
            get
            {
                // Takes the icon the shell associates with the assembly file on disk, which is the
                // same file ApplicationRun starts.
                return System.Drawing.Icon.ExtractAssociatedIcon(ApplicationAssembly.Location);
            }
        }

        /// <summary>
        /// Версия плагина
        /// </summary>
        public Version ApplicationVersionInformation
        {
            get
            {
                return ApplicationAssembly.GetName().Version;
            }
        }

        /// <summary>
        /// Хэндлер основного окна приложения
        /// </summary>
        public IntPtr MainWindowHandle
        {
            get
            {
                return _MainWindowHandle;
            }
            private set
            {
                // Raises the notification only on an actual change. This setter is called from the
                // worker thread in ApplicationRun.
                if (_MainWindowHandle != value)
                {
                    _MainWindowHandle = value; RaisePropertyChanged("MainWindowHandle");
                }
            }
        }
        /// <summary>
        /// Процесс запущенного окна
        /// </summary>
        public Process Process
        {
            get
            {
                return _Process;
            }
            private set
            {
                if (_Process != value)
                {
                    _Process = value;
                    RaisePropertyChanged("Process");
                }
            }
        }
        
       public virtual void ApplicationRun()
        {
            // The check and the set happen under one lock, so two concurrent calls cannot both
            // pass the IsRunning test and launch two processes.
            lock (this)
            {
                if (IsRunning)
                    return;
                IsRunning = true;
            }
            //Создаем параметры запуска
            ProcessStartInfo startInfo = new ProcessStartInfo(ApplicationAssembly.Location);
            //Получаем информацию о приборе
            IInfo info = QuaneDor.Info.Info.RetomInfo;
            //Параметры запуска
            startInfo.UseShellExecute = false;
            // The child is started directly, not through the shell, with no console window.
            startInfo.CreateNoWindow = true;
            // With two working devices of types A and B this gives "ServerID=<guid> Retoms=A,B".
            // With no working devices the Retoms value is empty.
            startInfo.Arguments = String.Format("ServerID={0} Retoms={1}", MessageServer.GetGUID(),
                String.Join(",", info.WorkingRetoms.Select<Retom, RetomTypeEnum>((Retom retom) => { return retom.Type; })));
            //Создаем описание запускаемого процесса
            Process programmProcess = new Process { StartInfo = startInfo };
            // Published before Start, so observers can see a Process object that has not been
            // started yet.
            Process = programmProcess;
             // A dedicated thread keeps the caller free while WaitForInputIdle, the one-second
             // polling and WaitForExit block.
             System.Threading.Thread startThread= new System.Threading.Thread(() =>
            {
                try
                {
                    //Помечаем программу запущеной
                    IsRunning = true;
                    //Начинаем запуск программы
                    Logging.LogWriteLine(String.Format("Starting {0}", ApplicationAssembly.Location));
                    programmProcess.Start();
                    // Waits until the child's message loop goes idle, so its main window is likely
                    // created before polling begins.
                    programmProcess.WaitForInputIdle();
                    // Polls once per second. The loop ends when a window handle appears or the
                    // child exits.
                    while (!programmProcess.HasExited && programmProcess.MainWindowHandle == IntPtr.Zero)
                    {
                        System.Threading.Thread.Sleep(1000);
                        // Process caches MainWindowHandle, so without Refresh the loop would keep
                        // reading the stale zero handle.
                        programmProcess.Refresh();
                    }
                    MainWindowHandle = programmProcess.MainWindowHandle;
                    // Gives the child window the host's taskbar application id, so Windows groups
                    // the two under one taskbar button.
                    if (TaskbarManager.IsPlatformSupported)
                    {
                        var appId = TaskbarManager.Instance.ApplicationId;
                        if (!string.IsNullOrEmpty(appId))
                        {
                            TaskbarManager.Instance.SetApplicationIdForSpecificWindow(programmProcess.MainWindowHandle, appId);
                            Logging.LogWriteLine(String.Format("TaskbarManager: SetApplicationIdForSpecificWindow to {0}", appId));
                        }
                    }
                    //Ожидаем завершения программы
                    programmProcess.WaitForExit();
                    //Помечаем, что программа завершена
                    IsRunning = false;
                }
                catch (Exception ex)
                {
                    // Cleared so that ApplicationRun can launch again after a failed start.
                    IsRunning = false;
                    // The message box is posted to the UI thread because this code runs on the
                    // background launch thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Xceed.Wpf.Toolkit.MessageBox.Show(null, "В процессе загрузки программы возникли ошибки.", "Ошибка запуска", MessageBoxButton.OK, MessageBoxImage.Error);
                    }));
                    Logging.LogWriteException(ex);
                }
            });
             startThread.Start();
        }

        /// <summary>
        /// Backing field for IsRunning, written from both the calling thread and the launch thread.
        /// </summary>
        bool _isRuning = false;
        /// <summary>
        /// Флаг запущен ли плагин
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return _isRuning;
            }
            // Protected so subclasses can mark the plugin as running or stopped themselves.
            protected set
            {
                if (_isRuning != value)
                {
                    _isRuning = value;
                    RaisePropertyChanged("IsRunning");
                }
            }
        }

        #endregion
    }
}
