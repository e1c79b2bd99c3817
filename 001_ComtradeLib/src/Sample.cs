/*
 * Holds one data row of a record: its index, its time, the analog values as integers and the
 * binary channel states as flags. A row can be read from a comma-separated ASCII line or from a
 * binary record, and written back in either form. The ASCII layout is the index, the time, then
 * the analog values, then the binary values. The binary layout is a 4-byte index, a 4-byte time
 * stamp, one Int16 per analog channel, and the binary channels packed 16 to a 2-byte word. The Cfg
 * given at construction supplies the channel counts and decides whether time comes from the sample
 * index or from the stored microsecond stamp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ComtradeLib {

    internal class Sample {

        #region Init
        /// <summary>
        /// Needed by every Load overload and by GetTime; the copy constructor does not set it.
        /// </summary>
        protected Cfg _cfg;
        public uint Index { get; set; }
        public double Time { get; set; }

        public List<int> analogValues;
        public List<bool> binaryValues;
        /// <summary>
        /// Fields of the last parsed ASCII line, kept so the per-channel readers can index into
        /// them.
        /// </summary>
        private string[] _subStrings;
        /// <summary>
        /// In ASCII rows, field 0 is the index and field 1 the time, so analogs start at field 2
        /// and binaries right after the analogs. With 3 analog channels, the binaries start at
        /// field 5.
        /// </summary>
        private int _analogChannelStartIndex;
        private int _binaryChannelStartIndex;

        public Sample(Cfg cfg) {
            _cfg = cfg;
            if (cfg.IsAscii) {
                _analogChannelStartIndex = 2;
                _binaryChannelStartIndex = cfg.AnalogChannelsNum + 2;
            } else {
                // Binary rows need the byte sizes before any buffer is read.
                CalcSize();
            }
        }
        /// <summary>
        /// Only the index, the time and the value lists are copied; an empty or null list stays
        /// null in the copy.
        /// </summary>
        public Sample(Sample val) {
            Index = val.Index;
            Time = val.Time;

            #region Данные аналоговых каналов
            if (val.analogValues != null && val.analogValues.Count > 0) {
                analogValues = new List<int>(val.analogValues);
            }
            #endregion

            #region Данные бинарных каналов
            if (val.binaryValues != null && val.binaryValues.Count > 0) {
                binaryValues = new List<bool>(val.binaryValues);
            }
            #endregion
        }
        public override string ToString() {
            try {
                // Writes Index + 1, then the time in whole microseconds, truncated to uint and
                // right-aligned in 10 characters. Analog values follow with a width of 6 and
                // binaries as 0 or 1.
                string ret = string.Format("{0:d},{1,10:d}", Index + 1, (uint)(Time * 1e6));

                #region Данные аналоговых каналов
                if (analogValues != null) {
                    foreach (int val in analogValues) {
                        ret += string.Format(",{0,6:d}", val);
                    }
                }
                #endregion
                #region Данные бинарных каналов
                if (binaryValues != null) {
                    foreach (bool val in binaryValues) {
                        ret += string.Format(",{0}", val ? 1 : 0);
                    }
                }
                #endregion
                return ret;
            } catch (Exception ) {
                return string.Empty;
            }
        }
        #endregion

        #region Информация о размере
        private int _analogChannelsSize { get; set; }       // размер аналоговых каналов в бинарном виде
        private int _binaryChannelsSize { get; set; }       // размер бинарных каналов в бинарном виде

        public int SampleSize { get; set; }

        /// <summary>
        /// Byte sizes come from the configuration's channel counts by default, and from the value
        /// lists currently held when fromCfg is false. Example: 3 analog and 20 binary channels
        /// give 6 analog bytes, 2 × (1 + 1) = 4 binary bytes, and 6 + 4 + 8 = 18 bytes per row.
        /// </summary>
        public void CalcSize(bool fromCfg = true) {
            if (fromCfg) {
                _analogChannelsSize = 2 * _cfg.AnalogChannelsNum;
                _binaryChannelsSize = 2 * (_cfg.BinaryChannelsNum / 16 + (_cfg.BinaryChannelsNum % 16 > 0 ? 1 : 0));
                SampleSize = _analogChannelsSize + _binaryChannelsSize + 8;// 8- 2*UINT(размер индекса + размер времени)
            } else {
                _analogChannelsSize = analogValues != null ? 2 * analogValues.Count : 0;
                if (binaryValues != null) {
                    _binaryChannelsSize = 2 * (binaryValues.Count / 16 + (binaryValues.Count % 16 > 0 ? 1 : 0));
                } else {
                    _binaryChannelsSize = 0;
                }
                SampleSize = _analogChannelsSize + _binaryChannelsSize + 8;
            }
        }
        #endregion

        #region Получение и установка значений
        /// <summary>
        /// When the configuration does not take time from the data file, the stored stamp is
        /// ignored and time comes from the index. Otherwise the stamp is scaled by TimeMult and
        /// read as microseconds; for example, 2500 with TimeMult 1 gives 0.0025 s.
        /// </summary>
        protected double GetTime(long indx, uint time) {
            return !_cfg.IsTimeFromDat ? _cfg.TimeFromIndex(indx) : (time * _cfg.TimeMult * 1e-6);
        }

        // Получить значение аналогового канала
        private bool LoadAnalogValue(int index, out int retVal) {
            retVal = 0;
            try {
                // A missing field gives an index exception that is caught as false; an empty or
                // non-numeric field also fails, and the whole row is then rejected.
                return int.TryParse(_subStrings[_analogChannelStartIndex + index], out retVal);
            } catch {
                return false;
            }
        }
        // Получить значения аналоговых каналов
        private bool LoadAnalogChannels() {
            try {
                analogValues = new List<int>();
                int retVal;
                for (int i = 0; i < _cfg.AnalogChannelsNum; i++) {
                    if (!LoadAnalogValue(i, out retVal)) {
                        return false;
                    }
                    analogValues.Add(retVal);
                }
                return true;
            } catch {
                return false;
            }
        }

        // Получить значение бинарного канала
        private bool LoadBinaryValue(int index, out bool retVal) {
            retVal = false;
            try {
                byte res;
                if (!byte.TryParse(_subStrings[_binaryChannelStartIndex + index], out res)) {
                    return false;
                }
                // Any nonzero byte value counts as set.
                retVal = res != 0;
                return true;
            } catch {
                return false;
            }
        }
        // Получить значения бинарных каналов
        private bool LoadBinaryChannels() {
            try {
                binaryValues = new List<bool>();
                bool rs;
                for (int i = 0; i < _cfg.BinaryChannelsNum; i++) {
                    if (!LoadBinaryValue(i, out rs)) {
                        return false;
                    }
                    binaryValues.Add(rs);

                }
                return true;
            } catch {
                return false;
            }
        }

        // Получить выборку из строки текста
        public bool Load(uint index, string line) {
            try {
                // Lines shorter than 8 characters, or with fewer fields than the configured
                // channels plus the index and time fields, are reported in a message box and
                // rejected.
                if (line.Length < 8) {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => {
                        MessageBox.Show(string.Format("Ошибка чтения строки {0} файла данных.", index - 1));
                    }));
                    return false;
                }
                _subStrings = line.Split(new char[] { ',' });
                if (_subStrings.Length < _cfg.TotalChannelsNum + 2) {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => {
                        MessageBox.Show(
                        string.Format("В строке-{0} несоответсвие количества сигналов в конфигурационном файле и файле данных.\nКоличество каналов в конфигурационном файле-{1},\nКоличество каналов в файле данных-{2},\n",
                        index > 0 ? index - 1 : 1, _cfg.TotalChannelsNum, _subStrings.Length - 2));
                    }));
                    return false;
                }

                // The caller's index is kept; the index field written in the line is not read.
                this.Index = index;
                this.Time = GetTime(index, uint.Parse(_subStrings[1]));
                if (_cfg.AnalogChannelsNum > 0 && !LoadAnalogChannels()) {
                    return false;
                }
                if (_cfg.BinaryChannelsNum > 0 && !LoadBinaryChannels()) {
                    return false;
                }
                return true;
            } catch (Exception ) {
                return false;
            }
        }

        // Значения аналоговых каналов
        private bool LoadAnalogValue(int index, byte[] buff, out short retVal) {
            // The value is read from byte offset index × 2 of the analog part, in the machine's
            // byte order.
            try {
                retVal = BitConverter.ToInt16(buff, index * 2);
                return true;
            } catch (Exception ) {
                retVal = 0;
                return false;
            }
        }
        // Значения аналоговых каналов
        private bool LoadAnalogChannels(byte[] buff) {
            try {
                analogValues = new List<int>();
                short retVal;
                for (int i = 0; i < _cfg.AnalogChannelsNum; i++) {
                    if (!LoadAnalogValue(i, buff, out retVal)) {
                        return false;
                    }
                    analogValues.Add(retVal);
                }
                return true;
            } catch {
                return false;
            }
        }
        // Значения бинарных каналов
        private bool LoadBinaryValue(int index, byte[] buff, out byte retVal) {
            try {
                // Picks the 2-byte word that holds the channel, then its bit. For channel 17, that
                // is the word at byte 2, bit 1.
                UInt16 word = BitConverter.ToUInt16(buff, index / 16 * 2);
                retVal = (word & (1 << (index % 16))) != 0 ? (byte)1 : (byte)0;
                return true;
            } catch (Exception ) {
                retVal = 0;
                return false;
            }
        }
        // Значения бинарных каналов
        private bool LoadBinaryChannels(byte[] buff) {
            try {
                // BitArray yields every bit of the buffer, padding included, so only the
                // configured binary channel count is taken from it.
                BitArray ba = new BitArray(buff);
                binaryValues = new List<bool>();
                for (int i = 0; i < _cfg.BinaryChannelsNum; i++) {
                    binaryValues.Add(ba[i]);
                }
                return true;
            } catch {
                return false;
            }
        }
        // Получить выборку из буфера
        public bool Load(uint index, byte[] buff) {
            try {
                byte[] b;
                int lastInd = 0;
                this.Index = index;
                // The stored 4-byte index is skipped, and the caller's index is kept.
                lastInd += 4;
                // Данные индекса и времени прочитаны
                this.Time = GetTime(index, BitConverter.ToUInt32(buff, lastInd));
                lastInd += 4;

                // Чтение аналоговых каналов
                if (_cfg.AnalogChannelsNum > 0) {
                    b = new byte[_analogChannelsSize];
                    // Reads from byte 8 onward; a buffer shorter than the computed sizes makes
                    // Array.Copy throw, and the row then fails as false.
                    Array.Copy(buff, lastInd, b, 0, b.Length);
                    lastInd += b.Length;
                    if (!LoadAnalogChannels(b)) {
                        return false;
                    }
                }
                // Чтение бинарных каналов
                if (_cfg.BinaryChannelsNum > 0) {
                    b = new byte[_binaryChannelsSize];
                    // Binary words begin right after the analog bytes, at offset 8 + analog size.
                    Array.Copy(buff, lastInd, b, 0, b.Length);
                    if (!LoadBinaryChannels(b)) {
                        return false;
                    }
                }
                return true;
            } catch {
                return false;
            }
        }

        // Получить выборку в виде строки
        public string GetAsciiSample {
            get {
                return ToString();
            }
        }
        // Получить выборку в виде буфера
        public byte[] GetBinarySample {
            get {
                // Sizes are recomputed from the lists held, so a sample edited after loading is
                // still sized correctly.
                CalcSize(false);
                byte[] ret = new byte[SampleSize];
                int lastInd = 0;
                try {

                    // Mirrors ToString: index + 1 and the time in whole microseconds, each as 4
                    // bytes.
                    BitConverter.GetBytes(this.Index + 1).CopyTo(ret, lastInd);
                    lastInd += 4;
                    BitConverter.GetBytes((uint)((this.Time) * 1e6)).CopyTo(ret, lastInd);
                    lastInd += 4;
                    #region  Данные аналоговых каналов
                    if (analogValues != null) {
                        foreach (int val in analogValues) {
                            // Each value is cut to 16 bits, matching the Int16 read on load.
                            BitConverter.GetBytes((short)val).CopyTo(ret, lastInd);
                            lastInd += 2;
                        }
                    }
                    #endregion
                    #region Данные бинарных каналов
                    if (binaryValues != null) {
                        // Packs the flags 8 to a byte, low bit first. Any unused bits of the last
                        // word stay zero, because the buffer was zero-filled.
                        BitArray ba = new BitArray(binaryValues.ToArray());
                        ba.CopyTo(ret, lastInd);
                    }
                    #endregion

                    return ret;
                } catch (Exception ) {
                    throw;
                }
            }
        }
        #endregion
    }
}
