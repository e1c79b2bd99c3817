namespace QuaneDor.Info.Find
{
    /// <summary>
    /// Описывает состояние ретома
    /// </summary>
    public enum RetomStatusEnum
    {
        /// <summary>
        /// Status has not been determined yet.
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// Ретом готов к работе (доступен)
        /// </summary>
        Success = 0,
        /// <summary>
        /// The check is still in progress.
        /// </summary>
        Testing = 1,
        /// <summary>
        /// Ретом не принимает найки
        /// </summary>
        NoReceiveFindPacket = 1000,
        /// <summary>
        /// Another host on the network uses the same IP address.
        /// </summary>
        DuplicateIP = 1001,
        /// <summary>
        /// IP не находится в диапазоне возможных адресов ретома
        /// </summary>
        IpNotInRange = 1002,
        /// <summary>
        /// The device IP is not in the client's subnet.
        /// </summary>
        RetomIP_IsNotSubnet = 1003,
        /// <summary>
        /// The client IP is not in the device's subnet.
        /// </summary>
        ClientIP_IsNotSubnet = 1004,
        // Names the finder service (018) uses for the same states.
        Querying = Success,
        StopSearch = Testing,
        Failure = NoReceiveFindPacket,
        IPConflict = DuplicateIP,
        AssociatedError = RetomIP_IsNotSubnet,
        AssociatedOut = ClientIP_IsNotSubnet,
        // Names the device list (019) uses.
        OK = Success,
        NotReachable = NoReceiveFindPacket
    }
}
