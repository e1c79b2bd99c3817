namespace QuaneDor.Info.Osilloscope
{
    /// <summary>
    /// Режим работы осциллографа, передаваемый устройству в настройках АЦП
    /// </summary>
    public enum RetomOscilloscopeModeEnum : byte
    {
        RegularMode     = 0x00,
        HighSpeedMode   = 0x01,
        UniMode         = 0x02,
        LevelMode       = 0x03,
        BinaryInputMode = 0x04
    }
}
