/*
 * Serves as the view model of the launcher shell. It builds the list of launchable programs, keeps
 * that list in step with the working Retoms, saves and restores view settings, and checks a server
 * for a newer installer. The Programms getter composes plugins found in executables of the working
 * directory, adds built-in items, then lets older special programs arrive through
 * SpecialDeserialize. A background thread started from the constructor runs UpdateThread, which
 * may call DownloadUpdate; both report through StatusBarState and StatusBarMessage, passing UI
 * work to Invoke. The update commands steer that thread by aborting it or by signalling
 * _doDownloadUpdateEvent.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Controls;
using System.Reflection;
using System.Windows.Input;
using System.Runtime.CompilerServices;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;

using System.Collections.Specialized;
using System.Threading;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;

using QuaneDor.Driver;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using QuaneDor.Special;
using DranoVan.Windows;
using DranoVan.Windows.Base;
using DranoVan.Windows.Controls;
using DranoVan.Windows.Core;

using GaltaNex.Controls;
using GaltaNex.View;
using System.Windows.Threading;
using System.Xml.Serialization;
using System.Xml.Linq;
using System.Xml;
using System.Xml.XPath;
using System.Windows.Controls.Primitives;

using RetBase.Programms;
using RetBase.Log;

namespace GaltaNex.ViewModel
{
	/// <summary>
	/// Shell view model that also receives old special programs through ISpecialDeserialize; MEF
	/// fills AllPlagins when this instance is composed inside the Programms getter.
	/// </summary>
	class MainWindowViewModel : DranoVan.Windows.MainWindowViewModel, IShellViewModel, ISpecialDeserialize
	{
		// Адрес сервера обновлений по умолчанию - настройка UpdateServerUri в GaltaNex.exe.config.
		public static readonly string DefaultServerUri = System.Configuration.ConfigurationManager.AppSettings["UpdateServerUri"];
		public const string FileUpdateConfig = "config.xml";
		public const string AnchorFileUpdate = "GaltaNex.exe";

		/// <summary>
		/// Built on the first read of Programms and null until then, so SpecialDeserialize and
		/// OnWorkingRetomCollectionChanged change nothing before that first read.
		/// </summary>
		private ObservableCollection<ProgrammItem> _programms = null;

		private CollectionView _collectionView = null;
		/// <summary>
		/// Set once the plugin list has been built, so later reads of Programms reuse the same
		/// collection.
		/// </summary>
		private Boolean _loaded = false;
		/// <summary>
		/// Guards the one-time grouping setup in Groups.
		/// </summary>
		private Boolean _loadedGroup = false;

		private ExplorerView.PresentationEnum _presentation = ExplorerView.PresentationEnum.Tile;
        private Double _iconSize;

        private ApplicationPluginConstants.ProgrammType _programmTypeSelector = ApplicationPluginConstants.ProgrammType.Undefined;

        /// <summary>
        /// Runs UpdateThread; CancelUpdate, DoUpdate and Dispose abort it and clear the field.
        /// </summary>
        private Thread _updateThread = null;
		/// <summary>
		/// Full path of the installer in the local update folder; DownloadUpdate sets it, and its
		/// completion handler and the installer launch read it later.
		/// </summary>
		private String _filefullpathupdate = null;

		/// <summary>
		/// Both update flags default to true and may be overridden from the global settings in the
		/// constructor.
		/// </summary>
		private Boolean _isAutoUpdateEnabled = true;
		private Boolean _isAutoDownloadUpdateEnabled = true;

		/// <summary>
		/// Base address for config.xml and the installer. File names are appended by plain string
		/// concatenation, so the address must end with a separator.
		/// </summary>
		private string _remoteUri = DefaultServerUri;

		/// <summary>
		/// Starts unsignalled, and DoDownloadUpdate sets it to release DownloadUpdate when
		/// automatic download is off. As a manual-reset event it stays set once signalled, so any
		/// later wait returns at once.
		/// </summary>
		private ManualResetEvent _doDownloadUpdateEvent = new ManualResetEvent(false);

		/// <summary>
		/// Appears in Programms only while a qualifying working Retom exists (see
		/// OnWorkingRetomCollectionChanged); the settings item below is added by the Programms
		/// getter.
		/// </summary>
		private ProgrammItem _dtp_plugin = null;
		private ProgrammItem _settings_plugin = null;

		private RelayCommand _cancelUpdateCommand = null;
		private RelayCommand _doUpdateCommand = null;
		private RelayCommand _shellSettingsCommand = null;
		private RelayCommand _downloadUpdateCommand = null;
		private RelayCommand _runCommand = null;

		private MessageStatusBar.OperateEnum _statusBarState;
		private FrameworkElement _statusBarMessage = null;
		private IEnumerable<Lazy<IApplicationPlugin, IApplicationData>> _allplagins = null;
		private Action<ISpecialDeserialize> _addSpecialProramm = null;

		[DllImport("user32.dll", EntryPoint = "SwitchToThisWindow")]
		public static extern void SwitchToThisWindow(IntPtr hWnd, bool fAltTab);

		/// <summary>
		/// Reads the update options, starts the update thread unless it is disabled, and prepares
		/// the two built-in items. In design mode no settings are read and no thread starts.
		/// </summary>
		public MainWindowViewModel()
		{
			IconSize = 32.0;
			if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
			{
				StatusBarState = MessageStatusBar.OperateEnum.Undefined;
			}
			else
			{
				if (GlobalSettingsXElement != null)
				{
					XElement child;
					if ((child = GlobalSettingsXElement.XPathSelectElement("*/IsEnaledAutoUpdate")) != null)
					{
						Boolean.TryParse(child.Value, out _isAutoUpdateEnabled);
					}
					if ((child = GlobalSettingsXElement.XPathSelectElement("*/IsEnaledAutoDownloadUpdate")) != null)
					{
						Boolean.TryParse(child.Value, out _isAutoDownloadUpdateEnabled);
					}
					if ((child = GlobalSettingsXElement.XPathSelectElement("*/UpdateServerAddress")) != null)
					{
						_remoteUri = child.Value;
					}
				}
				// The thread starts before the built-in items below exist; UpdateThread waits
				// about 16 seconds before it touches the network.
				if (_isAutoUpdateEnabled)
				{
					_updateThread = new Thread(() => { UpdateThread(); });
					_updateThread.Start();
				}
			}

			{
				DTPProgramm dtp = new DTPProgramm();
				// Disables the main window while this program runs and enables it again when it
				// stops; the change goes through Invoke.
				dtp.RunningAction = (running) =>
					{
						Invoke(() =>
							{
								if (Parent != null) { Parent.IsEnabled = !running; }
							});
					};
				_dtp_plugin = new ProgrammItem(dtp)
				{
					PluginVersion = "0.4.0",
					ProgrammType = ApplicationPluginConstants.ProgrammType.Doze,
					ProgrammWeight = 99
				};
			}
			{
				RetomSettingsPlugin settings = new RetomSettingsPlugin();
				settings.RunningAction = (running) =>
					{
						Invoke(() =>
							{
								if (Parent != null) { Parent.IsEnabled = !running; }
							});
					};
				_settings_plugin = new ProgrammItem(settings)
				{
					PluginVersion = "0.4.0",
					ProgrammType = (ApplicationPluginConstants.ProgrammType)999,
					ProgrammWeight = 99
				};
			}
		}


		#region BaseClass override

		protected override bool CanUpdateRetomStatus() { return false; }

        public override void FileOpen() { throw new NotImplementedException(); }

        public override void FileSave() { throw new NotImplementedException(); }

        public override void FileNew() { throw new NotImplementedException(); }
        public override void FileSaveAs() { throw new NotImplementedException(); }

        /// <summary>
        /// Adds the DTP item when any working Retom has a Type of 61 or more, and removes it when
        /// none has. The Contains checks keep it from being added twice. Example: one Retom below
        /// 61 and one at 61 adds the item, and the second check then finds Any true and keeps it.
        /// </summary>
        protected override void OnWorkingRetomCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
			base.OnWorkingRetomCollectionChanged(sender, e);

			if (_retomInfo != null && _programms != null && !_programms.Contains(_dtp_plugin))
			{
				if (_retomInfo.WorkingRetoms.Any(x => (int)x.Type >= 61))
				{
					_programms.Add(_dtp_plugin);
					RaisePropertyChanged("Programms");
				}
			}
			if (_retomInfo != null && _programms != null && _programms.Contains(_dtp_plugin))
			{
				if (!_retomInfo.WorkingRetoms.Any(x => (int)x.Type >= 61))
				{
					_programms.Remove(_dtp_plugin);
					RaisePropertyChanged("Programms");
				}
			}
        }
		#endregion

		#region Шелл
		/// <summary>
		/// The first read builds the list. MEF composes this instance against every *.exe in the
		/// current directory, which fills AllPlagins, and each import whose metadata version is
		/// exactly "0.4.0" becomes an item. Index counts only those imports: three matching plugins
		/// get 0, 1 and 2, while built-in items keep the default index.
		/// </summary>
		public ObservableCollection<ProgrammItem> Programms
		{
			get
			{
				if (!_loaded)
				{
					_programms = new ObservableCollection<ProgrammItem>();

					var catalog = new DirectoryCatalog(".", "*.exe");
					var container = new CompositionContainer(catalog, new ExportProvider[0]);
					var batch = new CompositionBatch();
					batch.AddPart(this);
					try
					{
						container.Compose(batch);
						int index = 0;
						foreach (var item in AllPlagins)
						{
							if (item.Metadata.PluginVersion.Equals("0.4.0"))
							{
								// An exception while building one item skips just that plugin; the
								// others still load.
								try
								{
									_programms.Add(new ProgrammItem(item.Value)
									{
										Index = index++,
										PluginVersion = item.Metadata.PluginVersion,
										ProgrammType = item.Metadata.ProgrammType,
										ProgrammWeight = item.Metadata.ProgrammWeight
									});
								}
								catch (Exception ex)
								{
									Console.WriteLine(ex.Message);
								}
							}
						}
					}
					catch (ChangeRejectedException ex)
					{
						Console.WriteLine(ex.Message);
					}
					_programms.Add(_settings_plugin);
					{
						IApplicationPlugin settings = new SettingsPlugin();
						_programms.Add(
							new ProgrammItem(settings)
							{
								PluginVersion = "0.4.0",
								ProgrammType = (ApplicationPluginConstants.ProgrammType)999,
								ProgrammWeight = 99
							});

						_programms.Add(
							new ProgrammItem(new IEC61850SV_Plugin())
							{
								PluginVersion = "0.4.0",
								ProgrammType = (ApplicationPluginConstants.ProgrammType)999,
								ProgrammWeight = 99
							});
						// _loaded is set before SpecialProgramms runs, so a read of Programms from
						// inside that call gets this collection instead of starting a second load.
						_loaded = true;
					}
					// Старые специальные программы драйвера добавляются через SpecialDeserialize.
					try
					{
						SpecialMethods.SpecialProgramms(this);
					}
					catch (Exception ex)
					{
						Logging.LogWriteException(ex);
					}
				}
				return _programms;
			}
			set
			{
				if (_programms != value)
				{
					_programms = value;
					RaisePropertyChanged("Programms");
				}
			}
		}

		/// <summary>
		/// Accepts a value from binding and discards it; there is no getter.
		/// </summary>
		public int? SelectedValue
		{
			set
			{
			}
		}

		/// <summary>
		/// Reading Groups also triggers the load of Programms. The default view groups first by
		/// ProgrammType, then by ProgrammWeight within each type, in the order the descriptions are
		/// added.
		/// </summary>
		public CollectionView Groups
		{
			get
			{
				if (!_loadedGroup)
				{
					_collectionView = (CollectionView)CollectionViewSource.GetDefaultView(Programms);
					_collectionView.GroupDescriptions.Add(new PropertyGroupDescription("ProgrammType"));

					_collectionView.GroupDescriptions.Add(new PropertyGroupDescription("ProgrammWeight"));
					_loadedGroup = true;
				}
				return _collectionView;
			}
		}


		/// <summary>
		/// Filled by MEF during container.Compose in Programms; each Lazy creates its plugin only
		/// when Value is read.
		/// </summary>
		[ImportMany(typeof(IApplicationPlugin))]
		public IEnumerable<Lazy<IApplicationPlugin, IApplicationData>> AllPlagins
		{
			get
			{
				return _allplagins;
			}
			set
			{
				if (_allplagins != value)
				{
					_allplagins = value;
					RaisePropertyChanged("AllPlagins");
				}
			}
		}

		public ExplorerView.PresentationEnum Presentation
		{
			get
			{
				return _presentation;
			}
			set
			{
				if (_presentation != value)
				{
					_presentation = value;
					RaisePropertyChanged("Presentation");
				}
			}
		}
		
		public double IconSize
		{
			get
			{
				return _iconSize;
			}
			set
			{
				if (_iconSize != value)
				{
					_iconSize = value;
					RaisePropertyChanged("IconSize");
				}
			}
		}

        public ApplicationPluginConstants.ProgrammType ProgrammTypeSelector
        {
            get
            {
                return _programmTypeSelector;
            }
            set
            {
                if (_programmTypeSelector != value)
				{
                    _programmTypeSelector = value;
					RaisePropertyChanged("ProgrammTypeSelector");
				}
            }
        }

		public MessageStatusBar.OperateEnum StatusBarState
		{
			get { return _statusBarState; }
			private set
			{
				if (_statusBarState != value)
				{
					_statusBarState = value;
					RaisePropertyChanged("StatusBarState");
				}
			}
		}

		public FrameworkElement StatusBarMessage
		{
			get { return _statusBarMessage; }
			private set
			{
				if (_statusBarMessage != value)
				{
					_statusBarMessage = value;
					RaisePropertyChanged("StatusBarMessage");
				}
			}
		}

		/// <summary>
		/// Writes ExplorerView with presentation, icon size and type selector as text, plus Retom
		/// state under RetomConfigNew, then lets the base class add its part. FromXElement reads
		/// the same element names back.
		/// </summary>
		protected override XElement ToXElement(XElement xmlRoot)
		{
			XElement explorer = new XElement(XName.Get("ExplorerView"),
				new XElement(XName.Get("Presentation"), Presentation.ToString()),
				new XElement(XName.Get("IconSize"), IconSize.ToString())
			);
			explorer.Add(
				new XElement(XName.Get("ProgrammTypeSelector"), ProgrammTypeSelector.ToString())
			);
			xmlRoot.Add(explorer);
			// Сохранение состояния Redom
			xmlRoot.Add(new XElement(XName.Get("RetomConfigNew"), _retomInfo.XSerialize()));
			return base.ToXElement(xmlRoot);
		}

		/// <summary>
		/// Base state loads first, then the view settings. A value that fails to parse leaves the
		/// current setting unchanged.
		/// </summary>
		protected override void FromXElement(XElement xmlRoot)
		{
			base.FromXElement(xmlRoot);

			XElement xn = xmlRoot.Element(XName.Get("ExplorerView"));
			if (xn != null)
			{
				XElement el = xn.Element(XName.Get("Presentation"));
				ExplorerView.PresentationEnum pe;
				if (el != null && ExplorerView.PresentationEnum.TryParse(el.Value, out pe)) Presentation = pe;
				el = xn.Element(XName.Get("IconSize"));
				if (el != null)
				{
					double iconsize;
					if (Double.TryParse(el.Value, out iconsize)) IconSize = iconsize;
					// A saved 100 or 0.5 becomes 32, while 48 is kept; the check runs only when
					// the element exists.
					if (IconSize < 1 || IconSize > 64) IconSize = 32;
				}
				el = xn.Element(XName.Get("ProgrammTypeSelector"));
				ApplicationPluginConstants.ProgrammType programmType;
				if (el != null && ApplicationPluginConstants.ProgrammType.TryParse(el.Value, out programmType)) ProgrammTypeSelector = programmType;
			}

			// Загрузка состояния Redom
			XElement rtm = xmlRoot.Element(XName.Get("RetomConfigNew"));
			if (rtm != null)
			{
				// LoadValue is forced to true only for this load and is then put back to its
				// earlier value. The Retom configuration is read from the first node inside
				// RetomConfigNew.
				var b = ValueAttribute.LoadValue;
				ValueAttribute.LoadValue = true;
				_retomInfo.FromXElement((XElement)rtm.FirstNode);
				ValueAttribute.LoadValue = b;
			}
		}

		/// <summary>
		/// Hides the base Parent, typed as MainWindow; the cast throws if the base holds some other
		/// kind of window.
		/// </summary>
		public View.MainWindow Parent
		{
			get
			{
				return (View.MainWindow)base.Parent;
			}
			set
			{
				if (Parent != value)
				{
					base.Parent = value;
					RaisePropertyChanged("Parent");
				}
			}
		}

		internal Boolean CheckIsProgrammRunning()
		{
			return Programms.Any(x => x.IsRunning);
		}
		/// <summary>
		/// Returns true at once when nothing runs. Otherwise it asks the user, and on OK it brings
		/// each running program's window forward and asks its process to close its main window. The
		/// result is recomputed at the end, so true means no program is still running. Without a
		/// Parent no question is asked.
		/// </summary>
		internal Boolean CloseAllRunningProgramm()
		{
			if (!CheckIsProgrammRunning()) return true;
			if (Parent != null)
			{
				Parent.Activate();
				String text = (String)Parent.TryFindResource("CloseError");
				String caption = (String)Parent.TryFindResource("CloseError_Title");
				Invoke(() =>
				   {
					   MessageBoxResult messageBoxResult = DranoVan.Windows.Core.MessageBox.Show(
						   Parent,
						   text,
						   caption,
						   MessageBoxButton.OKCancel,
						   MessageBoxImage.Question);
					   if (messageBoxResult == MessageBoxResult.OK)
					   {
						   foreach (var programmItem in Programms.Where(x => x.IsRunning && x.Process != null))
						   {
							   NativeMethods.ShowWindow(programmItem.MainWindowHandle, 1);
							   NativeMethods.ShowWindow(programmItem.MainWindowHandle, 9);

							   NativeMethods.SetForegroundWindow(programmItem.MainWindowHandle);
							   programmItem.Process.CloseMainWindow();
						   }
						   // Up to ten passes, each waiting at most one second on the first
						   // process still running, which bounds the wait at about ten seconds. A
						   // process that exits ends its pass early.
						   for (int i = 0; i < 10; i++)
						   {
							   var running = Programms.Where(x => x.IsRunning && x.Process != null);
							   if (running.Count() <= 0)
								   break;
							   running.First().Process.WaitForExit(1000);
						   }
					   }
				   });
			}
				return !Programms.Any(x => x.IsRunning);
		} 

		/// <summary>
		/// Cancels closing the shell when programs still run after the close attempt, for example
		/// when the user pressed Cancel.
		/// </summary>
		public void MainWindow_Closing(object sender, CancelEventArgs e)
		{
			if (CheckIsProgrammRunning())
				if (!CloseAllRunningProgramm())
					e.Cancel = true;
		}
		#endregion

		#region Templates
		private ObservableCollection<DranoVan.Themes.TemplateListNode> _templateList = null;

		/// <summary>
		/// Шаблоны оформления: стандартный и выбранный из файла (SettingsWindow добавляет новые).
		/// </summary>
		public ObservableCollection<DranoVan.Themes.TemplateListNode> TemplateList
		{
			get
			{
				// Built once. The default entry is marked current when Template is blank or equals
				// DefaultTemplate; otherwise a second entry is named after the file without
				// extension, such as "Dark" for "Dark.xaml".
				if (_templateList == null)
				{
					_templateList = new ObservableCollection<DranoVan.Themes.TemplateListNode>();
					bool isDefault = String.IsNullOrWhiteSpace(Template) || Template == DefaultTemplate;
					_templateList.Add(new DranoVan.Themes.TemplateListNode(isDefault, false, "Default", DefaultTemplate));
					if (!isDefault)
						_templateList.Add(new DranoVan.Themes.TemplateListNode(true, true, Path.GetFileNameWithoutExtension(Template), Template));
				}
				return _templateList;
			}
		}

		public const string DefaultTemplate = "/DranoVan;component/Themes/Generic.xaml";

		/// <summary>
		/// Файл текущего шаблона оформления.
		/// </summary>
		public string Template
		{
			// The value lives in a static member of LocalizationClassBase, so it is shared rather
			// than kept per view model.
			get { return RetBase.Tools.LocalizationClassBase.Template; }
			set
			{
				if (RetBase.Tools.LocalizationClassBase.Template != value)
				{
					RetBase.Tools.LocalizationClassBase.Template = value;
					RaisePropertyChanged("Template");
				}
			}
		}
		#endregion

		#region Retoms

		/// <summary>
		/// Null while disconnected, otherwise the serial numbers of the working Retoms. The
		/// handlers below raise a change notice whenever that set may have changed.
		/// </summary>
		public IEnumerable<int> RetomsSN
		{
			get
			{
				if (!IsConnected) return null;
				return _retomInfo.WorkingRetoms.Select(p => p.RetomSN);
			}
		}

        /// <summary>
        /// Opening or closing a Retom changes the serial list.
        /// </summary>
        protected override void OnRetomEvent(object sender, RetomEventArgs e)
        {
			base.OnRetomEvent(sender, e);
			switch (e.Signal)
			{
				case RetomStatusEnum.Opened:
					{
						RaisePropertyChanged("RetomsSN");
						break;
					}
				case RetomStatusEnum.Closed:
					{
						RaisePropertyChanged("RetomsSN");
						break;
					}
			}
        }

		/// <summary>
		/// An edited serial number or a removed row changes the list too.
		/// </summary>
		protected override void OnInfoChanged(object sender, InfoEventArgs e)
		{
			base.OnInfoChanged(sender, e);

			if (
				(e.InfoChangeType == InfoChangeEventEnum.InfoChanged && e.PropertyName != null && e.PropertyName.Equals("RetomSN")) ||
				e.InfoChangeType == InfoChangeEventEnum.RowRemoved
				)
			{
				RaisePropertyChanged("RetomsSN");
			}
		}
		#endregion

		#region CancelUpdateCommand
		public ICommand CancelUpdateCommand
		{
			get
			{
				if (_cancelUpdateCommand == null)
					_cancelUpdateCommand = new RelayCommand(param => this.CancelUpdate(param), param => this.CanCancelUpdate(param));
				return _cancelUpdateCommand;
			}
		}

		/// <summary>
		/// The abort ends UpdateThread, whose catch returns quietly on ThreadAbortException. The
		/// status bar then passes through Finish with the cancel message and ends in Stoped, all
		/// within one Invoke.
		/// </summary>
		public void CancelUpdate(object parameter)
		{
			if (_updateThread != null) _updateThread.Abort();
			_updateThread = null;
			Invoke(() => { StatusBarState = MessageStatusBar.OperateEnum.Finish; StatusBarMessage = (FrameworkElement)(Application.Current.MainWindow).FindResource("CheckUpdate_Cancel"); StatusBarState = MessageStatusBar.OperateEnum.Stoped; });
		}

		public bool CanCancelUpdate(object parameter)
		{
			return true;
		}

		#endregion
		#region DoUpdateCommand

		public ICommand DoUpdateCommand
		{
			get
			{
				if (_doUpdateCommand == null)
					_doUpdateCommand = new RelayCommand(param => this.DoUpdate(param), param => this.CanDoUpdate(param));
				return _doUpdateCommand;
			}
		}

		/// <summary>
		/// Stops the update thread and closes the main window. The installer registered by
		/// DownloadUpdate starts from the dispatcher's ShutdownFinished event, not from here.
		/// </summary>
		public void DoUpdate(object parameter)
		{
			if (_updateThread != null) _updateThread.Abort();
			_updateThread = null;
			Application.Current.MainWindow.Close();
		}

		public bool CanDoUpdate(object parameter)
		{
			return true;
		}

		#endregion
		#region DownloadUpdateCommand

		public ICommand DownloadUpdateCommand
		{
			get
			{
				if (_downloadUpdateCommand == null)
					_downloadUpdateCommand = new RelayCommand(param => this.DoDownloadUpdate(param), param => this.CanDownloadUpdate(param));
				return _downloadUpdateCommand;
			}
		}

		/// <summary>
		/// Releases the wait in DownloadUpdate when automatic download is off. Calling it earlier
		/// leaves the event set, so that wait returns at once.
		/// </summary>
		public void DoDownloadUpdate(object parameter)
		{
			_doDownloadUpdateEvent.Set();
		}

		public bool CanDownloadUpdate(object parameter)
		{
			return true;
		}
		#endregion

		public ICommand ShellSettingsCommand
		{
			get
			{
				if (_shellSettingsCommand == null)
					_shellSettingsCommand = new RelayCommand(param => this.DoShellSettings(param), param => this.CanShellSettings);
				return _shellSettingsCommand;
			}
		}

		/// <summary>
		/// Shows the settings modally, owned by the shell window; SaveSettings runs after the
		/// dialog closes, however it was closed.
		/// </summary>
		public void DoShellSettings(object parameter)
		{
            View.SettingsWindow settings = new View.SettingsWindow(this);
			settings.Owner = Parent;
			settings.ShowDialog();
			settings.SaveSettings();
		}

		public bool CanShellSettings
		{
			get
			{
				return true;
			}
		}

		#region RunCommand
		public ICommand RunCommand
		{
			get
			{
				if (_runCommand == null)
					_runCommand = new RelayCommand(param => this.DoRun(param), param => this.CanRun(param));
				return _runCommand;
			}
		}

		/// <summary>
		/// Delegates to the item's own RunCommand and ignores anything that is not a ProgrammItem.
		/// </summary>
		public void DoRun(object parameter)
		{
			if (parameter == null) return;
			ProgrammItem item = parameter as ProgrammItem;
			if (item == null) return;
			item.RunCommand.Execute(parameter);
		}

		/// <summary>
		/// Disabled for null, for non-item parameters and for items already running.
		/// </summary>
		public bool CanRun(object parameter)
		{
			if (parameter == null) return false;
			ProgrammItem item = parameter as ProgrammItem;
			if (item == null) return false;
			return !item.IsRunning;
		}
		#endregion

		/// <summary>
		/// Tests the process pointer size, so a 32-bit process on a 64-bit system returns false;
		/// DownloadUpdate checks the OS instead.
		/// </summary>
		public static bool IsRunningOnWin64()
		{
			return IntPtr.Size == 8;
		}

		/// <summary>
		/// Stops the update thread before the base class disposes.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (_updateThread != null) _updateThread.Abort();
			_updateThread = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Probes for a type that exists from .NET Framework 4.5 on.
		/// </summary>
		public static bool IsNet45OrNewer()
		{ return Type.GetType("System.Reflection.ReflectionContext", false) != null; }

		/// <summary>
		/// Counts down about 16 seconds, reads config.xml from the server and compares the server
		/// version of GaltaNex.exe with the entry assembly version. It then either hands over to
		/// DownloadUpdate or shows the latest-version message for 15 seconds. Any failure other
		/// than an abort ends in the error message carrying the exception text.
		/// </summary>
		private void UpdateThread()
		{
			try
			{
				if (String.IsNullOrEmpty(_remoteUri))
					_remoteUri = DefaultServerUri;

				StatusBarState = MessageStatusBar.OperateEnum.Finish;
				// Подождать
				FrameworkElement uicontent = null;
				Invoke(
					() =>
					{
						try
						{
							// FindResource throws when the key is missing, and plain text is used
							// instead.
							uicontent = (FrameworkElement)(Application.Current.MainWindow).FindResource("CheckUpdate");
						}
						catch
						{ uicontent = new TextBlock() { Text = "Check for Updates" }; }
						StatusBarMessage = uicontent;
					}
					);
				Action action = null;

				// The lambda is built once and captures the loop variable itself, not a copy, so
				// each Invoke passes the current count: 15, 14, down to 0, which is 16 ticks one
				// second apart.
				for (int idx = 15; idx >= 0; idx--)
				{
					if (action == null) action = () => { uicontent.DataContext = idx; };
					Invoke(action);
					Thread.Sleep(1000);
				}
				StatusBarState = MessageStatusBar.OperateEnum.Start;

				Invoke(() =>
					{
						StatusBarMessage = (FrameworkElement)(Application.Current.MainWindow).FindResource("CheckUpdate_ConnectTo");
						StatusBarMessage.DataContext = _remoteUri;
					});
				XElement xml = null;
				// The config file address is _remoteUri followed by config.xml. Only the root
				// element is read, and network or parse errors land in the catch below.
				using (WebClient client = new WebClient())
				using (Stream stream = client.OpenRead(_remoteUri + FileUpdateConfig))
				using (XmlReader reader = XmlReader.Create(stream))
				{
					reader.MoveToContent();
					xml = XNode.ReadFrom(reader) as XElement;
				}
				// These exceptions carry readable text to the catch, which shows ex.Message in the
				// status bar.
				if (xml == null) throw new NotImplementedException("Ошибка разбора данных.");

				XElement file = xml.XPathSelectElement(".//File[@Name='GaltaNex.exe']");
				if (file == null) throw new NotImplementedException("Файл GaltaNex.exe не найден.");
				XElement elVersion = file.Element(XName.Get("Version"));
				if (elVersion == null || String.IsNullOrEmpty(elVersion.Value))
					throw new NotImplementedException("Не удалось определить версию.");
				Version version = new Version(elVersion.Value);

                Assembly ass = Assembly.GetEntryAssembly();
				Version sversion = ass.GetName().Version;
				if (sversion != version)
				{
					if (sversion < version)
					{
						// The arguments go as (xml, local, server), so inside DownloadUpdate the
						// parameter version holds the local version and sversion holds the server
						// version.
						DownloadUpdate(xml, sversion, version);
						return;
					}
				}
				else
				{
					Boolean hasFNCFile = false;
					foreach (var fn in Directory.GetFiles(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location)))
					{
						if (hasFNCFile)
						{
							DownloadUpdate(xml, sversion, version);
							return;
						}
					}
				}
				StatusBarState = MessageStatusBar.OperateEnum.Finish;
				Invoke(() =>
					 {
						 StatusBarMessage = (FrameworkElement)(Application.Current.MainWindow).FindResource("CheckUpdate_LastVersionIsIntalled");
					 });
				Thread.Sleep(15000);
				StatusBarState = MessageStatusBar.OperateEnum.Undefined;

			}
			catch (Exception ex)
			{
				// An abort from CancelUpdate, DoUpdate or Dispose ends the thread silently.
				if (ex is ThreadAbortException) return;
				StatusBarState = MessageStatusBar.OperateEnum.Finish;
				Invoke(() =>
					    {
					       StatusBarMessage = (FrameworkElement)(Application.Current.MainWindow).FindResource("CheckUpdate_Error");
					       StatusBarMessage.DataContext = ex.Message;
					    });
			}
		}

		/// <summary>
		/// Runs on the update thread. It picks the installer by OS bitness and keeps it in an
		/// update folder, reusing a cached file whose file version matches the server version.
		/// Otherwise it reads the size, waits for the user or counts down, downloads to a temporary
		/// name, checks the MD5 from config.xml and moves the file into place.
		/// </summary>
		private void DownloadUpdate(XElement doc, Version version, Version sversion)
		{
			String fileName = "RETOMInstall.msi";
			String tempfile = null;

			if (Environment.Is64BitOperatingSystem)
				fileName = "RETOMInstall_x64.msi";

			// The "update" folder sits beside the directory of AppSystemSettingsPath and is
			// created when missing.
			String dirname = Path.GetDirectoryName(this.AppSystemSettingsPath) + "\\update";
			if (!Directory.Exists(dirname)) Directory.CreateDirectory(dirname);

			bool needDownload = true;
			// Если дистрибутив этой версии уже скачан - повторно не скачиваем.
			_filefullpathupdate = String.Format("{0}\\{1}", dirname, fileName);
			if (File.Exists(_filefullpathupdate))
			{
				if (FileVersionInfo.GetVersionInfo(_filefullpathupdate).FileVersion != sversion.ToString())
				{
					File.Delete(_filefullpathupdate);
				}
				else
				{
					needDownload = false;
				}
			}

			String sourcefile = _remoteUri + fileName;

			if (needDownload)
			{
				long iSize;
				Action action = null;
				DownloadProgressChangedEventHandler downloadProgressChangedh = null;
				AsyncCompletedEventHandler downloadFileCompleted = null;
				
				// The response is closed straight away; only ContentLength is kept, to show the
				// size before downloading.
				var url = new Uri(sourcefile);
				var webRequest = (HttpWebRequest)HttpWebRequest.Create(url);
				var webResponse = (HttpWebResponse)webRequest.GetResponse();
				webResponse.Close();
				iSize = webResponse.ContentLength;
				
				StatusBarState = MessageStatusBar.OperateEnum.Finish;

                // With auto download off, the message shows version and size, then the thread
                // blocks until DownloadUpdateCommand signals.
                if (!_isAutoDownloadUpdateEnabled)
				{
					if (action == null)
						action = () =>
						{
							StatusBarMessage = (FrameworkElement)(Application.Current.MainWindow).FindResource("CheckUpdate_NewVersionDownload");
							StatusBarMessage.DataContext = new Tuple<String, long>(sversion.ToString(), iSize);
						};
					Invoke(action);
					if (_doDownloadUpdateEvent != null)
					{
						_doDownloadUpdateEvent.WaitOne();
					}
				}
				else
				{
					if (action == null)
						action = () =>
						{
							StatusBarMessage = (FrameworkElement)(Application.Current.MainWindow).FindResource("CheckUpdate_NewVersion");
							StatusBarMessage.DataContext = new Tuple<String, int>(sversion.ToString(), 15);
						};
					Invoke(action);

					action = null;
					// Uses the same captured-loop-variable countdown as UpdateThread, 16 ticks of
					// one second.
					for (int idx = 15; idx >= 0; idx--)
					{
						if (action == null) action = () => { StatusBarMessage.DataContext = new Tuple<String, int>(sversion.ToString(), idx); };
						Invoke(action);
						Thread.Sleep(1000);
					}
				}
				StatusBarState = MessageStatusBar.OperateEnum.Start;
				Invoke(() =>
				{
					StatusBarMessage = (FrameworkElement)(Application.Current.MainWindow).FindResource("CheckUpdate_Downloading");
					StatusBarMessage.DataContext = 0;
				});

				// The temporary name adds the local version and ".download", for example
				// "RETOMInstall.msi.1.2.0.0.download", so a partial file never carries the
				// installer's final name.
				tempfile = String.Format("{0}.{1}.download", _filefullpathupdate, version.ToString());

				using (WebClient client = new WebClient())
				{
					client.DownloadProgressChanged += downloadProgressChangedh = (object sender, DownloadProgressChangedEventArgs e) =>
					{
						// Example: 512 of 2048 bytes gives 25 percent.
						Double current = Double.Parse(e.BytesReceived.ToString());
						Double total = Double.Parse(e.TotalBytesToReceive.ToString());
						Double percentage = current / total * 100;
						StatusBarState = MessageStatusBar.OperateEnum.Start;
						Invoke(() =>
						{ StatusBarMessage.DataContext = percentage; });
					};
					client.DownloadFileCompleted += downloadFileCompleted = (object sender, AsyncCompletedEventArgs e) =>
					{
						if (e.Error != null || e.Cancelled)
						{
							StatusBarState = MessageStatusBar.OperateEnum.Finish;
							Invoke(() =>
							{
								StatusBarMessage = (FrameworkElement)(Application.Current.MainWindow).FindResource("CheckUpdate_Error");
								StatusBarMessage.DataContext = e.Error != null ? e.Error.Message : "Download cancelled.";
							});
							return;
						}
						// The MD5 element for this installer name comes from the same config.xml.
						// BitConverter.ToString yields uppercase hex pairs joined by hyphens, such
						// as "0A-1B-...", so the config value must use that form to pass the exact
						// comparison.
						XElement xn = doc.XPathSelectElement(String.Format(".//File[@Name='{0}']/MD5", fileName));
						if (xn != null)
						{
							using (var md5 = System.Security.Cryptography.MD5.Create())
							using (var file = File.OpenRead(tempfile))
							{

								var cheksum = md5.ComputeHash(file);
								var pMD5 = BitConverter.ToString(cheksum);

								// Released before File.Move, since the move needs the file free of
								// this open handle.
								file.Close();

								if (pMD5 == xn.Value)
								{
									File.Move(tempfile, _filefullpathupdate);
									

									// msiexec /i runs on the final installer path only after the
									// dispatcher has finished shutting down.
									SplashApplication.Current.Dispatcher.ShutdownFinished += (object sender2, EventArgs e2) =>
									{
										ProcessStartInfo psi = new ProcessStartInfo("msiexec.exe");
										psi.Arguments = String.Format("/i \"{0}\"", _filefullpathupdate);
										psi.UseShellExecute = false;
										psi.CreateNoWindow = true;

										Process p = new Process() { StartInfo = psi };
										p.Start();

									};
								}
								else
								{
									StatusBarState = MessageStatusBar.OperateEnum.Finish;
									Invoke(() =>
									{
										StatusBarMessage = (FrameworkElement)(Application.Current.MainWindow).FindResource("CheckUpdate_Error");
										StatusBarMessage.DataContext = "Download Error: Invalid Checksum.";
									});
									return;
								}
							}
						}
						StatusBarState = MessageStatusBar.OperateEnum.Finish;
						Invoke(() =>
						{
							StatusBarMessage = (FrameworkElement)(Application.Current.MainWindow).FindResource("CheckUpdate_DownloadComplite");
						});
						// Here version is the local version and sversion the server version, which
						// matches the "from ... to" wording.
						Logging.LogWriteLine(String.Format("Starting update from version '{0}' to {1}", version.ToString(), sversion.ToString()), Logging.LogLevelEnum.Info);
					};
					client.DownloadFileAsync(url, tempfile);
				}
			}
		}

		protected override XElement ToGlobalXElement(XElement xmlRoot)
		{
			return base.ToGlobalXElement(xmlRoot);
		}

		protected override void FromGlobalXElement(XElement xmlRoot)
		{
			base.FromGlobalXElement(xmlRoot);
		}

		#region ISpecialDeserialize
		/// <summary>
		/// Adds each old special program through Invoke with type 101 and a weight taken from the
		/// plugin's Index. Nothing is added before Programms has built its collection.
		/// </summary>
		public ISpecialDeserialize SpecialDeserialize(XmlReader reader)
		{
			if (_programms != null)
			{
				OldSpecialPlugin plagin = new OldSpecialPlugin(reader, _retomInfo);
				Invoke(() =>
					{
						_programms.Add(
							new ProgrammItem(plagin)
							{
								PluginVersion = "0.4.0",
								ProgrammType = (ApplicationPluginConstants.ProgrammType)101,
								ProgrammWeight = plagin.Index
							});
					});
			}
			// старый плагин-утилита не имеет настроек и по этому можно возвращать null
			return null;
		}

		public Action<ISpecialDeserialize> AddSpecialProramm
		{
			get
			{
				return _addSpecialProramm;
			}
			set
			{
				if (_addSpecialProramm != value)
				{
					_addSpecialProramm = value;
					RaisePropertyChanged("AddSpecialProramm");
				}
			}
		}

		#endregion


	}



}
