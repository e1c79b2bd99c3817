namespace IECForm
{
    /// <summary>
    /// Имена выбраных аналоговых сигналов
    /// </summary>
    public enum emAnlogChanName : byte
    {
        /// <summary>
        /// Same order as the channel enum, so values can be cast between them.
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
