namespace DalriRex.AnalogOutput.Base
{
    /// <summary>
    /// Элемент редактора, который умеет вернуть свои каналы в исходное (доаварийное) состояние
    /// </summary>
    public interface IAnalogChanelResetValue
    {
        void ResetValue();
    }
}
