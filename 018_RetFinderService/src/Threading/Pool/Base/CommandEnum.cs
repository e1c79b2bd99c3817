namespace RetFinderService.Threading.Pool.Base
{
    /// <summary>
    /// Команды канала "RetomFinderPool" между службой и её клиентами
    /// </summary>
    public enum CommandEnum
    {
        StartCheckAccess,
        StopCheckAccess,
        CheckAccessResult,
        StartRetomPing,
        StopRetomPing,
        PingResult,
        SearchCommand,
        SearchComplite,
        StopSearchCommand,
        SearchResult,
        SetDemoAssocciate
    }
}
