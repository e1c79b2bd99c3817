/*
 * Fills a three-column DataGridView with a report built from a list of complex vectors. Each
 * section starts with a grey header row: phase form (magnitude, angle), rectangular form (real,
 * imaginary), per-stream power, or per-stream three-phase component sums. FillTable sizes or
 * clears the grid, then FillTheTable walks the requested section types in list order. All writers
 * share the static RowToWriteIndex cursor. It is reset to 0 once per fill, headers are written at
 * it, and each data row advances it, so sections stack one under another. Power and symmetry
 * sections split the vector list into GlobalData.CountPotoks blocks of
 * GlobalData.CountSignalsInPotok vectors and reorder each block voltages first.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using System.Windows.Forms;
using static VectorControl.VektorsData;

namespace VectorControl
{
    /// <summary>
    /// Модуль отвечает за заполнение DataGridView
    /// </summary>
    class DataGridControl
    {
        /// <summary>
        /// Set to false after the count-mismatch message in MakeToZeroIparaU is shown and never
        /// reset here, so that message appears at most once per process even though both the P and
        /// Q sections call that method.
        /// </summary>
        private static bool first = true;    
        /// <summary>
        /// Shared write cursor for every section writer; SetTheHeaders writes at it without moving
        /// it, and each data writer advances it by one per row written.
        /// </summary>
        static int RowToWriteIndex = 0; // указатель на строчку, в которую идет запись

        /// <summary>
		/// Тип данных для заполнения таблицы
		/// </summary>
		public enum FillDataType
        {
            /// <summary>
            /// Sections appear in the order of the FillType list passed in, not in this declaration
            /// order, and a value listed twice writes its section twice.
            /// </summary>
            summetricl,
            moshnost,
            linear,
            phase
        }

        /// <summary>
        /// Заполнение таблицы
        /// </summary>
        /// <param name="VektList"> list векторов </param>
        /// <param name="dgv"> итоговый DataGridView</param>
        /// <param name="FillType">имеющиеся типы данных</param>
        /// <param name="RowsCount">количество строк</param>
        public static void FillTable(List<Vektor> VektList, DataGridView dgv, List<FillDataType> FillType, int RowsCount)
        {
            // Rows are rebuilt only when the requested count differs; otherwise the existing rows
            // are reused, their values and colours cleared, and their cells overwritten. RowsCount must cover every row the
            // sections below write, or the cell indexer throws ArgumentOutOfRangeException.
            SetTheTable(dgv);

            // Example: 3 vectors with FillType {phase, linear} need (1 + 3) + (1 + 3) = 8 rows.
            if (dgv.RowCount != RowsCount)
            {
                dgv.Rows.Clear();

                // Rows.Add(int) rejects counts below 1, so a zero count leaves the grid with no
                // rows.
                if (RowsCount != 0)
                {
                    dgv.Rows.Add(RowsCount);
                }
            }
            else
            {
                // Back colours are reset as well as values because a row that held a grey header
                // last time may hold data this time.
                foreach (DataGridViewRow r in dgv.Rows)
                {
                    foreach (DataGridViewCell c in r.Cells)
                    {
                        c.Value = null;
                        c.Style.BackColor = Color.Empty;
                    }
                }
            }

            FillTheTable(VektList, dgv, FillType);
        }

        /// <summary>
        /// Заполнение таблицы с учетом разньщх типов данных
        /// </summary>
        /// <param name="VektList"></param>
        /// <param name="dgv"></param>
        /// <param name="FillType"></param>
        public static void FillTheTable(List<Vektor> VektList, DataGridView dgv, List<FillDataType> FillType)
        {
            // Restarts at the top row on every fill, so the sections below occupy consecutive rows
            // from row 0.
            RowToWriteIndex = 0;
            // A null vector list leaves the grid as FillTable left it; FillType is not checked,
            // and a null FillType throws at FillType.Count.
            if (VektList != null)
            {
                for (int i = 0; i < FillType.Count; i++)
                {
                    // фазные
                    if (FillDataType.phase == FillType[i])
                    {
                        SetTheHeaders(dgv,FillType[i]);
                        // Steps past the header row just written; the data rows start right under
                        // it.
                        RowToWriteIndex ++;
                        for (int j = 0; j < VektList.Count; j++)
                        {
                            dgv[0, j + RowToWriteIndex].Value = VektList[j].name;
                            dgv[1, j + RowToWriteIndex].Value = (VektList[j].complex).Magnitude;
                            // Angle in degrees with its sign reversed by FromRadianToGradus.
                            dgv[2, j + RowToWriteIndex].Value = FromRadianToGradus((float)VektList[j].complex.Phase);
                        }
                        // Moves the cursor past the N data rows just written.
                        RowToWriteIndex+= VektList.Count;
                    }
                    //линейные
                    if (FillDataType.linear == FillType[i])
                    {
                        SetTheHeaders(dgv, FillType[i]);
                        RowToWriteIndex++;
                        for (int j = 0; j < VektList.Count; j++)
                        {
                            dgv[0, j + RowToWriteIndex].Value = VektList[j].name;
                            dgv[1, j + RowToWriteIndex].Value = (VektList[j].complex).Real;
                            dgv[2, j + RowToWriteIndex].Value = (VektList[j].complex).Imaginary;
                        }
                        RowToWriteIndex += VektList.Count;
                    }
                    // мощности
                    if (FillDataType.moshnost == FillType[i])
                    {
                        SetTheHeaders(dgv,FillType[i]);
                        RowToWriteIndex++;
                        // The power writers advance the cursor themselves, up to 12 rows per
                        // stream (S, P and Q for each of four pairs).
                        CalcFillMosh(VektList, dgv);
                    }
                    // симметрия
                    if (FillDataType.summetricl == FillType[i])
                    {
                        SetTheHeaders(dgv, FillType[i]);
                        RowToWriteIndex++;
                        CalcSummtrical(VektList, dgv);
                    }
                }
            }
        }

        /// <summary>
        /// For each stream, takes the first three entries of its voltage-first list and writes
        /// three rows. The rows are their plain sum, then sums with the second and third vectors
        /// rotated by +240°/+120° and by +120°/−120°, each divided by 3. Streams with fewer than
        /// three U/I vectors write nothing. Example: A = 1∠0°, B = 1∠120°, C = 1∠240° (complex
        /// angles) give magnitudes 0, 1 and 0.
        /// </summary>
        private static void CalcSummtrical(List<Vektor> VektList, DataGridView dgv)
        {
            if (VektList.Count > 0)
            {
                // With GlobalData.CountPotoks at 0, the power and symmetry sections write only
                // their header rows.
                for (int i = 0; i < GlobalData.CountPotoks; i++)
                {
                    // GetRange throws ArgumentException when VektList is shorter than CountPotoks
                    // × CountSignalsInPotok, e.g. 2 streams of 8 need at least 16 vectors.
                    List<Vektor> SameList = GetSameList(VektList.GetRange(i * GlobalData.CountSignalsInPotok, GlobalData.CountSignalsInPotok));
                    if (SameList.Count > 2)
                    {
                        int row = RowToWriteIndex;
                        // Each of the three rows is labelled with the name of the input vector at
                        // the same index, not with a component name.
                        dgv[0, row].Value = SameList[0].name;
                        Complex currentC0 = SameList[0].complex + SameList[1].complex + SameList[2].complex ;
                        // Rebuilding from polar form with a third of the magnitude gives the same
                        // value as dividing the complex sum by 3.
                        currentC0 = Complex.FromPolarCoordinates(currentC0.Magnitude / 3, currentC0.Phase);
                        dgv[1, row].Value = currentC0.Magnitude;  //Magnitude - модуль
                        // Phase - фаза
                        dgv[2, row].Value = FromRadianToGradus((float) (currentC0.Phase));
                        RowToWriteIndex++;

                        row = RowToWriteIndex;
                        dgv[0, row].Value = SameList[1].name;
                        Complex rotateC0 = SameList[0].complex;
                        Complex rotateC1 = RotateVektor(SameList[1].complex, +240);
                        Complex rotateC2 = RotateVektor(SameList[2].complex, +120);

                        Complex currentC1 = rotateC0 + rotateC1 + rotateC2;
                        currentC1 = Complex.FromPolarCoordinates(currentC1.Magnitude / 3, currentC1.Phase);
                        dgv[1, row].Value = currentC1.Magnitude;  //Magnitude - модуль
                        // Phase - фаза
                        dgv[2, row].Value = FromRadianToGradus((float)(currentC1.Phase));
                        RowToWriteIndex++;

                        row = RowToWriteIndex;
                        dgv[0, row].Value = SameList[2].name;

                        rotateC0 = SameList[0].complex;
                        rotateC1 = RotateVektor(SameList[1].complex, +120);
                        rotateC2 = RotateVektor(SameList[2].complex, -120);

                        Complex currentC2 = rotateC0 + rotateC1 + rotateC2;
                        currentC2 = Complex.FromPolarCoordinates(currentC2.Magnitude / 3, currentC2.Phase);
                        dgv[1, row].Value = currentC2.Magnitude;  //Magnitude - модуль
                        // Phase - фаза
                        dgv[2, row].Value = FromRadianToGradus((float)(currentC2.Phase));
                        RowToWriteIndex++;
                    }
                }
            }
        }

        

        /// <summary>
        /// Формирование данных для полей мощностей
        /// </summary>
        /// <param name="VektList"></param>
        /// <param name="dgv"></param>
        private static void CalcFillMosh(List<Vektor> VektList, DataGridView dgv)
        {
            // S rows for every stream come first, then P for every stream, then Q, so rows are
            // grouped by quantity rather than by stream.
            if (VektList.Count > 0)
            {
                //формирование мощностей
                CalcFillS(VektList, dgv);
                CalcFillP(VektList, dgv);
                CalcFillQ(VektList, dgv);
            }

        }


        private static void CalcFillS(List<Vektor> VektList, DataGridView dgv)
        {
            for (int i = 0; i < GlobalData.CountPotoks; i++)
            {
                List<Vektor> SameList = GetSameList(VektList.GetRange(i * GlobalData.CountSignalsInPotok, GlobalData.CountSignalsInPotok));
                if (SameList != null && SameList.Count > 7)
                {
                    // Product with the conjugate of element k+4: magnitudes multiply, e.g. 220 × 5 = 1100, and the
                    // angles subtract.
                    Complex S1 = SameList[0].complex * Complex.Conjugate(SameList[4].complex);
                    Complex S2 = SameList[1].complex * Complex.Conjugate(SameList[5].complex);
                    Complex S3 = SameList[2].complex * Complex.Conjugate(SameList[6].complex);
                    Complex Sn = SameList[3].complex * Complex.Conjugate(SameList[7].complex);

                    // Labels carry the 1-based stream number, e.g. stream index 0 gives S1_sv1.
                    dgv[0, RowToWriteIndex].Value = "S1_sv" + (i + 1);
                    dgv[1, RowToWriteIndex].Value = S1.Magnitude;
                    dgv[2, RowToWriteIndex].Value = FromRadianToGradus((float)S1.Phase);
                    RowToWriteIndex++;

                    dgv[0, RowToWriteIndex].Value = "S2_sv" + (i + 1);
                    dgv[1, RowToWriteIndex].Value = S2.Magnitude;
                    dgv[2, RowToWriteIndex].Value = FromRadianToGradus((float)S2.Phase);
                    RowToWriteIndex++;

                    dgv[0, RowToWriteIndex].Value = "S3_sv" + (i + 1);
                    dgv[1, RowToWriteIndex].Value = S3.Magnitude;
                    dgv[2, RowToWriteIndex].Value = FromRadianToGradus((float)S3.Phase);
                    RowToWriteIndex++;

                    dgv[0, RowToWriteIndex].Value = "Sn_sv" + (i + 1);
                    dgv[1, RowToWriteIndex].Value = Sn.Magnitude;
                    dgv[2, RowToWriteIndex].Value = FromRadianToGradus((float)Sn.Phase);
                    RowToWriteIndex++;
                }
            }
        }

        // P = (UIcos(a)) 
        private static void CalcFillP(List<Vektor> VektList, DataGridView dgv)
        {
            // Writes only column 1, the real part of each pair product, |U|·|I|·cos(φU − φI); the
            // angle column stays empty. Rows are written only when MakeToZeroIparaU returns four
            // values, which needs exactly eight U/I vectors in the stream.
            for (int i = 0; i < GlobalData.CountPotoks; i++)
            {
                List<Vektor> SameList = GetSameList(VektList.GetRange(i * GlobalData.CountSignalsInPotok, GlobalData.CountSignalsInPotok)); //8 векторов (4 напр. и 4 тока)
                List<Complex> SameListMake0 = MakeToZeroIparaU(SameList); // в итоге только токи останутся с переведенным углом фазы (U_ph - 0 для вычисления P = UxIcos)
                if (SameList != null && SameListMake0.Count > 3) //4 тока в SameListMake0
                {
                    Complex P1 = SameListMake0[0];
                    Complex P2 = SameListMake0[1];
                    Complex P3 = SameListMake0[2];
                    Complex Pn = SameListMake0[3];

                    dgv[0, RowToWriteIndex].Value = "P1_sv" + (i + 1);
                    // Example: U = 220∠30° and I = 5∠0° give 1100∠30°, so P ≈ 952.6.
                    dgv[1, RowToWriteIndex].Value = P1.Real;
                    RowToWriteIndex++;

                    dgv[0, RowToWriteIndex].Value = "P2_sv" + (i + 1);
                    dgv[1, RowToWriteIndex].Value = P2.Real;
                    RowToWriteIndex++;

                    dgv[0, RowToWriteIndex].Value = "P3_sv" + (i + 1);
                    dgv[1, RowToWriteIndex].Value = P3.Real;
                    RowToWriteIndex++;

                    dgv[0, RowToWriteIndex].Value = "Pn_sv" + (i + 1);
                    dgv[1, RowToWriteIndex].Value = Pn.Real;
                    RowToWriteIndex++;
                }
            }
        }

        /// <summary>
        /// For k = 0..3, multiplies |I_k|∠(φU_k − φI_k) by |U_k|∠0, giving |U_k|·|I_k|∠(φU_k −
        /// φI_k), the same complex value CalcFillS gets as U_k·conj(I_k). Any count other than
        /// eight returns an empty list, which makes both callers skip that stream.
        /// </summary>
        private static List<Complex> MakeToZeroIparaU(List<Vektor> SameList)
        {
            List<Complex> result = new List<Complex>();
            if (SameList.Count == 8)
            {
                for (int i = 4; i < SameList.Count; i++)
                {
                    Complex Itemp = Complex.FromPolarCoordinates(SameList[i].complex.Magnitude,SameList[i - 4].complex.Phase - SameList[i].complex.Phase); // имеем фиктивный вектор тока
                    Complex PhaseU = Complex.FromPolarCoordinates(SameList[i - 4].complex.Magnitude, 0 ); //получили фиктивный вектор напряжения 
                    result.Add(Itemp * PhaseU ); //Добавляем полученные 
                }
            }
            else{
                if (first){
                    MessageBox.Show("Несоответствие количества токов и напряжений");
                    first = false;
                }
            }
            return result;
        }

        // Q = UI*sin(a)  
        private static void CalcFillQ(List<Vektor> VektList, DataGridView dgv)
        {
            // Same pairing as CalcFillP, but writes the imaginary part |U|·|I|·sin(φU − φI), e.g.
            // 550 for U = 220∠30° and I = 5∠0°.
            for (int i = 0; i < GlobalData.CountPotoks; i++)
            {
                List<Vektor> SameList = GetSameList(VektList.GetRange(i * GlobalData.CountSignalsInPotok, GlobalData.CountSignalsInPotok));
                List<Complex> SameListMake0 = MakeToZeroIparaU(SameList);
                if (SameList != null && SameListMake0 != null && SameListMake0.Count > 3)
                {
                    Complex Q1 = SameListMake0[0];
                    Complex Q2 = SameListMake0[1];
                    Complex Q3 = SameListMake0[2];
                    Complex Qn = SameListMake0[3];

                    dgv[0, RowToWriteIndex].Value = "Q1_sv" + (i + 1);
                    dgv[1, RowToWriteIndex].Value = Q1.Imaginary;
                    RowToWriteIndex++;

                    dgv[0, RowToWriteIndex].Value = "Q2_sv" + (i + 1);
                    dgv[1, RowToWriteIndex].Value = Q2.Imaginary;
                    RowToWriteIndex++;

                    dgv[0, RowToWriteIndex].Value = "Q3_sv" + (i + 1);
                    dgv[1, RowToWriteIndex].Value = Q3.Imaginary;
                    RowToWriteIndex++;

                    dgv[0, RowToWriteIndex].Value = "Qn_sv" + (i + 1);
                    dgv[1, RowToWriteIndex].Value = Qn.Imaginary;
                    RowToWriteIndex++;
                }
            }
        }

        /// <summary>
        /// Перевод радианной меры в градусную
        /// </summary>
        /// <param name="radian"></param>
        /// <returns></returns>
        static float FromRadianToGradus(float radian)
        {
            // Converts to degrees, negates the result and rounds to 4 decimals: π/2 gives −90, so
            // displayed angles run opposite to the complex angle. The float argument carries only
            // single precision.
            return (float)System.Math.Round(-(float)(radian * (180 / System.Math.PI)), 4);
        }

        /// <summary>
        /// Перевод градусной меры в радианную
        /// </summary>
        /// <param name="gradus"></param>
        /// <returns></returns>
        static float FromGradusToRadian(float gradus)
        {
            // No sign change here: 180 gives π.
            return (float)(gradus * (System.Math.PI / 180));
        }

        /// <summary>
        /// повернуть вектор относительно своей оси на определённый угол
        /// </summary>
        /// <param name="c"></param>
        /// <param name="PlusPhase"></param>
        public static Complex RotateVektor(Complex c, float PlusPhase)
        {
            // The angle is added in complex terms, so a +120 rotation shows as a value 120 lower
            // in the table once FromRadianToGradus negates it.
            return Complex.FromPolarCoordinates(c.Magnitude, c.Phase + FromGradusToRadian(PlusPhase));
        }

        /// <summary>
        /// Отбирает все вектора с одинаковыми типами для составление таблицы
        /// </summary>
        /// <param name="ListElems"></param>
        /// <returns></returns>
        private static List<Vektor> GetSameList(List<Vektor> ListElems)
        {
            // Keeps only U and I vectors: all U (voltages) first, then all I, each in their original order;
            // other types are dropped. The index pairing in the power methods relies on this
            // order.
            var result = new List<Vektor>();
            for (int i = 0; i < ListElems.Count; i++) 
            {
                if(ListElems[i].VektorType == Vektor.type.U)
                {
                    result.Add(ListElems[i]);
                }
             
            }

            for (int i = 0; i < ListElems.Count; i++) 
            {
                if(ListElems[i].VektorType == Vektor.type.I)
                {
                    result.Add(ListElems[i]);
                }
            }
            return result;
        }

        /// <summary>
        /// установка количества столбцов
        /// </summary>
        /// <param name="dgv"></param>
        public static void SetTheTable(DataGridView dgv)
        {
            // Three columns: name, then magnitude or real part, then angle or imaginary part.
            dgv.ColumnCount = 3;
        }

        /// <summary>
        /// установка хэдеров
        /// </summary>
        /// <param name="dgv"></param>
        public static void SetTheHeaders(DataGridView dgv, FillDataType type)
        {
            int row = RowToWriteIndex;
            if (row!=-1)
            switch(type)
            {
                // Power and symmetry reuse the Значение/Фаза titles, though P and Q rows leave the
                // Фаза column empty.
                case FillDataType.linear:
                    dgv[0, row].Value = "Линейные";
                    dgv[0, row].Style.BackColor = Color.LightGray;
                    dgv[1, row].Value = "X";
                    dgv[1, row].Style.BackColor = Color.LightGray;
                    dgv[2, row].Value = "Y";
                    dgv[2, row].Style.BackColor = Color.LightGray;
                    break;
                case FillDataType.phase:
                    dgv[0, row].Value = "Фазные";
                    dgv[0, row].Style.BackColor = Color.LightGray;
                    dgv[1, row].Value = "Значение";
                    dgv[1, row].Style.BackColor = Color.LightGray;
                    dgv[2, row].Value = "Фаза";
                    dgv[2, row].Style.BackColor = Color.LightGray;
                    break;
                case FillDataType.moshnost:
                    dgv[0, row].Value = "Мощность";
                    dgv[0, row].Style.BackColor = Color.LightGray;
                    dgv[1, row].Value = "Значение";
                    dgv[1, row].Style.BackColor = Color.LightGray;
                    dgv[2, row].Value = "Фаза";
                    dgv[2, row].Style.BackColor = Color.LightGray;
                    break;
                case FillDataType.summetricl:
                    dgv[0, row].Value = "Симметрия";
                    dgv[0, row].Style.BackColor = Color.LightGray;
                    dgv[1, row].Value = "Значение";
                    dgv[1, row].Style.BackColor = Color.LightGray;
                    dgv[2, row].Value = "Фаза";
                    dgv[2, row].Style.BackColor = Color.LightGray;
                    break;
            }     
        }
    }
}
