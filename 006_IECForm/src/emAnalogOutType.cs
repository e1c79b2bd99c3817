namespace IECForm
{
    /// <summary>
    /// Типы аналоговых выходных сигналов
    /// </summary>
    public enum emAnalogOutType : byte
    {
        /// <summary>
        /// 0 is current, 1 voltage, as in the current-first channel order.
        /// </summary>
        Cur = 0,
        Volt
    }
}
