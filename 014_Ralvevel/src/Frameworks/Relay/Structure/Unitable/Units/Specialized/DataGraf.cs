namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Specialized
{
    /// <summary>
    /// Строка таблицы произвольной зоны: угол (dX), модуль (dY) и направление поиска.
    /// Properties, so that the table columns can bind them.
    /// </summary>
    public class DataGraf
    {
        public DataGraf(double x, double y, string direct)
        {
            dX = x;
            dY = y;
            m_stDirect = direct;
        }

        public double dX { get; set; }
        public double dY { get; set; }
        public string m_stDirect { get; set; }
    }
}
