/*
 * Numeric helpers for sampled waveforms held as PointF sequences, where X is time and Y is the
 * sample value. CalcGraphikOfDeistvValues turns a waveform into a curve of sliding-window RMS
 * values through CalcCurrentTimeDeistvValue. That helper keeps a running sum of squares in the
 * static LastQuadSum between calls, so the windows of one curve have to be computed in ascending
 * index order. FindComplexVektor builds a phasor from a windowed RMS magnitude and an angle taken
 * from two samples a quarter period apart, which it looks up with Find2NearPoints. The remaining
 * methods parse numbers, interpolate through two or three points, and find the sample index
 * nearest to, or at, a given X by repeatedly halving a copied list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DiagramsOscilograms
{
    public class AlgorithmMethodes
    {
        /// <summary>
        /// Holds the undivided sum of squares of the last window. The value -1 means no window has
        /// been summed yet and forces a full summation. Because the field is static, its value
        /// carries over between calls and between curves.
        /// </summary>
        private static decimal LastQuadSum = -1;
        public static int PointsToCalcCount = 80;
        /// <summary>
        /// Returns one point per input sample whose Y is the RMS over the CountOnPeriod squares
        /// ending at that index. X is kept from the input unless calctime is set; then X becomes
        /// the first input X plus deltatime times the index. Example: with CountOnPeriod 4 and
        /// squares 1, 4, 9, 16, 25, index 3 sums 30 in full, and index 4 slides to 30-1+25=54,
        /// giving the root of 13.5.
        /// </summary>
        public static List<PointF> CalcGraphikOfDeistvValues(List<PointF> List, double CountOnPeriod, bool calctime, double deltatime)
        {
            List<double> Quads = new List<double>();
            List<PointF> DeistvValues = new List<PointF>();
            for (int i = 0; i < List.Count; i++)
            {
                Quads.Add(Math.Pow(List[i].Y, 2));
            }
            // Halving here and doubling again below passes CountOnPeriod back as the window
            // length.
            double Pointscounton = CountOnPeriod / 2;
            double TimeOfNullElement = 0;
            if (List.Count > 0)
            {
                PointF pf = List.First();
                TimeOfNullElement = pf.X;
            }
            for (int i = 0; i < Quads.Count; i++)
            {
                float x = List[i].X;
                if (calctime == true)
                {
                    x = (float)(deltatime * i + TimeOfNullElement);
                }
                DeistvValues.Add(new PointF(x, (float)CalcCurrentTimeDeistvValue(Quads, i, Pointscounton * 2, ref DeistvValues)));
            }

            return DeistvValues;
        }

        /// <summary>
        /// Computes the RMS of the window ending at Index over QuadsList, which already holds
        /// squared samples. The sum is always divided by the full PointsCount, so the first
        /// PointsCount-1 indices average fewer squares over the full length. With a window of 4,
        /// index 1 gives the root of (Q0+Q1)/4.
        /// </summary>
        static decimal CalcCurrentTimeDeistvValue(List<double> QuadsList, int Index, double PointsCount, ref List<PointF> DeistvValues)
        {
            decimal Sum = 0;
            double startCalculating = Index - PointsCount + 1;
            double finishCalculating = Index;
            // Near the end of the list the window is pinned so that finishCalculating in the
            // running-sum step never reaches past the last square.
            if (finishCalculating > QuadsList.Count - 1)
            {
                finishCalculating = QuadsList.Count - 2;
                startCalculating = finishCalculating - PointsCount;
            }
            // Early indices produce a negative start. Clamping it to 0 makes them sum from the
            // first square, and a start of 0 always takes the full-summation branch.
            if (startCalculating < 0)
            {
                startCalculating = 0;
            }
            if (LastQuadSum != -1 && startCalculating > 0)
            {
                // Once a full window has been summed, each later window is derived from the
                // previous one: the square that leaves at startCalculating-1 is subtracted and the
                // square that enters at finishCalculating is added. Example with a window of 4:
                // sum over 3..6 becomes sum over 4..7 by removing Quads[3] and adding Quads[7].
                Sum = LastQuadSum + (decimal)(-QuadsList[(int)startCalculating - 1] + QuadsList[(int)finishCalculating]);
            }
            else
            {
                for (int i = (int)startCalculating; i <= (int)finishCalculating; i++)
                {
                    Sum += (decimal)QuadsList[i];
                }
            }
            // Stores the undivided sum so that the next index can slide the window by one square
            // instead of summing it again.
            LastQuadSum = Sum;
            Sum /= (decimal)PointsCount;
            // The absolute value guarantees that Sqrt gets a non-negative argument.
            return Sqrt(Math.Abs(Sum));
        }
        /// <summary>
        /// Takes a square root in decimal. Math.Sqrt on the double value gives a starting guess,
        /// and two Newton steps y=(y+x/y)/2 refine it to decimal precision. A zero guess returns 0
        /// at once, which avoids dividing by zero. A negative x makes Math.Sqrt return NaN, and
        /// casting NaN to decimal throws OverflowException.
        /// </summary>
        public static decimal Sqrt(decimal x)
        {
            decimal y = (decimal)Math.Sqrt((double)x), y1;
            if (y == 0.0M) return 0.0M;
            y1 = (y + x / y) / 2;
            if (y1 == 0.0M) return 0.0M;
            return (y1 + x / y1) / 2;
        }
        /// <summary>
        /// Strips parentheses and spaces from both ends, then parses with the separator of a fresh
        /// NumberFormatInfo, which is a period by default. On failure it retries with the other of
        /// comma and period. The Float style allows no group separators, so "(3,5)" fails with a
        /// period and parses as 3.5 with a comma. If neither attempt parses, the result is -1.
        /// </summary>
        public static double GetDoubleFromString(string aStr)
        {
            aStr = aStr.Trim(new char[] { '(', ')', ' ' });
            double t = 0;
            System.Globalization.NumberFormatInfo NFI = new System.Globalization.NumberFormatInfo();
            if (!double.TryParse(aStr, System.Globalization.NumberStyles.Float, NFI, out t))
            {
                if (NFI.NumberDecimalSeparator == ",")
                {
                    NFI.NumberDecimalSeparator = ".";
                }
                else if (NFI.NumberDecimalSeparator == ".")
                {
                    NFI.NumberDecimalSeparator = ",";
                }
                if (!double.TryParse(aStr, System.Globalization.NumberStyles.Float, NFI, out t))
                {
                    return -1;
                }
            }
            return t;
        }

        /// <summary>
        /// Always reads 0.05, and assigned values are discarded.
        /// </summary>
        private static float TimeOfQuartPeriod
        {
            get
            {
                return 0.05f;
            }
            set
            {
            }
        }

        public double FIndVektorsAngle()
        {
            return 0;
        }

        /// <summary>
        /// Builds a phasor for PFL at time X and frequency maingr. The magnitude is the RMS of up
        /// to localPointsCalcToCount squared samples, taken just before the sample at X, or the
        /// first samples when X is early. The angle comes from two samples a quarter period apart.
        /// Fewer than two points give Complex zero.
        /// </summary>
        public static System.Numerics.Complex FindComplexVektor(PointF[] PFL, float X, double maingr, int localPointsCalcToCount)
        {
            double a = 0;
            float f;

            f = (float)maingr;

            // Period and quarter period: for example, maingr 50 gives T 0.02 and Q 0.005.
            float T = 1 / f;
            float Q = T / 4;
            if (PFL.Length > 1)
            {

                float n = X;
                float Xb = 0;
                float Xc = 0;
                double dX = 1;
                if (PFL.Length > 1)
                {
                    // Divides the span by the point count, not by the number of gaps. For example,
                    // 101 points over 0..1 give about 0.0099 rather than 0.01.
                    dX = (double)(PFL.Last().X - PFL.First().X) / PFL.Length;
                }
                // Converts X to a sample index counted from X = 0, not from the X of the first
                // sample.
                int StartIterationCount = (int)(X / dX);
                int FinishIterationCount = -1;
                // Sets the window start to localPointsCalcToCount samples back from that index, or
                // to 0 when the index is smaller. For example, a count of 80 and an index of 200
                // sum samples 120 to 199.
                if (StartIterationCount > localPointsCalcToCount)
                {
                    FinishIterationCount = StartIterationCount - localPointsCalcToCount;
                }
                else
                {
                    FinishIterationCount = 0;
                }
                int flatt = FinishIterationCount + localPointsCalcToCount;
                // Caps the exclusive loop bound so the summation stays inside the array.
                if (flatt >= PFL.Length)
                {
                    flatt = PFL.Length - 1;
                }
                decimal summa = 0;
                for (int i = FinishIterationCount; i < flatt; i++)
                {
                    summa += (decimal)(PFL[i].Y * PFL[i].Y);
                }
                // Divides by the requested count even when the cap left fewer samples summed.
                double Y = Math.Sqrt((double)(summa / localPointsCalcToCount));
                // Sets two lookup times Q apart. Normally they are one and two quarter periods
                // before X; at the start of the data they are X itself and one quarter period
                // after it.
                if (StartIterationCount > 0)
                {
                    Xc = n - Q;
                    Xb = Xc - Q;
                }
                else
                {
                    Xc = n + Q;
                    Xb = Xc - Q;
                }
                if (Xc > PFL.Last().X)
                {
                    Xc = PFL.Last().X;
                }
                // If looking back runs before 0, the pair is moved to 0 and Q, which keeps the
                // spacing.
                if (Xb < 0)
                {
                    Xb = 0;
                    Xc = Q;
                }
                // Each lookup takes the first point of the pair, the sample at or below the given
                // time. When Markers.MarksList is empty, Find2NearPoints returns default points,
                // so both values are 0 and the angle is 0.
                float Ab = AlgorithmMethodes.Find2NearPoints(PFL, Xc, dX)[0].Y;
                float Aa = AlgorithmMethodes.Find2NearPoints(PFL, Xb, dX)[0].Y;

                // For a sinusoid, the sample a quarter period later acts as the cosine counterpart
                // of the earlier one. atan2 of the pair therefore gives an angle fixed by the
                // phase at Xb, and it is negated here.
                a = -Math.Atan2(Ab, Aa);
                return System.Numerics.Complex.FromPolarCoordinates(Y, a);
            }
            return 0;
        }


        /// <summary>
        /// Returns the sample at index X/deltaX, truncated, together with the sample after it. At
        /// the last index both entries are the same point, and an index past the end is pulled back
        /// to Length-2. With fewer than two points, or with Markers.MarksList empty, nothing is
        /// filled and two default points come back.
        /// </summary>
        public static PointF[] Find2NearPoints(PointF[] points, float X, double deltaX)
        {
            PointF[] pf = new PointF[2];
            if (points.Length > 1)
            {


                if (Markers.MarksList.Count > 0)
                {
                    int ind = (int)(X / deltaX);
                    if (ind >= points.Length)
                    {
                        ind = points.Length - 2;
                    }
                    int oind = ind + 1;
                    PointF ExactPointPF = points[ind];
                    PointF NearPointPF = ExactPointPF;
                    if (oind < points.Count())
                    {
                        NearPointPF = points[oind];
                    }
                    pf[0] = ExactPointPF;
                    pf[1] = NearPointPF;


                }
            }
            return pf;
        }

        /// <summary>
        /// Evaluates the straight line through points[0] and points[1] at X. For example, (0,1) and
        /// (2,5) give k 2 and b 1, so X 1 gives Y 3. Equal X values or a zero deltaX return a
        /// default point (0,0).
        /// </summary>
        public static PointF FindFuncPoint(PointF[] points, float X, double deltaX)
        {
            PointF newpointf = new PointF();

            if (points[0].X - points[1].X != 0 && deltaX != 0)
            {
                float k = (points[0].Y - points[1].Y) / (points[0].X - points[1].X);
                float b = points[0].Y - k * points[0].X;
                newpointf.Y = k * X + b;
                newpointf.X = X;
            }
            return newpointf;
        }
        #region Находим точку функции по трем точкам

        /// <summary>
        /// Finds the parabola through the three points by eliminating c and then a, and returns its
        /// value at X. For example, (0,0), (1,1), (2,4) give a1 1, b1 0, c1 0, and X 3 gives 9.
        /// Repeated X values make a denominator zero, and the double division then gives infinity
        /// or NaN instead of throwing.
        /// </summary>
        public static double PointsToFunc(PointF[] points, double X)
        {
            //    a*x^2+b*x+c - канонический вид уравнения

            //    a1 * x1 ^ 2 + b1 * x1 + c = Y1
            //   a1 * x2 ^ 2 + b1 * x2 + c = Y2
            //   a1 * x3 ^ 2 + b1 * x3 + c = Y3

            double a1 = 0;
            double b1 = 0;
            double c1 = 0;
            double temp1 = Math.Pow(points[0].X, 2) - Math.Pow(points[1].X, 2);
            double temp2 = -points[1].Y + points[0].Y;
            double temp3 = points[1].X - points[0].X;
            double temp4 = Math.Pow(points[0].X, 2) - Math.Pow(points[2].X, 2);
            b1 = (points[0].Y - points[2].Y - temp2 / temp1 * temp4) / (temp3 / temp1 * temp4 - points[2].X + points[0].X);
            a1 = (b1 * temp3 + temp2) / temp1;
            c1 = points[0].Y - a1 * Math.Pow(points[0].X, 2) - b1 * points[0].X;
            return a1 * Math.Pow(X, 2) + b1 * X + c1;
        }
        #endregion

        /// <summary>
        /// Halving search for the point nearest rasst. The list is trimmed in place, and index adds
        /// up the leading points cut off, so it ends as a position in the caller's array. The
        /// search stops when the middle point lies within deltatime, or when two points remain and
        /// the nearer one is chosen. Example: X 0..4, rasst 2.6, deltatime 0.1 keeps 2,3,4 (index
        /// 2), then 2,3, and picks 3.
        /// </summary>
        static void RecursGoldCutMethod(List<PointF> points, double rasst, double deltatime, ref int index)
        {
            int Midpoint_index = points.Count / 2;
            if (Midpoint_index == -1)
            {
                Midpoint_index = 0;
                return;
            }

            PointF Midpoint_X = points[Midpoint_index];
            if (Math.Abs(Midpoint_X.X - rasst) <= deltatime)
            {
                index += Midpoint_index;
                return;
            }
            else
            {
                // Starting from more than one point, halving always leaves at least two, so a
                // search that never falls within the tolerance ends here.
                if (points.Count == 2)
                {
                    PointF FistPoint = points[0];
                    PointF SecondPoint = points[1];
                    if (Math.Abs(FistPoint.X - rasst) > Math.Abs(SecondPoint.X - rasst))
                    {
                        index++;
                        return;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    // The middle point stays in whichever half is kept, so rasst remains
                    // bracketed.
                    if (points[Midpoint_index].X > rasst)
                    {
                        points.RemoveRange(Midpoint_index + 1, points.Count - Midpoint_index - 1);
                        index += 0;
                    }
                    else
                    {
                        points.RemoveRange(0, Midpoint_index);
                        index += Midpoint_index;
                    }
                    RecursGoldCutMethod(points, rasst, deltatime, ref index);
                }
            }
        }

        /// <summary>
        /// Halving search for the first point whose X is at least rasst. With CalcType 1, an exact
        /// match moves on to the next point. Example: X 0,1,2,3 with rasst 2 narrows to 1,2 at
        /// index 1 and ends at 2, or at 3 for CalcType 1.
        /// </summary>
        static void RecursGoldCutMethodAfter(List<PointF> points, double rasst, ref int index, int CalcType)
        {
            int Midpoint_index = points.Count / 2;
            if (points.Count == 2)
            {
                PointF FistPoint = points[0];
                // Both sides are rounded to 8 places before the equality tests below, so a float X
                // and the double rasst compare at the same precision.
                double X1 = Math.Round(FistPoint.X, 8);
                double X0 = Math.Round(rasst, 8);
                PointF SecondPoint = points[1];
                double X2 = Math.Round(SecondPoint.X, 8);
                //Найденный пусковой меньше, чем rasst. Значит это означает,
                //что rasst в промежутке между SecondPoint и FistPoint
                if (X1 < X0)
                {
                    if (X2 < X0)
                    {
                        index += 2;
                        return;
                    }
                    else
                    {
                        if (X2 == X0 && CalcType == 1)
                        {
                            index++;
                        }
                        index++;
                        return;
                    }
                }
                else
                {
                    if (X1 == X0 && CalcType == 1)
                    {
                        index++;
                        return;
                    }
                    return;
                }
            }
            else
            {
                // Ties go to the lower half here, so a point equal to rasst stays as the upper end
                // of the kept range.
                if (points[Midpoint_index].X >= rasst)
                {
                    points.RemoveRange(Midpoint_index + 1, points.Count - Midpoint_index - 1);
                    index += 0;
                }
                else
                {
                    points.RemoveRange(0, Midpoint_index);
                    index += Midpoint_index;
                }
                RecursGoldCutMethodAfter(points, rasst, ref index, CalcType);
            }
        }


        /// <summary>
        /// 1. Поиск пускового сигнала (нахождения момента, когда произошло пересечение по X заданным.
        /// Параметр points - массив PointF, используемый для поиска.
        /// Параметр rasst - расстояние до искомой точки от начала.
        /// Параметр deltatime - минимально различаемый интервал.
        /// Метод возвращает номер массива points, индексекс которого равен или близок к заданному параметру rasst.
        /// </summary>
        /// <param name="points">Массив, по которому ведется поиск.</param>
        /// <param name="rasst">Заданное значение.</param>
        /// <param name="deltatime">Минимально различаемый интервал.</param>
        /// <returns>Индекс массива, иксовая компонента которого равна или близка к заданному параметру rasst.</returns>
        public static int GoldCutMethodSignals(PointF[] points, double rasst, double deltatime)
        {
            // A null array gives -1, and one or zero points give 0. A target at or beyond the last
            // X returns the last index directly. The search works on a list copy because the
            // recursion removes elements.
            if (points != null)
            {
                if (points.Length > 1)
                {
                    List<PointF> __temppoints = points.ToList<PointF>();
                    int index = 0;
                    if (rasst >= points.Last().X)
                    {
                        return points.Length - 1;
                    }
                    RecursGoldCutMethod(__temppoints, rasst, deltatime, ref index);
                    return index;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// 2. Поиск после аварийной и минимальной точки входной функции.
        /// </summary>
        /// <param name="points">Массив, по которому ведется поиск.</param>
        /// <param name="rasst">Заданное значение.</param>
        /// <param name="CalcType">Тип расчета: при значении 1 точное совпадение смещает индекс на следующую точку.</param>
        /// <returns>Индекс массива, иксовая компонента которого равна или близка к заданному параметру rasst.</returns>
        public static int GoldCutMethodAfter(PointF[] points, double rasst, int CalcType)
        {
            // A target beyond the last X returns Length, one past the last index, while a target
            // equal to the last X still goes through the search.
            if (points != null)
            {
                if (points.Length > 1)
                {
                    List<PointF> __temppoints = points.ToList<PointF>();
                    int index = 0;
                    if (rasst > points.Last().X)
                    {
                        return points.Length;
                    }
                    RecursGoldCutMethodAfter(__temppoints, rasst, ref index, CalcType);
                    return index;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return -1;
            }
        }
    }
}
