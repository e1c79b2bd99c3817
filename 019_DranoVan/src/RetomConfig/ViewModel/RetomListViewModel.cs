/*
 * Keeps an observable list of devices (_retomList) in step with the info model's WorkingRetoms and
 * AssociatedRetoms, and exposes WPF commands that open wizards to add, edit, associate and
 * re-address devices and to set up GOOSE. Device finder plugins are loaded from *.exe files
 * through MEF and copied into a static list; adding an item to _retomList starts an access check
 * in every such plugin and removing one stops it. A BackgroundWorker loop runs while the view is
 * visible. Each command that opens a dialog or edits the lists first signals that loop to stop,
 * waits for it, and restarts it afterwards. Ping replies from the plugins feed
 * RetomNetStatusDictionary, which the row details of the data grid display.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using QuaneDor.Info.Extensions;
using QuaneDor.Info.Find;
using QuaneDor.Info.ViewModel;
using RetBase;
using RetBase.Log;
using RetBase.NotifyPropertyChanged;
using RetBase.Tools;
using DranoVan.RetomConfig.View.RetomListDialogs;
using DranoVan.Windows.Base;
using DranoVan.Windows.Controls;
using DranoVan.Windows.Core;
using System.Xml.Linq;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.ServiceProcess;
using Barrier = System.Threading.Barrier;

namespace DranoVan.RetomConfig.ViewModel
{
	public class RetomListViewModel : InfoModelViewModel
	{
		#region Константы:
		/// <summary>
		/// Milliseconds between passes of the update loop; also the longest wait for that loop to
		/// stop when the view is hidden.
		/// </summary>
		private const int RetomUpdateInterval = 1000;
		#endregion

		#region Компаненты:
		#region Команды:
		private RelayCommand _showOnlyAvailableCommand;
		private RelayCommand _enableMultiCommand;
		private RelayCommand _associateCommand;
		private RelayCommand _changeAddressCommand;
		private RelayCommand _searchCommand;
		private RelayCommand _addNewRetomWizardCommand;
		private RelayCommand _editRetomWizardCommand;
		private RelayCommand _removeRetomCommand;
		private RelayCommand _removeAllRetomCommand;
		private RelayCommand _settingsGooseCommand;
		private RelayCommand _changeWorkingRetomCommand;
		#endregion
		#endregion

		#region Переменные класса:
		/// <summary>
		/// Handler detached from RetomFind.RetomFindEvent while a wizard or removal runs and
		/// attached again afterwards; Dispose detaches it for good.
		/// </summary>
		private EventHandler<RetomFindEventArg> _findevent;
		/// <summary>
		/// Network status per device GUID, created on the first ping reply for that device and
		/// updated by every later reply.
		/// </summary>
		private Dictionary<Guid, RetomNetStatus> _retomNetStatusDictionary = new Dictionary<Guid, RetomNetStatus>();
		private QuaneDor.Info.Retom _selectedRetom;
		private bool _canSearch = true;
		#endregion

		#region Переменные класса, доступные из таски:
		/// <summary>
		/// The three fields below form a stop protocol: a command sets the stop event, the loop
		/// ends its wait early, sets the stopped event on exit, and the command's WaitOne on that
		/// event returns.
		/// </summary>
		private BackgroundWorker _listUpdateBackgroundWorker;
		/// <summary>
		/// Auto-reset, so the one signal is consumed by the loop's wait and a later run of the
		/// worker does not end at once.
		/// </summary>
		private AutoResetEvent _listUpdateBackgroundWorkerStopEvent = new AutoResetEvent(false);
		private ManualResetEvent _listUpdateBackgroundWorkerStopedEvent = new ManualResetEvent(false);
		private ObservableCollection<QuaneDor.Info.Retom> _retomList = new ObservableCollection<QuaneDor.Info.Retom>();
		/// <summary>
		/// True only while the add wizard is open; the WorkingRetoms change handler then only
		/// raises a change notification and skips channel resets and trimming.
		/// </summary>
		private bool _isWizardActiv = false;
		/// <summary>
		/// Holds the IEC form plugin parts; Dispose releases it.
		/// </summary>
		private CompositionContainer _IECFormContainer;
		#endregion

		#region Конструктор:
		public RetomListViewModel()
		{
			// Subscribed before the finder plugins load so that later Add notifications can reach
			// the plugins through _finderPlugins.
			_retomList.CollectionChanged += _retomList_CollectionChanged;
			MEFFinderPluginLoader();
			MEFPluginLoader();
		}
		#endregion

		#region Обработчики событий:
		/// <summary>
		/// Обработчик события изменения списка ретомов.
		/// </summary>
		/// <param name="sender">Объект, вызвавший событие.</param>
		/// <param name="e">Аргументы события.</param>
		void _retomList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// CanRemoveAllRetomCommand depends on the list count, so every change must make bound
			// buttons re-query it.
			if (_removeAllRetomCommand != null)
				_removeAllRetomCommand.RaiseCanExecuteChanged();

			// Only Add and Remove are handled; the Reset raised by Clear in DoRemoveAllRetom calls
			// neither StartCheckAccessRetom nor StopCheckAccessRetom.
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Remove:
					// The guard tests the instance FinderPlugins property, while the loop uses the
					// static _finderPlugins copy made at the end of MEFFinderPluginLoader.
					if (RetBase.Tools.DesignMode.IsInDesignMode || FinderPlugins == null)
						break;
					foreach (QuaneDor.Info.Retom retom in e.OldItems)
						if (retom != null && _finderPlugins != null)
							foreach (IRetomFinderClient plugin in _finderPlugins)
								plugin.StopCheckAccessRetom(retom);
					// Removed devices: every finder plugin stops its access check for each of
					// them.
					break;
				case NotifyCollectionChangedAction.Add:
					if (RetBase.Tools.DesignMode.IsInDesignMode || FinderPlugins == null)
						break;
					foreach (QuaneDor.Info.Retom retom in e.NewItems)
						if (retom != null && _finderPlugins != null)
							foreach (IRetomFinderClient plugin in _finderPlugins)
								plugin.StartCheckAccessRetom(retom);
					// Added devices: every finder plugin starts an access check for each of them,
					// and the plugin reports results back through
					// OnCheckAccessRetomResultCommandResive.
					break;
			}
		}
		#endregion

		#region Методы класса:
		/// <summary>
		/// Calls the base first, then removes this object's subscriptions so the static find event
		/// and the list stop calling into it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			//Отстегиваем событие поиска ретомов
			RetomFind.RetomFindEvent -= _findevent;

			//Отстегиваем коллекцию от события
			_retomList.CollectionChanged -= _retomList_CollectionChanged;

			//Если есть плагины ивозовов IEC форм - удаляем
			if (_IECFormContainer != null)
			{
				// Disposing the container releases the parts it composed from IECFormModule.dll;
				// the field is cleared so a later null check skips it.
				_IECFormContainer.Dispose();
				_IECFormContainer = null;
			}
		}
		#endregion

		#region Доступные из вне(bind):
		#region Свойства:
		private bool _showOnlyAvailable;
		/// <summary>
		/// Filter flag read by the RetomList getter; ShowOnlyAvailableCommand raises the RetomList
		/// change that makes views re-read it.
		/// </summary>
		public bool ShowOnlyAvailable
		{
			get { return _showOnlyAvailable; }
			set
			{
				if (_showOnlyAvailable != value)
				{
					_showOnlyAvailable = value;
					RaisePropertyChanged("ShowOnlyAvailable");
				}
			}
		}

		/// <summary>
		/// Setting the model turns multi mode on if it already holds more than one working device,
		/// merges its working devices into _retomList and attaches a handler that keeps the list,
		/// the master device and the virtual channels consistent.
		/// </summary>
		[NoMagic]
		public override IInfo InfoModel
		{
			get
			{
				return base.InfoModel;
			}
			set
			{
				if (value != null && value.WorkingRetoms != null && value.WorkingRetoms.Count > 1)
					EnableMultiRetom = true;
				// _retominfomodel is checked only after the base setter has run.
				base.InfoModel = value;
				if (_retominfomodel != null)
				{
					// Merge by serial number and type: a working device is added to _retomList
					// only if no entry with the same pair exists, so re-setting the same model
					// adds nothing.
					foreach (var retom in _retominfomodel.WorkingRetoms)
					{
						var thisRetoms = _retomList.Where(p => (p.RetomSN == retom.RetomSN && p.Type == retom.Type));
						if (thisRetoms.Count() == 0)
							_retomList.Add(retom);
					}
					((INotifyCollectionChanged)_retominfomodel.WorkingRetoms).CollectionChanged += (object sender, NotifyCollectionChangedEventArgs e) =>
					{
						// A handler is attached on each assignment of InfoModel; it first turns
						// multi mode on when the data is loaded and more than one device is
						// working.
						if (RetomConfigViewModel.IsLoadData && _retominfomodel.WorkingRetoms.Count > 1)
							EnableMultiRetom = true;
						// Set to true and not changed in this handler, so each added device gets
						// its channels reset and each removal deletes emptied virtual channels.
						bool resetChanels = true;
						foreach (var retom in _retominfomodel.WorkingRetoms)
						{
							// A working device that is not in the list as that exact instance
							// replaces any entry with the same type and serial, so the list holds
							// the model's instance.
							if (!_retomList.Contains(retom))
							{
								if (_retomList.Any(x => x.Type == retom.Type && x.RetomSN == retom.RetomSN))
									foreach (var oldRetom in _retomList.Where(x => x.Type == retom.Type && x.RetomSN == retom.RetomSN).ToArray())
										_retomList.Remove(oldRetom);
								_retomList.Add(retom);
							}
						}
						// While the view is hidden or the add wizard is open, only the change
						// notification is raised; channel resets and single-mode trimming wait for
						// a later change.
						if ((Parent is FrameworkElement && !((FrameworkElement)Parent).IsVisible) || _isWizardActiv)
						{
							RaisePropertyChanged("WorkingRetoms");
							return;
						}
						// Each new device is added to WorkingRetoms again if no entry has its
						// GUID, then its virtual analog and digital inputs and outputs are reset
						// to defaults.
						if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null)
						{
							foreach (QuaneDor.Info.Retom retom in e.NewItems)
							{
								if (_retominfomodel.WorkingRetoms.Where(p => p.GUID == retom.GUID).Count() < 1)
									_retominfomodel.WorkingRetoms.Add(retom);
								if (resetChanels)
								{
									InfoDefaultExtensions.ResetVirtualAnalogOutputsToDefault(retom, _retominfomodel, false);
									InfoDefaultExtensions.ResetVirtualAnalogInputsToDefault(retom, _retominfomodel);
									InfoDefaultExtensions.ResetVirtualDigitalInputsToDefault(retom, _retominfomodel);
									InfoDefaultExtensions.ResetVirtualDigitalOutputsToDefault(retom, _retominfomodel);
								}
								else if (_retominfomodel.Master == null)
									_retominfomodel.Master = WorkingRetoms.First();
							}
							// Single mode keeps only the last new item. The removal is posted
							// through _uiFactory so the collection is not changed inside its own
							// change notification; e.g. working [A], B added, then A is removed,
							// and that removal comes back through the Remove branch below.
							if (EnableMultiRetom == false && e.NewItems.Count > 0)
							{
								_uiFactory.StartNew(() =>
								{
									QuaneDor.Info.Retom workingRetom = e.NewItems[e.NewItems.Count - 1] as QuaneDor.Info.Retom;
									if (workingRetom != null)
										foreach (var oldRetom in _retominfomodel.WorkingRetoms.Where(x => x != workingRetom).ToArray())
											_retominfomodel.WorkingRetoms.Remove(oldRetom);
								});
							}
						}
						// For each removed device: delete its channels from the model's virtual
						// channel lists, drop it from the working list and move the master role if
						// it held it.
						if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems != null)
						{
							foreach (QuaneDor.Info.Retom retom in e.OldItems)
							{
								if (_retominfomodel.WorkingRetoms.Where(p => p.GUID == retom.GUID).Count() > 0)
									_retominfomodel.WorkingRetoms.Remove(retom);
								InfoDefaultExtensions.DeleteRetomChanels(_retominfomodel.VirtualAnalogOutputChanels, retom.RetomAnalogOutputChanels, SourceTypeEnum.All, resetChanels);
								InfoDefaultExtensions.DeleteRetomChanels(_retominfomodel.VirtualAnalogInputChanels, retom.RetomAnalogInputChanels, resetChanels);
								InfoDefaultExtensions.DeleteRetomChanels(_retominfomodel.VirtualDigitalInputs, retom.RetomDigitalInputs, resetChanels);
								InfoDefaultExtensions.DeleteRetomChanels(_retominfomodel.VirtualDigitalOutputs, retom.RetomDigitalOutputs, resetChanels);
								InfoExtensions.RemoveWorkingRetom(_retominfomodel, retom);
								// Master moves to the first remaining working device or becomes
								// null; e.g. working [A,B,C] with master B, removing B makes A the
								// master.
								if (_retominfomodel.Master == null || retom.GUID == _retominfomodel.Master.GUID)
								{
									if (WorkingRetoms.Count > 0)
										_retominfomodel.Master = WorkingRetoms.First();
									else
										_retominfomodel.Master = null;
								}
							}
							// Virtual channels left with no device channels are deleted. Each loop
							// runs backward so RemoveAt does not shift indexes that are still to
							// be visited.
							if (resetChanels)
							{
								for (int i = _retominfomodel.VirtualAnalogOutputChanels.Count - 1; i >= 0; i--)
									if (((VirtualAnalogOutputInfo)_retominfomodel.VirtualAnalogOutputChanels[i]).Count == 0)
										_retominfomodel.VirtualAnalogOutputChanels.RemoveAt(i);
								for (int i = _retominfomodel.VirtualAnalogInputChanels.Count - 1; i >= 0; i--)
									if (((VirtualAnalogInputInfo)_retominfomodel.VirtualAnalogInputChanels[i]).Count == 0)
										_retominfomodel.VirtualAnalogInputChanels.RemoveAt(i);
								for (int i = _retominfomodel.VirtualDigitalInputs.Count - 1; i >= 0; i--)
									if (((VirtualDigitalInputInfo)_retominfomodel.VirtualDigitalInputs[i]).Childs.Count == 0)
										_retominfomodel.VirtualDigitalInputs.RemoveAt(i);
								for (int i = _retominfomodel.VirtualDigitalOutputs.Count - 1; i >= 0; i--)
									if (((VirtualDigitalOutputInfo)_retominfomodel.VirtualDigitalOutputs[i]).Childs.Count == 0)
										_retominfomodel.VirtualDigitalOutputs.RemoveAt(i);
								// Aux DC entries are deleted only when they are
								// VirtualAnalogOutputInfo with a count of zero; entries of any
								// other type stay.
								for (int i = _retominfomodel.VirtualAuxDCChanels.Count - 1; i >= 0; i--)
									if (_retominfomodel.VirtualAuxDCChanels[i] is VirtualAnalogOutputInfo
										&& ((VirtualAnalogOutputInfo)_retominfomodel.VirtualAuxDCChanels[i]).Count == 0)
										_retominfomodel.VirtualAuxDCChanels.RemoveAt(i);
							}
						}
						// Raised on every path that reaches the end, so views bound to
						// WorkingRetoms refresh even when nothing was reset.
						RaisePropertyChanged("WorkingRetoms");
					};
				}
			}
		}
		#endregion

		#region Команды:
		#region DoShowOnlyAvailable
		/// <summary>
		/// Created lazily on first access and then reused, so every binding gets the same command
		/// instance; the other command properties follow the same pattern.
		/// </summary>
		public ICommand ShowOnlyAvailableCommand
		{
			get
			{
				if (_showOnlyAvailableCommand == null)
				{
					_showOnlyAvailableCommand = new RelayCommand(
						param => DoShowOnlyAvailable(param),
						param => CanShowOnlyAvailable(param)
					);
				}
				return _showOnlyAvailableCommand;
			}
		}
		/// <summary>
		/// Выполнить ShowOnlyAvailable.
		/// </summary>
		/// <param name="parameter">параметр.</param>
		public void DoShowOnlyAvailable(object parameter)
		{
			// The filter is applied in the RetomList getter, so raising its change is enough to
			// show or hide unassociated devices.
			RaisePropertyChanged("RetomList");
		}

		/// <summary>
		/// Проверка, можно ли выполнить ShowOnlyAvailable.
		/// </summary>
		/// <param name="parameter">параметр.</param>
		/// <returns>Признак возможности выполнения.</returns>
		public bool CanShowOnlyAvailable(object parameter)
		{
			return true;
		}
		#endregion

		#region EnableMultiRetom
		private bool _enableMulti;
		/// <summary>
		/// Allows more than one working device at a time; setting it to false does not trim the
		/// list, DoEnableMultiRetomCommand does.
		/// </summary>
		public bool EnableMultiRetom
		{
			get
			{
				return _enableMulti;
			}
			set
			{
				if (_enableMulti != value)
				{
					_enableMulti = value;
					RaisePropertyChanged("EnableMultiRetom");
				}
			}
		}

		public ICommand EnableMultiRetomCommand
		{
			get
			{
				if (_enableMultiCommand == null)
				{
					_enableMultiCommand = new RelayCommand(
						param => DoEnableMultiRetomCommand(param),
						param => CanEnableMultiRetomCommand(param)
					);
				}
				return _enableMultiCommand;
			}
		}
		/// <summary>
		/// Выполнить DoEnableMultiRetomCommand.
		/// </summary>
		/// <param name="parameter">параметр.</param>
		public void DoEnableMultiRetomCommand(object parameter)
		{
			// When multi mode is off, working devices are removed from the end until one is left;
			// e.g. [A,B,C] becomes [A]. Each removal passes through the model's change handler.
			RaisePropertyChanged("RetomList");
			if (EnableMultiRetom == false && WorkingRetoms.Count > 1)
				while (WorkingRetoms.Count > 1)
					WorkingRetoms.RemoveAt(WorkingRetoms.Count - 1);
		}

		/// <summary>
		/// Проверка, можно ли выполнить EnableMultiRetomCommand.
		/// </summary>
		/// <param name="parameter">параметр.</param>
		/// <returns>Признак возможности выполнения.</returns>
		public bool CanEnableMultiRetomCommand(object parameter)
		{
			return true;
		}
		#endregion
		#region SettingsGooseCommand
		/// <summary>
		/// The parameter is cast to a device; anything else becomes null and the command is
		/// disabled.
		/// </summary>
		public ICommand SettingsGooseCommand
		{
			get
			{
				if (_settingsGooseCommand == null)
				{
					_settingsGooseCommand = new RelayCommand(
						param => DoSettingsGooseCommand(param as QuaneDor.Info.Retom),
						param => CanSettingsGooseCommand(param as QuaneDor.Info.Retom)
					);
				}
				return _settingsGooseCommand;
			}
		}
		/// <summary>
		/// Выполнить SettingsGooseCommand.
		/// </summary>
		/// <param name="retom">РЕТОМ</param>
		private void DoSettingsGooseCommand(QuaneDor.Info.Retom retom)
		{
			if (retom == null)
				return;
			// The plugin receives the device as an XML string with type number, serial and IP
			// address; the two version attributes are left empty.
			XElement xdoc = new XElement("Retom",
				new XAttribute("Type", ((int)(retom.Type)).ToString()),
				  new XAttribute("SN", retom.RetomSN.ToString()),
				  new XAttribute("IP", retom.Communication.NET_IPAddress.ToString()),
				  new XAttribute("ProgVersion", ""),
				  new XAttribute("EmbeddedProgVersion", "")
				);
			// Loads the IEC form plugin on demand; if composition fails, Plugins becomes empty and
			// the dialog is not shown.
			if (Plugins == null)
				MEFPluginLoader();
			if (Plugins.Count() > 0)
			{
				// Only the first plugin found is used, and the call returns when its dialog
				// closes.
				Plugins.First().ShowDialog(xdoc.ToString());
				// The first time GOOSE is set up for a device it is enabled, and the device's
				// virtual digital inputs and outputs are reset to defaults.
				if (retom.IsGooseEnabled == false)
				{
					retom.IsGooseEnabled = true;
					InfoDefaultExtensions.ResetVirtualDigitalInputsToDefault(retom, _retominfomodel);
					InfoDefaultExtensions.ResetVirtualDigitalOutputsToDefault(retom, _retominfomodel);
				}
			}
		}

		/// <summary>
		/// Проверка, можно ли выполнить SettingsGooseCommand.
		/// </summary>
		/// <param name="retom">РЕТОМ.</param>
		/// <returns>Признак возможности выполнения.</returns>
		private bool CanSettingsGooseCommand(QuaneDor.Info.Retom retom)
		{
			// Plugin loading is retried while none are present, so the check can succeed once the
			// DLL appears in the working directory.
			if (retom == null)
				return false;
			if (Plugins == null || Plugins.Count() == 0)
				MEFPluginLoader();
			if (Plugins.Count() == 0)
				return false;
			// GOOSE settings are offered only for the 54, 62 and 71 types; listed and unlisted
			// other types give false.
			switch (retom.Type)
			{
				case RetomTypeEnum.Retom51:
				case RetomTypeEnum.Retom52:
				case RetomTypeEnum.Retom61:
					return false;
				case RetomTypeEnum.Retom54:
					return true;
				case RetomTypeEnum.Retom62:
					return true;
				case RetomTypeEnum.Retom71:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Composes this object from a catalog of just IECFormModule.dll in the current directory,
		/// filling Plugins; the new container replaces the reference in _IECFormContainer.
		/// </summary>
		public void MEFPluginLoader()
		{
			DirectoryCatalog directoryCatalog = new DirectoryCatalog(".", "IECFormModule.dll");
			_IECFormContainer = new CompositionContainer(directoryCatalog);
			CompositionBatch batch = new CompositionBatch();
			AttributedModelServices.AddPart(batch, this);
			try
			{
				_IECFormContainer.Compose(batch);
			}
			catch (Exception)
			{
				// An empty sequence instead of null lets the Count() calls in the GOOSE methods
				// run after a failed composition.
				Plugins = Enumerable.Empty<IIECFormModule>();
			}
		}

		/// <summary>
		/// Плагин.
		/// </summary>
		[ImportMany(typeof(IIECFormModule))]
		private IEnumerable<IIECFormModule> Plugins { get; set; }
		#endregion

		#region CheckRetomList
		/// <summary>
		/// Called once per pass of the background update loop.
		/// </summary>
		public void CheckRetomList()
		{
		}
		#endregion

		#region SearchRetom
		#region SearchCommand
		/// <summary>
		/// Enabled state comes from CanSearch; its setter raises the property change.
		/// </summary>
		public ICommand SearchCommand
		{
			get
			{
				if (_searchCommand == null)
				{
					_searchCommand = new RelayCommand(
						param => DoSearch(param),
						param => CanSearch
					);
				}
				return _searchCommand;
			}
		}
		/// <summary>
		/// Выполнить SearchCommand.
		/// </summary>
		/// <param name="parameter">параметр.</param>
		public void DoSearch(object parameter)
		{
		}
		public bool CanSearch
		{
			get { return _canSearch; }
			private set
			{
				if (_canSearch != value)
				{
					_canSearch = value;
					RaisePropertyChanged("CanSearch");
				}
			}
		}
		#endregion
		#endregion

		#region Ассоциировать РЕТОМ с программой
		#region ASSOCIATE
		/// <summary>
		/// Available only for devices connected over the network.
		/// </summary>
		public ICommand AssociateCommand
		{
			get
			{
				if (_associateCommand == null)
				{
					_associateCommand = new RelayCommand(
						param => DoAssociate(param),
						param => CanAssociate(param)
					);
				}
				return _associateCommand;
			}
		}


		/// <summary>
		/// Ассоциировать РЕТОМ с программой.
		/// </summary>
		/// <param name="parameter">Параметр команды - РЕТОМ.</param>
		public bool DoAssociate(object parameter)
		{
			// Returns true if the association wizard or the address wizard was shown, false for a
			// null or non-network device or when the device was not found.
			QuaneDor.Info.Retom retom = parameter as QuaneDor.Info.Retom;
			if (retom == null)
				return false;
			if (retom.Communication.ConnectionType != ConnectTypeEnum.NET)
				return false;
			// Stops the update loop and blocks until it reports stopped, so it does not run while
			// dialogs are open.
			if (ListUpdateBackgroundWorker != null && _listUpdateBackgroundWorker.IsBusy)
			{
				_listUpdateBackgroundWorkerStopEvent.Set();
				_listUpdateBackgroundWorkerStopedEvent.WaitOne();
			}

			// Walks up the logical parents to the root element so the dialog can be owned by the
			// top window.
			FrameworkElement parentWindow = null;
			if (Parent is FrameworkElement)
			{
				parentWindow = Parent as FrameworkElement;
				while (parentWindow.Parent != null)
					parentWindow = parentWindow.Parent as FrameworkElement;
			}
			// Up to three pings with a 500 ms timeout each; the first success opens the
			// association wizard and returns true. This path returns without restarting the update
			// worker.
			Ping ip = new Ping();
			for (int i = 0; i < 3; i++)
			{
				var replyInitial = ip.Send(retom.Communication.NET_IPAddress, 500);
				if (replyInitial.Status == IPStatus.Success)
				{
					AssociateWisard associateWisard = new AssociateWisard(retom);
					associateWisard.Owner = parentWindow as Window;
					associateWisard.WindowStartupLocation = (parentWindow is Window) ? System.Windows.WindowStartupLocation.CenterOwner : System.Windows.WindowStartupLocation.CenterScreen;
					associateWisard.ShowDialog();
					return true;
				}
			}
			// Ping failed, so the finder plugins search the network instead. Barrier rounds keep
			// the search worker in step: with two plugins there are three participants, and a
			// round ends when both plugins report completion and the worker signals.
			ManualResetEvent compliteFindEvent = new ManualResetEvent(false);
			bool IsRetomFind = false;
			Barrier barrier = new Barrier(0, b => { Console.WriteLine("Post-Phase action: count={0}, phase={1}", FinderPlugins.Count(), b.CurrentPhaseNumber); });
			// Runs on plugin threads; the flag is set under the lock when a reply matches the
			// device by serial number and type.
			EventHandler<RetomSearchEventHandlerArg> RetomFindEvent = (object s2, RetomSearchEventHandlerArg e2) =>
			{
				lock (this)
				{
					if (e2.RetomReplay.RetomSN == retom.RetomSN && e2.RetomReplay.Type == retom.Type)
						IsRetomFind = true;
				}
			};
			// Each plugin's completion signals the barrier, so SignalAndWait blocks the plugin's
			// thread until the round ends.
			EventHandler RetomFindCompliteEvent = (object sender, EventArgs e) =>
			{
				compliteFindEvent.Set();
				barrier.SignalAndWait();
			};
			// The localized text comes from the parent's resources, with a built-in fallback when
			// it is missing or empty.
			string messageTXT = null;
			if (Parent is FrameworkElement)
			{
				messageTXT = ((FrameworkElement)Parent).TryFindResource("BaseWizard_FindRetom_Waite") as string;
			}
			if (String.IsNullOrEmpty(messageTXT))
				messageTXT = "Идет поиск РЕТОМа.";
			// The waiting popup is shown modally below; the worker thread closes it through the
			// Dispatcher when the search ends.
			var waitingPopupWindow = DranoVan.Windows.Controls.WaitingPopup.ShowMessage(Parent as Window, messageTXT);

			// Runs up to five search rounds and leaves early once the device is found; handlers
			// and barrier participants are added before the first round and removed after the
			// last.
			Thread findWorker = new Thread(delegate()
			{
				MEFFinderPluginLoader();
				foreach (var plugin in FinderPlugins)
				{
					plugin.OnRetomSearchMessageResive += new EventHandler<RetomSearchEventHandlerArg>(RetomFindEvent);
					plugin.OnSearchComplite += new EventHandler(RetomFindCompliteEvent);
					barrier.AddParticipant();
				}
				barrier.AddParticipant();
				for (int i = 0; i < 5; i++)
				{
					foreach (IRetomFinderClient plugin in FinderPlugins)
						plugin.StartSearchRetoms();
					barrier.SignalAndWait();
					if (IsRetomFind)
						break;
				}
				// The worker leaves the barrier before the plugins do, and each plugin's handlers
				// are detached as its participant is removed.
				barrier.RemoveParticipant();
				foreach (var plugin in FinderPlugins)
				{
					plugin.OnRetomSearchMessageResive -= new EventHandler<RetomSearchEventHandlerArg>(RetomFindEvent);
					plugin.OnSearchComplite -= new EventHandler(RetomFindCompliteEvent);
					barrier.RemoveParticipant();
				}
				this.Dispatcher.BeginInvoke(new Action(() =>
				{
					waitingPopupWindow.Close();
				}), null);
			});
			findWorker.Start();
			// Blocks until the popup closes; the worker is aborted if it is still running when
			// ShowDialog returns.
			waitingPopupWindow.ShowDialog();
			if (findWorker.IsAlive)
				findWorker.Abort();

			// Found by search but not by ping: open the address wizard so its network settings can
			// be changed. DoChangeAddress starts the update worker again itself.
			if (IsRetomFind == true)
			{
				DoChangeAddress(retom);
				if (ListUpdateBackgroundWorker != null && _listUpdateBackgroundWorker.IsBusy == false)
					_listUpdateBackgroundWorker.RunWorkerAsync();
				return true;
			}

			// Error title and body also come from resources, with built-in fallbacks.
			string errorMessageTXT = null;
			string errorMessageBodyTXT = null;
			if (Parent is FrameworkElement)
			{
				errorMessageTXT = ((FrameworkElement)Parent).TryFindResource("BaseWizard_Error") as string;
				errorMessageBodyTXT = ((FrameworkElement)Parent).TryFindResource("BaseWizard_Error_RetomInUnreachable") as string;
			}
			if (String.IsNullOrEmpty(errorMessageTXT))
				errorMessageTXT = "Ошибка";
			if (String.IsNullOrEmpty(errorMessageBodyTXT))
				errorMessageBodyTXT = "РЕТОМ не отвечает на запросы. \nВозможно прибор выключен или нет сетевого подключения.";
			DranoVan.Windows.Core.MessageBox.Show(
				(Parent is FrameworkElement) ? Window.GetWindow(Parent as FrameworkElement) : null,
				errorMessageBodyTXT,
				errorMessageTXT,
				MessageBoxButton.OK,
				MessageBoxImage.Error);
			// Not found: after the error box the update worker is restarted and false is returned.
			if (ListUpdateBackgroundWorker != null && _listUpdateBackgroundWorker.IsBusy == false)
				_listUpdateBackgroundWorker.RunWorkerAsync();
			return false;
		}

		/// <summary>
		/// Проверка, можно ли выполнить AssociateCommand.
		/// </summary>
		/// <param name="parameter">Параметр команды - РЕТОМ.</param>
		/// <returns>Признак возможности выполнения.</returns>
		public bool CanAssociate(object parameter)
		{
			// Same rule as DoAssociate's early checks: only a non-null network device.
			QuaneDor.Info.Retom retom = parameter as QuaneDor.Info.Retom;
			if (retom == null)
				return false;
			if (retom.Communication.ConnectionType != ConnectTypeEnum.NET)
				return false;
			else
				return true;
		}
		#endregion
		#endregion

		#region Изменение настроек сети РЕТОМа
		#region ChangeAddressCommand
		/// <summary>
		/// Enabled only for network devices; SelectedRetom's setter refreshes its state.
		/// </summary>
		public ICommand ChangeAddressCommand
		{
			get
			{
				if (_changeAddressCommand == null)
				{
					_changeAddressCommand = new RelayCommand(
						param => DoChangeAddress(param),
						param => CanChangeAddress(param)
					);
				}
				return _changeAddressCommand;
			}
		}
		/// <summary>
		/// Выполнить ChangeAddress.
		/// </summary>
		/// <param name="parameter">параметр.</param>
		public void DoChangeAddress(object parameter)
		{
			QuaneDor.Info.Retom retom = parameter as QuaneDor.Info.Retom;
			if (retom == null)
				return;
			if (retom.Communication.ConnectionType != ConnectTypeEnum.NET)
				return;
			// Same stop-and-wait step as in DoAssociate, so the loop is paused while the wizard is
			// open.
			if (ListUpdateBackgroundWorker != null && _listUpdateBackgroundWorker.IsBusy)
			{
				_listUpdateBackgroundWorkerStopEvent.Set();
				_listUpdateBackgroundWorkerStopedEvent.WaitOne();
			}
			// Always true here, because a null cast already returned above.
			if (parameter is QuaneDor.Info.Retom)
			{
				ChangeAddressWizard wizard = new ChangeAddressWizard(parameter as QuaneDor.Info.Retom);
				wizard.WindowStartupLocation = WindowStartupLocation.CenterScreen;

				// The wizard is centered on the top window when the root parent is a Window, and
				// on the screen otherwise.
				if (Parent is FrameworkElement)
				{
					FrameworkElement parent = Parent as FrameworkElement;
					while (parent.Parent != null)
						parent = parent.Parent as FrameworkElement;
					if (parent is Window)
					{
						wizard.Owner = parent as Window;
						wizard.WindowStartupLocation = WindowStartupLocation.CenterOwner;
					}
				}
				wizard.ShowDialog();
			}
			// The worker is restarted only if it is not already running; the IsBusy check avoids
			// the exception RunWorkerAsync throws on a busy worker.
			if (ListUpdateBackgroundWorker != null && _listUpdateBackgroundWorker.IsBusy == false)
				_listUpdateBackgroundWorker.RunWorkerAsync();
		}

		/// <summary>
		/// Проверка, можно ли выполнить ChangeAddress.
		/// </summary>
		/// <param name="parameter">параметр.</param>
		/// <returns>Признак возможности выполнения.</returns>
		public bool CanChangeAddress(object parameter)
		{
			QuaneDor.Info.Retom retom = parameter as QuaneDor.Info.Retom;
			if (retom == null)
				return false;
			if (retom.Communication.ConnectionType != ConnectTypeEnum.NET)
				return false;
			else
				return true;
		}
		#endregion
		#endregion

		#region Действия с РЕТОМами
		#region AddNewRetomWizardCommand
		/// <summary>
		/// Always enabled; the parameter selects edit, manual or automatic mode of the add wizard.
		/// </summary>
		public ICommand AddNewRetomWizardCommand
		{
			get
			{
				if (_addNewRetomWizardCommand == null)
				{
					_addNewRetomWizardCommand = new RelayCommand(param => DoAddNewRetomWizard(param), param => CanAddNewRetomWizardCommand(param));
				}
				return _addNewRetomWizardCommand;
			}
		}
		/// <summary>
		/// Выполнить AddNewRetomWizard.
		/// </summary>
		/// <param name="parameter">параметр.</param>
		public void DoAddNewRetomWizard(object parameter)
		{
			if (ListUpdateBackgroundWorker != null && _listUpdateBackgroundWorker.IsBusy)
			{
				_listUpdateBackgroundWorkerStopEvent.Set();
				_listUpdateBackgroundWorkerStopedEvent.WaitOne();
			}
			// The find event is detached for the whole time the wizard is open and attached again
			// after it.
			RetomFind.RetomFindEvent -= _findevent;
			_isWizardActiv = true;
			QuaneDor.Info.Retom retom = parameter as QuaneDor.Info.Retom;

			bool isManual = false;
			// The string "manual" in any letter case selects manual entry; any other non-device
			// parameter gives the automatic wizard.
			if (parameter is string && ((string)parameter).ToLower().Equals("manual"))
				isManual = true;

			AddNewRetomWizard wizard = null;
			if (retom != null)
				wizard = new AddNewRetomWizard(retom);
			else
				wizard = new AddNewRetomWizard(isManual, WorkingRetoms, _retominfomodel);
			// Snapshot taken before the dialog, so the duplicate check compares against the list
			// as it was before the wizard opened.
			var oldRetomList = _retomList.ToList();
			QuaneDor.Info.Retom newRetom = wizard.ShowDialog();
			if (newRetom != null && retom == null)
			{
				var thisRetoms = oldRetomList.Where(p => (p.RetomSN == newRetom.RetomSN && p.Type == newRetom.Type));
				if (thisRetoms.Count() == 0)
				{
					if (!_retomList.Contains(newRetom))
						_retomList.Add(newRetom);
					// When the wizard replaces a device, the old one leaves the associated list
					// and _retomList; the removal from _retomList stops its access check.
					if (wizard.ReplaceRetom != null)
					{
						_retominfomodel.AssociatedRetoms.Remove(wizard.ReplaceRetom);
						_retomList.Remove(wizard.ReplaceRetom);
					}
					// IsAssociated true or null counts as associated; the device is added only if
					// no entry has its GUID.
					if (newRetom.Communication.IsAssociated == true || newRetom.Communication.IsAssociated == null)
						if (!_retominfomodel.AssociatedRetoms.Any(x => x.GUID.Equals(newRetom.GUID)))
							_retominfomodel.AssociatedRetoms.Add(newRetom);
					// While _isWizardActiv is still true, the model's change handler only raises a
					// notification for this addition.
					if (!_retominfomodel.WorkingRetoms.Any(x => x.GUID.Equals(newRetom.GUID)))
						_retominfomodel.WorkingRetoms.Add(newRetom);
				}
			}
			_isWizardActiv = false;
			// Single mode keeps only the last working device; e.g. [A,B] becomes [B]. These
			// removals run after the wizard flag is cleared, so the handler deletes the channels
			// of the removed devices.
			if (EnableMultiRetom == false)
				foreach (var oldRetom in _retominfomodel.WorkingRetoms.Where(x => x != _retominfomodel.WorkingRetoms.Last()).ToArray())
					_retominfomodel.WorkingRetoms.Remove(oldRetom);
			RetomFind.RetomFindEvent += _findevent;
			if (ListUpdateBackgroundWorker != null && _listUpdateBackgroundWorker.IsBusy == false)
				_listUpdateBackgroundWorker.RunWorkerAsync();
		}

		/// <summary>
		/// Проверка, можно ли выполнить AddNewRetomWizardCommand.
		/// </summary>
		/// <param name="parameter">параметр.</param>
		/// <returns>Признак возможности выполнения.</returns>
		public bool CanAddNewRetomWizardCommand(object parameter)
		{
			return true;
		}
		#endregion

		#region ChangeWorkingRetomCommand
		/// <summary>
		/// Toggles a device's membership in WorkingRetoms; the model's change handler does the
		/// channel work.
		/// </summary>
		public ICommand ChangeWorkingRetomCommand
		{
			get
			{
				if (_changeWorkingRetomCommand == null)
				{
					_changeWorkingRetomCommand = new RelayCommand(
						param => DoChangeWorkingRetomCommand(param)
					);
				}
				return _changeWorkingRetomCommand;
			}
		}
		private void DoChangeWorkingRetomCommand(object param)
		{
			QuaneDor.Info.Retom retom = param as QuaneDor.Info.Retom;
			if (retom == null)
				return;
			// The root element is used as the owner of the confirmation box; it is null when
			// Parent is not a FrameworkElement.
			var parentWindow = Parent as FrameworkElement;
			if (Parent is FrameworkElement)
				while (parentWindow.Parent != null)
					parentWindow = parentWindow.Parent as FrameworkElement;
			// A device that is already working is removed without asking.
			if (_retominfomodel.WorkingRetoms.Contains(retom))
			{
				_retominfomodel.WorkingRetoms.Remove(retom);
			}
			else
			{
				// An unassociated network device needs confirmation. On No, the change
				// notification makes views re-read the unchanged list, so a toggled control
				// returns to its previous state.
				if (retom.Communication.IsAssociated == false && retom.Communication.ConnectionType == ConnectTypeEnum.NET)
				{
					var res = DranoVan.Windows.Core.MessageBox.Show(parentWindow as Window,
						"Прибор не ассоциирован с данным компютером. \nВсе равно выбрать его рабочим?",
						"РЕТОМ не ассоциирован",
						MessageBoxButton.YesNo,
						MessageBoxImage.Error);
					if (res == MessageBoxResult.No)
					{
						RaisePropertyChanged("WorkingRetoms");
						return;
					}
				}
				_retominfomodel.WorkingRetoms.Add(retom);
			}
		}
		#endregion

		#region EditRetomWizardCommand
		/// <summary>
		/// Enabled only when the parameter is a device, so through the command the wizard always
		/// opens in edit mode.
		/// </summary>
		public ICommand EditRetomWizardCommand
		{
			get
			{
				if (_editRetomWizardCommand == null)
				{
					_editRetomWizardCommand = new RelayCommand(param => DoEditRetomWizard(param), param => CanEditRetomWizardCommand(param));
				}
				return _editRetomWizardCommand;
			}
		}
		/// <summary>
		/// Выполнить EditRetomWizard.
		/// </summary>
		/// <param name="parameter">параметр.</param>
		public void DoEditRetomWizard(object parameter)
		{
			if (ListUpdateBackgroundWorker != null && _listUpdateBackgroundWorker.IsBusy)
			{
				_listUpdateBackgroundWorkerStopEvent.Set();
				_listUpdateBackgroundWorkerStopedEvent.WaitOne();
			}
			RetomFind.RetomFindEvent -= _findevent;
			QuaneDor.Info.Retom retom = parameter as QuaneDor.Info.Retom;
			bool isManual = false;
			if (parameter is string && ((string)parameter).ToLower().Equals("manual"))
				isManual = true;

			AddNewRetomWizard wizard = null;
			if (retom != null)
				wizard = new AddNewRetomWizard(retom);
			else
				wizard = new AddNewRetomWizard(isManual, WorkingRetoms, _retominfomodel);
			// Finds the top window to own both the wizard and the duplicate message box.
			FrameworkElement parentWindow = Parent as FrameworkElement;
			if (Parent is FrameworkElement)
			{
				while (parentWindow.Parent != null)
					parentWindow = parentWindow.Parent as FrameworkElement;
				if (parentWindow is Window)
				{
					wizard.Owner = parentWindow as Window;
					wizard.WindowStartupLocation = WindowStartupLocation.CenterOwner;
				}
			}
			QuaneDor.Info.Retom newRetom = wizard.ShowDialog();
			if (newRetom != null && retom == null)
			{
				// Duplicates by serial number and type are checked against the current list and
				// refused with an error message.
				var thisRetoms = _retomList.Where(p => (p.RetomSN == newRetom.RetomSN && p.Type == newRetom.Type));
				if (thisRetoms.Count() != 0)
					DranoVan.Windows.Core.MessageBox.Show(parentWindow as Window,
						string.Format("Не возможно выполнить действие, РЕТОМ уже имеется в спике."),
						"РЕТОМ уже имеется в спике.",
						MessageBoxButton.OK,
						MessageBoxImage.Error);
				else
				{
					// Unlike the add command, the new device joins _retomList and the associated
					// list but is not made a working device.
					_retomList.Add(newRetom);
					if (newRetom.Communication.IsAssociated == true || newRetom.Communication.IsAssociated == null)
						_retominfomodel.AssociatedRetoms.Add(newRetom);
				}
			}
			RetomFind.RetomFindEvent += _findevent;
			if (ListUpdateBackgroundWorker != null && _listUpdateBackgroundWorker.IsBusy == false)
				_listUpdateBackgroundWorker.RunWorkerAsync();
		}

		/// <summary>
		/// Проверка, можно ли выполнить EditRetomWizardCommand.
		/// </summary>
		/// <param name="parameter">параметр.</param>
		/// <returns>Признак возможности выполнения.</returns>
		public bool CanEditRetomWizardCommand(object parameter)
		{
			QuaneDor.Info.Retom retom = parameter as QuaneDor.Info.Retom;
			return (retom == null) ? false : true;
		}
		#endregion

		#region RemoveRetomCommand
		/// <summary>
		/// Enabled only when the parameter is a device.
		/// </summary>
		public ICommand RemoveRetomCommand
		{
			get
			{
				if (_removeRetomCommand == null)
				{
					_removeRetomCommand = new RelayCommand(param => DoRemoveRetom(param), param => CanRemoveRetomCommand(param));
				}
				return _removeRetomCommand;
			}
		}
		/// <summary>
		/// Выполнить RemoveRetom.
		/// </summary>
		/// <param name="parameter">параметр.</param>
		public void DoRemoveRetom(object parameter)
		{
			if (ListUpdateBackgroundWorker != null && _listUpdateBackgroundWorker.IsBusy)
			{
				_listUpdateBackgroundWorkerStopEvent.Set();
				_listUpdateBackgroundWorkerStopedEvent.WaitOne();
			}
			RetomFind.RetomFindEvent -= _findevent;
			QuaneDor.Info.Retom retom = parameter as QuaneDor.Info.Retom;
			if (retom == null)
				return;
			// Removing from _retomList stops the plugins' access checks for this device.
			_retomList.Remove(retom);
			// Virtual channels whose Count is zero are deleted before the device leaves the
			// working list; ToList makes a copy so the source is not changed while it is
			// enumerated.
			foreach (var analogInput in _retominfomodel.VirtualAnalogInputChanels.Where(x => x.Count == 0).ToList())
				_retominfomodel.VirtualAnalogInputChanels.Remove(analogInput);
			foreach (var analogOutput in _retominfomodel.VirtualAnalogOutputChanels.Where(x => x.Count == 0).ToList())
				_retominfomodel.VirtualAnalogOutputChanels.Remove(analogOutput);
			foreach (var analogOutput in _retominfomodel.VirtualAuxDCChanels.Where(x => x.Count == 0).ToList())
				_retominfomodel.VirtualAuxDCChanels.Remove(analogOutput);
			foreach (var digitalInput in _retominfomodel.VirtualDigitalInputs.Where(x => x.Count == 0).ToList())
				_retominfomodel.VirtualDigitalInputs.Remove(digitalInput);
			foreach (var digitalOutput in _retominfomodel.VirtualDigitalOutputs.Where(x => x.Count == 0).ToList())
				_retominfomodel.VirtualDigitalOutputs.Remove(digitalOutput);
			// Removal from WorkingRetoms runs the model's change handler, which deletes the
			// device's channels and moves the master role.
			if (_retominfomodel.WorkingRetoms.Contains(retom))
				_retominfomodel.WorkingRetoms.Remove(retom);
			if (_retominfomodel.AssociatedRetoms.Contains(retom))
				_retominfomodel.AssociatedRetoms.Remove(retom);
			RetomFind.RetomFindEvent += _findevent;
			if (ListUpdateBackgroundWorker != null && _listUpdateBackgroundWorker.IsBusy == false)
				_listUpdateBackgroundWorker.RunWorkerAsync();
		}

		/// <summary>
		/// Проверка, можно ли выполнить RemoveRetomCommand.
		/// </summary>
		/// <param name="parameter">параметр.</param>
		/// <returns>Признак возможности выполнения.</returns>
		public bool CanRemoveRetomCommand(object parameter)
		{
			QuaneDor.Info.Retom retom = parameter as QuaneDor.Info.Retom;
			return (retom == null) ? false : true;
		}
		#endregion

		#region RemoveAllRetomCommand
		public ICommand RemoveAllRetomCommand
		{
			get
			{
				if (_removeAllRetomCommand == null)
				{
					_removeAllRetomCommand = new RelayCommand(param => DoRemoveAllRetom(param), param => CanRemoveAllRetomCommand(param));
				}
				return _removeAllRetomCommand;
			}
		}
		/// <summary>
		/// Выполнить RemoveAllRetom.
		/// </summary>
		/// <param name="parameter">параметр.</param>
		public void DoRemoveAllRetom(object parameter)
		{
			// Clears every device list and virtual channel list of the model.
			if (ListUpdateBackgroundWorker != null && _listUpdateBackgroundWorker.IsBusy)
			{
				_listUpdateBackgroundWorkerStopEvent.Set();
				_listUpdateBackgroundWorkerStopedEvent.WaitOne();
			}
			RetomFind.RetomFindEvent -= _findevent;
			// Working devices are removed one at a time on a copy, so the model's handler gets one
			// Remove notification per device.
			foreach (var retom in _retominfomodel.WorkingRetoms.ToList())
				_retominfomodel.WorkingRetoms.Remove(retom);
			foreach (var retom in _retominfomodel.AssociatedRetoms.ToList())
				_retominfomodel.AssociatedRetoms.Remove(retom);
			// Clear raises Reset, which the list's change handler ignores, so the plugins' access
			// checks are not stopped here.
			_retomList.Clear();
			_retominfomodel.VirtualAnalogInputChanels.Clear();
			_retominfomodel.VirtualAnalogOutputChanels.Clear();
			_retominfomodel.VirtualAuxDCChanels.Clear();
			_retominfomodel.VirtualDigitalInputs.Clear();
			_retominfomodel.VirtualDigitalOutputs.Clear();
			RetomFind.RetomFindEvent += _findevent;
			if (ListUpdateBackgroundWorker != null && _listUpdateBackgroundWorker.IsBusy == false)
				_listUpdateBackgroundWorker.RunWorkerAsync();
		}

		/// <summary>
		/// Проверка, можно ли выполнить RemoveAllRetomCommand.
		/// </summary>
		/// <param name="parameter">параметр.</param>
		/// <returns>Признак возможности выполнения.</returns>
		public bool CanRemoveAllRetomCommand(object parameter)
		{
			// Enabled only while the list holds at least one device.
			return (_retomList.Count <= 0) ? false : true;
		}

		#endregion

		#region Доступные из вне(bind):
		#region Свойства:
		/// <summary>
		/// Список РЕТОМов.
		/// </summary>
		public IEnumerable<QuaneDor.Info.Retom> RetomList
		{
			// Returns a deferred query when filtering, so each enumeration reflects the list at
			// that moment; associated true or null counts as available.
			get
			{
				if (ShowOnlyAvailable)
					return _retomList.Where(p => (p.Communication.IsAssociated == true || p.Communication.IsAssociated == null));
				else
					return _retomList;
			}
		}

		public IList<QuaneDor.Info.Retom> WorkingRetoms
		{
			// Null until a model has been set.
			get { return (_retominfomodel != null) ? (_retominfomodel.WorkingRetoms) : null; }
		}

		/// <summary>
		/// Выбранный РЕТОМ.
		/// </summary>
		public QuaneDor.Info.Retom SelectedRetom
		{
			get
			{
				return _selectedRetom;
			}
			set
			{
				// Only a real change raises notifications; the change address command is refreshed
				// because its enabled state depends on the selected device.
				if (_selectedRetom != value)
				{
					_selectedRetom = value;
					RaisePropertyChanged("SelectedRetom");
					if (_changeAddressCommand != null)
						_changeAddressCommand.RaiseCanExecuteChanged();
				}
			}
		}

		/// <summary>
		/// The same dictionary instance is returned every time, so views see new entries only after
		/// a RetomNetStatusDictionary change is raised.
		/// </summary>
		public Dictionary<Guid, RetomNetStatus> RetomNetStatusDictionary { get { return _retomNetStatusDictionary; } }
		#endregion
		#endregion

		#endregion
		#endregion
		#endregion

		#region Методы и свойство обновляющее список РЕТОМов:
		/// <summary>
		/// The worker is supplied from outside. Each assignment attaches the two handlers to the
		/// new worker; the old worker keeps its handlers.
		/// </summary>
		internal BackgroundWorker ListUpdateBackgroundWorker
		{
			get
			{
				return _listUpdateBackgroundWorker;
			}
			set
			{
				_listUpdateBackgroundWorker = value;
				if (_listUpdateBackgroundWorker != null)
				{
					_listUpdateBackgroundWorker.DoWork += new DoWorkEventHandler(BackgroundWorker_DoWork);
					_listUpdateBackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorker_RunWorkerCompleted);
				}
			}
		}
		/// <summary>
		/// Runs CheckRetomList, then waits up to RetomUpdateInterval on the stop event; a signal or
		/// a cancellation ends the loop, e.g. a stop set 300 ms into a wait ends it after that 300
		/// ms.
		/// </summary>
		private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			// Reset first, so a command waiting on this event blocks until this run has finished.
			_listUpdateBackgroundWorkerStopedEvent.Reset();
			do
			{
				CheckRetomList();
			}
			while (_listUpdateBackgroundWorkerStopEvent.WaitOne(RetomUpdateInterval) == false
				&& !ListUpdateBackgroundWorker.CancellationPending);
			// Set on normal exit so the waiting command continues.
			_listUpdateBackgroundWorkerStopedEvent.Set();
		}
		private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Also set on completion, which covers a DoWork that ended with an exception before
			// reaching its own Set.
			_listUpdateBackgroundWorkerStopedEvent.Set();
		}

		/// <summary>
		/// Assigning the parent ties the update loop to the visibility of the parent element.
		/// </summary>
		[NoMagic]
		public override object Parent
		{
			get
			{
				return base.Parent;
			}
			set
			{
				base.Parent = value;
				// Becoming visible starts the worker if it is idle; becoming hidden cancels it and
				// signals the stop event, and if it has not stopped within RetomUpdateInterval the
				// worker is disposed.
				if (Parent is FrameworkElement)
				{
					((FrameworkElement)Parent).IsVisibleChanged += (object sender, System.Windows.DependencyPropertyChangedEventArgs e) =>
					{
						if (ListUpdateBackgroundWorker != null)
						{
							if ((bool)e.NewValue == true)
							{
								if (ListUpdateBackgroundWorker.IsBusy == false)
									ListUpdateBackgroundWorker.RunWorkerAsync();
							}
							else if (ListUpdateBackgroundWorker != null && _listUpdateBackgroundWorker.IsBusy)
							{
								ListUpdateBackgroundWorker.CancelAsync();
								_listUpdateBackgroundWorkerStopEvent.Set();
								if (_listUpdateBackgroundWorkerStopedEvent.WaitOne(RetomUpdateInterval) == false)
									ListUpdateBackgroundWorker.Dispose();
							}
						}
					};
				}
			}
		}
		#endregion

		#region Методы и свойство для загрузки плагинов из .exe:
		/// <summary>
		/// Плагин.
		/// </summary>
		[ImportMany(typeof(IRetomFinderClient))]
		private IEnumerable<IRetomFinderClient> FinderPlugins { get; set; }
		/// <summary>
		/// Плагин.
		/// </summary>
		private static IEnumerable<IRetomFinderClient> _finderPlugins { get; set; }

		/// <summary>
		/// Метод ищет в папке файлы с расширением *.exe и пытается создать объекты подходящие под 
		/// указанные ниже интерфейсы. Если файл содержит объект или объекты удовлетворяющие условиям
		/// то они присваиваются свойству FinderPlugins.
		/// </summary>
		public void MEFFinderPluginLoader()
		{
			// Loads the plugins only when none are present yet; in the designer nothing is loaded.
			if (FinderPlugins == null || FinderPlugins.Count() == 0)
			{
				if (RetBase.Tools.DesignMode.IsInDesignMode == false)
				{
					// Scans every executable in the current directory for IRetomFinderClient
					// exports.
					DirectoryCatalog directoryCatalog = new DirectoryCatalog(".", "*.exe");
					var container = new CompositionContainer(directoryCatalog);
					CompositionBatch batch = new CompositionBatch();
					AttributedModelServices.AddPart(batch, this);
					try
					{
						container.Compose(batch);
					}
					catch (Exception ex)
					{
						// A failed composition is logged and the method returns before the static
						// copy at its end is made.
						Logging.LogWriteException<RetomListViewModel>(ex);
						return;
					}
					if (FinderPlugins == null)
					{
						Logging.LogWriteLine<RetomListViewModel>("Ошибка: Не удалось загрузить плагин поиска приборов.", Logging.LogLevelEnum.Warning);
						return;
					}
					// A plugin whose service check returns false or throws is skipped: it gets no
					// callback and no shutdown handler.
					foreach (IRetomFinderClient plugin in FinderPlugins)
					{
						try
						{
							if (!plugin.CheckService())
								continue;
						}
						catch (InvalidOperationException)
						{
							Logging.LogWriteException<RetomListViewModel>(new Exception("Could not start the RetomFinder service."));
							continue;
						}
						catch (Exception ex)
						{
							Logging.LogWriteException<RetomListViewModel>(ex);
							continue;
						}
						// An access check result is copied into the list entry with the same GUID
						// only when exactly one entry matches; the incoming object is then
						// disposed.
						plugin.OnCheckAccessRetomResultCommandResive = new Action<QuaneDor.Info.Retom>(retom =>
						{
							var res = _retomList.Where(x => x.GUID == retom.GUID);
							if (res.Count() == 1)
							{
								res.First().Communication.CopyFrom(retom.Communication);
								retom.Dispose();
								RaisePropertyChanged("RetomNetStatusDictionary");
							}
						});
						// Each accepted plugin is disposed when the application's dispatcher
						// starts shutting down.
						var dispenetcher = System.Windows.Application.Current.Dispatcher;
						EventHandler handler = null;
						handler = delegate
						{
							plugin.Dispose();
						};
						dispenetcher.ShutdownStarted += handler;
					}
				}
			}
			// Copies the plugins into the static field used by the collection handler and the ping
			// code, so all instances share this copy.
			_finderPlugins = new List<IRetomFinderClient>(FinderPlugins);
		}
		#endregion

		#region Статус
		/// <summary>
		/// Событие отображения\сокрытия примечания.
		/// </summary>
		/// <param name="sender">Объект, вызвавший событие.</param>
		/// <param name="e">Аргументы события.</param>
		public void DataGrid_RowDetailsVisibilityChanged(object sender, DataGridRowDetailsEventArgs e)
		{
			// Showing details for a non-network device collapses them; for a selected device each
			// plugin's ping handler is attached and pinging starts.
			if (e.DetailsElement.IsVisible)
			{
				//Проверяем наличие плагина и являет ли прибор Ethernet прибором.
				if (SelectedRetom != null && SelectedRetom.Communication.ConnectionType != ConnectTypeEnum.NET)
					e.DetailsElement.Visibility = Visibility.Collapsed;
				if (SelectedRetom != null && _finderPlugins != null)
				{
					foreach (var plugin in _finderPlugins)
					{
						plugin.OnPingRetomResultCommandResive += Plugin_OnPingRetomResultCommandResive;
						plugin.StartPingRetom(SelectedRetom);
					}
				}
			}
			else
				if (SelectedRetom != null && _finderPlugins != null)
					foreach (var plugin in _finderPlugins)
					{
						// Hiding the details detaches the handler and stops pinging the selected
						// device in every plugin.
						plugin.OnPingRetomResultCommandResive -= Plugin_OnPingRetomResultCommandResive;
						plugin.StopPingRetom(SelectedRetom);
					}
		}

		void Plugin_OnPingRetomResultCommandResive(object sender, RetomEventHandlerArg e)
		{
			// Replies can come from several plugins, so the update of a status entry runs under
			// the lock.
			lock (this)
			{
				Action updateDictionaryAction = null;

				// The device with the reply's GUID, or null when it is not in the list.
				var res = (from x in _retomList where x.GUID.Equals(e.PingReplay.GUID) select x);
				var retom = (res.Count() > 0) ? res.First() : null;

				// A missing entry is created through Invoke with the status "updating"; the local
				// status is assigned inside the action and used below after Invoke has returned.
				RetomNetStatus status = null;
				//Если словарь нужного бита не содержит - добавляем новый.
				if (_retomNetStatusDictionary.TryGetValue(e.PingReplay.GUID, out status) == false)
				{
					updateDictionaryAction = new Action(() =>
					{
						status = new RetomNetStatus() { Retom = retom, CastomNetStatus = CommunicationNetStatus.StatusIsUpdating, PacketsCount = 0 };
						_retomNetStatusDictionary.Add(e.PingReplay.GUID, status);
						RaisePropertyChanged("RetomNetStatusDictionary");
					});
					this.Invoke(updateDictionaryAction);
				}

				status.IsAssociated = e.PingReplay.IsAssociated;
				status.NET_IPAddress = e.PingReplay.ClientIPAddress;
				status.NET_Netmask = e.PingReplay.ClientNetMask;
				status.NET_IPGateway = e.PingReplay.ClientGatway;
				status.NET_HWAddress = e.PingReplay.ClientHW;
				status.Status = e.PingReplay.Status;
				// Both counters grow by one for every reply, whether it succeeded or not.
				status.Packets += 1;
				status.PacketsCount += 1;
				if (e.PingReplay.Status == IPStatus.Success)
				{
					// Running average of round-trip time over successful replies, with integer
					// division; e.g. average 10 over 2 replies and a new time of 16 gives (20 +
					// 16) / 3 = 12.
					Int64 sum = status.RoundtripTimeAvrg * status.SuccessPackets;
					sum += e.PingReplay.RoundtripTime;
					status.SuccessPackets += 1;
					status.RoundtripTimeAvrg = sum / status.SuccessPackets;
					status.RoundtripTimeMax = Math.Max(status.RoundtripTimeMax, e.PingReplay.RoundtripTime);
				}
				// Ping success with device status OK gives OK; a timeout or an unreachable device
				// gives offline; any other result is classified by the subnet checks.
				if (e.PingReplay.Status == IPStatus.Success && e.PingReplay.RetomStatus == RetomStatusEnum.OK)
				{
					status.CastomNetStatus = CommunicationNetStatus.OK;
				}
				else if (e.PingReplay.Status == IPStatus.TimedOut || e.PingReplay.RetomStatus == RetomStatusEnum.NotReachable)
				{
					status.CastomNetStatus = CommunicationNetStatus.Retom_IsOffline;
				}
				else
				{
					// Subnets are checked both ways: the client address against the device's
					// address and mask, and the device address against the client's mask.
					if (QuaneDor.Info.Find.IPAddressExtensions.IsInSameSubnet(e.PingReplay.ClientIPAddress, retom.Communication.NET_IPAddress, retom.Communication.NET_Netmask) == false
						&& QuaneDor.Info.Find.IPAddressExtensions.IsInSameSubnet(retom.Communication.NET_IPAddress, e.PingReplay.ClientIPAddress, e.PingReplay.ClientNetMask) == false)
						status.CastomNetStatus = CommunicationNetStatus.IpNotInRange;
					// This assignment sets the final value: a client outside the device's subnet
					// gives ClientIP_IsNotSubnet, otherwise a device outside the client's subnet
					// gives RetomIP_IsNotSubnet, and when both lie in range the status from an
					// earlier reply is kept.
					if (QuaneDor.Info.Find.IPAddressExtensions.IsInSameSubnet(e.PingReplay.ClientIPAddress, retom.Communication.NET_IPAddress, retom.Communication.NET_Netmask) == false)
						status.CastomNetStatus = CommunicationNetStatus.ClientIP_IsNotSubnet;
					else if (QuaneDor.Info.Find.IPAddressExtensions.IsInSameSubnet(retom.Communication.NET_IPAddress, e.PingReplay.ClientIPAddress, e.PingReplay.ClientNetMask) == false)
						status.CastomNetStatus = CommunicationNetStatus.RetomIP_IsNotSubnet;
				}
			}
		}
		#endregion
	}
}
