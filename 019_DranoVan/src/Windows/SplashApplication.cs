/*
 * Application subclass that shows a splash window as early as possible and closes it once the
 * application is running. The static constructor creates and shows SplashScreenWindow the first
 * time the type is touched, before any instance exists, and skips this in design mode. The
 * instance constructor queues a close at Loaded priority after a half-second pause, plus a
 * thread-pool fallback that closes the splash after ten seconds. Both close paths run on the
 * dispatcher and clear the shared static field under the same lock, so whichever runs first closes
 * the window and the other finds null. OnStartup hooks four unhandled-exception sources to mail
 * reporting, and MainWindowLoadedException removes them.
 */
using System;
using System.Windows;
using RetBase.Tools;
using System.Threading;
using System.Windows.Threading;


namespace DranoVan.Windows
{
    /// <summary>
    /// Сапап для работы с Заставкой
    /// </summary>
    public class SplashApplication:Application
    {
        
        /// <summary>
        /// SplashScreen
        /// </summary>
        private static SplashScreenWindow _splash = null;
        /// <summary>
        /// Экземпляр приложения
        /// </summary>
        public static SplashApplication Current 
        { 
            get
            { 
                // Returns null when the running Application is not a SplashApplication.
                return Application.Current as SplashApplication; 
            } 
        }

        /// <summary>
        /// Hides the base property, so only assignments made through a SplashApplication-typed
        /// reference pass through this filter.
        /// </summary>
        public new Window MainWindow
        {
            get
            {
                return base.MainWindow;
            }
            set
            {
                // when the splash screen is initializing MainWindow do nothing
                if (value is SplashScreenWindow)
                    return;
                // Keeping the splash out of MainWindow means closing it cannot end the application
                // under ShutdownMode.OnMainWindowClose.
                base.MainWindow = value;
            }
        }

        /// <summary>
        /// Параметр иницифализации
        /// </summary>
        internal delegate void ApplicationInitializeDelegate(SplashScreenWindow splashWindow);
        /// <summary>
        /// Инициализация окна заставки
        /// </summary>
        /// <param name="splashWindow">Заставка</param>
        private static void _applicationInitialize(SplashScreenWindow splashWindow)
        {
            // Called from the static constructor, before any Application instance exists.
            splashWindow.Show();
            //На всякий случай активируем
            splashWindow.Activate();
        }
        /// <summary>
        /// Инициализация делегата инициализации окна
        /// </summary>
        internal static ApplicationInitializeDelegate ApplicationInitialize;

        /// <summary>
        /// Статическая инициализация класса
        /// </summary>
        static SplashApplication()
        {
            // Stays null in design mode, so SplashScreen returns null and the instance constructor
            // schedules no close.
            _splash = null;
            if (!DesignMode.IsInDesignMode)
            {
                _splash = new SplashScreenWindow();
                //Делегат инициализации показа заставки
                ApplicationInitialize = new ApplicationInitializeDelegate(_applicationInitialize);
                // Shows the splash synchronously while the type initializes.
                ApplicationInitialize.Invoke(_splash);
            }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public SplashApplication()
        {
            // Goes through the filtering setter above and clears the main window, so shutdown
            // depends on the first non-splash window assigned later.
            Current.MainWindow = null;
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            // If the SplashScreen exists
            if (SplashScreen != null)
            {
                
                // Loaded priority runs after the dispatcher finishes its pending layout and
                // loading work. The 500 ms sleep inside runs on the UI thread.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    Thread.Sleep(500);

                    // Shares this lock with the timer path below. The field is nulled after
                    // closing, so the second path sees null and does nothing.
                    lock (this)
                    {
                        if (_splash != null)
                        {
                            _splash.Close();
                            //Обнуляем
                            _splash = null;
                        }
                    }
                }), DispatcherPriority.Loaded);
                //Таймер на закрытие
                ThreadPool.QueueUserWorkItem(new WaitCallback((param) =>
                {
                    // A 10,000 ms fallback that closes the splash if the Loaded-priority close has
                    // not already done so.
                    Thread.Sleep(10000);
                    // Skips posting once the dispatcher has begun shutting down.
                    if (!Dispatcher.HasShutdownFinished && !Dispatcher.HasShutdownStarted)
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            lock (this)
                            {
                                if (_splash != null)
                                {
                                    _splash.Close();
                                    //Обнуляем
                                    _splash = null;
                                }
                            }
                        }));
                    }
                }));
            }
        }

        /// <summary>
        /// Null in design mode and after either close path has run.
        /// </summary>
        public SplashScreenWindow SplashScreen
        {
            get { return _splash; }
        }

       
        protected override void OnStartup(StartupEventArgs e)
        {
            // Registers one reporter on four separate sources: application dispatcher errors,
            // AppDomain-wide errors, the Dispatcher's own event, and unobserved Task exceptions.
            this.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(UnhandledException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(UnhandledException);
            this.Dispatcher.UnhandledException += new DispatcherUnhandledExceptionEventHandler(UnhandledException);
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += new EventHandler<System.Threading.Tasks.UnobservedTaskExceptionEventArgs>(UnhandledException);
            // Handlers are attached before base startup, so errors raised during startup are
            // reported.
            base.OnStartup(e);
        }
        /// <summary>
        /// Отписка от обработчиков глобальной обработки ошибок
        /// </summary>
        internal void MainWindowLoadedException()
        {
            // Removing a freshly built delegate works because delegate equality compares the
            // target and the method, and these are static methods.
            this.DispatcherUnhandledException -= new DispatcherUnhandledExceptionEventHandler(UnhandledException);
            AppDomain.CurrentDomain.UnhandledException -= new UnhandledExceptionEventHandler(UnhandledException);
            this.Dispatcher.UnhandledException -= new DispatcherUnhandledExceptionEventHandler(UnhandledException);
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException -= new EventHandler<System.Threading.Tasks.UnobservedTaskExceptionEventArgs>(UnhandledException);
        }
        
        /// <summary>
        /// Обработчик неперехваченных ошибок
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void UnhandledException(object sender, System.Threading.Tasks.UnobservedTaskExceptionEventArgs e)
        {
            // Reports the exception of a faulted Task that was never observed.
            RetBase.Log.Logging.MailMessageException(sender, e.Exception);
        }

        /// <summary>
        /// Обработчик неперехваченных ошибок
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is typed as object, so it is cast before being passed to the mail
            // report.
            Exception ex = (Exception)e.ExceptionObject;
            RetBase.Log.Logging.MailMessageException(sender, ex);
        }

        /// <summary>
        /// Обработчик неперехваченных ошибок
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void UnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Reports only and leaves Handled unset, so the dispatcher's default handling still
            // follows.
            RetBase.Log.Logging.MailMessageException(sender, e.Exception);
        }

    }
}
