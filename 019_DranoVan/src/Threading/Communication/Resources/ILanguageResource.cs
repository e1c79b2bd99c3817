/*
 * Localized texts for the error that the set-config command reports: a title and a not-master
 * message.
 */
namespace DranoVan.Threading.Communication.Resources
{
    public interface ILanguageResource
    {
        #region SetRetomConfigCommand

        string SetRetomConfigCommand_ErrorTitle { get; }

        string SetRetomConfigCommand_IsNotMaster { get; }

        #endregion
    }
}
