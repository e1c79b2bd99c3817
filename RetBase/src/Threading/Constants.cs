namespace RetBase.Threading
{
    public static class Constants
    {
        /// <summary>
        /// Сколько клиентов может одновременно подключиться к серверу пула
        /// </summary>
        public const int NumThreads = 5;
    }
}
