namespace IECForm
{
    /// <summary>
    /// Наименования переменных на карте
    /// </summary>
    public enum emAnalogChanTitle : byte
    { 
        /// <summary>
        /// Same 0-7 order as the other channel enums.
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
