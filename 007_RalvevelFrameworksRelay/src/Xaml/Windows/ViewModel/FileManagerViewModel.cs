using System;
using System.IO;
using System.Windows;
using Ralvevel.Frameworks.Relay.ComponentModel;

namespace Ralvevel.Frameworks.Relay.Xaml.Windows.ViewModel
{
    /// <summary>
    /// Creates, imports and exports the data of its owner through streams: newData gives the data of
    /// a new document, setData loads a stream (false when the data is incorrect, then setRepairData
    /// may try to convert it), getData gives the current data for saving. The optional callbacks
    /// tell whether the data was changed and are called after a new document, an import and an
    /// export. With isAsync the work runs through StateMessanger with a state message. The owner
    /// window of the messages is given (or got) as an object, so loading data needs no WPF types.
    /// </summary>
    public class FileManagerViewModel : NotificationBaseObject
    {
        public static readonly LocalString FileAccessErrorMessage = MessageLocalization.FileManager.FileAccessError();
        public static readonly LocalString FileDataIncorrectMessage = MessageLocalization.FileManager.FileDataIncorrect();

        private readonly Func<Stream> _GetData;
        private readonly Func<Stream> _NewData;
        private readonly Func<Stream, bool> _SetData;
        private readonly Func<Stream, bool> _SetRepairData;
        private readonly Func<bool> _IsModified;
        private readonly Action _OnNew;
        private readonly Action _OnImported;
        private readonly Action _OnExported;
        private readonly bool _IsAsync;
        private readonly Func<object> _OwnerGetter;
        private readonly object _Owner;
        private string _FileName;

        public FileManagerViewModel(string fileName, string defaultExt, string filter,
            Func<Stream> getData, Func<Stream> newData, Func<Stream, bool> setData,
            Func<Stream, bool> setRepairData = null,
            Func<bool> isModified = null, Action onNew = null, Action onImported = null, Action onExported = null,
            bool isAsync = false, Func<object> ownerGetter = null, object owner = null)
        {
            _FileName = fileName;
            DefaultExt = defaultExt;
            Filter = filter;
            _GetData = getData;
            _NewData = newData;
            _SetData = setData;
            _SetRepairData = setRepairData;
            _IsModified = isModified;
            _OnNew = onNew;
            _OnImported = onImported;
            _OnExported = onExported;
            _IsAsync = isAsync;
            _OwnerGetter = ownerGetter;
            _Owner = owner;
        }

        public string DefaultExt { get; private set; }

        public string Filter { get; private set; }

        /// <summary>
        /// The file last imported or exported.
        /// </summary>
        public string FileName
        {
            get { return _FileName; }
            set { SetProperty("FileName", value, ref _FileName); }
        }

        /// <summary>
        /// Loads the data of a new document without asking.
        /// </summary>
        public void Init()
        {
            LoadNew();
        }

        public void New()
        {
            if (!ConfirmOverwrite())
                return;

            StateMessanger.Evaluate(MessageLocalization.FileManager.StateNew().Value, () =>
            {
                LoadNew();
                FileName = null;
                if (_OnNew != null)
                    _OnNew();
            }, _IsAsync);
        }

        public void Import()
        {
            if (!ConfirmOverwrite())
                return;

            var dialog = new OpenFileDialogViewModel { DefaultExt = DefaultExt, Filter = Filter, FileName = FileName };
            if (WindowService.Show(dialog) != true)
                return;

            var fileName = dialog.FileName;
            StateMessanger.Evaluate(MessageLocalization.FileManager.StateImport().Value, () =>
            {
                if (ImportFile(fileName))
                {
                    FileName = fileName;
                    if (_OnImported != null)
                        _OnImported();
                }
            }, _IsAsync);
        }

        public void Export()
        {
            var dialog = new SaveFileDialogViewModel { DefaultExt = DefaultExt, Filter = Filter, FileName = FileName };
            if (WindowService.Show(dialog) != true)
                return;

            var fileName = dialog.FileName;
            try
            {
                using (var data = _GetData())
                using (var file = File.Create(fileName))
                {
                    if (data.CanSeek)
                        data.Position = 0;
                    data.CopyTo(file);
                }
            }
            catch (Exception)
            {
                ShowMessage(String.Format(FileAccessErrorMessage.Value, fileName), MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            FileName = fileName;
            if (_OnExported != null)
                _OnExported();
        }

        private void LoadNew()
        {
            using (var data = _NewData())
            {
                if (data.CanSeek)
                    data.Position = 0;
                _SetData(data);
            }
        }

        /// <summary>
        /// Loads the file; incorrect data is offered for repair when a repair loader is given.
        /// </summary>
        private bool ImportFile(string fileName)
        {
            bool? loaded = TryLoad(fileName, _SetData);
            if (loaded == null)
                return false;
            if (loaded == true)
                return true;

            if (_SetRepairData != null
                && ShowMessage(String.Format(MessageLocalization.FileManager.FileDataRepair().Value, fileName), MessageBoxButton.YesNo, MessageBoxImage.Question) == true)
            {
                if (TryLoad(fileName, _SetRepairData) == true)
                {
                    ShowMessage(String.Format(MessageLocalization.FileManager.FileDataRepaired().Value, fileName), MessageBoxButton.OK, MessageBoxImage.Information);
                    return true;
                }
            }

            ShowMessage(String.Format(FileDataIncorrectMessage.Value, fileName), MessageBoxButton.OK, MessageBoxImage.Error);
            return false;
        }

        /// <summary>
        /// Null when the file cannot be opened (the error is shown), otherwise the loader's answer.
        /// </summary>
        private bool? TryLoad(string fileName, Func<Stream, bool> loader)
        {
            FileStream file;
            try
            {
                file = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            }
            catch (Exception)
            {
                ShowMessage(String.Format(FileAccessErrorMessage.Value, fileName), MessageBoxButton.OK, MessageBoxImage.Error);
                return null;
            }

            using (file)
            {
                return EvaluationHelper.TryGet(() => (bool?)loader(file)) ?? false;
            }
        }

        private bool ConfirmOverwrite()
        {
            return _IsModified == null || !_IsModified()
                || ShowMessage(MessageLocalization.FileManager.Import().Value, MessageBoxButton.YesNo, MessageBoxImage.Question) == true;
        }

        private bool? ShowMessage(string text, MessageBoxButton button, MessageBoxImage image)
        {
            var owner = (_OwnerGetter != null ? _OwnerGetter() : _Owner) as Window;
            return WindowService.Show(new MessageBoxViewModel(text, "", button, image, MessageBoxResult.None, owner));
        }
    }
}
