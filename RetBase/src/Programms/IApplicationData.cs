namespace RetBase.Programms
{
    /// <summary>
    /// Метаданные экспорта IApplicationPlugin (ExportMetadata)
    /// </summary>
    public interface IApplicationData
    {
        string PluginVersion { get; }

        ApplicationPluginConstants.ProgrammType ProgrammType { get; }

        int ProgrammWeight { get; }

        int ProgrammUID { get; }
    }
}
