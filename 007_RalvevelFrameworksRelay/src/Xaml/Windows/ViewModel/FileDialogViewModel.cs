/*
 * Keeps file dialog settings as properties. ShowDialog copies them onto a dialog made by the
 * subclass's CreateDialog and shows it. When the user confirms, it takes back the chosen names and
 * raises change notifications. The open variant adds Multiselect, and the save variant turns off
 * the file-exists check.
 */
using Microsoft.Win32;
using Ralvevel.Frameworks.Relay.ComponentModel;

namespace Ralvevel.Frameworks.Relay.Xaml.Windows.ViewModel
{
    /// <summary>
    /// File dialog settings; ShowDialog shows the system dialog and takes back the chosen names.
    /// </summary>
    public abstract class FileDialogViewModel : NotificationBaseObject, IFileDialogViewModel
    {
        protected FileDialogViewModel()
        {
            AddExtension = true;
            CheckFileExists = true;
            CheckPathExists = true;
            // Starts as an empty array, so FileNames is not null before a dialog is confirmed.
            FileNames = new string[0];
        }

        public bool AddExtension { get; set; }
        public bool CheckFileExists { get; set; }
        public bool CheckPathExists { get; set; }
        public string DefaultExt { get; set; }
        public string FileName { get; set; }
        public string[] FileNames { get; private set; }
        public string Filter { get; set; }
        public string InitialDirectory { get; set; }
        public string Title { get; set; }

        protected abstract FileDialog CreateDialog();

        public bool? ShowDialog()
        {
            var dialog = CreateDialog();
            dialog.AddExtension = AddExtension;
            dialog.CheckFileExists = CheckFileExists;
            dialog.CheckPathExists = CheckPathExists;
            dialog.DefaultExt = DefaultExt ?? string.Empty;
            dialog.FileName = FileName ?? string.Empty;
            dialog.Filter = Filter ?? string.Empty;
            dialog.InitialDirectory = InitialDirectory ?? string.Empty;
            dialog.Title = Title ?? string.Empty;

            var result = dialog.ShowDialog();
            // Only true, a confirmed dialog, updates the names. A cancelled or closed dialog keeps
            // the previous FileName and FileNames.
            if (result == true)
            {
                FileName = dialog.FileName;
                FileNames = dialog.FileNames;
                OnPropertyChanged("FileName");
                OnPropertyChanged("FileNames");
            }
            return result;
        }
    }

    public class OpenFileDialogViewModel : FileDialogViewModel, IOpenFileDialogViewModel
    {
        public bool Multiselect { get; set; }

        protected override FileDialog CreateDialog()
        {
            // Multiselect is read when the dialog is made, so a change applies to the next
            // ShowDialog call.
            return new OpenFileDialog { Multiselect = Multiselect };
        }
    }

    public class SaveFileDialogViewModel : FileDialogViewModel
    {
        public SaveFileDialogViewModel()
        {
            // A file being saved may not exist yet. This runs after the base constructor and
            // clears the check that constructor turned on.
            CheckFileExists = false;
        }

        protected override FileDialog CreateDialog()
        {
            return new SaveFileDialog();
        }
    }
}
