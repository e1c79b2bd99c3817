/*
 * Server command codes, numbered 0 to 6 explicitly so reordering members keeps each value.
 */
namespace QuaneDor.Server
{
    public enum CommandsEnum
    {
        GetRetomConfig = 0,
        SetRetomConfig = 1,
        GetDemoMode = 2,
        SetDemoMode = 3,
        GetRetomDriverGUID = 4,
        SetLanguage = 5,
        GetLogFileName = 6
    }
}
