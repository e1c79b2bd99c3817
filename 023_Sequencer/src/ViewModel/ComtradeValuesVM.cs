/*
 * View-model for the COMTRADE part of a sequence. It keeps an observable list of file view-models
 * built from the model's file list, plus analog and binary value view-models that share that list
 * and the record-name lists. LoadFromModel must run before the commands exist: it stores the
 * model, rebuilds the file list, loads both value sets and only then creates the RelayCommands.
 * Every add, replace or delete edits the model's Files first and then calls LoadFilesFromModel.
 * That call rebuilds the view-model list from scratch, and OnFilesCollectionChanged then renumbers
 * files, refreshes button states, rebuilds record names and raises FilesChaged.
 */
using System;
using Sequencer.Core;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Forms;
using RetBase.Log;
using Sequencer.Helpers;
using Sequencer.Model;
using Sequencer.View;

namespace Sequencer.ViewModel
{
    public class ComtradeValuesVM : BaseVM
    {
        /// <summary>
        /// Set by LoadFromModel or the Mdl setter. The file commands write to its Files list, so
        /// they need it loaded first.
        /// </summary>
        ComtradeValues _mdl;
        ComtradeFileSettingsVM _selectedFile;
        ObservableCollection<ComtradeFileSettingsVM> _files;
        ComtradeAnalogValuesVM _analogValues;
        ComtradeBinaryValuesVM _binaryValues;
        /// <summary>
        /// Raised with this view-model as sender after each list rebuild. It is also raised when
        /// any single file view-model reports Changed.
        /// </summary>
        public event EventHandler FilesChaged;
         
        /// <summary>
        /// Choice lists for the channel selectors. The constructor and the reset methods put an
        /// empty FileRecordName at index 0 so that no channel can be chosen.
        /// </summary>
        ObservableCollection<FileRecordName> analogRecordNames;
        ObservableCollection<FileRecordName> binaryRecordNames;

        /// <summary>
        /// The same _files and record-name instances are handed to the analog and binary
        /// view-models. The rebuild methods below clear and refill these instances in place, so the
        /// children keep seeing the current contents.
        /// </summary>
        public ComtradeValuesVM()
        {
            _files = new ObservableCollection<ComtradeFileSettingsVM>();
            AnalogRecordNames = new ObservableCollection<FileRecordName> {new FileRecordName()};
            _analogValues = new ComtradeAnalogValuesVM(_files, AnalogRecordNames);
            BinaryRecordNames = new ObservableCollection<FileRecordName> {new FileRecordName()};
            _binaryValues = new ComtradeBinaryValuesVM(_files, BinaryRecordNames);
        }

        public ObservableCollection<FileRecordName> AnalogRecordNames
        {
            get { return analogRecordNames; }
            set
            {
                if (analogRecordNames != value)
                {
                    analogRecordNames = value;
                    RaisePropertyChanged("AnalogRecordNames");
                }
            }
        }

        public ObservableCollection<FileRecordName> BinaryRecordNames
        {
            get { return binaryRecordNames; }
            set
            {
                if (binaryRecordNames != value)
                {
                    binaryRecordNames = value;
                    RaisePropertyChanged("BinaryRecordNames");
                }
            }
        }


        #region Commands

        RelayCommand openNewFile;
        RelayCommand addNewFile;
        RelayCommand delFile;
        RelayCommand delAllFiles;
        #endregion

        #region Свойства
        /// <summary>
        /// Replacing the model here only stores it and notifies. The file list and value
        /// view-models are rebuilt only by LoadFromModel.
        /// </summary>
        public ComtradeValues Mdl
        {
            get { return _mdl; }
            set
            {
                if (_mdl != value)
                {
                    _mdl = value;
                    RaisePropertyChanged("Mdl");
                }
            }
        }
        public ComtradeValues GetMdl
        {
            get { return _mdl; }
        }

        /// <summary>
        /// True when Files is null or holds fewer entries than Constants.cstComtradeFilesMaxNum.
        /// With a limit of 4, for example, three files allow adding and four do not.
        /// </summary>
        public bool IsEnabledAddNewFile { get
        {
            if (Files == null)
            {
                return true;
            }
            else
            {
                return Files.Count < Constants.cstComtradeFilesMaxNum;
            }
        }
        }

        /// <summary>
        /// Needs a non-empty list and a selection. It is re-announced when SelectedFile changes and
        /// after every list rebuild.
        /// </summary>
        public bool IsEnabledDelFile { get
        {
            if (Files == null || SelectedFile == null || Files.Count < 1)
            {
                return false;
            }
            return true;
        }
        }

        /// <summary>
        /// True only when at least one file is listed. It is refreshed together with the other two
        /// flags after each rebuild.
        /// </summary>
        public bool IsEnabledDelAllFiles { get
        {
            if (Files != null && Files.Count > 0)
            {
                return true;
            }
            return false;
        }
        }


        /// <summary>
        ///  Выбранный файл в списке файлов 
        /// </summary>
        public ComtradeFileSettingsVM SelectedFile 
        {
            get 
            {
                return _selectedFile; 
            }
            set
            {
                if (_selectedFile != value)
                {
                    _selectedFile = value;
                    // IsEnabledDelFile depends on the selection, so its notification is raised
                    // here as well.
                    RaisePropertyChanged("IsEnabledDelFile");
                    RaisePropertyChanged("SelectedFile");
                }
            }
        }
        /// <summary>
        /// Список файлов COMTRADE загруженных испытательной установкой  
        /// </summary>
        public ObservableCollection<ComtradeFileSettingsVM> Files
        {
            get { return _files; }
            set
            {
                if (_files != value)
                {
                    _files = value;
                    RaisePropertyChanged("Files");
                    RaisePropertyChanged("Files");
                }
            }
        }

        /// <summary>
        /// Список параметров аналоговых сигналов 
        /// </summary>
        public ComtradeAnalogValuesVM AnalogValues
        {
            get { return _analogValues; }
            set
            {
                if (_analogValues != value)
                {
                    _analogValues = value;
                    RaisePropertyChanged("AnalogValues");
                }
            }
        }

        /// <summary>
        /// Список параметров бинарных сигналов 
        /// </summary>
        public ComtradeBinaryValuesVM BinaryValues
        {
            get { return _binaryValues; }
            set
            {
                if (_binaryValues != value)
                {
                    _binaryValues = value;
                    RaisePropertyChanged("BinaryValues");
                }
            }
        }


        public RelayCommand OpenNewFile
        {
            get
            {
                return openNewFile;
            }
            set
            {
                if (openNewFile != value)
                {
                    openNewFile = value;
                    RaisePropertyChanged("OpenNewFile");
                }
            }
        }
        public RelayCommand AddNewFile
        {
            get
            {
                return addNewFile;
            }
            set
            {
                if (addNewFile != value)
                {
                    addNewFile = value;
                    RaisePropertyChanged("AddNewFile");
                }
            }
        }

        public RelayCommand DelFile
        {
            get
            {
                return delFile;
            }
            set
            {
                if (delFile != value)
                {
                    delFile = value;
                    RaisePropertyChanged("DelFile");
                }
            }
        }

        public RelayCommand DelAllFiles
        {
            get
            {
                return delAllFiles;
            }
            set
            {
                if (delAllFiles != value)
                {
                    delAllFiles = value;
                    RaisePropertyChanged("DelAllFiles");
                }
            }
        }




        #endregion

        #region Методы
        
           
        /// <summary>
        /// Used both as a direct call and as the handler for each file view-model's Changed event.
        /// The incoming sender and args are dropped, and this view-model is reported as sender with
        /// null args.
        /// </summary>
        protected void OnFilesChaged(object sender, EventArgs e)
        {
            var handler = FilesChaged;
            if (handler != null)
            {
                FilesChaged(this, null);
            }
        }


        /// <summary>
        /// Обновить индекс в каждой записи файла 
        /// </summary>
        private void ResetFilesSettingsIndexes()
        {
            // Numbering follows list position and is 1-based: the first file gets Index 1, the
            // same number used as the prefix in record names.
            for (int i = 0; i < _files.Count; i++)
            {
                _files[i].Index = i+1;
            }
        }

        /// <summary>
        /// Сбросить все данные о записях аналоговых сигналов ComTrade
        /// </summary>
        public void ResetComtradeAnalogRecordNames()
        {
            // Rebuilds the analog choices from scratch: slot 0 stays empty, then one entry is
            // added per analog channel of every loaded file. For example, a second file whose
            // first analog channel is named Ua gives FileRecordName(1, 0, "2:Ua"). The stored file
            // and channel indices are zero-based, and only the label is 1-based.
            AnalogRecordNames.Clear();
            AnalogRecordNames.Add(new FileRecordName()); // пустое значение

            try
            {
                for (int fileCounter = 0; fileCounter < Files.Count; fileCounter++)
                {
                    // Only files whose IsFileLoad is true add channels. An unloaded file still
                    // takes up its number, so later labels keep following list positions.
                    if (Files[fileCounter].IsFileLoad == true)
                    {
                        for (int valChCounter = 0; valChCounter < Files[fileCounter].Mdl.CmtLib.analogChannels.Count; valChCounter++)
                        {
                            AnalogRecordNames.Add(new FileRecordName(fileCounter, valChCounter, string.Format("{0}:{1}", fileCounter + 1, Files[fileCounter].Mdl.CmtLib.analogChannels[valChCounter].Name)));
                        }
                    }
                }
                // After the names are rebuilt, the analog view-model resets its records, but only
                // when it has a model.
                if (_analogValues != null && _analogValues.Mdl != null)
                {
                    _analogValues.ResetRecords();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed. The list may then be left part-built, though it
                // always keeps the empty first entry added before the try.
                Logging.LogWriteException(ex);
            }
        }

        /// <summary>
        /// Сбросить все данные о записях бинарных сигналов ComTrade
        /// </summary>
        public void ResetComtradeBinaryRecordNames()
        {
            // Same rebuild as the analog version, over binChannels and into BinaryRecordNames,
            // ending with a reset of the binary view-model's records.
            BinaryRecordNames.Clear();
            BinaryRecordNames.Add(new FileRecordName()); // пустое значение

            try
            {
                for (int fileCounter = 0; fileCounter < Files.Count; fileCounter++)
                {
                    if (Files[fileCounter].IsFileLoad == true)
                    {
                        for (int valChCounter = 0; valChCounter < Files[fileCounter].Mdl.CmtLib.binChannels.Count; valChCounter++)
                        {
                            BinaryRecordNames.Add(new FileRecordName(fileCounter, valChCounter, string.Format("{0}:{1}", fileCounter + 1, Files[fileCounter].Mdl.CmtLib.binChannels[valChCounter].Name)));
                        }
                    }
                }
                if (_binaryValues != null && _binaryValues.Mdl != null)
                {
                    _binaryValues.ResetRecords();
                }
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
            }
        }

        /// <summary>
        /// Analog names are rebuilt before binary ones. Each has its own error handling, so a
        /// failure in one does not stop the other.
        /// </summary>
        public void ResetRecordNames()
        {
            ResetComtradeAnalogRecordNames();
            ResetComtradeBinaryRecordNames();
        }

        /// <summary>
        /// FilesChaged is raised last, after the button states, file numbering and both record-name
        /// lists have been refreshed.
        /// </summary>
        private void OnFilesCollectionChanged()
        {
            RaisePropertyChanged("IsEnabledAddNewFile");
            RaisePropertyChanged("IsEnabledDelFile");
            RaisePropertyChanged("IsEnabledDelAllFiles");
            ResetFilesSettingsIndexes();
            ResetRecordNames();
            OnFilesChaged(this, null);
        }

        /// <summary>
        /// Загрузить список файлов COMTRADE модели-представления из модели
        /// </summary>
        private void LoadFilesFromModel()
        {
            // Rebuilds _files in place from _mdl.Files, so the instance shared with the analog and
            // binary view-models stays the same object.
            try
            {
                if (_files == null)
                {
                    _files = new ObservableCollection<ComtradeFileSettingsVM>();
                }
                else
                {
                    _files.Clear();
                }

                // A null or empty model list leaves _files empty. The child model updates and the
                // full refresh still run.
                if (_mdl.Files != null && _mdl.Files.Count > 0)
                {
                    ComtradeFileSettingsVM _comtradeFileVM;
                    foreach (var item in _mdl.Files)
                    {
                        _comtradeFileVM = new ComtradeFileSettingsVM(item);
                        if (_comtradeFileVM != null)
                        {
                            // IndexOf returns the first match, so a duplicated entry would get the
                            // same number twice. ResetFilesSettingsIndexes renumbers every row by
                            // position in the refresh below.
                            _comtradeFileVM.Index = _mdl.Files.IndexOf(item) + 1;
                            // Forwards per-file changes as FilesChaged on this view-model.
                            _comtradeFileVM.Changed += OnFilesChaged;
                            _files.Add(_comtradeFileVM);
                        }
                    }
                    
                }
                // Points the value models at the same Files list object as this model, so they
                // work with the current file set.
                if (_analogValues != null && _analogValues.Mdl != null)
                {
                    _analogValues.Mdl.Files =  _mdl.Files;
                }
                if (_binaryValues != null && _binaryValues.Mdl != null)
                {
                    _binaryValues.Mdl.Files = _mdl.Files;
                }
                OnFilesCollectionChanged();
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                // On failure the view-model list is emptied, while _mdl.Files keeps its contents.
                _files.Clear();
            }
        }

        /// <summary>
        /// Загрузить список аналоговых сигналов COMTRADE модели-представления из модели
        /// </summary>
        private void LoadAnalogValuesFromModel()
        {
            // Creates the analog view-model only if it is missing. It then loads it from
            // _mdl.AnalogValues, forwards its Changed events through OnChanged and re-announces
            // the property.
            try
            {
                if (_analogValues == null)
                {
                    _analogValues = new ComtradeAnalogValuesVM(_files, AnalogRecordNames);
                }
                if (_analogValues != null)
                {
                    _analogValues.LoadFromModel(_mdl.AnalogValues);
                    _analogValues.Changed += OnChanged;
                    RaisePropertyChanged("AnalogValues");
                }
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                _files.Clear();
            }
        }

        /// <summary>
        /// Загрузить список бинарных сигналов COMTRADE модели-представления из модели
        /// </summary>
        private void LoadBinaryValuesFromModel()
        {
            // Same steps as the analog load, using _mdl.BinaryValues and the binary record names.
            try
            {
                if (_binaryValues == null)
                {
                    _binaryValues = new ComtradeBinaryValuesVM(_files, BinaryRecordNames);
                }
                if (_binaryValues != null)
                {
                    _binaryValues.LoadFromModel(_mdl.BinaryValues);
                    _binaryValues.Changed += OnChanged;
                    RaisePropertyChanged("BinaryValues");
                }
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                _files.Clear();
            }
        }

        /// <summary>
        /// Files load first, then analog and binary values, and commands are created last. Until
        /// this call, the command properties are null.
        /// </summary>
        public void LoadFromModel(ComtradeValues mdl)
        {
            try
            {
                _mdl = mdl;

                LoadFilesFromModel();
                LoadAnalogValuesFromModel();
                LoadBinaryValuesFromModel();

                AssotiateCommands();
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
            }
        }

        /// <summary>
        /// Builds new command objects on every load. The setters raise notifications, so bound
        /// controls pick up the new instances.
        /// </summary>
        void AssotiateCommands()
        {
            AddNewFile = new RelayCommand(OnAddNewFile);
            OpenNewFile = new RelayCommand(OnOpenNewFile);
            DelFile = new RelayCommand(OnDelFile);
            DelAllFiles = new RelayCommand(OnDelAllFiles);
        }

        /// <summary>
        /// Compares the chosen name with each file view-model's FileName, ignoring case under the
        /// invariant culture. An empty list returns false at once.
        /// </summary>
        bool IsFileInList(string fileName)
        {
            if (_files.Count < 1)
            {
                return false;
            }

            foreach (var _file in _files)
            {
                if (fileName.Equals(_file.FileName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Shows a dialog filtered to .cfg files and rejects a name already in the list with a
        /// warning box. Otherwise it loads the file into a new ComtradeFileSettings. Only if
        /// LoadComtradeFile returns true is the file added to the model and the list rebuilt.
        /// Cancelling or a failed load changes nothing.
        /// </summary>
        public void OnAddNewFile(object param)
        {
            try
            {
                var dlg = new OpenFileDialog();
                dlg.Filter = "файлы COMTRADE (*.cfg)|*.cfg|все файлы (*.*)|*.*";
                dlg.FilterIndex = 1;
                dlg.RestoreDirectory = true;

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    if (IsFileInList(dlg.FileName))
                    {
                        // Dispatcher.Invoke runs the warning box on the application's UI thread.
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                           {
                               System.Windows.MessageBox.Show("Выбранный файл уже существует в списке!!!", "Внимание",
                                   MessageBoxButton.OK, MessageBoxImage.Hand);

                           }));
                        return;
                    }

                    // A fresh settings object. If loading fails, it is discarded and the model is
                    // untouched.
                    var fileSettings = new ComtradeFileSettings();
                   
                    if (fileSettings != null && fileSettings.LoadComtradeFile(dlg.FileName))
                    {
                        _mdl.Files.Add(fileSettings);
                        LoadFilesFromModel();
                    } 
                }
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
            }
        }

        /// <summary>
        /// Removes the selected row's model object from _mdl.Files and rebuilds the list. Nothing
        /// happens without a selection.
        /// </summary>
        public void OnDelFile(object param)
        {
            if (_selectedFile != null)
            {
                _mdl.Files.Remove(_selectedFile.Mdl);
                LoadFilesFromModel();
            }
        }

        /// <summary>
        /// Does nothing when the list is empty. Otherwise it clears the model list and rebuilds,
        /// which also leaves each record-name list with only its empty entry.
        /// </summary>
        public void OnDelAllFiles(object param)
        {
            if (_files != null && _files.Count > 0)
            {
                _mdl.Files.Clear();
                LoadFilesFromModel();
            }
        }

        /// <summary>
        /// Replaces the file behind an existing row; param must be that row's
        /// ComtradeFileSettingsVM, otherwise nothing happens. The new file is loaded into the row's
        /// own model object, so the row keeps its position. Choosing the row's current file again
        /// counts as a duplicate and is refused.
        /// </summary>
        public void OnOpenNewFile(object param)
        {
            try
            {
                var item = param as ComtradeFileSettingsVM;
                if (item == null)
                {
                    return;
                }
                var dlg = new OpenFileDialog();
                dlg.Filter = "файлы COMTRADE (*.cfg)|*.cfg|все файлы (*.*)|*.*";
                dlg.FilterIndex = 1;
                dlg.RestoreDirectory = true;

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    if (IsFileInList(dlg.FileName))
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            System.Windows.MessageBox.Show("Выбранный файл уже существует в списке!!!", "Внимание",
                                MessageBoxButton.OK, MessageBoxImage.Hand);
                        }));
                        return;
                    }

                    if (item.Mdl.LoadComtradeFile(dlg.FileName))
                    {
                        LoadFilesFromModel();
                        // item is the view-model passed in, not one of the rebuilt ones, so it is
                        // given its own FileName notification.
                        item.RaisePropertyChanged("FileName");
                    } 
                }
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
            }
        }

        #endregion
    }
}
