/*
 * Decodes a binary buffer of timestamped contact bit masks into one 0/1 point series per contact,
 * plus helpers that reshape point lists for drawing. BinaryTxtTransform loads the bytes into a
 * BinContReader through CreateReader. The reader's counter is the shared read position, advanced
 * by GetDataType, GetContTime and GetContMask as GetContTimeMask decodes each record. The decoded
 * records are collected as AllContSatatus time-and-mask pairs and then split bit by bit into 66
 * series, one per contact. ContactToImpulsView turns a series of 0/1 points into a square wave by
 * inserting a corner point at each change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using System.Xml.Linq;

namespace DiagramsOscilograms
{
    class Contacts
    {
        public Contacts()
        { 
        }

        /// <summary>
        /// One decoded record: a time in seconds and a mask in which bit n is the state of contact
        /// n.
        /// </summary>
        class AllContSatatus
        {
            public AllContSatatus()
            {
                this.ContTime = 0;
                this.ContMask = 0;
            }

            public AllContSatatus(double time, BigInteger mask)
            {
                this.ContTime = time;
                this.ContMask = mask;
            }
            public bool OptToShow = true;
            public double ContTime { get; set; }
            public BigInteger ContMask { get; set; }
        }

        /// <summary>
        /// Holds the parse state for one input: the byte buffer and read position in bRd and the
        /// end limit lenghtFile. CreateReader sets them, and every Get* step uses them.
        /// </summary>
        public class GooseContactsForPredVersion
        {
            public string inFileName;
            /// <summary>
            /// End limit for bRd.counter; each reader step fails once the position reaches it.
            /// </summary>
            long lenghtFile;
            public byte[] ByteMas;
            BinContReader bRd;
            /// <summary>
            /// Number of contact series built, so mask bits 0 through 65 are tested.
            /// </summary>
            const int cstMaxContNum = 66;
            const string cstSplitter = ";";
            
            /// <summary>
            /// With a null array, reads the whole file named by inFileName into a new reader
            /// positioned at 0. Otherwise copies the given bytes into bRd, creating it if needed,
            /// and resets counter to 0, so later changes to the caller's array do not affect
            /// parsing. Returns false if the file cannot be opened or read.
            /// </summary>
            bool CreateReader(byte[] ByteMasLocal)
            {
                if (ByteMasLocal == null)
                {
                    try
                    {
                        bRd = new BinContReader();
                        bRd.reader = new System.IO.BinaryReader(System.IO.File.Open(inFileName,
                            System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite));
                        lenghtFile = bRd.reader.BaseStream.Length;
                        bRd.ByteMas = bRd.reader.ReadBytes((int)bRd.reader.BaseStream.Length);//читаем весь файл
                        bRd.reader.Close();
                        return true;
                    }
                    catch(Exception)
                    {
                        if (bRd.reader != null)
                        {
                            bRd.reader.Close();
                        }
                        return false;
                    }
                }
                else { 
                    if (ByteMasLocal != null){
                        if (bRd == null)
                        {
                            bRd = new BinContReader();
                        }
                        lenghtFile = ByteMasLocal.Length;
                        bRd.counter = 0;


                        bRd.ByteMas = new byte[ByteMasLocal.Length];
                        ByteMasLocal.CopyTo(bRd.ByteMas, 0);

                        return true;
                    }
                    else{ 
                            return false;
                    }

                    
                }
            }

            /// <summary>
            /// ByteMas holds the input bytes, and counter is the current read offset into them.
            /// </summary>
            public class BinContReader
            {
                public byte[] ByteMas;
                public long counter;
                public long Length;
                public System.IO.BinaryReader reader;
                public bool HasTimed;
            }

            private List<XElement> listItems = new List<XElement>();

            /// <summary>
            /// A tag takes two bytes: the first is skipped and the second is returned as the type
            /// char, leaving counter after both. Returns false if either byte lies at or past the
            /// end.
            /// </summary>
            bool GetDataType(out char chType)
            {
                chType = '\0';
                try
                {
                    if (bRd.counter >= lenghtFile)
                    {
                        return false;
                    }
                    bRd.counter++;
                    if (bRd.counter >= lenghtFile)
                    {
                        return false;
                    }
                    chType = (char)bRd.ByteMas[bRd.counter];
                    bRd.counter++;
                    return true;
                }
                catch
                {
                    return false;
                }


            }
            /// <summary>
            /// Reads two 8-byte unsigned values at counter, whole seconds and then nanoseconds.
            /// Fails if the end is reached after the seconds or if fewer than eight bytes remain.
            /// </summary>
            bool GetContTime(out double fTime, GlobalData gd)
            {
                fTime = 0;
                try
                {
                    if (bRd.counter >= lenghtFile)
                    {
                        return false;
                    }


                    ulong seconds = BitConverter.ToUInt64(bRd.ByteMas, (int)bRd.counter);
                    bRd.counter += 8;//long = 64 bit
                    if (bRd.counter >= lenghtFile)
                    {
                        return false;
                    }


                    ulong nanoSecs = BitConverter.ToUInt64(bRd.ByteMas, (int)bRd.counter);
                    bRd.counter += 8;//long = 64 bit

                    // E.g. 10 seconds and 500000000 nanoseconds give 10.5.
                    fTime = seconds * 1 + nanoSecs * 0.000000001;

                    return true;
                }
                catch
                {
                    return false;
                }

            }

            /// <summary>
            /// Takes the next 10 bytes as a BigInteger mask (least significant byte first, as the
            /// BigInteger byte-array constructor reads them) and then skips 6 more, so the field
            /// occupies 16 bytes. Returns false if the end is reached after the 10 bytes.
            /// </summary>
            bool GetContMask(out BigInteger uiMask)
            {
                uiMask = 0;
                try
                {
                    if (bRd.counter >= lenghtFile)
                    {
                        return false;
                    }

                    // Selects only indices counter through counter+9; near the end of the buffer
                    // fewer bytes are taken.
                    byte[] byteArr = bRd.ByteMas.Where((digit, index) => bRd.counter <= index && bRd.counter + 10 > index).ToArray();
                    bRd.counter += 10;//10 байт
                    BigInteger value = new BigInteger(byteArr);

                    if (bRd.counter >= lenghtFile)
                    {
                        return false;
                    }
                    bRd.counter += 6;

                    uiMask = value;
                    return true;
                }
                catch
                {
                    return false;
                }

            }

            /// <summary>
            /// Expects exactly a 't' tag, a time, an 'm' tag and a mask, in that order. Any other
            /// tag or a short read returns false and leaves allContStat null. A full record
            /// therefore spans 2 + 16 + 2 + 16 = 36 bytes.
            /// </summary>
            bool GetContTimeMask(out AllContSatatus allContStat, GlobalData gd)
            {
                allContStat = null;
                try
                {
                    char chType;
                    double fTime;
                    BigInteger uiMask;

                    if (!GetDataType(out chType))//если это кончились - результат false - 
                    {
                        return false;
                    }

                    if (chType != 't' || !GetContTime(out fTime, gd))
                    {
                        return false;
                    }

                    if (!GetDataType(out chType))//если это кончились - результат false - 
                    {
                        return false;
                    }
                    if (chType != 'm' || !GetContMask(out uiMask))
                    {
                        return false;
                    }
                    allContStat = new AllContSatatus(fTime, uiMask);
                    return true;
                }
                catch
                {
                    return false;
                }

            }


            /// <summary>
            /// Replaces every point with a new DoublePoint of the same coordinates, since the x
            /// offset subtracted is 0; empty inner lists are passed over.
            /// </summary>
            public static void PointsToZerpPointX
                (ref List<List<DoublePoint>> OutPoints)
            {
                if (OutPoints.Count > 0)
                {
                    for (int i = 0; i < OutPoints.Count; i++)
                    {
                        if (OutPoints[i].Count > 0)
                        {//1я точка
                            for (int j = 0; j < OutPoints[i].Count; j++)
                            {
                                OutPoints[i][j] = new DoublePoint(OutPoints[i][j].x - 0, OutPoints[i][j].y);                                   
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// One contact's series; BinaryTxtTransform fills only DPL, so CurType and ContName
            /// keep their defaults.
            /// </summary>
            public class ListDoublePoints
            {
                public List<DoublePoint> DPL = new List<DoublePoint>();
                public string CurType = "0";
                public string ContName = "none";                
            }

            public class DoublePoint
            {
 
                public double x;
                public double y;
                public DoublePoint(double tx, double ty)
                {
                    this.x = tx;
                    this.y = ty;
                }

            }


            /// <summary>
            /// Inserts a corner point wherever Y steps between 0 and 1, so lines drawn through the
            /// list form vertical edges. E.g. (0,0),(5,1) becomes (0,0),(5,0),(5,1), and
            /// (0,1),(5,0) becomes (0,1),(5,1),(5,0). Y values other than exactly 0 or 1 are left
            /// alone, and lists with fewer than two points are unchanged.
            /// </summary>
            public static void ContactToImpulsView(ref List<PointF> OutPoints)
            {
                    for (int i = 1; i < OutPoints.Count; i++)
                    {

                        PointF p = OutPoints[i - 1];
                        if (p.Y == 0)
                        {
                            PointF p2 = OutPoints[i];
                            if (p2.Y == 1)
                            { 
                                // Advancing i past the inserted point means the original point is
                                // next compared with its own successor.
                                OutPoints.Insert(i, new PointF(OutPoints[i].X, 0));
                                i++;
                                continue;
                            }

                        }
                      
                            
                          PointF p3 = OutPoints[i - 1];
                            if (p3.Y == 1)
                            {
                                PointF p4 = OutPoints[i];
                                if (p4.Y == 0)
                                {
                                    OutPoints.Insert(i, new PointF(OutPoints[i].X, 1));
                                    i++;
                                }

                            }

                
                    }
            }

            /// <summary>
            /// Replaces OutPoints with a new empty list and returns true; UtcStart is not changed.
            /// </summary>
            public static bool XmlTransform(ref List<List<DoublePoint>> OutPoints, ref double UtcStart)
            {
                try
                {
                    OutPoints = new List<List<DoublePoint>>();


                    return true;
                }
                catch
                {
                    return false;
                }


            }// old version - for xml files;

            /// <summary>
            /// Fails at once if no input can be loaded. Records are decoded until counter reaches
            /// the end, and a single malformed record returns false before OutPoints or gd are
            /// touched. Otherwise gd.ContactsTimeStart becomes the first record's time, or stays as
            /// it was for empty input. Then 66 series are appended to OutPoints, which must already
            /// exist, each with one point per record.
            /// </summary>
            public bool BinaryTxtTransform(ref List<ListDoublePoints> OutPoints, GlobalData gd, byte[] ByteMas)
            {

                List<AllContSatatus> OutAllContSatatus = new List<AllContSatatus>();
                if (!CreateReader(ByteMas))
                {//BinaryReader 
                    return false;
                }

                //чтобы узнать где чтото по временам - надо считывать весь пакет
                //а уж распределить по контактам - то проще. по маске
                while (bRd.counter < lenghtFile)
                {
                    AllContSatatus TimedContMask;
                    if (!GetContTimeMask(out TimedContMask, gd))
                    {
                        return false;
                    }
                    OutAllContSatatus.Add(TimedContMask);
                }
                // Определяем самое начало записи контактов - для отсечения лишних записей
                if (OutAllContSatatus.Count > 0)
                {
                    gd.ContactsTimeStart = OutAllContSatatus.First().ContTime;
                }

                //создаем лист листов по 50_66 контактов выборок по времени
                List<List<DoublePoint>> tempFlist = new List<List<DoublePoint>>();
                // Series q holds (time, 1 or 0) for bit q of every record, so all series share the
                // same times.
                for (int q = 0; q < cstMaxContNum; q++)
                {
                    tempFlist.Add(new List<DoublePoint>());
                    for (int iFill = 0; iFill < OutAllContSatatus.Count; iFill++)
                    {
                        //тут разобрать 64_66 из биг_инт - и каждый из них добавить в отдельную структуру
                        //с временем с заполнением
                        double b = GetContValue(OutAllContSatatus[iFill], q) ? 1 : 0;
                        tempFlist[q].Add(new DoublePoint(OutAllContSatatus[iFill].ContTime, b));
                    }
                }

                //Заполнение из листа листов по времени - чтобы получить листов точек:
                //Номер контакта + его инфо + точки для контакта с каждым из номеров.
                //уже для вывода в контактограмме
                foreach (List<DoublePoint> ListOut in tempFlist)
                {
                    OutPoints.Add(new ListDoublePoints());
                    OutPoints.Last().DPL = ListOut;
                }
                return true;
            }

            public static void OptimizeDataContacts(
              List<List<PointF>> ContListUtc, double StartSigUtc, double EndSigUtc)
            {
            }

            /// <summary>
            /// Tests bit byContNum of the mask, e.g. a mask of 5 gives true for contacts 0 and 2
            /// and false for contact 1.
            /// </summary>
            static bool GetContValue(AllContSatatus contStatus, int byContNum)
            {
                BigInteger contMask = (BigInteger)1 << byContNum; 
                return ((contStatus.ContMask & contMask) != 0);
            }
        }
    }
}
