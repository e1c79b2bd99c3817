/*
 * Reads a binary capture of eight measured signals into a StructurePotok and keeps a list of such
 * streams, matched by name, for plotting. The capture is a 100-byte header followed by packets.
 * Each packet holds a 4-byte counter, 4-byte seconds, 4-byte nanoseconds and then one 4-byte value
 * for each of the eight signals. ReadOneThreadPoints builds the point lists, and AddRefreshPotok
 * runs FindAmps to set the amplitude and coordinate range before adding the stream or overwriting
 * an entry with the same name. OptimizeKxy then turns that range into pixel scale factors, so it
 * depends on FindAmps having run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.Runtime.InteropServices;
using System.Drawing;
using ComtradeLib;
using System.Drawing.Printing;
using VectorControl;

namespace DiagramsOscilograms
{
    public class Potok
    {
        public static void ReadContactPoints(string FileName, string OscilType,ref double StartTime)
        {
        }

        /// <summary>
        /// Reads the file into ByteMas when FromLocal is set; otherwise it uses the bytes passed
        /// in. It returns null when there are no bytes or when any read fails. Data shorter than
        /// 100 bytes gives a stream with empty point lists.
        /// </summary>
        public static StructurePotok ReadOneThreadPoints(string FileName, string OscilType, OSC_Form f, byte[] ByteMas = null, bool FromLocal = false)
        {
            // Loading a stream switches the form to oscillogram display and turns off the Banks
            // and spectrum views.
            f.GZ.osc_enabled = true;
            Banks.enabled = false;
            f.SpectrOb.enabled = false;
            StructurePotok k = new StructurePotok();
            // The eight signals are created before any data is read and are named Ia, Ib, Ic, In,
            // Ua, Ub, Uc, Un by ConvertIntToString.
            for (int i = 0; i < 8; i++)
            {
                k.Signals.Add(new StructurePotok.Signal(StructurePotok.Signal.type.signal));
                k.Signals.Last().signalname = ConvertIntToString(i);
            }

            BinaryReader br = null;
            if (FromLocal)
            {
                br = null;
                try
                {
                    br = new BinaryReader(File.OpenRead(FileName), Encoding.Default); //Создаем входной binary-поток
                    // The whole file is read in one call, so its length must fit in an int.
                    ByteMas = br.ReadBytes((int)br.BaseStream.Length);
                    f.gd.ErrorsLog.Add("файл " + FileName + " " + br.BaseStream.Length + " байт");
                    br.Close();
                }
                catch
                {
                    // ByteMas keeps the caller's value after a failed read, so without passed-in
                    // bytes the method returns null.
                    f.gd.ErrorsLog.Add("файл " + FileName + " не обработан");
                    try
                    {
                        br.Close();
                    }
                    catch { f.gd.ErrorsLog.Add("файл " + FileName + " завис"); br = null; }
                }
            }
            if (ByteMas != null)
            {

                try
                {
                    MemoryStream ms = new MemoryStream(ByteMas);
                    BinaryReader br1 = new BinaryReader(ms);
                    if (br1 != null && br1.BaseStream.Length >= 100)//проверка на наличие заголовка
                    {
                        // Header bytes 0 and 1 hold samples per period; a zero is replaced by 80.
                        k.ParamVIborksCount = BitConverter.ToInt16(br1.ReadBytes(2), 0);//запись количества выборок
                        if (k.ParamVIborksCount == 0) k.ParamVIborksCount = 80;
                        // The period is assumed to be one fiftieth of a second, so 80 samples give
                        // 1/4000 = 0.00025 s between samples.
                        k.DeltaTime = 1f / (50 * k.ParamVIborksCount); //считанна полученная перод одного сэмпла 
                        ulong sec = br1.ReadUInt64();
                        ulong nsec = br1.ReadUInt64();
                        // Seconds plus nanoseconds, for example 10 and 500000000 give 10.5.
                        double startTime = sec + nsec * 1e-9;//частичное UTC время начала осциллограммы
                        f.gd.SignalsTimeStart = startTime;
                        if (startTime < 0)
                            startTime = 0;

                        List<int> templist;
                        templist = new List<int>();
                        List<double> LocalTimeMass;
                        LocalTimeMass = new List<double>();
                        List<float> kauntersMass;
                        kauntersMass = new List<float>();

                        ulong sec1 = br1.ReadUInt64();
                        ulong nsec1 = br1.ReadUInt64();
                        // The end time only feeds SignalsTimeEnd and ParamSignalTime; point
                        // positions come from the packet times.
                        double endTime = sec1 + nsec1 * 1e-9; // концовка UTC в перекрестную оценку
                        f.gd.SignalsTimeEnd = endTime;


                        // BitConverter.ToString writes the six bytes as hyphen-separated hex
                        // pairs, such as "00-1A-2B-3C-4D-5E".
                        k.ParamMacAdres = BitConverter.ToString(br1.ReadBytes(6));//чтение мак-адреса
                        // If the two-byte length exceeds 34, only its first byte is used. For
                        // example, bytes 05 01 read as 261 on a little-endian machine, so the
                        // reader steps back and reads 5 as one character.
                        int SvIdLen = BitConverter.ToInt16(br1.ReadBytes(2), 0);   //чтение длины Sv-id
                        if (SvIdLen > 34)
                        {
                            br1.BaseStream.Position -= 2;
                            SvIdLen = br1.ReadChar();
                        }

                        byte[] SvIdMass = br1.ReadBytes(SvIdLen);       //чтение Sv-id
                        k.ParamSvId = Encoding.ASCII.GetString(SvIdMass);
                        // These four header bytes are read and discarded to reach the next field.
                        BitConverter.ToInt32(br1.ReadBytes(4), 0);
                       
                        k.PorNumSec = br1.ReadInt32();//чтение номера секунды с последней минуты без учета пакета с запросом (для понимания отставаний озаписи)
                        if (br1.BaseStream.Position > 100) MessageBox.Show("Превышен 100 байтный заголовок,ошибка");
                        // Pads the read up to the 100-byte header. If the fields went past 100,
                        // the count is negative and ReadBytes throws after the message, so the
                        // method returns null.
                        br1.ReadBytes(100 - (int)br1.BaseStream.Position); //доствка заголовка до 100 байт

                        // Reads while at least four bytes remain; a packet cut short makes a read
                        // throw, which also ends in null.
                        while (br1.BaseStream.Position < br1.BaseStream.Length - 3) //заполнение временных точек и частоты
                        {
                            // Every eighth value begins a packet, so its counter and 32-bit time
                            // are read first, one time per packet.
                            if (templist.Count % 8 == 0)
                            {
                                byte[] kaunters = br1.ReadBytes(4);
                                kauntersMass.Add(BitConverter.ToInt32(kaunters.ToArray(), 0));
                                ulong sec11 = br1.ReadUInt32();
                                ulong nsec11 = br1.ReadUInt32();
                                double lt = sec11 + nsec11 * 1e-9; //чтние UTC времени для каждого пакета
                                LocalTimeMass.Add(lt); // запись UTC-времнеи для крайнего значаения
                            }

                            byte[] kkk = br1.ReadBytes(4);
                            // The value bytes are reversed before conversion, so they are stored
                            // in the byte order opposite to the machine's.
                            templist.Add(BitConverter.ToInt32(kkk.Reverse().ToArray(), 0));// запись падения/риста каждого сигнала на текущий момент
                        }

                        DeletePotoks(br1, ms);

                        //добавление верменных точек
                        if (LocalTimeMass.Count > 0)//если получены пакеты с выборкой
                        {
                            // Without CanCalcdeltaTime the time reference is zero, so X
                            // coordinates become absolute packet times.
                            if (!f.gd.CanCalcdeltaTime)
                                f.gd.SignalsTimeStart = 0;
                            k.kauntersList = kauntersMass.ToList();
                            double debugStartTime = f.gd.SignalsTimeStart;
                            // Reduces the reference below 2^32 to match the 32-bit packet seconds,
                            // for example 4294967306 becomes 10.
                            while (debugStartTime > 4294967295)
                            {
                                debugStartTime -= 4294967296;
                            }
                            k.UTCfirstPoint = LocalTimeMass[0];
                            k.StartViewXcoord = LocalTimeMass[0] - debugStartTime;   //расчет сдвига по X для переключений
                            k.EndViewXcoord = LocalTimeMass.Last() - debugStartTime;  //расчет последей координаты по X для переключений
                            k.ParamPointsCount = LocalTimeMass.Count;


                            k.ParamSignalTime = endTime - startTime;


                            // A zero time in the last packet switches every point to X = DeltaTime
                            // times the packet number.
                            bool condition = true;
                            if (LocalTimeMass.Last() == 0)
                                condition = false;
                            for (int i = 0; i < 8; i++)
                            {
                                k.Signals[i].RealPoints = new PointF[templist.Count / 8].ToList();
                                int z = 0;

                                // Raw values of the first four signals are divided by 1000 and the
                                // others by 100, so a raw 12345 gives 12.345 for Ia and 123.45 for
                                // Ua.
                                int ccond = 100;
                                if (i < 4)
                                    ccond = 1000;

                                // Signal i takes every eighth value starting at i, so z counts
                                // packets and each point shares its packet's time.
                                for (int j = i; j < templist.Count; j += 8)
                                {
                                    float xcoord = 0f;
                                    if (condition)
                                    {
                                        xcoord = (float)(LocalTimeMass[z] - debugStartTime);
                                    }
                                    else xcoord = k.DeltaTime * j / 8;
                                    k.Signals[i].RealPoints[z] = new PointF(xcoord, templist[j] / (float)ccond);
                                    z++;
                                }
                            }
                        }
                    }
                    else
                        DeletePotoks(br1, ms);
                }
                catch
                {
                    // Any failure while parsing the bytes is logged, and the caller gets null
                    // rather than a partly filled stream.
                    f.gd.ErrorsLog.Add("байты " + FileName + " не обработан");
                    return null;
                }
                return k;
            }
            else return null;
        }

        /// <summary>
        /// Closes the reader and then the memory stream; an error is shown in a message box rather
        /// than thrown.
        /// </summary>
        public static void DeletePotoks(BinaryReader br, MemoryStream ms)
        {
            try
            {
                br.Close();
                ms.Close();
            }
            catch (Exception a) { MessageBox.Show(a.ToString()); }
        }

        /// <summary>
        /// Returns -1 when no stream in the list has the signal type.
        /// </summary>
        public static int FIndFirstSignalPotok(List<StructurePotok> List)
        {
            int rezult = -1;
            for (int i = 0; i < List.Count; i++)
            {
                if (List[i].PotokusTypus == StructurePotok.PotokType.signal)
                { rezult = i; break; }
            }
            return rezult;
        }

        /// <summary>
        /// Matches on PotokName only and returns -1 for a null list or no match.
        /// </summary>
        public static int FindPotokIndex(StructurePotok potok, List<StructurePotok> List)
        {
            int ind = -1;                                            //ищем поток по имени
            if (List != null)
            {
                for (int i = 0; i < List.Count; i++)
                {
                    if (List[i].PotokName == potok.PotokName)
                    {
                        ind = i;
                        break;
                    }
                }
            }
            return ind;
        }
        
        /// <summary>
        /// A null list gives an empty result, not null.
        /// </summary>
        public static List<int> FindPotokIndexByType(StructurePotok.PotokType pType, List<StructurePotok> List)
        {
            List<int> reList = new List<int>() ;       //ищем потоки по типу
            if (List!=null)
            {
                for (int i = 0; i < List.Count; i++)
                {
                    if (List[i].PotokusTypus == pType)
                    {
                        reList.Add(i);
                    }
                    
                }
            }
            return reList;
        }
        
        
        /// <summary>
        /// Returns the first stream not named "cont", or null if there is none.
        /// </summary>
        public static StructurePotok FindFirstSignalPotok(List<StructurePotok> List)
        {
            StructurePotok potok = null;
            if (List != null)
            {
                for (int i = 0; i < List.Count; i++)
                {
                    if (List[i].PotokName != "cont")
                    {
                        potok = List[i];
                        break;
                    }
                    
                }
            }
            return potok;
        }

        /// <summary>
        /// FindAmps runs on the incoming stream first. A new name is appended. For an existing
        /// name, only the counters and signals are replaced, so that entry keeps its previous
        /// AmpCoord and CoordsDiapazon.
        /// </summary>
        public static void AddRefreshPotok(StructurePotok potok,List<StructurePotok> List)
        {
            int ind = -1;                                            //ищем поток по имени
            if (List != null)
            {
                for (int i = 0; i < List.Count; i++)
                {
                    if (List[i].PotokName == potok.PotokName)
                    {
                        ind = i;
                        break;
                    }
                }
            }
            FindAmps(ref potok);
            if (ind==-1)
            {
                List.Add(potok);
                return;
            }
            
            List[ind].kauntersList = potok.kauntersList;      //если в списке имеется такой поток ,его перезаписываем 
            // The new list holds the same Signal objects as the incoming stream, and the loop then
            // gives each one its own copy of its points and resets its name by position.
            List[ind].Signals = potok.Signals.ToList();
            for (int i = 0; i < List[ind].Signals.Count; i++)
            {
                List[ind].Signals[i].RealPoints = potok.Signals[i].RealPoints.ToList();

                List[ind].Signals[i].signalname = ConvertIntToString(i);
            }
                
        }

        /// <summary>
        /// Positions 0 to 3 of every group of four map to a, b, c and n.
        /// </summary>
        private static string ConvertIntToChar(int i)
        {
            switch (i % 4)
            {
                case 0: return "a";
                case 1: return "b";
                case 2: return "c";
                case 3: return "n";
                default: return "n";
            }
        }

        public static string ConvertIntToString(int j)// переводит порядковый номер сигнала в название первого сигнала 
        {
            string str = "";
            if (j < 4)
                str = "I" + ConvertIntToChar(j);
            if(j>=4)
                str = "U" + ConvertIntToChar(j);
            if (j >= 8)
            {
                str = "I" + ConvertIntToChar(j) + "_d";
            }
            if (j >= 12)
            {
                str = "U" + ConvertIntToChar(j) + "_d";
            }
            return str;
        }

        /// <summary>
        /// The X range is taken from the first and last points of each signal, so the points are
        /// expected in X order. The Y range is symmetric around zero at plus and minus the largest
        /// positive value. For example, signal peaks of 3 and 5 give a rectangle from -5 with
        /// height 10.
        /// </summary>
        public static void FindAmps(ref StructurePotok potok)
        {
            // -----------------------
            // поиск координат по X 
            // ----------------------

            double maxX = 0;
            double minX = 0;
            double maxY = 0;
            double minY = 0;


            if (potok != null && potok.Signals != null && potok.Signals.Count > 0 && potok.Signals.First().RealPoints.Count > 0)
            {
                maxX = potok.Signals.First().RealPoints.Last().X;
                minX = potok.Signals.First().RealPoints.First().X;
            }


            for (int i = 0; i < potok.Signals.Count; i++)
            {



                // сличение начального и конечного значений по X
                if (potok.Signals[i].RealPoints != null && potok.Signals[i].RealPoints.Count > 0)
                {
                    maxX = Math.Max(maxX, potok.Signals[i].RealPoints.Last().X);
                    minX = Math.Min(minX, potok.Signals[i].RealPoints.First().X);
                }

                // -----------------------
                // поиск координат по Y
                // ----------------------
                for (int j = 0; j < potok.Signals[i].RealPoints.Count; j++)
                {
                    // AmpCoord is never reset, so repeated calls keep the larger of the old and
                    // new peaks, and negative values never raise it above its starting zero.
                    potok.Signals[i].AmpCoord = Math.Max(   (double)potok.Signals[i].RealPoints[j].Y,   potok.Signals[i].AmpCoord     );
                }

                potok.AmpCoord = Math.Max(potok.Signals[i].AmpCoord, potok.AmpCoord);
                potok.AmpCoord = Math.Abs(potok.AmpCoord);
                minY = -potok.AmpCoord;
                maxY = potok.AmpCoord;
            }

            

            // Width is the X span and height is twice the amplitude, with the top-left corner
            // stored at minimum X and minus the amplitude.
            potok.CoordsDiapazon = new RectangleF(new PointF((float)minX, (float)minY), new SizeF((float)Math.Abs(maxX-minX),(float)Math.Abs(maxY-minY)));

        }

        List<BinaryReader> BNList = new List<BinaryReader>();

        /// <summary>
        /// Folder path under the application's start directory, built once when the type is
        /// initialized.
        /// </summary>
        private static string TempDirectoryT = Application.StartupPath + "/Html_61850/Tmp/";
    

        /// <summary>
        /// Builds, under a parent control, a group of check boxes for a stream's signals plus an
        /// information group placed below it.
        /// </summary>
        public class VizualPotok
    {
        #region parameters
        public GroupBox ChBoGroup;
        List<CheckBox> ChBoList;
        GroupBox InfGroup;
        public int ChCountInString=5;
        public bool visible = true;
        public int PointsCont ;
        public double SignalTime;
        public int ViborksCount ;
        public string MacAdres ;
        public string SvId;
        #endregion
        VizualPotok(StructurePotok SpOb, Control Parent, Point Location)
        {
            int offset = 5;
            ChBoGroup = new GroupBox();
            ChBoGroup.Parent = Parent;
            ChBoGroup.Text = SpOb.PotokName;
            ChBoGroup.Width = Parent.Width-offset;
            ChBoGroup.Height = 125;
            ChBoGroup.Visible = true;
            ChBoGroup.Location = Location;
            ChBoList = new List<CheckBox>();



            // Makes two more boxes than SignalsCount, placed in ChCountInString columns with a new
            // row every five boxes, so 8 signals give two rows of five.
            for (int i = 0; i < SpOb.SignalsCount + 2; i++)
            {
                CheckBox j = new CheckBox();
                j.Left = (ChBoGroup.Width / ChCountInString) * (i % ChCountInString);
                j.Top = 5 + (i / 5) * j.Height;
                ChBoList.Add(j);
                ChBoGroup.Controls.Add(j);
            }





            InfGroup = new GroupBox();
            InfGroup.Parent = Parent;
            InfGroup.Text = "информация о " + SpOb.PotokName;
            InfGroup.Width = Parent.Width - offset;
            InfGroup.Height = 125;
            InfGroup.Visible = true;
            // Places the information group just below the check-box group, separated by the
            // offset.
            InfGroup.Top = ChBoGroup.Top + offset + ChBoGroup.Height;
            InfGroup.Left = 5;
         
        }
    }
        
        public class StructurePotok
        {
            /// <summary>
            /// Analog and Binary are aliases sharing the values of signal and contact.
            /// </summary>
            public enum PotokType
            {
                signal,
                contact,
                Analog = signal,
                Binary = contact
            }

            public StructurePotok()
            {
                Signals = new List<Signal>();

            }

            #region parameters
            public double UTCfirstPoint;
            public string PotokName;
            public List<Signal> Signals;//массив для хранения информации о сигналах присутстввующих в потоке
            public double ParamSignalTime;
            public int ParamVIborksCount;
            public string ParamMacAdres;
            public string ParamSvId;
            public int ParamPointsCount;
            public int PorNumSec;
            public float DeltaTime;
            public RectangleF Rect;

            public double StartViewXcoord;          //начало перехода по X при переходах
            public double EndViewXcoord;            //конец перехода по X при переходах 

            public double StartViewYcoord;          //начало перехода по Y при переходах
            public double EndViewYcoord;            //конец перехода по Y при переходах

            public double AmpCoord;

            public DateTime TimeStart;//время старта
            public bool Recieved;//надо или нет получать данные 
            public System.Net.WebClient Wc;//для опроса
            public List<float> kauntersList = new List<float>();

            public RectangleF CoordsDiapazon = new RectangleF();

            public int SignalsCount = 8;

            public int VizSigsCount;
            public PotokType PotokusTypus;
           
            public double kx = 1;
            public double ky = 1;
            public bool CanRecalcValues = true;
            #endregion

            /// <summary>
            /// Scales are pixels per data unit. The Y span is twice AmpCoord, so a panel height of
            /// 410, an offset of 10 and an AmpCoord of 5 give 40. An AmpCoord of zero yields an
            /// infinite scale.
            /// </summary>
            public void OptimizeKxy(Setka GsetkaOb, DbPanel SvPanel)                 // пересчет коэффициентов
            {
                ky = (SvPanel.Height - GsetkaOb.OYoffsetPixel) / (AmpCoord * 2.0);
                kx = (SvPanel.Width - GsetkaOb.OYoffsetPixel) / (GsetkaOb.EndXCoord - GsetkaOb.StartXCoord);
            }

            void OptSignalsColors()
            {
                for (int i = 0; i < Signals.Count; i++)
                {

                }
            }
            /// <summary>
            /// One plotted series: RealPoints holds data coordinates, and the other fields hold its
            /// display state.
            /// </summary>
            public class Signal
            {
                public enum type
                {
                    SettingsElement,    // тип определен как элемент настроек 
                    signal,             // тип определен как сигнал
                    contact,            // тип определен как переключения контактов - ключ/срабатывание
                    TimeMetka,          // тип определен как метки времени
                    Counter,            // тип определен как значения счетчиков
                    DeistvValue         // тип определен как действующее значение

                }

                public enum TypeView
                {
                    Point,              // рисуется только точки
                    Line                // рисуется только линии 
                }

                #region parameters
                public TypeView SignalTypeView = TypeView.Line;
                public type SignalType;
                public List<PointF> RealPoints;
                public List<PointF> OptRealPoints;
                public List<PointF> PointsOnPanel;
                public string signalname;
                public bool visible = true;
                public Color color = Color.Black;
                public int width = 1;
                public double StartSignalCoord;
                public double EndSignalCoord;
                public double kx;
                public double ky;
                public PointF CentrOnPanel;
                public PointF PixelRectCxy = new PointF();
                public RectangleF Rect;
                public double AmpCoord;
                public string id;
                public string InOutCont = "0";
                public double StartY;
                public bool OptToShow = true;
                public List<Guid> RectanglePartnersGuid = new List<Guid>();
                public string DopInfo = "";
                #endregion
                public Signal(type ttype = type.signal)
                {

                    // All three point lists start empty and the scale factors start at 1.
                    RealPoints = new List<PointF>();
                    OptRealPoints = new List<PointF>();
                    PointsOnPanel = new List<PointF>();
                    kx = 1;
                    ky = 1;
                    SignalType = ttype;


                }
            }
        }
    }
}
