namespace VectorControl
{
    using System.Collections.Generic;
    using System.Numerics;
    using System.Drawing;
    
    public class VektorsData
    {
        public double MaxI = 0; // Максимум фиксируется при добавлении вектора
        public double MaxU = 0;
        public DbPanel DrawingPanel;

        /// <summary>
        /// Replaced whole by each LoadVektors call.
        /// </summary>
        public List<Vektor> VektorsList = new List<Vektor>();

        public class Vektor
        {
            public int PotokId;
            public type VektorType;

            public enum type
            {
                I,
                U
            }

            /// <summary>
            /// Keeps the magnitude and sets a new angle in radians, replacing the old angle.
            /// </summary>
            public void ChangePhase(double Phase)
            {
                this.complex = Complex.FromPolarCoordinates(this.complex.Magnitude, Phase);
            }
            /// <summary>
            /// Имя вектора
            /// </summary>
            public string name = "Vektor";
            /// <summary>
            /// Комплексное представление вектора
            /// </summary>
            public Complex complex = new Complex();
            /// <summary>
            /// Масштабный коэфициент [0...1]
            /// </summary>
            public double Mkoef = 1;
            public Pen pen = new Pen(new SolidBrush(Color.Blue),2);
        }
    }
}
