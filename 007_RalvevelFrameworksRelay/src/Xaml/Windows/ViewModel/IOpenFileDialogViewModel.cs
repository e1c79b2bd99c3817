namespace Ralvevel.Frameworks.Relay.Xaml.Windows.ViewModel
{
    /// <summary>
    /// See definition in <see cref="IFileDialogViewModel"/>
    /// </summary>
    public interface IOpenFileDialogViewModel: IFileDialogViewModel
    {
        /// <summary>
        /// When true, FileNames can hold several paths.
        /// </summary>
        bool Multiselect { get; set; }
    }
}
