using System;

namespace RetBase.Threading.PipePool
{
    /// <summary>
    /// Клиент или сервер пула, связанный с другой программой именованным каналом
    /// </summary>
    public interface IPool : IDisposable
    {
        bool IsConnected { get; }

        bool IsClient { get; }
    }
}
