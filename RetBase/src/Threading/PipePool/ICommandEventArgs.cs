using System;
using System.Xml.Linq;

namespace RetBase.Threading.PipePool
{
    /// <summary>
    /// Разобранное сообщение пула: пришедшая команда (IsCommandResive) или результат команды
    /// (IsPostAction - результат отложенного действия)
    /// </summary>
    public interface ICommandEventArgs
    {
        Enum Command { get; }

        XElement Query { get; }

        int Result { get; }

        bool IsPostAction { get; }

        bool IsCommandResive { get; }
    }
}
