/*
 * Loads and saves the sample records of a COMTRADE data file for the configuration passed in. Load
 * picks the text or binary path from the configuration's IsAscii flag. Both paths parse each
 * record into one reusable Sample, store a new Sample built from it in _listData, and stop after
 * TotalSamplesCount records. Store writes _listData back out in list order, as text lines or raw
 * bytes. Each Create* helper opens the single stream its path uses and returns false after showing
 * a message, so the caller stops.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;

namespace ComtradeLib
{
    internal class Dat
    {
        /// <summary>
        /// Bytes per binary record, taken from a Sample built for the configuration.
        /// </summary>
        Int32 _nSampleSize;
        /// <summary>
        /// Position of the record being read, passed to Sample.Load.
        /// </summary>
        UInt32 _uiIndex = 0;
        Cfg   _cfg;
        String _line;
        StreamReader _sr;
        StreamWriter _sw;
        BinaryReader _br;
        BinaryWriter _bw;

        public List<Sample> _listData;

        public Dat(Cfg cfg)
        {
            _cfg = cfg;
        }


        public Double ProcessTime { get; private set; }





        private Boolean CreateAsciiReader(String fileName)
        {
            try
            {
                if (!File.Exists(fileName))
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() => System.Windows.MessageBox.Show("Файл данных: " + fileName + ", не найден."));
                    return false;
                }
                if (new FileInfo(fileName).Length < 1)
                {                    
                    System.Windows.Application.Current.Dispatcher.Invoke(() => System.Windows.MessageBox.Show( "Файл данных не заполнен."));
                    return false;
                }
                // Text data is read as code page 866 here, while the configuration's encoding is
                // guessed by Cfg.
                _sr = new StreamReader(fileName, Encoding.GetEncoding(866));
                return true;
            }
            catch
            {
                if (_sr != null)
                    _sr.Close();
                System.Windows.Application.Current.Dispatcher.Invoke(() => System.Windows.MessageBox.Show("Ошибка чтения файла: " + fileName));
                return false;
            }
        }


        private Boolean CreateAsciiWriter(String fileName)
        {
            try
            {
                _sw = new StreamWriter(fileName);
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


        private Boolean CreateBinaryReader(String fileName)
        {
            try
            {
                if (!File.Exists(fileName))
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() => System.Windows.MessageBox.Show("Файл данных: " + fileName + ", не найден."));
                    return false;
                }
                if (new FileInfo(fileName).Length < 1)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() => System.Windows.MessageBox.Show("Файл данных не заполнен."));
                    return false;
                }

                // Opened read-only but shared for reading and writing, so another program may keep
                // the file open for writing.
                _br = new BinaryReader(File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
                return true;
            }
            catch
            {
                if (_br != null)
                    _br.Close();
                System.Windows.Application.Current.Dispatcher.Invoke(() => System.Windows.MessageBox.Show("Ошибка чтения файла: " + fileName));
                return false;
            }
        }


        private Boolean CreateBinaryWriter(String fileName)
        {
            try
            {
                _bw = new BinaryWriter(File.Open(fileName, FileMode.Create));
                return true;
            }
            catch
            {
                if (_bw != null)
                    _bw.Close();
                System.Windows.Application.Current.Dispatcher.Invoke(() => System.Windows.MessageBox.Show("Ошибка записи в файл: " + fileName));
                return false;
            }
        }


        private Boolean LoadAscii(String fileName)
        {
            Sample smp;
            if (!CreateAsciiReader(fileName))
                return false;

            try
            {
                _uiIndex = 0;
                _listData = new List<Sample>();

                // One Sample is the parse buffer; a new Sample built from it is stored each time,
                // so the next line does not overwrite stored records.
                smp = new Sample(_cfg);
                while (true)
                {
                    if (_sr.EndOfStream)
                        break;

                    _line = _sr.ReadLine();
                    if (_line != null)
                    {
                        // A line that Sample.Load rejects ends reading; records before it are kept
                        // and true is still returned.
                        if (!smp.Load(_uiIndex++, _line))
                            break;
                        _listData.Add(new Sample(smp));

                        // Lines beyond TotalSamplesCount are ignored.
                        if (_listData.Count >= _cfg.TotalSamplesCount)
                            break;
                    }
                    if (_line == null || _uiIndex > _cfg.TotalSamplesCount)
                        break;
                }
                _sr.Close();
                return true;
            }
            catch
            {
                _sr.Close();
                System.Windows.Application.Current.Dispatcher.Invoke(() => System.Windows.MessageBox.Show("Ошибка чтения строки: " + (++ _uiIndex) + ", значение: " + _line));
                return false;
            }
        }


        private Boolean LoadBinary(String fileName)
        {
            Int64 lSize;
            Sample smp;
            Byte[] data;

            if (!CreateBinaryReader(fileName))
                return false;

            try
            {
                _uiIndex = 0;
                lSize = new FileInfo(fileName).Length;
                smp = new Sample(_cfg);
                _nSampleSize = smp.SampleSize;
                // A size mismatch only warns: with 20-byte records and 100 expected, a 1990-byte
                // file shows the message, then 99 records load and the final short read is
                // skipped.
                if (lSize / _nSampleSize != _cfg.TotalSamplesCount)
                    System.Windows.Application.Current.Dispatcher.Invoke(() => System.Windows.MessageBox.Show("Размерность файла не соответствует количеству выборок."));
                _listData = new List<Sample>();

                _uiIndex = 0;
                // Exactly TotalSamplesCount reads are made; a short or rejected record is skipped
                // but the index still advances, so each index stays tied to its record position.
                while (_uiIndex < _cfg.TotalSamplesCount)
                {
                    data = _br.ReadBytes(_nSampleSize);
                    if ((data.Length == _nSampleSize) && (smp.Load(_uiIndex, data))) //  binary load
                        _listData.Add(new Sample(smp));
                    _uiIndex++;
                }
                _br.Close();
                return true;
            }
            catch
            {
                _br.Close();
                System.Windows.Application.Current.Dispatcher.Invoke(() => System.Windows.MessageBox.Show("Ошибка чтения файла: " + fileName));
                return false;
            }
        }


        /// <summary>
        /// Needs a configuration and returns false without one. On success ProcessTime is the time
        /// of the last loaded sample, or 0 when no sample was loaded.
        /// </summary>
        public Boolean Load(String fileName)
        {
            if (_cfg != null)
            {
                Boolean ok = _cfg.IsAscii ? LoadAscii(fileName) : LoadBinary(fileName);
                ProcessTime = (ok && _listData.Count > 0) ? _listData.Last().Time : 0;
                return ok;
            }
            return false;
        }
     




        private Boolean StoreAscii(String fileName)
        {
            if (!CreateAsciiWriter(fileName))
                return false;
            try
            {
                for (int i = 0; i < _listData.Count; i++)
                {
                    // Each sample supplies its own text line, and nothing else is written.
                    _sw.WriteLine(_listData[i].GetAsciiSample);
                }
                _sw.Close();
                System.Windows.Application.Current.Dispatcher.Invoke(() => System.Windows.MessageBox.Show("Данные успешно экспортированы."));
                return true;
            }
            catch
            {
                if (_sw != null)
                    _sw.Close();
                return false;
            }
        }


        private Boolean StoreBinary(String fileName)
        {
            if (!CreateBinaryWriter(fileName))
                return false;
            try
            {
                for (int i = 0; i < _listData.Count; i++)                
                    _bw.Write(_listData[i].GetBinarySample);

                _bw.Close();
                System.Windows.Application.Current.Dispatcher.Invoke(() => System.Windows.MessageBox.Show("Данные успешно экспортированы."));
                return true;
            }
            catch
            {
                if (_bw != null)
                    _bw.Close();
                return false;
            }
        }


        /// <summary>
        /// Cfg.Store takes its own asAscii flag, so both calls must agree for the configuration's
        /// type line to describe this file.
        /// </summary>
        public Boolean Store(String fileName, Boolean asAscii = true )
        {
            return asAscii ? StoreAscii(fileName) : StoreBinary(fileName);
        }
    }
}
