using System;

namespace RetBase.Threading
{
    /// <summary>
    /// Задача для SingleThreadPool
    /// </summary>
    public class UserTask
    {
        public UserTask(Action action)
        {
            Action = action;
        }

        public Action Action { get; private set; }
    }

    /// <summary>
    /// Метка поставленной в очередь задачи
    /// </summary>
    public class ClientHandle
    {
        public ClientHandle()
        {
            ID = Guid.NewGuid();
        }

        public Guid ID { get; private set; }
    }

    /// <summary>
    /// Итог выполнения задачи: её метка и исключение, если задача его бросила
    /// </summary>
    public class TaskStatus
    {
        public ClientHandle clientHandle;

        public Exception InnerException;
    }
}
