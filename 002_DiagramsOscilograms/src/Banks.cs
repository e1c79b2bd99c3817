/*
 * Turns enabled XML signal banks into plotted waveform series, and lays the banks out as
 * rectangles on a chart that can be hovered and dragged. LoadBanksList filters the banks and
 * builds one graphic bank per XML bank. ModulateSignalsFromBanks then has ModulateSignalStructure
 * turn the banks' analog outputs and harmonics into series and channels, and samples each channel
 * as a sum of sines, with the channels placed end to end in time. All state is static and shared:
 * the bank lists, the hover and drag indices, and CurrentGraphics. ChooseIndexBank, fed mouse
 * positions, updates the indices that SetBankById and DrawBank read, and DrawGraphBanks recomputes
 * every bank rectangle before painting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.XPath;
using static DiagramsOscilograms.GraphikaZones;

namespace DiagramsOscilograms
{
    class Banks
    {
        static public List<string> PhasesInXmlBank = new List<string>();
        static public bool enabled = false;

        /// <summary>
        /// DrawBank paints onto this target. It starts null and must be assigned before
        /// DrawGraphBanks or DrawBank is called.
        /// </summary>
        static public Graphics CurrentGraphics = null;
        

        /// <summary>
        /// Offset of the mouse from StartMoove, recomputed on every ChooseIndexBank call.
        /// SetBankById adds it to the dragged bank's slot position.
        /// </summary>
        static public PointF MoovableBankLocation;
        /// <summary>
        /// Mouse position stored at the last button press, used as the origin for
        /// MoovableBankLocation.
        /// </summary>
        static public PointF StartMoove;
        /// <summary>
        /// Index of the bank under the cursor when the button is released, or -1 if there is none.
        /// </summary>
        static int PushedBankIndex = -1;
        /// <summary>
        /// Index of the bank being dragged, set on press and reset to -1 on release. SetBankById
        /// and DrawGraphBanks treat this bank separately from the others.
        /// </summary>
        static int PopedBankIndex = -1;
        /// <summary>
        /// Index of the hovered bank, or -1. DrawBank gives it a lighter fill and a green border.
        /// </summary>
        static int SelectedIndex = -1;
        

        /// <summary>
        /// Declared in the order A, B, C, N, which matches the phase numbers 0 to 3 handled by
        /// ConvertPhaseToColor.
        /// </summary>
        enum PhaseE { A, B, C, N };

        static public List<XElement> BanksList = new List<XElement>();//Список XML-банков сигналов
        static public List<GRaphicsBank> GraphBanksList = new List<GRaphicsBank>();//Список графических банков, соответствующих зоне на графике
        static public RectangleF BanksRectangle = new RectangleF();//Прямоугольник, рассчитанный по размерам прямоугольника с графиком данных, в котором будут располагаться графические банки
        //Цветовые кисти
        static public SolidBrush solid = new SolidBrush(Color.LightBlue);
        /// <summary>
        /// Fill used only for the bank being dragged.
        /// </summary>
        static public SolidBrush SelectedSolid = new SolidBrush(Color.RoyalBlue);
        //Параметры текста
        static Font font = new Font("TimesNewRoman", 7);
        static SolidBrush fontsol = new SolidBrush(Color.Black);

        /// <summary>
        /// Pairs one enabled XML bank with the pixel rectangle it gets on screen. GraphBanksList
        /// keeps these in the same order as BanksList.
        /// </summary>
        public class GRaphicsBank
        {
            public XElement XAttsParams = null;//Параметры XML-банка, соответствующий графическому банку        
            public RectangleF PixelRectangle = new RectangleF();//Прямоугольник, рассчитанный по XML-банку и выражженный пиксельными координатами на форме
        }

        /********************** Выбор индекса банка  **********************/
        static public void ChooseIndexBank(List<GraphikaZones.Structures.SetkaStructure.SetkaRegion> RegionsList, PointF EnterMouseCoords, bool MouseDown = false, bool MouseUp = false)
        {
            // The offset is measured from the StartMoove of the previous press, because a new
            // press only replaces StartMoove further down.
            MoovableBankLocation = new PointF(EnterMouseCoords.X - StartMoove.X, EnterMouseCoords.Y - StartMoove.Y);


            SelectedIndex = -1;
            for (int i = 0; i < GraphBanksList.Count; i++)
            {
                // Hit-tests a 1x1 rectangle at the mouse. The dragged bank is skipped so that the
                // bank beneath it can be found, and if rectangles overlap, the highest index wins
                // because the loop does not stop at the first match.
                if (GraphBanksList[i].PixelRectangle.IntersectsWith(new RectangleF(EnterMouseCoords, new SizeF(1, 1))) && i != PopedBankIndex)
                {
                    SelectedIndex = i;
                }
            }
            // On press, the hovered bank becomes the dragged one; a press that misses every bank
            // sets it to -1.
            if (MouseDown == true)
            {
                PopedBankIndex = SelectedIndex;
                StartMoove = EnterMouseCoords;
            }
            // On release, the bank under the cursor is recorded, ChangeBankPlaces runs only if a
            // drag was in progress, and the drag then ends.
            if (MouseUp == true)
            {
                PushedBankIndex = SelectedIndex;
                if (PopedBankIndex != -1)
                {
                    ChangeBankPlaces(RegionsList);
                }
                PopedBankIndex = -1;
            }
        }

        static void ChangeBankPlaces(List<GraphikaZones.Structures.SetkaStructure.SetkaRegion> RegionsList)
        {
        }

        static public void LoadBanksList(List<GraphikaZones.Structures.SetkaStructure.SetkaRegion> RegionsList, int PID, GlobalData gd, XElement xel = null)
        {
            try
            {
                // Each Bank child needs an Enabled attribute that Boolean.Parse accepts. A null
                // xel, a missing attribute or an unparsable value throws inside this line and is
                // caught below, leaving BanksList and GraphBanksList unchanged.
                List<XElement> EnabledBanksList = xel.Elements("Bank").Where(el => Boolean.Parse(el.Attribute("Enabled").Value) == true).ToList();

                BanksList = EnabledBanksList;
                // Clearing before the rebuild keeps GraphBanksList aligned one to one with the new
                // BanksList.
                GraphBanksList.Clear();

                for (int i = 0; i < BanksList.Count; i++)
                {
                    GRaphicsBank gb = new GRaphicsBank();
                    gb.XAttsParams = BanksList[i];
                    // Graphic banks are rebuilt from the cleared list, one per XML bank.
                    GraphBanksList.Add(gb);
                }
            }
            catch
            {
                MessageBox.Show("Неверный формат банка данных");
            }
            // Runs even when loading failed, in which case it works on whatever banks were already
            // in the lists.
            ModulateSignalsFromBanks(RegionsList, PID, gd);
        }

        /// <summary>
        /// Phase 0 gives yellow, 1 green and 2 red. Phase 3 and any other value, for example 7,
        /// keep the gray set at the start.
        /// </summary>
        static Color ConvertPhaseToColor(int Phase)
        {
            Color c = Color.Gray;
            switch (Phase)
            {
                case (0):
                    {
                        c = Color.Yellow;
                        break;
                    }
                case (1):
                    {
                        c = Color.Green;
                        break;
                    }
                case (2):
                    {
                        c = Color.Red;
                        break;
                    }
                case (3):
                    {
                        c = Color.Gray;
                        break;
                    }
            }
            return c;
        }


        /// <summary>
        /// Builds the series from the first bank's outputs only. Every bank then adds one channel
        /// to each series, so series j ends up with one channel per bank, in bank order. A missing
        /// element or attribute, or a later bank with more outputs than the first, throws; the
        /// catch shows the message and leaves whatever was already added.
        /// </summary>
        static public void ModulateSignalStructure(int PID, GraphikaZones.Structures StructOb)
        {
            //Модуляция сигналов по формулам
            try
            {
                //Отбрасывание формульных сигналов
                for (int i = 0; i < StructOb.BanksSeriesList.Count; i++)
                {
                    // ModulateSignalsFromBanks sets DrawByFormula on every series it samples, so
                    // this removes the series left over from the previous load before they are
                    // rebuilt.
                    if (StructOb.BanksSeriesList[i].DrawByFormula)
                    {
                        StructOb.BanksSeriesList.RemoveAt(i);
                        // Stepping back after RemoveAt makes sure the element that shifted into
                        // slot i is still checked.
                        i--;
                    }
                }
                //Перебор всех банков


                foreach (GRaphicsBank gb in GraphBanksList)
                {
                    //Получение xelement всех аналоговых сигналов
                    List<XElement> signalsList = gb.XAttsParams.XPathSelectElements("Analog/Outputs/Output").ToList();
                    //Добавление серии с n-ым количеством сигналов
                    foreach (XElement el in signalsList)
                    {
                        StructOb.BanksSeriesList.Add(new GraphikaZones.Structures.Series());
                        StructOb.BanksSeriesList.Last().PotokId = PID;
                        StructOb.BanksSeriesList.Last().PotokName = "bank";
                        // IndexOf returns the element's position, so SIgnalsIdInPotok runs 0, 1, 2
                        // and so on in output order.
                        StructOb.BanksSeriesList.Last().SIgnalsIdInPotok = signalsList.IndexOf(el);
                    }
                    // The break stops after the first bank, so later banks add no series.
                    break;
                }
                //Перебор всех банков и заполнение соответствующих XML-файлов
                for (int i = 0; i < GraphBanksList.Count; i++)
                {
                    // The bank's Time is copied into each harmonic it produces, and
                    // ModulateSignalsFromBanks uses it as the length of this bank's segment on the
                    // x axis.
                    string time = GraphBanksList[i].XAttsParams.Attribute("Time").Value;
                    double Time = AlgorithmMethodes.GetDoubleFromString(time);
                    //Получение массива аналоговых сигналов
                    XElement[] AttOutput = GraphBanksList[i].XAttsParams.XPathSelectElements("Analog/Outputs/Output").ToArray();
                    //Перебор всех аналоговых сигналов
                    for (int j = 0; j < AttOutput.Length; j++)
                    {
                        float Ampl = -1;
                        float Angle = -1;
                        float Freq = -1;
                        string Name = "Signal";
                        //Добавление в каждый аналоговый сигнал по n-жному количеству гармоник(за раз на одно поле каждого А.Сигнала)                        
                        var EnableGarmonic = AttOutput[j].XPathSelectElements("Harmonics/Harmonic").ToArray();
                        // Adds one channel per bank to series j, with -1 passed for amplitude,
                        // angle and frequency. ModulateSignalsFromBanks uses a channel's own
                        // values only when its Freq is not -1, and otherwise uses its harmonic
                        // list. Series j is indexed from the start of BanksSeriesList.
                        StructOb.BanksSeriesList[j].ChanList.Add(new GraphikaZones.Structures.Series.Chanel(Ampl, Angle, Freq));
                        for (int k = 0; k < EnableGarmonic.Length; k++)
                        {
                            int Phase = Convert.ToInt16(EnableGarmonic[k].Attribute("Phase").Value.ToString());

                            Ampl = (float)AlgorithmMethodes.GetDoubleFromString(EnableGarmonic[k].Element("Data").Attribute("Amp").Value);
                            Angle = (float)AlgorithmMethodes.GetDoubleFromString(EnableGarmonic[k].Element("Data").Attribute("Angle").Value);
                            Freq = (float)AlgorithmMethodes.GetDoubleFromString(EnableGarmonic[k].Element("Data").Attribute("Freq").Value);

                            Name = EnableGarmonic[k].Attribute("Name").Value.ToString();

                            Color cvet = ConvertPhaseToColor(Phase);

                            StructOb.BanksSeriesList[j].ChanList.Last().GarmonicsList.Add(new GraphikaZones.Structures.Series.Chanel.Garmonic((float)Ampl, (float)Angle, Freq, (float)Time));
                            // Each harmonic overwrites the series colour, name, type and phase, so
                            // after this loop the series holds the last harmonic's values until
                            // the output's own values replace them.
                            StructOb.BanksSeriesList[j].cvet = cvet;
                            StructOb.BanksSeriesList[j].name = Name;
                            StructOb.BanksSeriesList[j].IUtype = EnableGarmonic[k].Attribute("Type").Value.ToString();
                            StructOb.BanksSeriesList[j].Phase = Phase.ToString();



                        }
                        // The output's own Data is appended as the channel's final harmonic, after
                        // the listed ones, and the output's Name, Type and Phase are what the
                        // series keeps.
                        int Phase_1 = Convert.ToInt16(AttOutput[j].Attribute("Phase").Value.ToString());
                        Ampl = (float)AlgorithmMethodes.GetDoubleFromString(AttOutput[j].Element("Data").Attribute("Amp").Value);
                        Angle = (float)AlgorithmMethodes.GetDoubleFromString(AttOutput[j].Element("Data").Attribute("Angle").Value);
                        Freq = (float)AlgorithmMethodes.GetDoubleFromString(AttOutput[j].Element("Data").Attribute("Freq").Value);
                        Name = AttOutput[j].Attribute("Name").Value.ToString();
                        Color cvet2 = ConvertPhaseToColor(Phase_1);

                        StructOb.BanksSeriesList[j].ChanList.Last().GarmonicsList.Add(new GraphikaZones.Structures.Series.Chanel.Garmonic((float)Ampl, (float)Angle, Freq, (float)Time));
                        StructOb.BanksSeriesList[j].cvet = cvet2;
                        StructOb.BanksSeriesList[j].name = Name;
                        StructOb.BanksSeriesList[j].IUtype = AttOutput[j].Attribute("Type").Value.ToString();
                        StructOb.BanksSeriesList[j].Phase = Phase_1.ToString();

                    }
                }
              
               
            }
            catch
            {
                MessageBox.Show("Неверный формат структуры банка");
            }




        }

        static public void ModulateSignalDataFromStructure(GraphikaZones.Structures.Series ser, GraphikaZones.Structures.Series.Chanel chan, double T)
        {
        }

        //В случае если имеем дело не с дробным типом, а со строкой
        static public string ConvertIntToString(int i)
        {
            // Values below 4 give "signalI" followed by the number, and 4 and above give
            // "signalU". For example, 2 gives "signalI2", 5 gives "signalU5" and -1 gives
            // "signalI-1".
            string signalName = "";
            //Проверка на то, что это i- сигнал
            if (i < 4)
            {
                signalName = "signalI" + i;
            }
            //Проверка на то, что это u- сигнал
            if (i >= 4)
            {
                signalName = "signalU" + i;
            }
            return signalName;
        }
        /// <summary>
        /// Загрузка банка сигналов
        /// </summary>
        /// <param name="RegionsList">Список регионов графика</param>
        /// <param name="PID">Идентификатор потока</param>
        /// <param name="gd">Общие данные графика</param>
        static public void ModulateSignalsFromBanks(List<GraphikaZones.Structures.SetkaStructure.SetkaRegion> RegionsList, int PID, GlobalData gd)
        {
            //Моделирование дополнительных данных
            if (GraphBanksList != null && GraphBanksList.Count > 0)
            {
                // Rebuilds the series first; the loop below then samples them.
                ModulateSignalStructure(PID, gd.GZ.StructOb);
                //Моделирование формул
                for (int i = 0; i < gd.GZ.StructOb.BanksSeriesList.Count; i++)
                {
                    GraphikaZones.Structures.Series ser = gd.GZ.StructOb.BanksSeriesList[i];
                    // Setting this flag makes the next ModulateSignalStructure call remove these
                    // series.
                    ser.DrawByFormula = true;
                    double sum = 0;
                    //Вычисление минимального шага
                    for (int chanIndex = 0; chanIndex < ser.ChanList.Count; chanIndex++)
                    {
                        // Each channel comes from one bank, and its first harmonic carries that
                        // bank's Time, so sum is the total time of all banks: banks with Time 0.5
                        // and 1.5 give 2. First() requires every channel to have at least one
                        // harmonic.
                        sum += ser.ChanList[chanIndex].GarmonicsList.First().Time;
                    }
                    if (ser.AlRealPoints != null)
                    {
                        for (int chanIndex = 0; chanIndex < ser.ChanList.Count; chanIndex++)
                        {
                            //формирование массива гармоник
                            GraphikaZones.Structures.Series.Chanel chan = ser.ChanList[chanIndex];
                            List<GraphikaZones.Structures.Series.Chanel.Garmonic> gl = new List<GraphikaZones.Structures.Series.Chanel.Garmonic>();
                            // Channels built by ModulateSignalStructure are constructed with
                            // frequency -1, which is meant to send them to the harmonic-list
                            // branch.
                            if (chan.Freq != -1)
                            {
                                gl.Add(new GraphikaZones.Structures.Series.Chanel.Garmonic(chan.Ampl, (float)chan.Angle, chan.Freq, (float)chan.Time));
                            }
                            else
                            {
                                gl.AddRange(chan.GarmonicsList);
                            }
                            if (gl.Count > 0)
                            {
                                double threew = gl.First().Freq;
                                if (threew > 200)
                                {
                                    threew = 200;
                                }
                                var periode = 1 / threew;
                                var numOfP = (4e3) / (threew);
                                // Takes one sample per pixel across the whole time span. A sum of
                                // 2 over a width of 800 gives an xStep of 0.0025. RegionsList must
                                // contain at least one region.
                                double xStep = sum / RegionsList.First().PixelDataRectangle.Width;
                                double xStart = gl.First().Time;
                                ser.DeltaX = xStep;
                                double curr_x = 0;
                                // Starting one step after the last existing point puts this
                                // channel's segment right after the previous one, so the banks
                                // follow each other along x. An empty point list starts at 0.
                                if (ser.AlRealPoints != null && ser.AlRealPoints.Count > 0)
                                {
                                    PointF pf = ser.AlRealPoints.Last();
                                    curr_x = pf.X + xStep;
                                }
                                double startx = curr_x;
                                //Формирование графика для xStart -> curr_x
                                double endx = curr_x + xStart - xStep / 2;
                                while (curr_x < endx)
                                {
                                    //формируем y
                                    double fun = 0;
                                    for (int k = 0; k < gl.Count; k++)
                                    {
                                        //формируем y
                                        var omega = 2 * Math.PI * gl[k].Freq;
                                        var cursum = omega * curr_x;
                                        // Each sample is the sum of Ampl·sin(2π·Freq·x + Angle)
                                        // over all harmonics. Because x is the absolute chart
                                        // position, a later bank's wave continues with time
                                        // instead of restarting at the bank's own start.
                                        fun += gl[k].Ampl * Math.Sin(cursum + gl[k].Angle);
                                    }

                                    ser.AlRealPoints.Add(new PointF((float)curr_x, (float)fun));
                                    curr_x += xStep;
                                }
                                // When the step is above 0.0025 (for example, a total of 4 over
                                // 800 pixels gives 0.005), six pixel points are added to
                                // RangePoints. They trace a closed outline from startx to endx
                                // between -amp and +amp, where amp is the sum of the harmonic
                                // amplitudes and so bounds every sampled value.
                                if (xStep > 0.0025)
                                {
                                    float amp = 0f;
                                    for (int k = 0; k < gl.Count; k++)
                                    {
                                        amp += gl[k].Ampl;
                                    }
                                   
                                    ser.RangePoints.Add(GraphikaZones.Operations.ConvertCoordToPixel(new PointF((float)(endx), 0), RegionsList[0]));
                                    ser.RangePoints.Add(GraphikaZones.Operations.ConvertCoordToPixel(new PointF((float)(endx), -amp), RegionsList[0]));
                                    ser.RangePoints.Add(GraphikaZones.Operations.ConvertCoordToPixel(new PointF((float)(startx), -amp), RegionsList[0]));
                                    ser.RangePoints.Add(GraphikaZones.Operations.ConvertCoordToPixel(new PointF((float)(startx), amp), RegionsList[0]));
                                    ser.RangePoints.Add(GraphikaZones.Operations.ConvertCoordToPixel(new PointF((float)(endx), amp), RegionsList[0]));
                                    ser.RangePoints.Add(GraphikaZones.Operations.ConvertCoordToPixel(new PointF((float)(endx), 0), RegionsList[0]));
                                }
                            }
                        }
                    }
                }
                // The signal time runs from 0 to the last x of the first series. If the list is
                // empty, First throws; if that series has no points, Last throws; if its
                // AlRealPoints is null, accessing Last throws. In each case the end falls back to
                // 1.
                gd.SignalsTimeStart = 0;
                try
                {
                    gd.SignalsTimeEnd = gd.GZ.StructOb.BanksSeriesList.First().AlRealPoints.Last().X;
                }
                catch
                {
                    gd.SignalsTimeEnd = 1;
                }
                // The first region's archive range and its current coordinate range are both set
                // to the same rectangle from MaxMinCoordsCalc.
                RegionsList.First().ArchiveRectangle = GraphikaZones.Plot.MaxMinCoordsCalc(gd.GZ, -1, GraphikDataType.Simple, "I", "none", false);
                RegionsList.First().MaxMinCoordsInRegion = RegionsList.First().ArchiveRectangle;

            }
        }

        /************ Моделирование прямоугольника банков данных *************/
        static public void SettingRectanglesBanks(RectangleF BanksDataRectangle)
        {
            // Моделируется новый, ещё не расположенный на графике прямоугольник
            BanksRectangle = BanksDataRectangle;
            // SetBankById reads BanksRectangle, so the rectangle has to be stored before this
            // loop.
            for (int i = 0; i < GraphBanksList.Count; i++)
            {
                SetBankById(i);
            }
        }

        /******* Установка графических прямоугольников банков данных ********/
        static public void SetBankById(int i)
        {
            // Banks share the width equally: a width of 300 with 3 banks gives 100-pixel slots,
            // each drawn 95 wide with a gap of 5. A Count of 0 would produce an infinite or NaN
            // width instead of an exception.
            float Width = BanksRectangle.Width / GraphBanksList.Count;
            float differenceW = 5;//Расстояние между прямоугольниками банков по ширине
            // The gap is dropped when a slot is narrower than 5, and the width is clamped to 0 for
            // a rectangle with negative width.
            if (Width - differenceW < 0)
            {
                differenceW = 0;
            }
            if (Width < 0)
            {
                Width = 0;
            }
            int differenceH = 5;//Расстояние между прямоугольниками банков по высоте
            float Height = BanksRectangle.Height;
            // The vertical gap is dropped below a height of 10. Integer division of 5 by 2 puts
            // the rectangles at y 2 and makes them 5 shorter: a height of 40 gives rectangles 35
            // tall.
            if (Height < 10)
            {
                differenceH = 0;
            }

            // The dragged bank is placed at its slot offset i*Width plus the drag offset, without
            // BanksRectangle.X. The other banks start at BanksRectangle.X. In both cases, y is
            // measured from 0 rather than from BanksRectangle.Y.
            if (i == PopedBankIndex)
            {
                GraphBanksList[i].PixelRectangle = new RectangleF(new PointF(i * Width + MoovableBankLocation.X, differenceH / 2 + MoovableBankLocation.Y), new SizeF(Width - differenceW, Height - differenceH));                
            }
            else
            {
                GraphBanksList[i].PixelRectangle = new RectangleF(new PointF(i * Width + BanksRectangle.X, differenceH / 2), new SizeF(Width - differenceW, Height - differenceH));
            }
        }


        /********************** Отрисовка графических банков  **********************/
        static public void DrawGraphBanks(RectangleF BanksDataRectangle)
        {            
            // Layout is recomputed on every paint so the rectangles follow BanksDataRectangle and
            // the current drag offset.
            SettingRectanglesBanks(BanksDataRectangle);//палитра банков
            for (int i = 0; i < GraphBanksList.Count; i++)
            {
                if (i != PopedBankIndex)
                {
                    DrawBank(i);
                }
            }
            // The dragged bank is painted last so that it lies on top of the others.
            if (PopedBankIndex != -1)
            {
                DrawBank(PopedBankIndex);
            }
        }
        


        /********************** Отрисовка банка  **********************/
        static public void DrawBank(int index)
        {
            GRaphicsBank gb = GraphBanksList[index];
            // Alpha of the black overlay: 55 normally, and 22 for the hovered bank, which gives it
            // a lighter fill.
            int BlueShading = 55;
            if (index == SelectedIndex)
            {
                BlueShading = 22;
            }
            if (index == PopedBankIndex)
            {
                CurrentGraphics.FillRectangle(SelectedSolid, GraphBanksList[index].PixelRectangle);
            }
            else
            {
                CurrentGraphics.FillRectangle(new SolidBrush(Color.FromArgb(BlueShading, 0, 0, 0)), gb.PixelRectangle);
            }

            Color color1 = Color.Black;
            if (index == SelectedIndex)
            {
                // The hovered bank gets a 3-pixel green border; all other banks get a black one.
                color1 = Color.Green;
            }
            CurrentGraphics.DrawRectangle(new Pen(color1, 3), GraphBanksList[index].PixelRectangle.Location.X, GraphBanksList[index].PixelRectangle.Location.Y, GraphBanksList[index].PixelRectangle.Width, GraphBanksList[index].PixelRectangle.Height);
        }

    }
}
