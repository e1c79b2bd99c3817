namespace Ralvevel.Frameworks.Relay.Xaml.Windows
{
    /// <summary>
    ///  Defines methods and properties that are useful in dialog boxes.
    /// </summary>
    public interface IDialog
    {
        /// <summary>
        /// Opens dialog box as a pupup window, if success then result value true, or other false/
        /// </summary>
        /// <returns>Was dialog window succeeded?</returns>
        bool? ShowDialog();
    }
}
