/*
 * Supplies the data of an about window: application icon, title, version and a mail link. On
 * construction the view model composes itself through MEF against the file of one assembly, so
 * that an IApplicationPlugin can be imported into Plagin. Icon, title and version come from Plagin
 * when it is set. Otherwise they come from the executing assembly's associated icon, the main
 * window title and the entry assembly's version. ImageSource turns the icon into a WPF bitmap, and
 * EmailUri joins a mail address read from a XAML resource dictionary with subject and body text
 * built from the assembly name and version.
 */
using System;
using DranoVan.Windows.Base;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition;
using System.Windows;
using System.Globalization;
using RetBase.Programms;
using System.Windows.Interop;
using System.Reflection;
using System.Windows.Media;
using System.IO;
using System.Diagnostics;

namespace DranoVan.AboutBox
{
    /// <summary>
    /// View model for a DranoVan  AboutWindow.
    /// </summary>
    internal class AboutBoxViewModel : ViewModelBase, IApplicationPlugin
    {
        /// <summary>
        /// Holds the assembly passed to the constructor, or the entry assembly. Its file name
        /// selects the MEF catalog, and its name goes into the mail subject and body.
        /// </summary>
        private Assembly _assembly;
        private Assembly _applicationAssembly;
        private CultureInfo _applicationCulture;
        /// <summary>
        /// A null assembly stands for the program's entry assembly. Only its file name is used, as
        /// the search pattern for a catalog over the current working directory, so MEF inspects
        /// just that one file.
        /// </summary>
        public AboutBoxViewModel(Assembly assembly = null)
        {
            _assembly = assembly ?? Assembly.GetEntryAssembly();

            var fileName = System.IO.Path.GetFileName(_assembly.Location);
            var catalog = new DirectoryCatalog(".", fileName);
            var container = new CompositionContainer(catalog);
            var batch = new CompositionBatch();

            // The view model itself is the composed part, so Compose fills the [Import] on Plagin.
            batch.AddPart(this);

            try
            {
                container.Compose(batch);
            }
            catch (ChangeRejectedException ex)
            {
                // A rejected composition only writes its message to the console. Plagin then stays
                // null, so the getters below use their fallbacks.
                Console.WriteLine(ex.Message);
            }

        }

        #region Public Properties


        public object ApplicationIcon
        {
            get
            {
                // Without Plagin, the icon that Windows associates with the executing assembly's
                // file is used.
                return (Plagin != null)
                    ? Plagin.ApplicationIcon
                    : System.Drawing.Icon.ExtractAssociatedIcon(Assembly.GetExecutingAssembly().Location);
            }
        }

        public ImageSource ImageSource
        {
            get
            {
                // ApplicationIcon has to be a System.Drawing.Icon or null here; a null icon gives
                // no image.
                var icon = (System.Drawing.Icon)ApplicationIcon;
                if (icon == null)
                {
                    return null;
                }

                // The bitmap is made from the icon handle and covers the icon's full width and
                // height.
                return Imaging.CreateBitmapSourceFromHIcon(icon.Handle,
                    new Int32Rect(0, 0, icon.Width, icon.Height),
                    System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            }
        }

        public object ApplicationTitle
        {
            // The fallback reads Application.Current.MainWindow, so it needs a running WPF
            // application that has a main window.
            get { return (Plagin != null) ? Plagin.ApplicationTitle : Application.Current.MainWindow.Title; }
        }

        public Assembly ApplicationAssembly
        {
            get {return _applicationAssembly;}
            set
            {
                if (_applicationAssembly != value)
                {
                    _applicationAssembly = value;
                    RaisePropertyChanged("ApplicationAssembly");
                }
            }
        }

        public CultureInfo ApplicationCulture
        {
            get { return _applicationCulture; }
            set
            {
                if (_applicationCulture != value)
                {
                    _applicationCulture = value;
                    RaisePropertyChanged("ApplicationCulture");
                }
            }
        }

        public Version ApplicationVersionInformation
        {
            // Without Plagin the version comes from the entry assembly, not from _assembly.
            get { return (Plagin != null) ? Plagin.ApplicationVersionInformation : Assembly.GetEntryAssembly().GetName().Version; }
        }

        /// <summary>
        ///  Runs the application bootstrapper.
        /// </summary>
        public void ApplicationRun()
        {
        }

        private bool _isRunning;
        public bool IsRunning
        {
            get { return _isRunning; }
            set
            {
                if (_isRunning != value)
                {
                    _isRunning = value;
                    RaisePropertyChanged("IsRunning");
                }
            }
        }

        public Uri EmailUri
        {
            get
            {
                var assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
                var dictionary = new ResourceDictionary();

                // The dictionary is loaded from the executing assembly by a component-relative URI
                // and must hold a Uri under the key TeldaRio_email.
                dictionary.Source = new Uri(assemblyName +
                                            ";component/AboutBox/Resources/DefaultTheme.xaml", UriKind.Relative);

                return
                    new Uri(
                        ((Uri) dictionary["TeldaRio_email"]).
                            ToString() + "?subject=" + _assembly.GetName().Name +
                        "&body=Programm: " + _assembly.GetName().Name +
                        "\nVersion: " + ApplicationVersionInformation.ToString() + "\n");
            }
        }

        private IntPtr _mainWindowHandle = IntPtr.Zero;
        public IntPtr MainWindowHandle
        {

            get { return _mainWindowHandle; }
            private set
            {
                if (_mainWindowHandle != value)
                {
                    _mainWindowHandle = value;
                    RaisePropertyChanged("MainWindowHandle");
                }
            }
        }

        private Process _process;
        public Process Process
        {
            get { return _process; }
            private set
            {
                if (_process != value)
                {
                    _process = value;
                    RaisePropertyChanged("Process");
                }
            }
        }

        #endregion Public Properties
        #region MEF 

        /// <summary>
        /// Filled by the composition in the constructor. Null means no plugin was imported, and the
        /// icon, title and version getters then fall back to assembly or window data.
        /// </summary>
        [Import(typeof(IApplicationPlugin))]
        IApplicationPlugin Plagin { get; set; }

        #endregion
    }
}
