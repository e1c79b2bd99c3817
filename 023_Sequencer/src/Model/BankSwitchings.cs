namespace Sequencer.Model
{
    /// <summary>
    /// Банки в том порядке, в каком они сменялись при выводе (восстановлены из событий прибора).
    /// </summary>
    public class BankSwitchings : Banks
    {
        public BankSwitchings() : base(false)
        {
        }

        public BankSwitchings(Banks val) : base(val)
        {
        }
    }
}
