using System;

namespace QuaneDor.Info
{
    /// <summary>
    /// Исключение групповой команды устройствам: текст и заголовок для показа пользователю
    /// </summary>
    public class InfoException : Exception
    {
        public InfoException(string message, string title)
            : base(message)
        {
            Title = title;
        }

        public InfoException(string message, string title, Exception innerException)
            : base(message, innerException)
        {
            Title = title;
        }

        public string Title { get; private set; }
    }
}
