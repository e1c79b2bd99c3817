namespace RetBase.Tools
{
    /// <summary>
    /// Объект, через который язык и шаблон передаются другой программе
    /// </summary>
    public interface ILocalizationClassBase
    {
        void SetLocalization(string Loc);

        string GetLocalization();

        void SetTemplate(string Loc);

        string GetTemplate();
    }
}
