namespace DiagramsOscilograms
{
    /// <summary>
    /// Размещение переключателей на панели потоков
    /// </summary>
    public class PlacementRectanglesStruct
    {
        /// <summary>
        /// Номера переключателей в списке параметров (RMS, Spctr)
        /// </summary>
        public enum KeyRect
        {
            ActiveReaktiv,
            Spectr
        }
    }
}
