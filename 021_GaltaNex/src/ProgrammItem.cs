/*
 * Wraps an application plugin so it can be data-bound in a list. Most members forward to the
 * wrapped plugin. Version, type, weight and index are values held on the item itself, and each
 * raises a change notification only when its value actually changes. The constructor relays the
 * plugin's IsRunning changes so that bindings to IsRunning, CanRun and the run command refresh.
 * Driver status is exposed only for plugins that also implement IAppDriverPlugin.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using System.Globalization;
using RetBase.Programms;
using RetBase.NotifyPropertyChanged;
using DranoVan.Windows.Base;
using static RetBase.Programms.ApplicationPluginConstants;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows;
using System.Windows.Input;
using System.Diagnostics;
using System.Reflection;
using NorteFen;

namespace GaltaNex
{
    class ProgrammItem : PropertyChangedBase, IApplicationPlugin, IApplicationData
    {
        #region var

        private IApplicationPlugin _plugin;

        RelayCommand _runCommand;

        /// <summary>
        /// Items start at weight 99 until a weight is assigned.
        /// </summary>
        int _programmWeight = 99;

        string _pluginVersion;

        ProgrammType _programmTyp;

        int _index;

        #endregion

        #region ctor

        /// <summary>
        /// The plugin is not checked for null, and nearly every member dereferences it.
        /// </summary>
        public ProgrammItem(IApplicationPlugin plugin)
        {
            _plugin = plugin;
            // The lambda stays subscribed for the item's lifetime, so the plugin keeps a reference
            // to this item.
            if (plugin is INotifyPropertyChanged)
                ((INotifyPropertyChanged)plugin).PropertyChanged += ((sender, e) =>
                    {
                        // Only IsRunning is relayed, and CanRun is raised with it because CanRun
                        // is computed from the plugin's IsRunning and has no notification of its
                        // own. All other plugin property changes are ignored.
                        if(e.PropertyName=="IsRunning")
                        {
                            RaisePropertyChanged("CanRun");
                            RaisePropertyChanged("IsRunning");
                        }
                    });
        }

        #endregion

        #region Properties

        public string PluginVersion
        {
            get { return _pluginVersion; }
            set
            {
                // Assigning an equal string raises nothing, so repeated assignments of the same
                // version cause no binding refresh.
                if (_pluginVersion != value)
                {
                    _pluginVersion = value;
                    RaisePropertyChanged("PluginVersion");
                }
            }
        }

        public ProgrammType ProgrammType
        {
            get { return _programmTyp; }
            set
            {
                if (_programmTyp != value)
                {
                    _programmTyp = value;
                    RaisePropertyChanged("ProgrammType");
                }
            }
        }        
       
        public int ProgrammWeight
        {
            get { return _programmWeight; }
            set
            {
                if (_programmWeight != value)
                {
                    _programmWeight = value;
                    RaisePropertyChanged("ProgrammWeight");
                }
            }
        }

        /// <summary>
        /// No per-item id is stored, so every item reports -1.
        /// </summary>
        public int ProgrammUID
        {
            get { return -1; }
        }

        #endregion

        #region IApplicationPlugin Members

        public object ApplicationTitle
        {
            get { return _plugin.ApplicationTitle; }
        }

        public string Info
        {
            // Always null, whatever the plugin provides.
            get { return null; }
        }

        public object ApplicationIcon
        {
            get { return _plugin.ApplicationIcon; }
        }

        /// <summary>
        /// A System.Drawing.Icon is converted through its native handle at the icon's own width and
        /// height. A WPF Image yields its Source cast to BitmapSource. Any other type, or a null
        /// icon, yields null. A new bitmap is built on every read.
        /// </summary>
        public BitmapSource IconSource
        {
            get
            {
                if (ApplicationIcon is System.Drawing.Icon)
                {
                    var drawingIcon = (System.Drawing.Icon) ApplicationIcon;
                    if (drawingIcon == null)
                        return null;
                    return Imaging.CreateBitmapSourceFromHIcon(
                        drawingIcon.Handle,
                        new System.Windows.Int32Rect(0, 0, drawingIcon.Width, drawingIcon.Height),
                        BitmapSizeOptions.FromEmptyOptions());
                }
                
                if(ApplicationIcon is Image)                    
                    return (BitmapSource)((Image) ApplicationIcon).Source;
                
                return null;
            }
        }

        public int Index
        {
            get { return _index; }
            set
            {
                if (_index != value)
                {
                    _index = value;
                    RaisePropertyChanged("Index");
                }
            }
        }

        /// <summary>
        /// Write-only: the culture is pushed straight to the plugin and nothing is cached here.
        /// </summary>
        public CultureInfo ApplicationCulture
        {
            set { _plugin.ApplicationCulture = value; }
        }

        public Assembly ApplicationAssembly
        {
            get { return _plugin.ApplicationAssembly; }
        }

        /// <summary>
        /// Returns the Version of the plugin.
        /// </summary>
        public Version ApplicationVersionInformation
        {
            get { return _plugin.ApplicationVersionInformation; }
        }

        public void ApplicationRun()
        {
            _plugin.ApplicationRun();
        }

        /// <summary>
        /// Created on first read and reused after that. Executing it calls ApplicationRun, which
        /// forwards to the plugin. Its can-execute check is CanRun, so it is disabled while the
        /// plugin reports running.
        /// </summary>
        public ICommand RunCommand
        {
            get
            {
                if (_runCommand == null)
                    _runCommand = new RelayCommand(param => this.ApplicationRun(), param => CanRun);

                return _runCommand;
            }
        }

        public bool CanRun
        {
            get
            {
                // Read live from the plugin on each access rather than cached.
                return !_plugin.IsRunning;
            }
        }

        public bool IsRunning
        {
            get
            {
                return _plugin.IsRunning;
            }
        }

        public IntPtr MainWindowHandle
        {
            get
            {
                return _plugin.MainWindowHandle;
            }
        }

        public Process Process
        {
            get
            {
                return _plugin.Process;
            }
        }

        /// <summary>
        /// Each call returns a new, empty Window that has no link to the plugin or its
        /// MainWindowHandle.
        /// </summary>
        public Window GetWindow()
        {
            return new Window();
        }
        #endregion

        /// <summary>
        /// This property, StatusToolTipString and Status all read from the plugin only when it
        /// implements IAppDriverPlugin. For any other plugin all three return null.
        /// </summary>
        public string StatusString
        {
            get
            {
                if (_plugin is IAppDriverPlugin)
                    return ((IAppDriverPlugin)_plugin).DriverStatusString;

                return null;
            }
        }

        public string StatusToolTipString
        {
            get
            {
                if (_plugin is IAppDriverPlugin)
                    return ((IAppDriverPlugin)_plugin).DriverStatusToolTipString;

                return null;
            }
        }

        public object Status
        {
            get
            {
                if (_plugin is IAppDriverPlugin)
                    return ((IAppDriverPlugin)_plugin).DriverStatus;

                return null;
            }
        }
    }
}
