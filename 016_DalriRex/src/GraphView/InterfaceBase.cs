namespace DalriRex.GraphView
{
    /// <summary>
    /// Общий признак графика (набора точек), из которых состоит ChartBaseInterface.
    /// </summary>
    public interface InterfaceBase
    {
    }
}
