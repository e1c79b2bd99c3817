using System;
using DranoVan.Threading.Communication.Base;

namespace DranoVan.Threading.Communication.Server
{
    /// <summary>
    /// Named-pipe end of a program. The shell opens it as the server under a new GUID and hands
    /// that GUID to the programs it starts ("ServerID=..."); a started program opens it as a
    /// client of that GUID. Busy/free notices of the other side are raised as events.
    /// </summary>
    public class MessageServer : BasePool
    {
        private static string _guid;

        /// <summary>
        /// Raised when the other side reports that a program (its UID) became busy.
        /// </summary>
        public event Action<int> ServerBusy;

        /// <summary>
        /// Raised when the other side reports that a program (its UID) was released.
        /// </summary>
        public event Action<int> ServerFree;

        public MessageServer(bool isClient, string guid)
            : base(isClient, guid)
        {
            _guid = guid;
        }

        /// <summary>
        /// GUID of this process's pipe: the server's own or the one the client joined.
        /// </summary>
        public static string GetGUID()
        {
            return _guid;
        }

        protected override void OnServerBusy(int ProgrammUID)
        {
            Action<int> handler = ServerBusy;
            if (handler != null)
                handler(ProgrammUID);
        }

        protected override void OnServerFree(int ProgrammUID)
        {
            Action<int> handler = ServerFree;
            if (handler != null)
                handler(ProgrammUID);
        }
    }
}
