namespace QuaneDor.Client
{
    using System;

    /// <summary>
    /// Event payload; IsConnected is a public field, so listeners read the state directly.
    /// </summary>
    public class ConnectEventArg : EventArgs
    {
        /// <summary>
        /// 当前的连接状态：是否已经建立连接
        /// </summary>
        public bool IsConnected; //提示连接状态
    }
}
