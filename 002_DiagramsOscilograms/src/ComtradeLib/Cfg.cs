/*
 * Reads a comma-separated recorder configuration file into public fields and properties, and
 * writes them back in the same line order. Load picks a text encoding, opens _sr and then calls
 * the Load* steps in a fixed sequence. Each step consumes its lines and increments _strIndex, so a
 * failure message can give the line number and the text held in _line. Later steps depend on
 * earlier ones: channel lines need the counts and Revision, and the date and time multiplier lines
 * also switch on Revision. Store runs the matching Store* steps over _sw and recomputes the
 * channel counts from the lists. TimeFromIndex converts a sample index to seconds using the loaded
 * sample-rate segments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows;

namespace ComtradeLib
{
    public class Cfg
    {
        #region Variables
        /// <summary>
        /// Count of lines consumed so far, reported by Load when a step throws; each Load step
        /// increments it for the lines it reads.
        /// </summary>
        private int _strIndex;
        /// <summary>
        /// Last line read, shown in error messages next to _strIndex; it becomes null once ReadLine
        /// runs past the end of the file.
        /// </summary>
        private string _line;
        /// <summary>
        /// Open only while Load runs; the Load* steps read from it one after another.
        /// </summary>
        private StreamReader _sr;
        /// <summary>
        /// Open only while Store runs.
        /// </summary>
        private StreamWriter _sw;
        #endregion

        #region Attributes
        /// <summary>
        /// Filled by Load and written by Store; Store takes the channel counts from the sizes of
        /// these lists.
        /// </summary>
        public List<AnalogChannel> analogChannels;
        public List<BinaryChannel> binChannels;
        public List<SampleRate> sampRates;
        public string StationName { get; set; }
        public string RectDevId { get; set; }
        public int Revision { get; set; }
        public int TotalChannelsNum { get; set; }
        public int AnalogChannelsNum { get; set; }
        public int BinaryChannelsNum { get; set; }
        public double LineFreq { get; set; }
        public bool IsTimeFromDat { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime TriggerTime { get; set; }
        public bool IsAscii { get; set; }
        public double TimeMult { get; set; }
        /// <summary>
        /// Set by LoadSampleRatesInformation to the LastIndex of the final sample-rate entry.
        /// </summary>
        public long TotalSamplesCount;
        /// <summary>
        /// Time in seconds of the last sample, computed at load as TimeFromIndex(TotalSamplesCount
        /// - 1).
        /// </summary>
        public double ProcessTime { get; private set; }
        #endregion

        #region Constructors
        public Cfg()
       {
            SetDefaultValues();
        }
        #endregion

        #region Base functions
        /// <summary>
        /// Starting state before any load: empty channel and rate lists, both times set to the
        /// current time, ASCII data and a time multiplier of 1.
        /// </summary>
        private void SetDefaultValues()
       {
            this.StationName = "Station1";
            this.RectDevId = "Device1";
            this.Revision = 1999;
            this.AnalogChannelsNum = 0;
            this.BinaryChannelsNum = 0;
            this.TotalSamplesCount = 0;
            this.TotalChannelsNum = this.AnalogChannelsNum + this.BinaryChannelsNum;
            this.analogChannels = new List<AnalogChannel>();
            this.binChannels = new List<BinaryChannel>();
            this.LineFreq = 50;
            this.sampRates = new List<SampleRate>();
            this.IsTimeFromDat = false;
            this.StartTime =DateTime.Now;
            this.TriggerTime = DateTime.Now;
            this.IsAscii = true;
            this.TimeMult = 1;
        }
        #endregion

        #region Load

        /// <summary>
        /// Removes NUL characters; a null argument throws inside Replace and yields an empty
        /// string.
        /// </summary>
        private static string CleanInput(string strIn)
        {
            try
            {
                return strIn.Replace("\0", String.Empty);
            }
            catch
            {
                return String.Empty;
            }
        }
        #region Secondary functions
        /// <summary>
        /// Reads the first line as station,device,revision. Fields missing from the line keep their
        /// current values, while Revision falls back to 1991 when it is absent or not an integer.
        /// Always returns true.
        /// </summary>
        private bool LoadSubstationData()
        {
            _strIndex++;
            CleanInput(_line = _sr.ReadLine());
            int ret;
            string[] values = _line.Split(',');

            if (values.Length > 0)
            {
                StationName = values[0];
            }
            if (values.Length > 1)
            {
                RectDevId = values[1];
            }
            Revision = 1991;
            if (values.Length > 2)
            {
                Revision = int.TryParse(values[2], out ret) ? ret : 1991;
            }
            return true;
        }

        private void StoreSubstationData()
        {
            _sw.WriteLine(String.Format("{0},{1},{2}", StationName, RectDevId, Revision));
        }

        /// <summary>
        /// Parses the counts line after trimming the trailing letters, e.g. "12,4A,8D" gives 12
        /// total, 4 analog and 8 binary. A missing field or a non-number throws to Load's handler;
        /// a total that is not the sum shows a message and returns false.
        /// </summary>
        private bool LoadCounOfChannels()
        {
            _strIndex++;
            _line = _sr.ReadLine();
            string[] values = _line.Split(',');
            TotalChannelsNum = int.Parse(values[0]);
            AnalogChannelsNum = int.Parse(values[1].TrimEnd('A'));
            BinaryChannelsNum = int.Parse(values[2].TrimEnd('D'));

            if (TotalChannelsNum != AnalogChannelsNum + BinaryChannelsNum)
            {
                MessageBox.Show("Ошибка чтения " + _strIndex + " строки файла конфигурации." + (_line == null ? String.Empty : " Значение: " + _line));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Channel counts come from the list sizes, and a null or empty list writes 0.
        /// TotalChannelsNum is set to their sum.
        /// </summary>
        private void StoreCounOfChannels()
        {
            if (analogChannels != null && analogChannels.Count > 0)
            {
                this.AnalogChannelsNum = analogChannels.Count;
            }
            else
            {
                this.AnalogChannelsNum = 0;
            }

            if (binChannels != null && binChannels.Count > 0)
            {
                this.BinaryChannelsNum = binChannels.Count;
            }
            else
            {
                this.BinaryChannelsNum = 0;
            }

            this.TotalChannelsNum = this.AnalogChannelsNum + this.BinaryChannelsNum;
            _sw.WriteLine(String.Format("{0:d0},{1:d0}A,{2:d0}D", TotalChannelsNum, AnalogChannelsNum, BinaryChannelsNum));
        }

        /// <summary>
        /// Reads one line per analog channel and numbers channels from 0. Revision must already be
        /// loaded, because each line is parsed with it. The list is replaced, not appended to.
        /// </summary>
        private void LoadAnalogChannelsInformation()
        {
            this.analogChannels = new List<AnalogChannel>();
            for (int i = 0; i < AnalogChannelsNum; i++)
            {
                _strIndex++;
                AnalogChannel ac = new AnalogChannel(i, new AnalogChannelConfig(_line = _sr.ReadLine(), Revision));
                this.analogChannels.Add(ac);
            }
        }

        /// <summary>
        /// Sets AnalogChannelsNum to the list size, then writes each channel's ChannelInfo in list
        /// order.
        /// </summary>
        private void StoreAnalogChannelsInformation()
        {
            if (analogChannels != null && analogChannels.Count > 0)
            {
                this.AnalogChannelsNum = analogChannels.Count;
            }
            else
            {
                this.AnalogChannelsNum = 0;
            }

            for (int i = 0; i < AnalogChannelsNum; i++)
            {
                _sw.WriteLine(analogChannels[i].ChannelInfo);
            }
        }

        /// <summary>
        /// Same scheme as the analog channels: one line per binary channel, numbered from 0 and
        /// parsed with Revision.
        /// </summary>
        private void LoadBinaryChannelsInformation()
        {
            this.binChannels = new List<BinaryChannel>();
            for (int i = 0; i < BinaryChannelsNum; i++)
            {
                _strIndex++;
                BinaryChannel ac = new BinaryChannel(i, new BinaryChannelConfig(_line = _sr.ReadLine(), Revision));
                this.binChannels.Add(ac);
            }
        }

        private void StoreBinaryChannelsInformation()
        {
            if (binChannels != null && binChannels.Count > 0)
            {
                this.BinaryChannelsNum = binChannels.Count;
            }
            else
            {
                this.BinaryChannelsNum = 0;
            }

            for (int i = 0; i < BinaryChannelsNum; i++)
            {
                _sw.WriteLine(binChannels[i].ChannelInfo);
            }
        }

        /// <summary>
        /// Commas are turned into points before parsing with the invariant culture.
        /// </summary>
        private void LoadLineFreqInformation()
        {
            _strIndex++;
            this.LineFreq = double.Parse(_line = _sr.ReadLine().Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
        }

        private void StoreLineFreqInformation()
        {
            // Writes up to six decimals with a point separator and no trailing zeros, e.g. 50
            // writes "50" and 59.94 writes "59.94".
            _sw.WriteLine(LineFreq.ToString("#0.######", System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The first line holds the number of rate entries. A count of 0 still reads one entry line
        /// and sets IsTimeFromDat. Otherwise that many lines are read, and any rate below 0.000001
        /// also sets IsTimeFromDat. The last entry's LastIndex becomes TotalSamplesCount, so a
        /// negative count leaves the list empty and Last throws to Load's handler.
        /// </summary>
        private void LoadSampleRatesInformation()
        {
            this.sampRates = new List<SampleRate>();
            _strIndex++;
            this.IsTimeFromDat = false;
            int nRates = int.Parse(_line = _sr.ReadLine());
            if (nRates == 0)
            {
                this.IsTimeFromDat = true;
                _strIndex++;
                sampRates.Add(new SampleRate(_line = _sr.ReadLine()));
            }
            else
            {
                for (int i = 0; i < nRates; i++)
                {
                    SampleRate sr = new SampleRate(_line = _sr.ReadLine());
                    if (sr.Freq < 0.000001)
                    {
                        this.IsTimeFromDat = true;
                    }
                    _strIndex++;
                    sampRates.Add(sr);
                }
            }
            this.TotalSamplesCount = this.sampRates.Last().LastIndex;
            this.ProcessTime = this.TimeFromIndex(this.TotalSamplesCount - 1);
        }

        /// <summary>
        /// Writes the entry count, then one line per entry with the frequency (up to six decimals,
        /// point separator) and LastIndex as an integer.
        /// </summary>
        private void StoreSampleRatesInformation()
        {
            _sw.WriteLine(this.sampRates.Count.ToString());
            foreach (SampleRate rate in this.sampRates)
            {
                _sw.WriteLine(String.Format("{0},{1:d}", rate.Freq.ToString("#0.######", System.Globalization.CultureInfo.InvariantCulture), rate.LastIndex));
            }
        }

        /// <summary>
        /// Treats sampRates as consecutive segments: entry i covers the indices from the previous
        /// LastIndex up to its own LastIndex minus one, at its Freq. Each whole segment before indx
        /// adds its sample count divided by Freq, and the segment that contains indx adds the
        /// remainder. E.g. with rates (1000 Hz, 500) and (2000 Hz, 1500), index 700 gives 500/1000
        /// + 200/2000 = 0.6 s. An empty list makes Last throw, and any exception returns -1.
        /// </summary>
        public Double TimeFromIndex(long indx)
        {
            long prevN = 0;
            double Time = 0.0f;
            long rate_indx;
            try
            {
                int i = 0;
                for (; i < sampRates.Count; i++)
                {
                    rate_indx = sampRates[i].LastIndex;
                    if (indx < rate_indx)
                    {
                        return Time += (indx - prevN) / this.sampRates[i].Freq;
                    }
                    else
                    {
                        Time += (sampRates[i].LastIndex - prevN) / sampRates[i].Freq;
                        prevN = sampRates[i].LastIndex;
                    }
                }
                if (i >= sampRates.Count)
                {
                    Time += (this.sampRates.Last().LastIndex - indx) / this.sampRates.Last().Freq;
                }
                return Time;
            }
            catch (Exception)
            {

                return -1;
            }
        }

        /// <summary>
        /// Parses "date,time": the date splits on '/' and the time on ':', with a '.' before the
        /// fraction. Revisions above 1998 read day/month/four-digit year; older ones read month/day
        /// and add 1900 to the year. A missing part or a bad number returns DateTime.Now, so a time
        /// with no fractional part also falls back.
        /// </summary>
        private DateTime DT(string line)
        {
            try
            {
                int day, month, year;
                string[] D = line.Split(',');

                //DD and DD/MM/YY
                string[] Date = D[0].Split('/');
                //hh:mm:ss:fff
                string[] Time = D[1].Split(':');
                string[] ssMs = Time[2].Split('.');
                if (Revision > 1998)
                {
                    day = int.Parse(Date[0]);
                    month = int.Parse(Date[1]);
                    year = int.Parse(Date[2]);
                }
                else
                {
                    month = int.Parse(Date[0]);
                    day = int.Parse(Date[1]);
                    year = 1900 + int.Parse(Date[2]);
                }
                // The fraction is parsed with the invariant culture's point separator and truncated
                // to milliseconds, e.g. "123456" gives 123.
                int ms = (int)(double.Parse("0." + ssMs[1], System.Globalization.CultureInfo.InvariantCulture) * 1000);
                return new DateTime(
                        year,
                        month,
                        day,
                        int.Parse(Time[0]),
                        int.Parse(Time[1]),
                        int.Parse(ssMs[0]),
                        ms
                    );

            }
            catch (Exception)
            {
                return System.DateTime.Now;
            }
        }

        /// <summary>
        /// The start time comes from the first line and the trigger time from the second; both
        /// depend on the Revision loaded earlier.
        /// </summary>
        private void LoadDateTimes()
        {
            _strIndex++;
            this.StartTime = DT(_line = _sr.ReadLine());
            _strIndex++;
            this.TriggerTime = DT(_line = _sr.ReadLine());
        }

        /// <summary>
        /// Revisions above 1998 write day first with a four-digit year; older ones write month
        /// first with the year less 1900, as DT(string) reads them. Milliseconds take three digits.
        /// </summary>
        private string DT(DateTime dt)
        {
            try
            {
                if (Revision > 1998)
                {
                    return String.Format("{0:d}/{1:d}/{2:d4},{3:d2}:{4:d2}:{5:d2}.{6:d3}", dt.Day, dt.Month, dt.Year, dt.Hour, dt.Minute, dt.Second, dt.Millisecond);
                }
                return String.Format("{0:d}/{1:d}/{2:d2},{3:d2}:{4:d2}:{5:d2}.{6:d3}", dt.Month, dt.Day, dt.Year - 1900, dt.Hour, dt.Minute, dt.Second, dt.Millisecond);
            }
            catch
            {
                return String.Empty;
            }
        }


        private void StoreDateTimes()
        {
            _sw.WriteLine(DT(StartTime));
            _sw.WriteLine(DT(TriggerTime));
        }

        /// <summary>
        /// Compares case-insensitively with "ASCII", and any other text means binary. A missing
        /// line throws to Load's handler.
        /// </summary>
        private void LoadDataFileType()
        {
            _strIndex++;
            this.IsAscii = (_line = _sr.ReadLine()).ToUpper() == "ASCII";
        }

        private void StoreDataFileType()
        {
            _sw.WriteLine(IsAscii ? "ASCII" : "BINARY");
        }

        /// <summary>
        /// Leaves 1 when the stream is already at its end, when Revision is 1998 or lower (the line
        /// is then not read), or when the text does not parse.
        /// </summary>
        private void LoadTimeMult()
        {
            this.TimeMult = 1;//по умолчанию

            if (_sr.EndOfStream)
            {
                return;
            }

            if (Revision > 1998)
            {
                _strIndex++;
                double tm;
                this.TimeMult = double.TryParse(_line = _sr.ReadLine().Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out tm) ? tm : 1;
            }
        }

        /// <summary>
        /// Written for every revision, while LoadTimeMult reads it back only when Revision is above
        /// 1998.
        /// </summary>
        private void StoreTimeMult()
        {
            _sw.WriteLine(TimeMult.ToString("#0.######", System.Globalization.CultureInfo.InvariantCulture));
        }
        #endregion

        /// <summary>
        /// Scans the whole file: any byte from 128 to 175 selects code page 866, otherwise 1251. If
        /// reading fails, 866 is returned.
        /// </summary>
        private System.Text.Encoding GetFileEncoding(string fileName)
        {
            try
            {
                var fileBytes = File.ReadAllBytes(fileName);
                var tmpArr = fileBytes.Where(element => element > 127 && element < 176);
                return tmpArr.Count() > 0 ? Encoding.GetEncoding(866) : Encoding.GetEncoding(1251);
            }
            catch (Exception)
            {
                return Encoding.GetEncoding(866);
            }
        }

        /// <summary>
        /// Refuses a missing or empty file with a message. When no encoding is passed,
        /// GetFileEncoding guesses one. The steps run in file order, with channel lines read only
        /// when their count is positive. Any exception closes the reader, reports the line number
        /// and text reached, and returns false.
        /// </summary>
        public bool Load(string fileName, System.Text.Encoding encod = null)
        {
            try
            {
                if (!File.Exists(fileName))
                {
                    MessageBox.Show("Файл данных: " + fileName + ", не найден.");
                    return false;
                }

                if (new FileInfo(fileName).Length<1)
                {
                    MessageBox.Show("Файл конфигурации не заполнен.");
                    return false;
                }

                var uncodedText = encod == null ? GetFileEncoding(fileName) : encod;
                _sr = new StreamReader(fileName, uncodedText);

                // Reset so that error messages count from this file's first line.
                _strIndex = 0;
                LoadSubstationData();
                LoadCounOfChannels();
                if (AnalogChannelsNum > 0)
                {
                    LoadAnalogChannelsInformation();
                }

                if (BinaryChannelsNum > 0)
                {
                    LoadBinaryChannelsInformation();
                }

                LoadLineFreqInformation();
                LoadSampleRatesInformation();
                LoadDateTimes();
                LoadDataFileType();
                LoadTimeMult();

                _sr.Close();
                return true;
            }
            catch
            {
                if (_sr != null)
                {
                    _sr.Close();
                }
                MessageBox.Show("Ошибка чтения " + _strIndex + " строки файла конфигурации." + (_line == null ? String.Empty : " Значение: " + _line));
                return false;
            }
        }

        /// <summary>
        /// Overwrites the file. IsAscii takes asAscii, so the data-type line matches the caller's
        /// choice. Any exception closes the writer, shows a message and returns false.
        /// </summary>
        public bool Store(string fileName, bool asAscii = true )
        {
            try
            {
                this.IsAscii = asAscii;

                // This writer uses UTF-8 with a byte order mark, which the reader in Load detects
                // ahead of the guessed code page, so text beyond ASCII reads back as written.
                _sw = new StreamWriter(fileName, false, Encoding.UTF8);

                _strIndex = 0;
                StoreSubstationData();
                StoreCounOfChannels();
                StoreAnalogChannelsInformation();
                StoreBinaryChannelsInformation();
                StoreLineFreqInformation();
                StoreSampleRatesInformation();
                StoreDateTimes();
                StoreDataFileType();
                StoreTimeMult();

                _sw.Close();
                return true;
            }
            catch
            {
                if (_sw != null)
                {
                    _sw.Close();
                }
                MessageBox.Show("Ошибка записи в файл: " + fileName);
                return false;
            }
        }
        #endregion


    }
}
