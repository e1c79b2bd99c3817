using RetBase.Sequencer;

namespace DalriRex.VectorView.Model
{
    /// <summary>
    /// Вектор диаграммы без связи с прибором: хранит свои значения
    /// </summary>
    public class VectorViewItem : IAnalogChanel
    {
        public double Amp { get; set; }
        public double Angle { get; set; }
        public double Freq { get; set; }
        public int Phase { get; set; }
        public bool IsEnabled { get; set; }
        public int Index { get; set; }
        public string Name { get; set; }
        public string Identifier { get; set; }
        public int Type { get; set; }
    }
}
