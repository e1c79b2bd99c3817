namespace DalriRex.GraphView
{
    /// <summary>
    /// Набор графиков, который показывает GraphView: границы осей, полярный режим и обозначения.
    /// </summary>
    public interface ChartBaseInterface
    {
        double MinX { get; set; }
        double MaxX { get; set; }
        double MinY { get; set; }
        double MaxY { get; set; }
        bool isPolar { get; set; }
        double MaxPolar { get; set; }
        string DenotationX { get; set; }
        string DenotationY { get; set; }
        string DenotationXPolar { get; set; }
        string DenotationYPolar { get; set; }
    }
}
