using RetBase.Sequencer;

namespace DalriRex.VectorView
{
    /// <summary>
    /// Линейная величина: вектор от фазы P0 к фазе P1, смещённый на нейтраль Pn (если есть).
    /// Без P0 стрелка идёт из начала координат.
    /// </summary>
    public class VectorLine
    {
        public IAnalogChanel P1;
        public IAnalogChanel P0;
        public IAnalogChanel Pn;

        public VectorLine(IAnalogChanel p1, IAnalogChanel p0, IAnalogChanel pn)
        {
            P1 = p1;
            P0 = p0;
            Pn = pn;
        }
    }
}
