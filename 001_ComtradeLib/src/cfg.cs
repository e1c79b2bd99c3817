/*
 * Reads and writes a COMTRADE configuration file section by section, in this order: station and
 * revision, channel counts, one line per analog and then binary channel, line frequency, sample
 * rates, start and trigger times, data file type and time multiplier. Load calls the Load* steps
 * in that fixed order on one shared reader, each consuming the lines after the previous step.
 * _strIndex and _line track the last line read so error messages can name it. Store mirrors this
 * with the Store* steps on a shared writer. Revision is read first and steers how channel lines,
 * dates and the time multiplier are handled.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;

namespace ComtradeLib
{
    internal class Cfg
    {
        /// <summary>
        /// Count of lines read so far in the current Load; it only feeds error messages.
        /// </summary>
        int _strIndex = 0;
        String _line;
        StreamReader _sr;
        StreamWriter _sw;

        public List<AnalogChannel> analogChannels;
        public List<BinaryChannel> binChannels;
        public List<SampleRate> sampRates;

        /// <summary>
        /// Number of samples, taken from the LastIndex of the final sample-rate entry.
        /// </summary>
        public long TotalSamplesCount;

        public Cfg()
        {
            SetDefaultValues();
        }

        private void SetDefaultValues()
        {
            StationName = "Station1";
            RectDevId = "Device1";
            Revision = 1999;

            AnalogChannelsNum = 0;
            BinaryChannelsNum = 0;
            TotalSamplesCount = 0;
            TotalChannelsNum = AnalogChannelsNum + BinaryChannelsNum;
            analogChannels = new List<AnalogChannel>();
            binChannels = new List<BinaryChannel>();

            LineFreq = 50;
            sampRates = new List<SampleRate>();
            IsTimeFromDat = false;
            StartTime = DateTime.Now;
            TriggerTime = DateTime.Now;
            IsAscii = true;
            TimeMult = 1;
        }
 

        public String StationName { get; set; }
        public String RectDevId { get; set; }
        public Int32 Revision { get; set; }
        public Int32 TotalChannelsNum { get; set; }
        public Int32 AnalogChannelsNum { get; set; }
        public Int32 BinaryChannelsNum { get; set; }
        public Double LineFreq { get; set; }

        public Boolean IsTimeFromDat { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime TriggerTime { get; set; }
        public Boolean IsAscii { get; set; }
        public Double TimeMult { get; set; }
        public Double ProcessTime { get; private set; }




        private static String CleanInput(String strIn)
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

        private Boolean LoadSubstationData()
        {
            Int32 revision;

            _strIndex++;
            CleanInput(_line = _sr.ReadLine());
            // Fields are station name, device id and revision year; missing fields leave the first
            // two as they were, and a missing or unreadable year becomes 1991.
            String[] substInfo = _line.Split(',');
            if (substInfo.Length > 0)
                StationName = substInfo[0];
            if (substInfo.Length > 1)
                RectDevId = substInfo[1];
            Revision = 1991;
            if (substInfo.Length > 2)
                Revision = Int32.TryParse(substInfo[2], out revision) ? revision : 1991;
            return true;
        }

        private void StoreSubstationData()
        {
            _sw.WriteLine(String.Format("{0},{1},{2}", StationName, RectDevId, Revision));
        }

        private Boolean LoadCounOfChannels()
        {
            _strIndex++;
            _line = _sr.ReadLine();
            String[] chnInfo = _line.Split(',');
            // A line such as "12,8A,4D" gives 12 total, 8 analog and 4 binary after the letter
            // suffixes are trimmed; a missing field or non-number throws into Load's catch.
            TotalChannelsNum = Int32.Parse(chnInfo[0]);
            AnalogChannelsNum = Int32.Parse(chnInfo[1].TrimEnd('A'));
            BinaryChannelsNum = Int32.Parse(chnInfo[2].TrimEnd('D'));
            // A total that differs from the sum shows a message and returns false, with the counts
            // left as read.
            if (TotalChannelsNum != AnalogChannelsNum + BinaryChannelsNum)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() => System.Windows.MessageBox.Show( "Ошибка чтения " + _strIndex + " строки файла конфигурации." + (_line != null ? ( " Значение: " + _line) : String.Empty)));
                return false;
            }
            return true;
        }

        private void StoreCounOfChannels()
        {
            // Counts come from the channel lists, not from loaded values, so the written header
            // agrees with the channel lines that follow; 3 analog and 2 binary are written as
            // "5,3A,2D".
            if (analogChannels != null && analogChannels.Count > 0)
                AnalogChannelsNum = analogChannels.Count;
            else
                AnalogChannelsNum = 0;

            if (binChannels != null && binChannels.Count > 0)
                BinaryChannelsNum = binChannels.Count;
            else
                BinaryChannelsNum = 0;

            TotalChannelsNum = AnalogChannelsNum + BinaryChannelsNum;
            _sw.WriteLine(String.Format("{0:d0},{1:d0}A,{2:d0}D", TotalChannelsNum, AnalogChannelsNum, BinaryChannelsNum));
        }

        private void LoadAnalogChannelsInformation()
        {
            analogChannels = new List<AnalogChannel>();
            // Each channel receives its position as Index, which later selects its column in every
            // sample; the line is parsed according to Revision.
            for (int i = 0; i < AnalogChannelsNum; i++)
            {
                _strIndex++;
                analogChannels.Add(new AnalogChannel( i, new AnalogChannelConfig(_line = _sr.ReadLine(), Revision)) );
            }
        }

        private void StoreAnalogChannelsInformation()
        {
            if (analogChannels != null && analogChannels.Count > 0)
                AnalogChannelsNum = analogChannels.Count;
            else
                AnalogChannelsNum = 0;

            for (int i = 0; i < AnalogChannelsNum; i++)
                _sw.WriteLine(analogChannels[i].ChannelInfo);
        }

        private void LoadBinaryChannelsInformation()
        {
            binChannels = new List<BinaryChannel>();

            for (int i = 0; i < BinaryChannelsNum; i++)
            {
                _strIndex++;
                binChannels.Add( new BinaryChannel(i, new BinaryChannelConfig(_line = _sr.ReadLine(), Revision)) );
            }
        }

        private void StoreBinaryChannelsInformation()
        {
            if (binChannels != null && binChannels.Count > 0)
                BinaryChannelsNum = binChannels.Count;
            else
                BinaryChannelsNum = 0;

            for (int i = 0; i < BinaryChannelsNum; i++)
                _sw.WriteLine(binChannels[i].ChannelInfo);
        }

        private void LoadLineFreqInformation()
        {
            _strIndex++;
            // A comma is swapped for a dot before Double.Parse under the invariant culture.
            LineFreq = Double.Parse(_line = _sr.ReadLine().Replace(',', '.'), CultureInfo.InvariantCulture);
        }
        
        private void StoreLineFreqInformation()
        {
            // Up to six decimals, with a dot and no trailing zeros: 50 is written as "50", 16.7 as
            // "16.7".
            _sw.WriteLine(LineFreq.ToString("#0.######", CultureInfo.InvariantCulture));
        }

        private void LoadSampleRatesInformation()
        {
            int num_rates;
            sampRates = new List<SampleRate>();
            SampleRate sr;
            _strIndex++;
            IsTimeFromDat = false;
           
            // A count of 0 is still followed by one rate line, and means time stamps come from the
            // data file.
            if ((num_rates = Int32.Parse(_line = _sr.ReadLine())) == 0)
            {
                IsTimeFromDat = true;
                _strIndex++;
                sampRates.Add(new SampleRate(_line = _sr.ReadLine()));
            }
            else
                for (int i = 0; i < num_rates; i++)
                {
                    sr = new SampleRate(_line = _sr.ReadLine());
                    // A rate below 1e-6 in any entry also means time stamps come from the data
                    // file.
                    if (sr.Freq < 0.000001) IsTimeFromDat = true;
                    _strIndex++;
                    sampRates.Add(sr);
                }
            // The final entry's LastIndex is the sample count, and ProcessTime is the time of the
            // last sample, whose index is one less.
            TotalSamplesCount = sampRates.Last().LastIndex;
            ProcessTime = TimeFromIndex(TotalSamplesCount - 1);
        }

        private void StoreSampleRatesInformation()
        {
            _sw.WriteLine(sampRates.Count.ToString());
            foreach (SampleRate sr in sampRates)            
                _sw.WriteLine(String.Format("{0},{1:d}", sr.Freq.ToString("#0.######", CultureInfo.InvariantCulture), sr.LastIndex));
        }

        /// <summary>
        /// Each rate entry covers the indices from the previous entry's LastIndex up to its own,
        /// spaced 1/Freq seconds apart. With entries (1000 Hz, 100) and (500 Hz, 300), index 150
        /// gives 100/1000 + 50/500 = 0.2 s. An exception gives -1.
        /// </summary>
        public Double TimeFromIndex(Int64 indx)
        {
            int i;
            long lastIndx = 0;
            Double tme = 0;

            long _lFI = 0;
      
            try
            {
                for (i = 0; i < sampRates.Count; i++)
                {
                    _lFI = sampRates[i].LastIndex;
                    if (indx < _lFI)
                    {
                        return tme += (indx - lastIndx) / sampRates[i].Freq;  ;
                    }

                    tme += (sampRates[i].LastIndex - lastIndx) / sampRates[i].Freq;
                    lastIndx = sampRates[i].LastIndex;
                }

                if (i >= sampRates.Count)
                {
                    tme += (this.sampRates.Last().LastIndex - indx) / this.sampRates.Last().Freq;
                }


                return tme;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Parses "date,hh:mm:ss.fff". Revisions after 1998 give day/month/four-digit year (the
        /// DateTime arguments are in that order); older ones give month/day/year, where a two-digit
        /// year gets 1900 added. Any parse failure gives the current time.
        /// </summary>
        private DateTime DT(String line)
        {
            try
            {
                Int32 D, M, y, ms;
                String[] dtInfo = line.Split(',');
                String[] dtDate = dtInfo[0].Split('/');
                String[] dtTime = dtInfo[1].Split(':');
                String[] dtSecs = dtTime[2].Split('.');
                if (Revision > 1998)
                {
                    M = Int32.Parse(dtDate[0]);
                    D = Int32.Parse(dtDate[1]);
                    y = Int32.Parse(dtDate[2]);
                }
                else
                {
                    D = Int32.Parse(dtDate[0]);
                    M = Int32.Parse(dtDate[1]);
                    y = Int32.Parse(dtDate[2]);
                    y = y < 100 ? 1900 + y : y;
                }
                // The fraction is built with a dot and parsed under the invariant culture.
                ms = (int)(Double.Parse("0." + dtSecs[1], CultureInfo.InvariantCulture) * 1000);
                return new DateTime(y, D, M, Int32.Parse(dtTime[0]), Int32.Parse(dtTime[1]), Int32.Parse(dtSecs[0]), ms);
            }
            catch (Exception)
            {
                return DateTime.Now;
            }
        }

        private void LoadDateTimes()
        {
            _strIndex++;
            StartTime = DT(_line = _sr.ReadLine());
            _strIndex++;
            TriggerTime = DT(_line = _sr.ReadLine());
        }

        private String DT(DateTime dt)
        {
            try
            {
                // Writes day/month/year after 1998 and month/day/year before, as Load reads them.
                return string.Format("{0:d}/{1:d}/{2:d4},{3:d2}:{4:d2}:{5:d2}.{6:d3}", Revision > 1998 ? dt.Day : dt.Month, Revision > 1998 ? dt.Month : dt.Day, dt.Year, dt.Hour, dt.Minute, dt.Second, dt.Millisecond);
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

        private void LoadDataFileType()
        {
            _strIndex++;
            _line = _sr.ReadLine();
            // The check ignores case, so "ascii" also selects text data; any other value selects
            // binary.
            IsAscii = _line.ToUpper() == "ASCII" ? true : false;
        }
        private void StoreDataFileType()
        {
            _sw.WriteLine( IsAscii ? "ASCII" : "BINARY");
        }


        private void LoadTimeMult()
        {
            // Stays 1.0 when the file ends here or the revision is 1998 or earlier, since only
            // later revisions read this line; an unreadable value also gives 1.0.
            TimeMult = 1.0;
            if (_sr.EndOfStream)
                return;
            if (Revision > 1998)
            {
                _strIndex++;
                Double value;
                TimeMult = Double.TryParse(_line = _sr.ReadLine().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 1.0;
            }
        }

        private void StoreTimeMult()
        {
            _sw.WriteLine(TimeMult.ToString("#0.######", CultureInfo.InvariantCulture));
        }

        private Encoding GetFileEncoding(String fileName)
        {
            try
            {
                // The whole file is read into memory for this check, and a read failure also falls
                // back to 866.
                var encod = File.ReadAllBytes(fileName).Where(element => { return element > 0x7F && element < 0xB0; });
                return encod.Count() > 0 ? Encoding.GetEncoding(866) : Encoding.GetEncoding(1251);
            }
            catch (Exception)
            {
                return Encoding.GetEncoding(866);
            }
        }

        public Boolean Load(String fileName, Encoding encod = null)
        {// default behaviour is to check if the file(config) has some chars after 0x7F or not
         // if not so file is Russian windows1251, else - DOS866
            Encoding enc;
            try
            {
                if (!File.Exists(fileName))
                {
                    // Messages go through the application dispatcher, so Load can run on a worker
                    // thread while the box appears on the UI thread.
                    System.Windows.Application.Current.Dispatcher.Invoke(() => System.Windows.MessageBox.Show("Файл данных: " + fileName + ", не найден."));
                    return false;
                }
                if (new FileInfo(fileName).Length < 1)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() => System.Windows.MessageBox.Show("Файл конфигурации не заполнен."));
                    return false;
                }

                // A supplied encoding skips the guess.
                enc = encod == null ? GetFileEncoding(fileName) : encod;
                

                _sr = new StreamReader(fileName, enc);
                _strIndex = 0;
                // Each step consumes the lines right after the previous one, so these calls must
                // stay in file order.
                LoadSubstationData();
                LoadCounOfChannels();
                if (AnalogChannelsNum > 0)
                    LoadAnalogChannelsInformation();
                if (BinaryChannelsNum > 0)
                    LoadBinaryChannelsInformation();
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
                // Any exception in a step lands here: the reader is closed and the message gives
                // the count of lines read and the text of the last one.
                if (_sr != null)
                    _sr.Close();
                System.Windows.Application.Current.Dispatcher.Invoke(() => System.Windows.MessageBox.Show("Ошибка чтения " + _strIndex + " строки файла конфигурации." + (_line != null ? (" Значение: " + _line) : String.Empty)));
                return false;
            }
        }




        /// <summary>
        /// Writes the sections in the same order Load reads them. The analog and binary counts are
        /// taken from the lists, and TotalChannelsNum is written as their sum.
        /// </summary>
        public Boolean Store(String fileName, Boolean asAscii = true)
        {
            try
            {
                // The chosen format is recorded first so the type line written by
                // StoreDataFileType matches it.
                IsAscii = asAscii;
                // UTF-8 with a byte order mark, which the reader in Load detects ahead of the
                // guessed code page, so text beyond ASCII reads back as written.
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
                    _sw.Close();
                System.Windows.Application.Current.Dispatcher.Invoke(() => System.Windows.MessageBox.Show("Ошибка записи в файл: " + fileName));
                return false;
            }
        }

    }
}
