/*
 * Localized texts that the main window writes to its log or shows on range-validation errors; the
 * interface is internal, so only this assembly can supply them.
 */
namespace DranoVan.Windows.Resources
{
    internal interface ILanguageResource
    {
        #region MainWindow

        /// <summary>
        /// Each connection message has a CanNOT counterpart for failure, one pair for a chosen
        /// server and one for the default server.
        /// </summary>
        string Loging_ConnectedToServerMessage { get; }

        string Loging_CanNOT_ConnectedToServerMessage { get; }

        string Loging_ConnectedToDefaultServerMessage { get; }

        string Loging_CanNOT_ConnectedToDefaultServerMessage { get; }

        /// <summary>
        /// Each parse text has an Error_ twin used when the parse fails.
        /// </summary>
        string Loging_RetomTypeParse { get; }
        string Loging_Error_RetomTypeParse { get; }

        string Loging_RetomConnectionTypeParse { get; }
        string Loging_Error_RetomConnectionTypeParse { get; }

        string Loging_PipeServerOK { get; }

        string Loging_StartApplication { get; }

        string Loging_CloseApplication { get; }

        string Loging_ApplicationLoadComplite { get; }

        string Loging_SetLanguage { get; }

        string Loging_SetTemplate { get; }

        /// <summary>
        /// Header and message together form one range-error notice for a text box.
        /// </summary>
        string TextBoxValid_Error_RangeError_Header { get; }

        string TextBoxValid_Error_RangeError_Message { get; }

        #endregion
    }
}
