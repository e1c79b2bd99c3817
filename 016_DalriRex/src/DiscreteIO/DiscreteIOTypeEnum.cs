namespace DalriRex.DiscreteIO
{
    /// <summary>
    /// Что показывает панель DiscreteIO: дискретные входы или выходы
    /// </summary>
    public enum DiscreteIOTypeEnum
    {
        Input,
        Output,
    }
}
