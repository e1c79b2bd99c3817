/*
 * Parses and writes one sample row that holds a sample number, a time and a value per analog and
 * binary channel. Channel counts and time settings come from the Cfg given to the constructor. A
 * sample can be read from a comma-separated text line or from a fixed-size binary record, and it
 * is written back through ToString and GetBinarySample. The constructor prepares either the text
 * field offsets or the binary byte sizes, so the Cfg's IsAscii flag must match the Load overload
 * that is called. The binary Load relies on the sizes CalcSize stored. Both outputs write Index
 * plus one and the time in whole microseconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace ComtradeLib
{
    public class Sample
    {
        /// <summary>
        /// The copy constructor leaves this unset, so only instances built from a Cfg can call
        /// Load, GetTime or CalcSize with fromCfg true.
        /// </summary>
        public Cfg _cfg;
        /// <summary>
        /// Raw per-channel values in Cfg channel order; null until a Load succeeds far enough to
        /// create the list.
        /// </summary>
        public List<int> analogValues;
        public List<bool> binaryValues;
        /// <summary>
        /// Holds the index passed to Load, not the sample number stored in the data; both writers
        /// add one to it.
        /// </summary>
        public uint Index { get; set; }
        /// <summary>
        /// Seconds when taken from the stored timestamp, for example a stored 1500 with TimeMult 1
        /// gives 0.0015.
        /// </summary>
        public double Time { get; set; }

        /// <summary>
        /// Fields of the last text line given to Load, read by the ASCII value loaders through the
        /// start offsets below.
        /// </summary>
        string[] _subStrings;
        int _analogChannelStartIndex;
        int _binaryChannelStartIndex;

        public Sample(Cfg cfg)
        {
            _cfg = cfg;
            if (cfg.IsAscii)
            {
                // The first two text fields are the sample number and the timestamp, so with 3
                // analog channels the analogs are fields 2 to 4 and the binaries start at field 5.
                _analogChannelStartIndex = 2;
                _binaryChannelStartIndex = cfg.AnalogChannelsNum + 2;
            }
            else
                CalcSize();
        }

        /// <summary>
        /// Lists are copied into new lists, but an empty source list leaves the copy's list null
        /// rather than empty.
        /// </summary>
        public Sample(Sample val)
        {
            Index = val.Index;
            Time = val.Time;
            if(val.analogValues != null && val.analogValues.Count > 0)
                analogValues = new List<int>(val.analogValues);
            if(val.binaryValues != null && val.binaryValues.Count > 0)
                binaryValues = new List<bool>(val.binaryValues);
        }

        public override string ToString()
        {
            try
            {
                // Right-aligns the microsecond time in ten characters, so Index 0 and Time 0.5
                // give "1,    500000".
                string retVal = string.Format("{0:d},{1,10:d}", Index + 1, (uint)(Time * 1000000));
                if (analogValues != null)
                    foreach (int val in analogValues)
                    {
                        retVal += string.Format(",{0,6:d}", val);
                    }
                if (binaryValues != null)
                    foreach (bool val in binaryValues)
                    {
                        retVal += string.Format(",{0}", val ? 1 : 0);
                    }
                return retVal;
            }
            catch (Exception)
            {
                // Any formatting failure turns the whole row into an empty string instead of
                // throwing.
                return string.Empty;
            }
        }

        /// <summary>
        /// Byte sizes of the two channel blocks in a binary record, set only by CalcSize.
        /// </summary>
        private int _analogChannelsSize { get; set; }
        private int _binaryChannelsSize { get; set; }
        public int SampleSize { get; set; }

        public void CalcSize(bool fromCfg = true)
        {
            // Size calculation may be source dependent:
            // 1. if 'true' - sizes are taken from the CFG
            // 2. if 'false' - sizes are taken from the loaded values
            if (fromCfg)
            {
                _analogChannelsSize = (2 * _cfg.AnalogChannelsNum);
                // Binary channels are packed 16 to a two-byte word and rounded up, so 20 channels
                // take 2 words, which is 4 bytes.
                _binaryChannelsSize = 2 * ((_cfg.BinaryChannelsNum / 16 + ((_cfg.BinaryChannelsNum % 16) > 0 ? 1 : 0)));
                // The extra 8 bytes are the 4-byte sample number and the 4-byte timestamp, so 3
                // analogs and 20 binaries give 6 + 4 + 8 = 18.
                SampleSize = _analogChannelsSize + _binaryChannelsSize + 8;
            }
            else
            {
                _analogChannelsSize = analogValues != null ? 2 * analogValues.Count : 0;

                if (binaryValues != null)
                    _binaryChannelsSize = 2 * ((binaryValues.Count / 16 + ((binaryValues.Count % 16) > 0 ? 1 : 0)));
                else
                    _binaryChannelsSize = 0;
                SampleSize = _analogChannelsSize + _binaryChannelsSize + 8;
            }
        }

        /// <summary>
        /// Uses the stored microsecond value scaled by TimeMult when IsTimeFromDat is set;
        /// otherwise the Cfg derives the time from the sample index alone.
        /// </summary>
        protected double GetTime(long indx, uint time)
        {
            return _cfg.IsTimeFromDat ? (time * _cfg.TimeMult * 0.000001) : _cfg.TimeFromIndex(indx);
        }

        #region ASCII

        /// <summary>
        /// Returns false instead of throwing when the field is missing or is not an integer.
        /// </summary>
        bool LoadAvalogValue(int index, out int retVal)
        {
            try
            {
                retVal = int.Parse(_subStrings[_analogChannelStartIndex + index]);
                return true;
            }
            catch (Exception)
            {
                retVal = 0;
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the list from scratch and stops at the first bad field, which leaves a partial
        /// list behind the false result.
        /// </summary>
        bool LoadAnalogChannels()
        {
            try
            {
                analogValues = new List<int>();
                for (int i = 0; i < _cfg.AnalogChannelsNum; i++)
                {
                    int val;
                    if (LoadAvalogValue(i, out val))
                        analogValues.Add(val);
                    else
                        return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        bool LoadBinaryValue(int index, out bool retVal)
        {
            try
            {
                // Any nonzero number counts as set; text outside 0..255 fails byte.Parse and makes
                // the load fail.
                retVal = byte.Parse(_subStrings[_binaryChannelStartIndex + index]) != 0;
                return true;
            }
            catch (Exception)
            {
                retVal = false;
                return false;
            }
        }

        bool LoadBinaryChannels()
        {
            try
            {
                binaryValues = new List<bool>();
                for (int i = 0; i < _cfg.BinaryChannelsNum; i++)
                {
                    bool val;
                    if (LoadBinaryValue(i, out val))
                        binaryValues.Add(val);
                    else
                        return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The line must have exactly TotalChannelsNum plus two comma-separated fields. The first
        /// field is skipped, because Index comes from the caller. Any parse error gives false.
        /// </summary>
        public bool Load(uint index, string line)
        {
            try
            {
                _subStrings = line.Split(',');
                if (_subStrings.Length != _cfg.TotalChannelsNum + 2)
                    return false;
                Index = index;
                // Field 1 is parsed even when GetTime ignores it, so a non-numeric timestamp still
                // rejects the line.
                Time = GetTime(index, uint.Parse(_subStrings[1]));
                if (_cfg.AnalogChannelsNum > 0)
                    if (!LoadAnalogChannels())
                        return false;
                if (_cfg.BinaryChannelsNum > 0)
                    if (!LoadBinaryChannels())
                        return false;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region BINARY

        /// <summary>
        /// Reads a signed 16-bit value at offset index*2 of the analog block, in the machine's byte
        /// order as BitConverter uses it.
        /// </summary>
        bool LoadAvalogValue(int index, byte[] buff, out short retVal)
        {
            try
            {
                retVal = BitConverter.ToInt16(buff, index * 2);
                return true;
            }
            catch (Exception)
            {
                retVal = 0;
                return false;
            }
        }

        bool LoadAnalogChannels(byte[] buff)
        {
            try
            {
                analogValues = new List<int>();
                for (int i = 0; i < _cfg.AnalogChannelsNum; i++)
                {
                    short val;
                    if (LoadAvalogValue(i, buff, out val))
                        analogValues.Add(val);
                    else
                        return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Picks bit index%16 of word index/16, so channel 18 is bit 2 of the second word.
        /// </summary>
        bool LoadBinaryValue(int index, byte[] buff, out byte retVal)
        {
            try
            {
                int blk = index / 16;
                ushort u_16 = BitConverter.ToUInt16(buff, blk * 2);
                retVal = (((u_16 & (1 << (index % 16))) != 0) ? ((byte)1) : ((byte)0));
                return true;
            }
            catch (Exception)
            {
                retVal = 0;
                return false;
            }
        }

        bool LoadBinaryChannels(byte[] buff)
        {
            try
            {
                
                // BitArray numbers bits from the least significant bit of byte 0 upward. The loop
                // stops at the Cfg's channel count, so padding bits in the last word are dropped.
                BitArray ba = new BitArray(buff);
                binaryValues = new List<bool>();
                for (int i = 0; i < ba.Length && i < _cfg.BinaryChannelsNum; i++)
                {
                    binaryValues.Add(ba[i]);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Bytes 0 to 3 hold the stored sample number and are skipped, bytes 4 to 7 hold the
        /// timestamp, and the analog and binary blocks follow. A buffer shorter than these sizes
        /// makes Array.Copy throw, and the method returns false.
        /// </summary>
        public bool Load(uint index, byte[] buff)
        {
            byte[] subArr;
            int i = 0;
            try
            {
                Index = index;
                i += 4;
                Time = GetTime(index, BitConverter.ToUInt32(buff, i));
                i += 4;
                if (_cfg.AnalogChannelsNum > 0)
                {
                    subArr = new byte[_analogChannelsSize];
                    System.Array.Copy(buff, i, subArr, 0, subArr.Length);
                    i += subArr.Length;
                    if (!LoadAnalogChannels(subArr))
                        return false;
                }
                if (_cfg.BinaryChannelsNum > 0)
                {
                    subArr = new byte[_binaryChannelsSize];
                    System.Array.Copy(buff, i, subArr, 0, subArr.Length);
                    if (!LoadBinaryChannels(subArr))
                        return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Gives the same text as ToString, including the empty string on failure.
        /// </summary>
        public string GetAsciiSample
        {
            get { return this.ToString(); }
        }

        public byte[] GetBinarySample
        {
            get
            {
                // Sizes are recomputed from the loaded lists rather than the Cfg. This also
                // replaces the sizes a later binary Load on this instance would use.
                CalcSize(false);
                byte[] retVal = new byte[SampleSize];
                int indx = 0;
                try
                {
                    BitConverter.GetBytes(Index + 1).CopyTo(retVal, indx);
                    indx += 4;
                    BitConverter.GetBytes((uint)(Time * 1000000)).CopyTo(retVal, indx);
                    indx += 4;
                    if (analogValues != null)
                        foreach (int val in analogValues)
                        {
                            // The cast keeps only the low 16 bits, so values outside the short
                            // range are not preserved.
                            BitConverter.GetBytes((short)val).CopyTo(retVal, indx);
                            indx += 2;
                        }
                    if (binaryValues != null)
                    {
                        // Packs the flags into bytes with the least significant bit first; unused
                        // bits of the last word stay zero.
                        BitArray bas = new BitArray(binaryValues.ToArray());
                        bas.CopyTo(retVal, indx);
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                return retVal;
            }
        }

        #endregion
    }
}
