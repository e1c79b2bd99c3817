namespace DalriRex.VectorView
{
    /// <summary>
    /// Симметричная составляющая стрелки: номер в порядке построения (прямая, обратная, нулевая)
    /// </summary>
    public enum SymmetryType
    {
        Forward = 0,
        Reverse = 1,
        Zero = 2,
    }
}
