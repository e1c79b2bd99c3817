/*
 * Indexes the eight analog inputs: four currents, then four voltages.
 */
namespace IECForm
{
    /// <summary>
    /// Аналоговый вход
    /// </summary>
    public enum emAnlogChan : int
    { 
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
