/*
 * Provides a command that lets the user pick a file and hands it, opened read-only, to a
 * subclass's ImportData together with the node passed as the command parameter. ImportCommand runs
 * ShowDialog, which opens the chosen file through OpenFileStream, calls ImportData and disposes
 * the stream afterward. Subclasses set the file filter through GetFileExtension and can switch off
 * error catching with IsDebugMode.
 */
using System;
using System.IO;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using System.Windows;
using Ralvevel.Frameworks.Relay.Xaml.Windows.ViewModel;
using Ralvevel.Frameworks.Relay.ComponentModel;
using System.Windows.Input;

namespace Ralvevel
{
  public abstract class FileImportExtensionManager : IStructureImportExtensionManager
  {
    protected abstract void ImportData(Ralvevel.Frameworks.Relay.Structure.Nodable.Node context, FileStream stream);

    #region ImportCommand

    private ICommand _ImportCommand;

    public ICommand ImportCommand
    {
      get
      {
        // Created lazily on first read and reused afterward.
        _ImportCommand = _ImportCommand ?? new RelayCommand(param => ImportCommandEval(param));
        return _ImportCommand;
      }
    }

    private void ImportCommandEval(object param)
    {
      // A parameter that is not a Node arrives here as a null context.
      ShowDialog(param as Ralvevel.Frameworks.Relay.Structure.Nodable.Node);
    }

    #endregion ImportCommand

    protected virtual bool IsDebugMode()
    {
      return false;
    }

    protected virtual string GetFileExtension()
    {
      return "*";
    }

    private void ShowDialog(Ralvevel.Frameworks.Relay.Structure.Nodable.Node context)
    {
      OpenFileDialogViewModel dialog = new OpenFileDialogViewModel();
      dialog.DefaultExt = GetFileExtension();
      // With the default extension the filter becomes "*.*|*.*".
      dialog.Filter = "*." + GetFileExtension() + "|*." + GetFileExtension();
      if (dialog.ShowDialog() == true)
      {
        FileStream file = OpenFileStream(dialog.FileName);
        try
        {
          if (file != null)
          {
            // In debug mode, import exceptions propagate to the caller; otherwise any exception
            // becomes an error message box naming the file.
            if (IsDebugMode())
              ImportData(context, file);
            else
              try
              {
                ImportData(context, file);
              }
              catch
              {
                Ralvevel.Frameworks.Relay.Xaml.Windows.ViewModel.MessageBoxViewModel error = new MessageBoxViewModel(String.Format(FileManagerViewModel.FileDataIncorrectMessage.Value, dialog.FileName), image: MessageBoxImage.Error);
                error.ShowDialog();
              }
          }
        }
        finally
        {
          // Runs even when ImportData throws in debug mode.
          if (file != null)
            file.Dispose();
        }
      }
    }

    /// <summary>
    /// Returns null after showing an access-error box when the file cannot be opened, and
    /// ShowDialog treats null as nothing to import.
    /// </summary>
    private FileStream OpenFileStream(string fileName)
    {
      FileStream file = null;
      try
      {
        file = new FileStream(fileName, FileMode.Open, FileAccess.Read);
      }
      catch
      {
        if (file != null)
          file.Close();
        Ralvevel.Frameworks.Relay.Xaml.Windows.ViewModel.MessageBoxViewModel error = new MessageBoxViewModel(String.Format(FileManagerViewModel.FileAccessErrorMessage.Value, fileName), image: MessageBoxImage.Error);
        error.ShowDialog();
        file = null;
      }
      return file;
    }
  }
}
