namespace RetBase.Log
{
    /// <summary>
    /// Объект, принимающий сообщения журнала (например, для передачи их серверу)
    /// </summary>
    public interface ILogging
    {
        void LogWriteLine(LogMessageItem logMessage);
    }
}
