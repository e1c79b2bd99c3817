using System.Numerics;
using RetBase.Sequencer;

namespace DalriRex.VectorView
{
    /// <summary>
    /// Симметричная составляющая P, рассчитанная по группе фаз; phase_vector - фаза, по которой
    /// берутся тип (ток/напряжение) и подпись.
    /// </summary>
    public class VectorSymmetrical
    {
        public Complex P;
        public IAnalogChanel phase_vector;

        public VectorSymmetrical(Complex p, IAnalogChanel phase_vector)
        {
            P = p;
            this.phase_vector = phase_vector;
        }
    }
}
