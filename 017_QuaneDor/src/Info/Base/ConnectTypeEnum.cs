namespace QuaneDor.Info.Base
{
    /// <summary>
    /// Connection kinds as single bits, so a supported set can hold several of them, for example
    /// COMPort | NET is 0x0005.
    /// </summary>
    public enum ConnectTypeEnum
    {
        [System.ComponentModel.Description("COM Port")]
        COMPort = 0x0001,
        [System.ComponentModel.Description("USB")]
        USB = 0x0002,
        [System.ComponentModel.Description("NET")]
        NET = 0x0004,
        // Names the finder service (018) uses for the same kinds.
        TcpIp = NET,
        Usb = USB
    }
}
