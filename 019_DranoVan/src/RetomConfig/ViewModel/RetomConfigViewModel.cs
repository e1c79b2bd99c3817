/*
 * Edits a working copy of the live Retom configuration for a configuration window and decides when
 * that copy may replace the live model. LoadData serializes the live model into the copy while
 * load flags suppress change tracking. After that, each change event from the copy ORs its change
 * type into an accumulated flag set and marks the copy dirty, which enables the OK command. OK and
 * a confirmed window close serialize the copy back into the live model, hand the XML to the view
 * and, when a client is connected, send the live configuration to it; while the live model reports
 * IsRunning, these paths first check the flags and output groupings and refuse when the checks
 * report a change. Open and Save move the copy to and from the RetomsSettings element of a .retx
 * file, and a static list of tab elements from the view's resources is filtered by the Content
 * flags.
 */
using DranoVan.Threading.Communication.Base;
using System;
using System.Xml.Linq;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using QuaneDor.Info.Extensions;
using RetBase.Log;
using System.Collections.Generic;
using System.Xml.XPath;
using DranoVan.Windows.Core;
using RetBase.Tools;
using DranoVan.Windows.Base;
using Microsoft.Win32;
using DranoVan.RetomConfig.View;
using MessageBox = DranoVan.Windows.Core.MessageBox;

namespace DranoVan.RetomConfig.ViewModel
{
    public class RetomConfigViewModel : ViewModelBase
    {
        #region Public Fields

        /// <summary>
        /// Static and shared by all instances; it is true only while DoOpenSettings or LoadData is
        /// loading XML into the copy, so code elsewhere can tell load-driven changes from user
        /// edits.
        /// </summary>
        internal static bool IsLoadData = false;

        #endregion

        #region Fields

        /// <summary>
        /// The tab shown when the view model is created; a later SelectedTab assignment also
        /// forwards the value to the view.
        /// </summary>
        private RetomConfigTabContent _selectedTab = RetomConfigTabContent.RetomFinder;
        /// <summary>
        /// Holds flag bits that choose which tabs are offered; ItemsContent and TabItems keep only
        /// entries whose bits overlap this value.
        /// </summary>
        private RetomConfigTabContent _tabContent = RetomConfigTabContent.All;

        private RelayCommand _newCommand;
        private RelayCommand _openCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _closeCommand;
        private RelayCommand _okCommand;
        /// <summary>
        /// Computed once for the type: every enum value except All. ItemsContent filters this
        /// sequence again on each read.
        /// </summary>
        private static IEnumerable<RetomConfigTabContent> _itemsContent = Enum.GetValues(typeof(RetomConfigTabContent)).Cast<RetomConfigTabContent>().Where(x => x != RetomConfigTabContent.All);
        /// <summary>
        /// Change types ORed together from the copy's change events since the last load or
        /// successful apply; the busy checks in DoOK and ClosingAction read them, and they are
        /// written into the InfoChangeType XML attribute.
        /// </summary>
        private InfoChangeEventEnum _infoChangeEventEnum;
        /// <summary>
        /// Static, so the first view that is assigned as Parent fills it and every later instance
        /// reuses the same elements.
        /// </summary>
        private static IList<FrameworkElement> _itemsContentElements = new List<FrameworkElement>();

        /// <summary>
        /// The editable copy; all commands work on it, and the live model changes only when the
        /// copy's XML is applied to it.
        /// </summary>
        private InfoBase _copuOfInfoModel;
        private bool _isInfoChanged;
        /// <summary>
        /// Null until the user selects a tab; SelectedTab then sets it to false.
        /// </summary>
        private bool? _isAutoSelectTab = null;
        private bool _isReadOnly = false;
        /// <summary>
        /// The live model, read from Info.RetomInfo when the instance is created; DoOK,
        /// ClosingAction and SendRetomConfigToClient write to it or read it.
        /// </summary>
        private Info _retomInfo = Info.RetomInfo;
        /// <summary>
        /// Holds the last path chosen in the Open or Save dialog.
        /// </summary>
        private string _filePath;

        #endregion

        #region Constructors

        /// <summary>
        /// Subscribes before any load, so that user edits to the copy are tracked from the start.
        /// </summary>
        public RetomConfigViewModel()
        {
            // Create the data model and initialize it
            _copuOfInfoModel = new InfoBase();
            _copuOfInfoModel.InfoChangeEvent += (sender, e) =>
            {
                // Events raised while ValueAttribute.LoadValue is set come from loading XML, so
                // they neither add flags nor mark the copy dirty.
                if (ValueAttribute.LoadValue) return;
                _infoChangeEventEnum |= e.InfoChangeType;
                // Sets the dirty flag through the base class's Invoke; the setter then refreshes
                // the OK command's CanExecute.
                Invoke(() => { IsInfoChanged = true; });
            };
        }

        #endregion

        #region Properties

        /// <summary>
        /// Exposes the copy to bindings; the private setter is the only way to replace it from
        /// outside the constructor.
        /// </summary>
        public IInfo CopyOfInfoModel
        {
            get { return _copuOfInfoModel; }
            private set
            {
                if (_copuOfInfoModel != value)
                {
                    // The value is stored through an as-cast, so only an InfoBase is kept as the
                    // copy.
                    _copuOfInfoModel = value as InfoBase;
                    // Unlike the constructor's handler, this one does not check
                    // ValueAttribute.LoadValue; it accumulates flags every time but marks the copy
                    // dirty only once the view is loaded.
                    _copuOfInfoModel.InfoChangeEvent += (sender, e) =>
                    {
                        _infoChangeEventEnum |= e.InfoChangeType;
                        if(Parent != null && Parent != null)
                            if(Parent.IsLoaded)
                                IsInfoChanged = true;
                    };
                    RaisePropertyChanged("CopyOfInfoModel"); 
                }
            }
        }

        /// <summary>
        /// The OK command's CanExecute reads this flag, so each real change must call
        /// RaiseCanExecuteChanged for the button to update; assigning the backing field directly,
        /// as some command methods do, skips both notifications.
        /// </summary>
        public bool IsInfoChanged
        {
            get { return _isInfoChanged; }
            set
            {
                if (_isInfoChanged != value)
                {
                    _isInfoChanged = value;
                    if (_okCommand != null)
                        _okCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged("IsInfoChanged");
                }
            }
        }

        /// <summary>
        /// Raises ItemsContent and TabItems as well, because both are computed from this value on
        /// every read.
        /// </summary>
        public RetomConfigTabContent Content
        {
            get { return _tabContent; }
            set
            {
                if (_tabContent != value)
                {
                    _tabContent = value;
                    RaisePropertyChanged("Content");
                    RaisePropertyChanged("ItemsContent");
                    RaisePropertyChanged("TabItems");
                }
            }
        }

        public IEnumerable<RetomConfigTabContent> ItemsContent
        {
            get
            {
                // Bitwise overlap test: with Content set to RetomFinder | RetomConfig, exactly the
                // enum values sharing a bit with that mask pass, which here means those two tabs.
                return _itemsContent.Where(x => x != RetomConfigTabContent.All && (x & Content) > 0);
            }
        }

        public IEnumerable<FrameworkElement> TabItems
        {
            get 
            {
                // Every element in the list had its Tag set to a tab value when Parent was
                // assigned, so the cast holds for the stored elements.
                return _itemsContentElements.Where(x => ((RetomConfigTabContent)x.Tag & Content) > 0);            
            }
        }

        public RetomConfigTabContent SelectedTab
        {
            get
            {
                return _selectedTab;
            }
            set
            {
                if (_selectedTab != value)
                {
                    // Any change of tab, by the user or by LoadData, turns off automatic tab
                    // selection before the new value is stored.
                    IsAutoSelectTab = false;
                    _selectedTab = value;
                    // A zero value is kept locally but not forwarded, so the view's own selection
                    // is left alone in that case.
                    if (Parent != null && _selectedTab != 0)
                        Parent.SelectedTab = value;
                    RaisePropertyChanged("SelectedTab");
                }
            }
        }

        public bool? IsAutoSelectTab
        {
            get { return _isAutoSelectTab; }
            set
            {
                if (_isAutoSelectTab != value)
                {
                    _isAutoSelectTab = value;
                    RaisePropertyChanged("IsAutoSelectTab");
                }
            }
        }

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    RaisePropertyChanged("IsReadOnly");
                }
            }
        }

        /// <summary>
        /// Has no field of its own: it is always the inverse of IsBasicMode, and setting it writes
        /// IsBasicMode and then raises its own change notification.
        /// </summary>
        public bool IsAdvancedMode
        {
            get
            {
                return !IsBasicMode;
            }
            set
            {
                if(IsAdvancedMode != value)
                {
                    IsBasicMode = !value;
                    RaisePropertyChanged("IsAdvancedMode");
                }
            }
        }

        private bool _isBasicMode = false;
        public bool IsBasicMode
        {
            get 
            {
                return _isBasicMode;
            }
            set
            {
                if(_isBasicMode != value)
                {
                    _isBasicMode = value;
                    RaisePropertyChanged("IsBasicMode");
                }
            }
        }

        private bool _isManualMode = false;
        public bool IsManualMode
        {
            get 
            {
                return _isManualMode;
            }
            set
            {
                if(_isManualMode != value)
                {
                    _isManualMode = value;
                    RaisePropertyChanged("IsManualMode");
                }
            }
        }

        private bool _loadDefaultGroups;
        public bool LoadDefaultGroups
        {
            get { return _loadDefaultGroups; }
            set
            {
                if(_loadDefaultGroups != value)
                {
                    _loadDefaultGroups = value;
                    RaisePropertyChanged("LoadDefaultGroups");
                }
            }
        }

        #endregion

        #region Commands

        #region NewCommand

        public System.Windows.Input.ICommand NewCommand
        {
            get
            {
                // Created on first access and reused after that; the same lazy pattern applies to
                // each command below.
                if (_newCommand == null) _newCommand = new RelayCommand(param => this.DoNewSettings(param), param => this.CanNewSettings);
                return _newCommand;
            }
        }

        /// <summary>
        /// Rebuilds the copy's virtual channel lists from each working Retom's defaults. The live
        /// model is untouched until OK or a confirmed close applies the copy.
        /// </summary>
        public void DoNewSettings(object parameter)
        {
            // First detaches each working Retom's own channels from the virtual collections.
            foreach (Retom contactor in _copuOfInfoModel.WorkingRetoms)
            {
                _copuOfInfoModel.VirtualAnalogOutputChanels.DeleteRetomChanels(contactor.RetomAnalogOutputChanels);
                _copuOfInfoModel.VirtualAnalogInputChanels.DeleteRetomChanels(contactor.RetomAnalogInputChanels);
                _copuOfInfoModel.VirtualDigitalInputs.DeleteRetomChanels(contactor.RetomDigitalInputs);
                _copuOfInfoModel.VirtualDigitalOutputs.DeleteRetomChanels(contactor.RetomDigitalOutputs);
            }
            // Then empties the four collections completely, so channels that belong to no working
            // Retom are removed as well.
            _copuOfInfoModel.VirtualAnalogOutputChanels.Clear();
            _copuOfInfoModel.VirtualAnalogInputChanels.Clear();
            _copuOfInfoModel.VirtualDigitalInputs.Clear();
            _copuOfInfoModel.VirtualDigitalOutputs.Clear();

            // Defaults are regenerated only after clearing, so they do not mix with leftover
            // entries; the resulting change events mark the copy dirty.
            foreach(Retom retom in _copuOfInfoModel.WorkingRetoms)
            {
                retom.ResetVirtualAnalogOutputsToDefault(_copuOfInfoModel);
                retom.ResetVirtualAnalogInputsToDefault(_copuOfInfoModel);
                retom.ResetVirtualDigitalInputsToDefault(_copuOfInfoModel);
                retom.ResetVirtualDigitalOutputsToDefault(_copuOfInfoModel);
            }
        }

        public bool CanNewSettings
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region OpenCommand

        public System.Windows.Input.ICommand OpenCommand
        {
            get
            {
                if (_openCommand == null) _openCommand = new RelayCommand(param => this.DoOpenSettings(param), param => this.CanOpenSettings);
                return _openCommand;
            }
        }

        public void DoOpenSettings(object parameter)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.FileName = "NewSettings"; // Default file name
            dlg.DefaultExt = ".retx"; // Default file extension
            dlg.Filter = "Settings File (.retx)|*.retx";// Filter files by extension

            // Show open file dialog box
            Nullable<bool> result = dlg.ShowDialog();

            // Process open file dialog box results
            if (result == true)
            {
                // Remember the selected file
                _filePath = dlg.FileName;
            }
            else
            {
                return;
            }

            if (!File.Exists(_filePath)) return;

            // LoadSettingsFile logs a parse failure and gives null, so a bad file ends the method
            // here instead of throwing.
            XDocument doc = LoadSettingsFile(_filePath);
            if (doc == null) return;
            // Matches a RetomsSettings element that is a direct child of the document's root,
            // whatever the root is called; DoSaveSettings writes files of this shape.
            XElement settings = doc.XPathSelectElement("/*/RetomsSettings");

            if (settings == null) return;

            // These flags tell the change handlers that the events come from loading; the copy is
            // marked dirty once, after the load succeeds.
            ValueAttribute.LoadValue = true;
            IsLoadData = true;
            try
            {
                // Takes only the first child node; when that node is not an element, null is
                // passed on.
                _copuOfInfoModel.FromXElement(settings.FirstNode as XElement);
                // Marks the copy dirty only after a load that did not throw, so a failed open
                // leaves OK disabled unless it was already enabled.
                IsInfoChanged = true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteLine(ex.Message, Logging.LogLevelEnum.Error);
            }
            finally
            {
                // The finally block clears both load flags even when FromXElement throws;
                // otherwise every later user edit would be ignored by the change handler.
                IsLoadData = false;
                ValueAttribute.LoadValue = false;
            }
            // Raised whether or not the load succeeded, so bindings re-read whatever state the
            // copy is in.
            RaisePropertyChanged("CopyOfInfoModel"); 
        }

        public bool CanOpenSettings
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region SaveCommand

        public System.Windows.Input.ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null) _saveCommand = new RelayCommand(param => this.DoSaveSettings(param), param => this.CanSaveSettings);
                return _saveCommand;
            }
        }

        /// <summary>
        /// Writes the copy into the RetomsSettings element of a .retx file. An existing file is
        /// loaded first so that the rest of its content is kept, and only that element's children
        /// are replaced. A new file gets a retx root. The dirty flag is not changed.
        /// </summary>
        public void DoSaveSettings(object parameter)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.FileName = "NewSettings"; // Default file name
            dlg.DefaultExt = ".retx"; // Default file extension
            dlg.Filter = "Settings File (.retx)|*.retx";// Filter files by extension

            // Show save file dialog box
            Nullable<bool> result = dlg.ShowDialog();

            // Process save file dialog box results
            if (result == true)
            {
                // Save document
                _filePath = dlg.FileName;
            }
            else
            {
                return;
            }

            if (string.IsNullOrEmpty(_filePath)) return;

            XDocument doc = null;
            if (!File.Exists(_filePath))
            {
                doc = new XDocument(new XElement("retx"));
            }
            else
            {
                doc = LoadSettingsFile(_filePath);
                // An existing but unreadable file is left as it is and nothing is saved.
                if (doc == null) return;
            }

            XElement settings = doc.XPathSelectElement("/*/RetomsSettings");

            // Adds the section under the root when an existing file lacks it, keeping the shape
            // that DoOpenSettings reads.
            if (settings == null)
            {
                settings = new XElement("RetomsSettings");
                doc.Root.Add(settings);
            }
            // Clears the old children so the file holds exactly one serialized copy, which
            // DoOpenSettings reads back as FirstNode.
            settings.RemoveNodes();
            settings.Add(_copuOfInfoModel.XSerialize());
            doc.Save(_filePath);
        }

        public bool CanSaveSettings
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region CloseCommandCommand

        public System.Windows.Input.ICommand CloseCommand
        {
            get
            {
                if (_closeCommand == null) _closeCommand = new RelayCommand(param => this.DoClose(param), param => this.CanClose);
                return _closeCommand;
            }
        }

        /// <summary>
        /// Hides the window without applying the copy. The dirty flag is cleared through its field,
        /// so no change notification or CanExecute refresh is raised.
        /// </summary>
        public void DoClose(object parameter)
        {
            Parent.IsDataChanged = false;
            _isInfoChanged = false;
            if (Parent != null)
            {
                Parent.Hide();
            }
        }

        public bool CanClose
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region OKCommand

        public System.Windows.Input.ICommand OKCommand
        {
            get
            {
                if (_okCommand == null) _okCommand = new RelayCommand(param => this.DoOK(param), param => this.CanOK);
                return _okCommand;
            }
        }

        /// <summary>
        /// Has three branches. When there are edits, the view is editable and the live model is not
        /// running, the copy is applied and sent, and the window stays open. When the live model is
        /// running or the view is read-only, the accumulated changes are checked and, if none is
        /// reported, the copy is applied without being sent and the window closes. Otherwise the
        /// window closes.
        /// </summary>
        public void DoOK(object parameter)
        {
            // Reports to the view whether there were edits, before any branch runs.
            Parent.IsDataChanged = _isInfoChanged;

            if (_isInfoChanged && !IsReadOnly && !_retomInfo.IsRunning)
            {
                XElement xmlConfig = this._copuOfInfoModel.XSerialize();
                // The copy's XML may already carry an attribute loaded from the live model; its
                // value is overwritten so the live model receives the flags gathered in this
                // session.
                XAttribute infoChangeAsttr = xmlConfig.Attribute("InfoChangeType");
                if (infoChangeAsttr != null)
                {
                    infoChangeAsttr.Value = _infoChangeEventEnum.ToString();
                }
                else
                {
                    xmlConfig.Add(new XAttribute("InfoChangeType",_infoChangeEventEnum));
                }
                // The live model now holds the copy's values; SendRetomConfigToClient serializes
                // the live model, so it must run after this step.
                _retomInfo.FromXElementWithValue(xmlConfig);
                if (Parent != null)
                    Parent.XMLConfig = xmlConfig;

                SendRetomConfigToClient();
                _isInfoChanged = false;
                // Resets the flags together with the dirty field so the next session starts empty;
                // the dirty field is written directly, so CanOK is not refreshed here.
                _infoChangeEventEnum = 0;
            }
            else if (_retomInfo.IsRunning || IsReadOnly)
            {
                // Message strings come from the view's resources; a key that is missing gives null
                // and contributes no text.
                string caption = (string)Parent.TryFindResource("RetomIsBusy");
                string text = "";
                bool isError = false;
                text += (string)Parent.TryFindResource("RetomIsBusyMessag_TextBegin") + "\n";

                // Each accumulated flag that names a structural change adds one indented line to
                // the message and makes the apply fail.
                if (_infoChangeEventEnum.HasFlag(InfoChangeEventEnum.WorkingRetomsChangeEvent))
                {
                    text += "\t" + (string)Parent.TryFindResource("RetomIsBusyMessag_WorkingRetomsCollectionChange") + "\n";
                    isError = true;
                }
                if (_infoChangeEventEnum.HasFlag(InfoChangeEventEnum.OuputChangeEvent))
                {
                    text += "\t" + (string)Parent.TryFindResource("RetomIsBusyMessag_AnalogOutputsCollectionChange") + "\n";
                    isError = true;
                }
                if (_infoChangeEventEnum.HasFlag(InfoChangeEventEnum.InputChangeEvent))
                {
                    text += "\t" + (string)Parent.TryFindResource("RetomIsBusyMessag_AnalogInputsCollectionChange") + "\n";
                    isError = true;
                }
                if (_infoChangeEventEnum.HasFlag(InfoChangeEventEnum.DigitalInputEvent))
                {
                    text += "\t" + (string)Parent.TryFindResource("RetomIsBusyMessag_DigitalInputsCollectionChange") + "\n";
                    isError = true;
                }
                if (_infoChangeEventEnum.HasFlag(InfoChangeEventEnum.DigitalOutputEvent))
                {
                    text += "\t" + (string)Parent.TryFindResource("RetomIsBusyMessag_DigitalOutputsCollectionChange") + "\n";
                    isError = true;
                }

                // Compares the output groupings of each Retom present in both models, matched by
                // GUID; a difference counts as an analog-output change even when no flag was set.
                foreach (Retom retom in _retomInfo.WorkingRetoms.Where(x => CopyOfInfoModel.WorkingRetoms.Any(y => x.GUID.Equals(y.GUID))))
                {
                    Retom r = CopyOfInfoModel.WorkingRetoms.Where(x => x.GUID.Equals(retom.GUID)).First();
                    if (retom.CurrentOutputsGrouping != r.CurrentOutputsGrouping ||
                        retom.VoltageOutputsGrouping != r.VoltageOutputsGrouping)
                    {
                        text += "\t" + (string)Parent.TryFindResource("RetomIsBusyMessag_AnalogOutputsCollectionChange") + "\n";
                        isError = true;
                    }
                }

                // Detects Retoms removed from the copy: for live GUIDs {A, B} and copy GUIDs {A,
                // C}, Except gives {B} and the check fires. A Retom only added to the copy is not
                // caught here.
                if (_retomInfo.WorkingRetoms.Select(x => x.GUID).Except(CopyOfInfoModel.WorkingRetoms.Select(x => x.GUID)).Count() > 0)
                {
                    text += "\t" + (string)Parent.TryFindResource("RetomIsBusyMessag_WorkingRetomsCollectionChange") + "\n";
                    isError = true;
                }

                text += (string)Parent.TryFindResource("RetomIsBusyMessag_TextEnd") + "\n";
                // Any check that fired aborts the apply: the message is logged and shown, and the
                // window stays open with the copy still dirty.
                if (isError)
                {
                    Logging.LogWriteLine(text, Logging.LogLevelEnum.Error);
                    Xceed.Wpf.Toolkit.MessageBox.Show(text, caption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                // None of the checks fired, so the copy is applied to the live model but not sent
                // to the client, and the window is closed.
                XElement xmlConfig = this._copuOfInfoModel.XSerialize();
                xmlConfig.Add(new XAttribute("InfoChangeType", _infoChangeEventEnum));
                _retomInfo.FromXElementWithValue(xmlConfig);
                if (Parent != null)
                    Parent.XMLConfig = xmlConfig;
                _isInfoChanged = false;
                if (Parent != null)
                    Parent.Close();
            }
            else
            {
                if (Parent != null)
                    Parent.Close();
            }
        }

        /// <summary>
        /// Is Info changed
        /// </summary>
        public bool CanOK
        {
            // The OK button is enabled only while the copy has unapplied changes.
            get { return IsInfoChanged; }
        }
        #endregion

        #endregion

        #region CancelCommand

        /// <summary>
        /// Handles the window's Closing event. Once a window is assigned as Parent, the event is
        /// always cancelled and the window hidden, so the view instance is kept; with unapplied
        /// edits on an editable view, the user first picks Yes to apply, No to discard or Cancel to
        /// keep editing.
        /// </summary>
        public void ClosingAction(object sender, CancelEventArgs e)
        {
            if (_isInfoChanged && !IsReadOnly)
            {
                string caption = (string)Parent.TryFindResource("MessageBox_DataChanged_Caption");
                string text = (string)Parent.TryFindResource("MessageBox_DataChanged_Message");
                MessageBoxResult res = MessageBox.Show(Parent, text, caption, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                switch (res)
                {
                    case MessageBoxResult.Yes:
                        Parent.IsDataChanged = _isInfoChanged;

                        // Because the outer test already holds, this condition reduces to the live
                        // model not running, and the else branch covers the running case.
                        if (_isInfoChanged && !IsReadOnly && !_retomInfo.IsRunning)
                        {
                            // Applies the copy to the live model and sends the live configuration
                            // when a client is connected.
                            XElement xmlConfig = this._copuOfInfoModel.XSerialize();
                            xmlConfig.Add(new XAttribute("InfoChangeType", _infoChangeEventEnum));
                            _retomInfo.FromXElementWithValue(xmlConfig);
                            if (Parent != null)
                                Parent.XMLConfig = xmlConfig;
                            SendRetomConfigToClient();
                            _isInfoChanged = false;
                        }
                        else if (_retomInfo.IsRunning)
                        {
                            // Runs the same busy checks as DoOK. On a reported change the close is
                            // cancelled and the window stays visible; otherwise the copy is
                            // applied, sent and the window hidden.
                            string busyCaption = (string)Parent.TryFindResource("RetomIsBusy");
                            text = "";
                            bool isError = false;
                            text += (string)Parent.TryFindResource("RetomIsBusyMessag_TextBegin") + "\n";

                            if (_infoChangeEventEnum.HasFlag(InfoChangeEventEnum.WorkingRetomsChangeEvent))
                            {
                                text += "\t" + (string)Parent.TryFindResource("RetomIsBusyMessag_WorkingRetomsCollectionChange") + "\n";
                                isError = true;
                            }
                            if (_infoChangeEventEnum.HasFlag(InfoChangeEventEnum.OuputChangeEvent))
                            {
                                text += "\t" + (string)Parent.TryFindResource("RetomIsBusyMessag_AnalogOutputsCollectionChange") + "\n";
                                isError = true;
                            }
                            if (_infoChangeEventEnum.HasFlag(InfoChangeEventEnum.InputChangeEvent))
                            {
                                text += "\t" + (string)Parent.TryFindResource("RetomIsBusyMessag_AnalogInputsCollectionChange") + "\n";
                                isError = true;
                            }
                            if (_infoChangeEventEnum.HasFlag(InfoChangeEventEnum.DigitalInputEvent))
                            {
                                text += "\t" + (string)Parent.TryFindResource("RetomIsBusyMessag_DigitalInputsCollectionChange") + "\n";
                                isError = true;
                            }
                            if (_infoChangeEventEnum.HasFlag(InfoChangeEventEnum.DigitalOutputEvent))
                            {
                                text += "\t" + (string)Parent.TryFindResource("RetomIsBusyMessag_DigitalOutputsCollectionChange") + "\n";
                                isError = true;
                            }

                            foreach (Retom retom in _retomInfo.WorkingRetoms.Where(x => CopyOfInfoModel.WorkingRetoms.Any(y => x.GUID.Equals(y.GUID))))
                            {
                                Retom r = CopyOfInfoModel.WorkingRetoms.Where(x => x.GUID.Equals(retom.GUID)).First();
                                if (retom.CurrentOutputsGrouping != r.CurrentOutputsGrouping ||
                                    retom.VoltageOutputsGrouping != r.VoltageOutputsGrouping)
                                {
                                    text += "\t" + (string)Parent.TryFindResource("RetomIsBusyMessag_AnalogOutputsCollectionChange") + "\n";
                                    isError = true;
                                }
                            }

                            if(_retomInfo.WorkingRetoms.Select(x => x.GUID).Except(CopyOfInfoModel.WorkingRetoms.Select(x => x.GUID)).Count() > 0)
                            {
                                text += "\t" + (string)Parent.TryFindResource("RetomIsBusyMessag_WorkingRetomsCollectionChange") + "\n";
                                isError = true;
                            }

                            text += (string)Parent.TryFindResource("RetomIsBusyMessag_TextEnd") + "\n";
                            if (isError)
                            {
                                Logging.LogWriteLine(text, Logging.LogLevelEnum.Error);
                                Xceed.Wpf.Toolkit.MessageBox.Show(text, busyCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                                // Cancelling the event keeps the window open with the edits in
                                // place.
                                e.Cancel = true;
                                return;
                            }

                            XElement xmlConfig = this._copuOfInfoModel.XSerialize();
                            xmlConfig.Add(new XAttribute("InfoChangeType", _infoChangeEventEnum));
                            _retomInfo.FromXElementWithValue(xmlConfig);
                            if (Parent != null)
                                Parent.XMLConfig = xmlConfig;

                            SendRetomConfigToClient();
                            _isInfoChanged = false;

                            if (Parent != null)
                            {
                                Parent.Hide();
                                e.Cancel = true;
                            }
                        }
                        break;
                    case MessageBoxResult.No:
                        // The edits are discarded only from the view's point of view; the copy
                        // keeps them until the next LoadData.
                        Parent.IsDataChanged = false;
                        if (Parent != null)
                        {
                            Parent.Hide();
                            e.Cancel = true;
                        }
                        break;
                    // Returns before the final hide, so the window stays visible.
                    case MessageBoxResult.Cancel:
                        e.Cancel = true;
                        return;
                    default:
                        break;
                }
            }
            // Reached after Yes, No or with nothing to confirm: the window is hidden and the close
            // cancelled.
            if (Parent != null)
            {
                Parent.Hide();
                e.Cancel = true;
            }            
        }

        /// <summary>
        /// Loads a settings file. A malformed or unreadable file is logged and gives null.
        /// </summary>
        private static XDocument LoadSettingsFile(string filePath)
        {
            try
            {
                return XDocument.Load(filePath);
            }
            catch (Exception ex)
            {
                Logging.LogWriteLine(ex.Message, Logging.LogLevelEnum.Error);
                return null;
            }
        }

        /// <summary>
        /// Sends the live model's configuration when a client is connected; a pool error is shown
        /// to the user.
        /// </summary>
        private void SendRetomConfigToClient()
        {
            // Sends nothing without a connected client, while the live model still holds the
            // applied values.
            if (_retomInfo.Client != null && _retomInfo.Client.IsConnected)
            {
                try
                {
                    // Serializes the live model after the copy was applied, so the client receives
                    // the merged result rather than the copy's XML.
                    _retomInfo.Client.SetRetomConfig(_retomInfo.XSerialize());
                }
                catch (BasePoolException ex)
                {
                    MessageBox.Show(Parent, string.Format("{0}", ex.Message), ex.ExceptionTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        private void IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Prepares the window for a new session: copies the live model into the copy and resets
        /// change tracking. Called before the view is shown; it does nothing once Dispose has
        /// cleared the copy.
        /// </summary>
        internal void LoadData(bool isReadOnly, RetomConfigTabContent selectedTab, bool isAdvancedMode, bool manualMode)
        {
            if (_copuOfInfoModel == null) return;

            IsReadOnly = isReadOnly;
            // On frameworks older than 4.5 the requested tab is ignored and the first tab is
            // always selected.
            if (FrameworkVersion.IsNet45OrNewer())
                SelectedTab = selectedTab;
            else
                SelectedTab = RetomConfigTabContent.RetomFinder;

            // Writes whatever flags are currently accumulated into the InfoChangeType attribute
            // before the copy is loaded from this XML.
            XElement xmlConfig = this._retomInfo.XSerialize();
            XAttribute infoChangeAsttr = xmlConfig.Attribute("InfoChangeType");
            if (infoChangeAsttr != null)
            {
                infoChangeAsttr.Value = _infoChangeEventEnum.ToString();
            }
            else
            {
                xmlConfig.Add(new XAttribute("InfoChangeType", _infoChangeEventEnum));
            }

            // Both load flags are raised around FromXElement so that the constructor's handler
            // ignores the events caused by loading.
            ValueAttribute.LoadValue = true;
            IsLoadData = true;
            _copuOfInfoModel.FromXElement(xmlConfig);
            IsLoadData = false;
            ValueAttribute.LoadValue = false;
            // Cleared after the load rather than before, so a change event that still marks the
            // copy dirty during loading is undone, and OK starts disabled.
            IsInfoChanged = false;
            _infoChangeEventEnum = 0;
            IsAdvancedMode = isAdvancedMode;
            IsManualMode = manualMode;
        }

        /// <summary>
        /// Hides the base class's Parent with the concrete view type; the getter casts the base
        /// value, so it expects a RetomConfigView or null.
        /// </summary>
        public new RetomConfigView Parent
        {
            get
            {
                return (RetomConfigView)base.Parent;
            }
            set
            {
                if (Parent != value)
                {
                    base.Parent = value;
                    // The static tab list is filled only for the first non-null view while the
                    // list is empty; later views reuse the elements found in that first view's
                    // resources.
                    if (Parent != null && _itemsContentElements.Count == 0)
                    {
                        if (Parent.Resources.Contains("PART_RetomFinderTab")) 
                        {
                            // A missing resource, or one that is not a FrameworkElement, is
                            // skipped, so that tab never appears in TabItems.
                            FrameworkElement element = Parent.Resources["PART_RetomFinderTab"] as FrameworkElement;
                            if (element != null)
                            {
                                _itemsContentElements.Add(element);
                                // The Tag carries the tab's flag, and TabItems tests it against
                                // Content; for example, PART_RetomGeneralTab is shown whenever
                                // Content has the RetomConfig bit.
                                element.Tag = RetomConfigTabContent.RetomFinder;
                            }
                        }

                        if (Parent.Resources.Contains("PART_RetomGeneralTab"))
                        {
                            FrameworkElement element = Parent.Resources["PART_RetomGeneralTab"] as FrameworkElement;
                            if (element != null)
                            {
                                _itemsContentElements.Add(element);
                                element.Tag = RetomConfigTabContent.RetomConfig;
                            }
                        }

                        if (Parent.Resources.Contains("PART_RetomAnalogOutputsTab"))
                        {
                            FrameworkElement element = Parent.Resources["PART_RetomAnalogOutputsTab"] as FrameworkElement;
                            if (element != null)
                            {
                                _itemsContentElements.Add(element);
                                element.Tag = RetomConfigTabContent.AnalogOutputsConfig;
                            }
                        }

                        if (Parent.Resources.Contains("PART_RetomAnalogInputsTab"))
                        {
                            FrameworkElement element = Parent.Resources["PART_RetomAnalogInputsTab"] as FrameworkElement;
                            if (element != null)
                            {
                                _itemsContentElements.Add(element);
                                element.Tag = RetomConfigTabContent.AnalogInputsConfig;
                            }
                        }

                        if (Parent.Resources.Contains("PART_RetomBinaryInputsTab"))
                        {
                            FrameworkElement element = Parent.Resources["PART_RetomBinaryInputsTab"] as FrameworkElement;
                            if (element != null)
                            {
                                _itemsContentElements.Add(element);
                                element.Tag = RetomConfigTabContent.DigitalInputsConfig;
                            }
                        }

                        if (Parent.Resources.Contains("PART_RetomBinaryOutputsTab"))
                        {
                            FrameworkElement element = Parent.Resources["PART_RetomBinaryOutputsTab"] as FrameworkElement;
                            if (element != null)
                            {
                                _itemsContentElements.Add(element);
                                element.Tag = RetomConfigTabContent.DigitalOutputsConfig;
                            }
                        }

                        if (Parent.Resources.Contains("PART_RetomDCOutputsTab"))
                        {
                            FrameworkElement element = Parent.Resources["PART_RetomDCOutputsTab"] as FrameworkElement;
                            if (element != null)
                            {
                                _itemsContentElements.Add(element);
                                element.Tag = RetomConfigTabContent.AuxDCConfig;
                            }
                        }
                        // Raised after all resources have been added, so bindings see the full
                        // list in one refresh.
                        RaisePropertyChanged("TabItems");
                    }
                    RaisePropertyChanged("Parent");
                }
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Disposes the base first, then the copy, and sets the copy to null, which makes LoadData
        /// return early from then on.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing && _copuOfInfoModel != null)
            {
                _copuOfInfoModel.Dispose();
                _copuOfInfoModel = null;
            }
        }

        #endregion
    }
}
