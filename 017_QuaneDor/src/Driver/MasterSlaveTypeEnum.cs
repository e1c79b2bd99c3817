namespace QuaneDor.Driver
{
    /// <summary>
    /// Роль устройства при синхронизации ведущий/ведомый
    /// </summary>
    public enum MasterSlaveTypeEnum : byte
    {
        None = 0,
        Master = 1,
        Slave = 2
    }
}
