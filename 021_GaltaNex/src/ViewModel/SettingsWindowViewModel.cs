/*
 * Settings view model for two areas: auto-update options with a server check, and the choice of UI
 * template. Assigning BaseViewModel first runs Deserialize, which reads the AutoUpdateSettings
 * section of the main view model's GlobalSettingsXElement. It then raises BaseViewModelEvent,
 * whose handler copies the main template list and picks the selection. Serialize writes the same
 * sections back, creating them if absent. The check command starts a worker thread that probes
 * config.xml and the installer on the server and reports each step as a tuple in UpdateLogItems,
 * doing its UI work through Invoke; Dispose stops that thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DranoVan.Windows.Base;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Net;
using System.Xml;
using System.Windows.Input;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using RetBase.NotifyPropertyChanged;
using DranoVan.Themes;
using RetBase.Tools;
using DranoVan.Windows;
using DranoVan.Windows.Core;
using System.Windows;
using GaltaNex.View;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace GaltaNex.ViewModel
{
    internal class SettingsWindowViewModel : ViewModelBase, SettingsPage.IPageViewModel
    {
        #region AutoUpdate

        /// <summary>
        /// First item of each log tuple: Info marks progress steps, OK marks the found version and
        /// a reachable installer, and Error marks any exception caught by the check thread.
        /// </summary>
        public enum UpdateLogStatusEnum
        {
            Info,
            OK,
            Error

        }

        #region Variables

        string _updateServerAddress;
	private RelayCommand _checkUpdateServerCommand;
	/// <summary>
	/// Worker running CheckUpdateServerThread. A new check aborts the previous one, and Dispose
	/// aborts it and clears the field.
	/// </summary>
	private Thread _updateLogThread = null;


	private bool _IsEnaledAutoUpdate;
        public bool IsEnaledAutoUpdate
        {
            get { return _IsEnaledAutoUpdate; }
            set 
            {
                if (_IsEnaledAutoUpdate != value)
                {
                    _IsEnaledAutoUpdate = value;
                    RaisePropertyChanged("IsEnaledAutoUpdate");
                }
            }
        }

        private bool _IsEnaledAutoDownloadUpdate;
        public bool IsEnaledAutoDownloadUpdate
        {
            get { return _IsEnaledAutoDownloadUpdate; }
            set
            {
                if (_IsEnaledAutoDownloadUpdate != value)
                {
                    _IsEnaledAutoDownloadUpdate = value;
                    RaisePropertyChanged("IsEnaledAutoDownloadUpdate");
                }
            }
        }

        /// <summary>
        /// Reads fall back to MainWindowViewModel.DefaultServerUri when no address is stored.
        /// Serialization uses the raw field, so the default is shown and used for checks but never
        /// persisted.
        /// </summary>
        public string UpdateServerAddress
        {
            get
            {
                if (string.IsNullOrEmpty(_updateServerAddress))
                    return MainWindowViewModel.DefaultServerUri;
                else
                    return _updateServerAddress;
            }
            set
            {
		    if (_updateServerAddress != value)
		    {
			    _updateServerAddress = value;
			    // Tracks whether a custom address is stored. For example, setting "" makes this
			    // false while the getter still returns the default.
			    IsNotNullServerAddress = !string.IsNullOrEmpty(value);
			    RaisePropertyChanged("UpdateServerAddress");
		    }
            }
        }

        private bool _IsNotNullServerAddress;
        public bool IsNotNullServerAddress
        {
            get { return _IsNotNullServerAddress; }
	    private set 
	    {
		    if (_IsNotNullServerAddress != value)
		    {
			    _IsNotNullServerAddress = value;
			    RaisePropertyChanged("IsNotNullServerAddress");
		    }
	    }
        }


	private IList<Tuple<UpdateLogStatusEnum, DateTime, string>> _updateLogItems;
	public IList<Tuple<UpdateLogStatusEnum, DateTime, string>> UpdateLogItems
	{
		get { return _updateLogItems; }
		private set
		{
			if (_updateLogItems != value)
			{
				_updateLogItems = value;
				RaisePropertyChanged("UpdateLogItems");
			}
		}
	}

        #endregion
        #region AutoUpdate Serializer and Deserializer region

        /// <summary>
        /// Starts with no custom address. The log is an ObservableCollection, so bound views see
        /// the entries added by the check thread.
        /// </summary>
        private void AutoUpdateLowLevelInit()
        {
            this.IsNotNullServerAddress = false;

            this.UpdateLogItems = new ObservableCollection<Tuple<UpdateLogStatusEnum, DateTime, string>>();

        }
        /// <summary>
        /// A null root (no section) means defaults: both auto-update flags on. A present section
        /// overrides only values whose element exists and parses. bool.TryParse accepts "True" or
        /// "False" in any case, as written by AutoUpdateToXElement; any other text leaves the
        /// current value. An empty UpdateServerAddress element stores "", so the default server
        /// applies.
        /// </summary>
        private void AutoUpdateFromXElement(XElement root)
        {
            if (root == null)
            {
                IsEnaledAutoUpdate = true;
                IsEnaledAutoDownloadUpdate = true;
                return;
            }

            XElement element = root.Element("IsEnaledAutoUpdate");
            bool enabled;
            if (element != null)
            {
                if (bool.TryParse(element.Value, out enabled))
                {
                    IsEnaledAutoUpdate = enabled;
                }
            }
            element = root.Element("IsEnaledAutoDownloadUpdate");
            if (element != null)
            {
                if (bool.TryParse(element.Value, out enabled))
                {
                    IsEnaledAutoDownloadUpdate = enabled;
                }
            }
            element = root.Element("UpdateServerAddress");
            if (element != null)
                UpdateServerAddress = element.Value;
        }

        /// <summary>
        /// Existing child elements are updated in place and missing ones appended, so other content
        /// in the section is kept.
        /// </summary>
        private void AutoUpdateToXElement(XElement root)
        {
            XElement elementIsEnaledAutoUpdate = root.Element("IsEnaledAutoUpdate");
            if (elementIsEnaledAutoUpdate == null)
            {
                elementIsEnaledAutoUpdate = new XElement("IsEnaledAutoUpdate", IsEnaledAutoUpdate.ToString());
                root.Add(elementIsEnaledAutoUpdate);
            }
            else
                elementIsEnaledAutoUpdate.Value = IsEnaledAutoUpdate.ToString();

            XElement elementAutoDownloadUpdate = root.Element("IsEnaledAutoDownloadUpdate");
            if (elementAutoDownloadUpdate == null)
            {
                elementAutoDownloadUpdate = new XElement("IsEnaledAutoDownloadUpdate", IsEnaledAutoDownloadUpdate.ToString());
                root.Add(elementAutoDownloadUpdate);
            }
            else
                elementAutoDownloadUpdate.Value = IsEnaledAutoDownloadUpdate.ToString();

            XElement elementServerAddress = root.Element("UpdateServerAddress");
            if (elementServerAddress == null)
            {
                // The raw field is written, not the property, so with no custom address the
                // element stays empty and the default stays implicit. The else branch maps null to
                // "" for the same result.
                elementServerAddress = new XElement("UpdateServerAddress", _updateServerAddress);
                root.Add(elementServerAddress);
            }
            else
                elementServerAddress.Value = _updateServerAddress ?? "";

        }

        /// <summary>
        /// Aborts a running check so the worker does not outlive the view model.
        /// </summary>
        private void AutoUpdateDispose(bool disposing)
        {
		    if (this._updateLogThread != null)
		    {
			    this._updateLogThread.Abort();
			    this._updateLogThread = null;
		    }
        }

        #endregion

        /// <summary>
        /// With no custom address the box shows the default. Gaining focus clears it for typing,
        /// and losing focus with nothing stored puts the default text back.
        /// </summary>
        public void ServerName_TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            var source = sender as System.Windows.Controls.TextBox;
            if (source == null)
                return;
            if (string.IsNullOrEmpty(_updateServerAddress))
                source.Text = "";
        }

        public void ServerName_TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var source = sender as System.Windows.Controls.TextBox;
            if (source == null)
                return;
            if (string.IsNullOrEmpty(_updateServerAddress))
                source.Text = UpdateServerAddress;
        }

        public ICommand CheckUpdateServerCommand
        {
            get
            {
                // Created lazily once; the command parameter is ignored.
                if (_checkUpdateServerCommand == null)
                    _checkUpdateServerCommand = new RelayCommand(new Action<object>(param => DoCheckUpdateServer()));
                return _checkUpdateServerCommand; 
            }
        }

        /// <summary>
        /// Do Check Update Server Connect Status
        /// </summary>
        private void DoCheckUpdateServer()
        {
            // Any earlier check is aborted and the log cleared, so the entries that follow belong
            // to the new run.
            if (this._updateLogThread != null)
            {
                this._updateLogThread.Abort();
            }
            this.UpdateLogItems.Clear();
     
            _updateLogThread = new Thread(CheckUpdateServerThread);
            _updateLogThread.Start();
        }
      
	/// <summary>
	/// 检测与服务器的连接状态
	/// </summary>
	private void CheckUpdateServerThread()
	{
		// Each failing step throws, and the single catch below turns the exception message into an
		// Error entry, so the log ends at the first failure. The NotImplementedException instances
		// only carry localized messages to that catch.
		try
		{
			// 确认输入的地址是正确的地址

			Regex regEx = new Regex(@"(^http:\/\/)+|(^https:\/\/)+|(^ftp:\/\/)+|(^\/\/)+");
			string httpStr = UpdateServerAddress;
			if (!regEx.IsMatch(httpStr))
				httpStr = "http://" + httpStr;
			regEx = new Regex(@"\/$");
			if (!regEx.IsMatch(httpStr))
				httpStr += "/";

			// Resource lookups and log additions go through Invoke. An entry is added only when
			// its localized string exists and is non-empty.
			Invoke(new Action(() =>
			{
				var connectToServer = (string)App.Current.MainWindow.TryFindResource("AutoUpdateSettingsLog_ConnectToServer");
				if (!string.IsNullOrEmpty(connectToServer))
					UpdateLogItems.Add(Tuple.Create(UpdateLogStatusEnum.Info, DateTime.Now,
						string.Format(connectToServer, UpdateServerAddress)));
			}));

			// The config.xml URL must be absolute, with an http, https, file or ftp scheme;
			// otherwise the InvalidURL message, formatted with the address, is thrown.
			Uri url;
			// 确认url合法性
			bool isvalidurl = Uri.TryCreate(httpStr + "config.xml", UriKind.Absolute, out url)
				&& (url.Scheme == Uri.UriSchemeHttp || url.Scheme == Uri.UriSchemeHttps || url.Scheme == Uri.UriSchemeFile || url.Scheme == Uri.UriSchemeFtp);
			if (!isvalidurl)
			{
				string s = "";
				// s is read right after Invoke, so the message relies on the delegate having run
				// before Invoke returns.
				Invoke(new Action(() =>
				{
					s = (string)App.Current.MainWindow.TryFindResource("AutoUpdateSettingsLog_Error_InvalidURL");
				}));
				throw new NotImplementedException(string.Format(s, UpdateServerAddress));
			}

			var uri = new Uri(httpStr + "config.xml");
			// This request only checks that config.xml answers. An error response throws out of
			// GetResponse into the catch, and a successful response is closed unread.
			WebRequest req = WebRequest.Create(uri);
			WebResponse ack = req.GetResponse();
			ack.Close();

			// 获取文件设置信息
			XElement config = null;
			using (WebClient wc = new WebClient())
			{
				Invoke(new Action(() =>
				{
					var getUpdateInfo = (string)App.Current.MainWindow.TryFindResource("AutoUpdateSettingsLog_GetUpdateInfo");
					if (!string.IsNullOrEmpty(getUpdateInfo))
						UpdateLogItems.Add(Tuple.Create(UpdateLogStatusEnum.Info, DateTime.Now, getUpdateInfo));
				}));

				// The document is fetched a second time through url, which was built from the
				// normalized httpStr.
				using (Stream stream = wc.OpenRead(url.ToString()))
				using (XmlReader reader = XmlReader.Create(stream))
				{
					Invoke(new Action(() =>
					{
						var parseUpdateInfo = (string)App.Current.MainWindow.TryFindResource("AutoUpdateSettingsLog_ParseUpdateInfo");
						if (!string.IsNullOrEmpty(parseUpdateInfo))
							UpdateLogItems.Add(Tuple.Create(UpdateLogStatusEnum.Info, DateTime.Now, parseUpdateInfo));
					}));

					reader.MoveToContent();
					// MoveToContent skips the declaration and whitespace so ReadFrom returns the
					// root node. A non-element result leaves config null and raises the
					// InvalidDocument error.
					config = XNode.ReadFrom(reader) as XElement;
				}
			}

			if (config == null)
			{
				string s = "";
				Invoke(new Action(() =>
				{
					s = (string)App.Current.MainWindow.TryFindResource("AutoUpdateSettingsLog_Error_InvalidDocument");
				}));
				throw new NotImplementedException(s);
			}

			Invoke(new Action(() =>
			{
				var getUpdateVersion = (string)App.Current.MainWindow.TryFindResource("AutoUpdateSettingsLog_GetUpdateVersion");
				if (!string.IsNullOrEmpty(getUpdateVersion))
					UpdateLogItems.Add(Tuple.Create(UpdateLogStatusEnum.Info, DateTime.Now, getUpdateVersion));
			}));
			// 获取合适的程序版本
			var file = config.XPathSelectElement(".//File[@Name='GaltaNex.exe']");
			// The XPath takes the first File element at any depth whose Name attribute is
			// GaltaNex.exe. It must have a non-empty Version child, and that value is logged as
			// the latest version.
			if (file == null)
			{
				string s = "";
				Invoke(new Action(() =>
				{
					s = (string)App.Current.MainWindow.TryFindResource("AutoUpdateSettingsLog_Error_FileNotFind");
				}));
				throw new NotImplementedException(string.Format(s, "GaltaNex.exe"));
			}

			var xversion = file.Element(XName.Get("Version"));
			if (xversion == null || string.IsNullOrEmpty(xversion.Value))
			{
				string s = "";
				Invoke(new Action(() =>
				{
					s = (string)App.Current.MainWindow.TryFindResource("AutoUpdateSettingsLog_Error_VersionInformationNotFind");
				}));
				throw new NotImplementedException(s);
			}

			Invoke(new Action(() =>
			{
				var lastUpdateVersion = (string)App.Current.MainWindow.TryFindResource("AutoUpdateSettingsLog_LastUpdateVersion");
				if (!string.IsNullOrEmpty(lastUpdateVersion))
					UpdateLogItems.Add(Tuple.Create(UpdateLogStatusEnum.OK, DateTime.Now, string.Format(lastUpdateVersion, xversion.Value)));
			}));

			// 确认下载
			string fileName = "RETOMInstall.msi";
			string strFilePath = null;
			// The choice follows OS bitness, not process bitness: 64-bit Windows selects
			// RETOMInstall_x64.msi even for a 32-bit process.
			if (Environment.Is64BitOperatingSystem)
			{
				fileName = "RETOMInstall_x64.msi";
			}
			Invoke(new Action(() =>
			{
				var checkUpdateFile = (string)App.Current.MainWindow.TryFindResource("AutoUpdateSettingsLog_CheckUpdateFile");
				if (!string.IsNullOrEmpty(checkUpdateFile))
					UpdateLogItems.Add(Tuple.Create(UpdateLogStatusEnum.Info, DateTime.Now, string.Format(checkUpdateFile, fileName)));
			}));
			// 测试更新文件是否可获取
			strFilePath = httpStr + fileName;
			// Final probe: the installer URL is requested and closed unread, so nothing is
			// downloaded. Reaching the UpdateIsOK entry means both config.xml and the installer
			// answered.
			uri = new Uri(strFilePath);
			var fileRequest = WebRequest.Create(uri);
			var fileResponse = fileRequest.GetResponse();
			fileResponse.Close();

			Invoke(new Action(() =>
			{
				var updateIsOK = (string)App.Current.MainWindow.TryFindResource("AutoUpdateSettingsLog_UpdateIsOK");
				if (!string.IsNullOrEmpty(updateIsOK))
					UpdateLogItems.Add(Tuple.Create(UpdateLogStatusEnum.OK, DateTime.Now, updateIsOK));
			}));
		}
		catch (Exception ex)
		{
			// Catches every failure above, including network errors from the probes, and logs its
			// message with Error status.
			Invoke(new Action(() =>
				UpdateLogItems.Add(Tuple.Create(UpdateLogStatusEnum.Error, DateTime.Now, ex.Message))));
		}
	}

        #endregion

        #region SettingsWindowViewModel Command Template Functions Part

        private RelayCommand _addNewTemplateCommand;
        private RelayCommand _restartCommand;

        /// <summary>
        /// Filled by the BaseViewModelEvent handler and by DoAddNewTemplateCommand.
        /// </summary>
        public IList<TemplateListNode> TemplateItems
        {
            get { return _templateItems; }
        }
        private TemplateListNode _templateSelected;
        public TemplateListNode TemplateSelected
        {
            get { return _templateSelected; }
            // A real change sets IsTemplateChange and pushes FullPath to
            // LocalizationClassBase.Template and the main view model before notifying. This
            // requires value and the main view model to be non-null.
            set
            {
                if (_templateSelected != value)
                {
                    _templateSelected = value;
                    IsTemplateChange = true;
                    LocalizationClassBase.Template = value.FullPath;
                    _mainViewModel.Template = value.FullPath;
                    RaisePropertyChanged("TemplateSelected");
                }
            }
        }

        private bool _isTemplateChange;
        /// <summary>
        /// Becomes true through the TemplateSelected setter. Assigning _templateSelected directly,
        /// as the init handler does, leaves it unchanged.
        /// </summary>
        public bool IsTemplateChange
        {
            get { return _isTemplateChange; }
            set
            {
                if (_isTemplateChange != value)
                {
                    _isTemplateChange = value;
                    RaisePropertyChanged("IsTemplateChange");
                }
            }
        }

        #region SettingsWindowViewModel Template Initialize Part

        public ObservableCollectionEx<TemplateListNode> _templateItems;
        void TemplateLowLevelInit()
        {
            _templateItems = new ObservableCollectionEx<TemplateListNode>();
            // Runs each time BaseViewModel changes to a new value, after Deserialize. It appends
            // the main list and sets _templateSelected directly, so the initial selection raises
            // no notification, does not set IsTemplateChange and does not rewrite the template
            // paths.
            BaseViewModelEvent += (sender, e) =>
            {
                if (_mainViewModel != null)
                {
                    _templateItems.AddRange(_mainViewModel.TemplateList);
                    // 当模板为空
                    if (string.IsNullOrWhiteSpace(_mainViewModel.Template))
                    {
                        // With no template set, the first entry becomes the selection, which
                        // requires a non-empty list.
                        _templateSelected = _templateItems[0];
                        
                    }
                    else
                    {
                        // Otherwise the selection is the last item with IsSelected true; if none
                        // has it, the field keeps its previous value.
                        foreach (var template in _templateItems)
                        {
                            if (template.IsSelected)
                                _templateSelected = template;
                        }
                    }
                }
                
            };
        }

        private void TemplateFromXElement(XElement root)
        {
            
        }


        private void TemplateToXElement(XElement root)
        {
            
        }

        void TemplateDispose(bool disposing)
        {
            
        }

        #endregion

        public ICommand AddNewTemplateCommand
        {
            get
            {
                if (_addNewTemplateCommand == null)
                    _addNewTemplateCommand = new RelayCommand(new Action<object>(param => DoAddNewTemplateCommand(param)));
                return _addNewTemplateCommand;
            }
        }

        /// <summary>
        /// On OK the file is registered twice. It goes into the main TemplateList as an external
        /// node when a main view model exists, and into the local list as a separate node built
        /// with the four-argument constructor. Selecting it through the setter then applies its
        /// path and sets IsTemplateChange. Cancelling changes nothing.
        /// </summary>
        private void DoAddNewTemplateCommand(object param)
        {
            var dlg = new OpenFileDialog()
            {
                FileName = "Template",
                DefaultExt = ".xaml",
                Filter = @"Templates (.xaml)|*.xaml",
            };

            if (dlg.ShowDialog(this.Parent as Window) == true)
            {
                if (_mainViewModel != null)
                {
                    
                    TemplateListNode fileTemData = new TemplateListNode
                    {
                        IsSelected = false,
                        IsExternal = true,
                        Name = System.IO.Path.GetFileNameWithoutExtension(dlg.FileName),
                        FullPath = dlg.FileName,
                    };

                    _mainViewModel.TemplateList.Add(fileTemData);
                }

                TemplateListNode temData = new TemplateListNode(false, false, System.IO.Path.GetFileNameWithoutExtension(dlg.FileName), dlg.FileName);
                _templateItems.Add(temData);
                TemplateSelected = temData;
            }
        }
        #endregion


        #region SettingsWindowViewModel Command On Restart Part
        public ICommand RestartCommand
        {
            get
            {
                if (_restartCommand == null)
                    _restartCommand = new RelayCommand(new Action<object>(param => DoRestartCommand(param)));
                return _restartCommand;
            }
        }

        /// <summary>
        /// If the main window is a GaltaNex MainWindow whose CloseAllPrograms returns false, a
        /// localized error box is shown and nothing restarts. Otherwise a new instance is started
        /// with the current process id, for example "--wait=4120" for id 4120, before the main
        /// window is closed.
        /// </summary>
        private void DoRestartCommand(object param)
        {
            var window = App.Current.MainWindow as GaltaNex.View.MainWindow;
            if (window != null)
            {
                if (!window.CloseAllPrograms())
                {
                    var text = (string)System.Windows.Application.Current.MainWindow.TryFindResource("TemplateRestartError");
                    var caption = (string)System.Windows.Application.Current.MainWindow.TryFindResource("TemplateRestartError_Title");
                    DranoVan.Windows.Core.MessageBox.Show(System.Windows.Application.Current.MainWindow, text, caption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
            }

            System.Diagnostics.Process pr = Process.GetCurrentProcess();
            Process.Start(System.Windows.Application.ResourceAssembly.Location,
                                            string.Format("--wait={0}", pr.Id));
            DranoVan.Windows.SplashApplication.Current.MainWindow.Close();
        }

        #endregion
        #region SettingsWindowViewModel BaseViewModel BaseViewModelEvent Part

        /// <summary>
        /// Private event whose only handler, added in TemplateLowLevelInit, fills the template list
        /// when BaseViewModel is assigned.
        /// </summary>
        private event EventHandler BaseViewModelEvent;

        MainWindowViewModel _mainViewModel;
        public MainWindowViewModel BaseViewModel
        {
            get { return _mainViewModel; }
            // Settings are read before the event fills templates, and the property notification
            // comes last. Assigning the same instance does nothing, and assigning null skips both
            // the settings read and the template fill.
            set
            {
                if (_mainViewModel != value)
                {
                    _mainViewModel = value;
                    Deserialize();
                    if (BaseViewModelEvent != null)
                        BaseViewModelEvent(this, new EventArgs());
                    RaisePropertyChanged("BaseViewModel");
                }
            }
        }

        #endregion

        /// <summary>
        /// The log collection and the template handler must both exist before BaseViewModel is set.
        /// </summary>
        public SettingsWindowViewModel()
        {
            this.AutoUpdateLowLevelInit();
            this.TemplateLowLevelInit();
        }
        /// <summary>
        /// Returns unchanged without a main view model or settings element. A missing
        /// AutoUpdateSettings section passes null, which switches both auto-update flags on.
        /// </summary>
        public void Deserialize()
        {
            if (_mainViewModel == null || _mainViewModel.GlobalSettingsXElement == null)
                return;
            //start deserialize all sub ModelView
            var item = _mainViewModel.GlobalSettingsXElement.Element("AutoUpdateSettings");
            this.AutoUpdateFromXElement(item);
            
            item = _mainViewModel.GlobalSettingsXElement.Element("TemplateSettings");
            this.TemplateFromXElement(item);
        }

        /// <summary>
        /// Creates the AutoUpdateSettings and TemplateSettings sections when missing, then writes
        /// into them. Only the main view model's in-memory element is modified.
        /// </summary>
        public void Serialize()
        {
            if (_mainViewModel == null || _mainViewModel.GlobalSettingsXElement == null)
                return;
            //start serialize all sub ModelView
            var elementAutoUpdate = _mainViewModel.GlobalSettingsXElement.Element("AutoUpdateSettings");
            if (elementAutoUpdate == null)
            {
                elementAutoUpdate = new XElement("AutoUpdateSettings");
                _mainViewModel.GlobalSettingsXElement.Add(elementAutoUpdate);
            }
            this.AutoUpdateToXElement(elementAutoUpdate);

            var elementTemplate = _mainViewModel.GlobalSettingsXElement.Element("TemplateSettings");
            if (elementTemplate == null)
            {
                elementTemplate = new XElement("TemplateSettings");
                _mainViewModel.GlobalSettingsXElement.Add(elementTemplate);
            }
            this.TemplateToXElement(elementTemplate);
        }

        /// <summary>
        /// Stops the update check thread before the template part and the base class are disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {

            AutoUpdateDispose(disposing);

            TemplateDispose(disposing);

            base.Dispose(disposing);
        }
    }
}
