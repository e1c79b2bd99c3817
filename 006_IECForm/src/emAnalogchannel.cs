namespace IECForm
{
    /// <summary>
    /// Аналоговые каналы на вкладке "В сигналы"
    /// </summary>
    internal enum emAnalogChannel : int
    {
        /// <summary>
        /// Same 0-7 channel order, currents first.
        /// </summary>
        Ia = 0,
        Ib,
        Ic,
        In,
        Ua,
        Ub,
        Uc,
        Un

    }
}
