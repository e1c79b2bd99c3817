/*
 * A dialog view model that holds file dialog settings. These cover extension handling, existence
 * checks, default extension, filter, initial directory and title, plus the chosen file name or the
 * read-only file names.
 */
namespace Ralvevel.Frameworks.Relay.Xaml.Windows.ViewModel
{
    public interface IFileDialogViewModel : IDialog
    {
        bool AddExtension { get; set; }
        bool CheckFileExists { get; set; }
        bool CheckPathExists { get; set; }
        string DefaultExt { get; set; }
        string FileName { get; set; }
        string[] FileNames { get; }
        string Filter { get; set; }
        string InitialDirectory { get; set; }
        string Title { get; set; }
    }
}
