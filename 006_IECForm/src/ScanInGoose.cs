/*
 * Turns binary scan-reply buffers into sorted lists of Goose and Sv stream records, and keeps a
 * counter that reads as zero past a limit. Each list constructor reads a record count at offset 11
 * and walks the records from offset 12. Every record is parsed from the remaining tail and reports
 * its own length, which moves the cursor on. A length of zero stops the walk.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.NetworkInformation;

namespace IECForm
{
    public class ScanInGoose
    {
        public PhysicalAddress m_MAC;
        public ushort m_usAppId;
        public string m_strGoId;
        public ushort m_usPacketLenght;
        public bool m_boSelected;

        public ScanInGoose(byte[] arrData)
        {
            try
            {
                m_usPacketLenght = 0;
                // Records start with marker byte 240. Otherwise m_usPacketLenght stays 0, which
                // tells the caller to stop.
                if(arrData[0] != 240) return;
                
                byte[] arrTemp = new byte[6];
                Array.Copy(arrData, 1, arrTemp, 0, 6);
                m_MAC = new PhysicalAddress(arrTemp);
                // The AppId is read from bytes 7 and 8 in the host's byte order.
                m_usAppId = BitConverter.ToUInt16(arrData, 7);
                
                // Byte 9 holds the ID length. The ID text starts at byte 10.
                arrTemp = new byte[arrData[9]];
                Array.Copy(arrData, 10, arrTemp, 0, arrTemp.Length);
                m_strGoId = Encoding.ASCII.GetString(arrTemp);

                // This is the cursor step the caller uses. An ID of "AB" gives 14.
                m_usPacketLenght = (ushort)(m_strGoId.Length + 12);
                m_boSelected = false;

            }
            catch { }
        }

        public string GetMACstr()
        {
            return NetworkUtils.GetMACStr(m_MAC);
        }
    }

    public class ScanInGooses
    {
        public SortedList<string, ScanInGoose> m_listGooses;

        public ScanInGooses(byte[] arrData)
        {
            // Keys are compared case-insensitively, so IDs that differ only in case collide.
            m_listGooses = new SortedList<string, ScanInGoose>(StringComparer.CurrentCultureIgnoreCase);
            byte bSize = arrData[11];
            if(bSize < 1) return;

            for(int iPos = 12; bSize > 0; bSize--)
            {
                // When iPos equals the buffer length, the tail is empty. Reading its first byte
                // then throws, and the caught error gives a record of length 0.
                if(iPos > arrData.Length) break;
                byte[] arrTemp = new byte[arrData.Length - iPos];
                Array.Copy(arrData, iPos, arrTemp, 0, arrTemp.Length);

                ScanInGoose gooseIn = new ScanInGoose(arrTemp);
                if(gooseIn.m_usPacketLenght == 0) break; //no right package type
                // SortedList.Add throws on a duplicate key, and nothing here catches it.
                m_listGooses.Add(gooseIn.m_strGoId, gooseIn);
                iPos += gooseIn.m_usPacketLenght;
            }
        }
    }


    public class ScanSvStream
    {
        public PhysicalAddress m_MAC;
        public ushort m_usAppId;
        public ushort m_usSmpRate;
        public string m_strSvId;
        public ushort m_usPacketLenght;
        public bool m_boSelected;

        public ScanSvStream( byte[] arrData )
        {
            try
            {
                m_usPacketLenght = 0;
                if (arrData[0] != 240) return;

                byte[] arrTemp = new byte[6];
                Array.Copy(arrData, 1, arrTemp, 0, 6);
                m_MAC = new PhysicalAddress(arrTemp);
                m_usAppId = BitConverter.ToUInt16(arrData, 7);
                // Sv records also carry a sample rate in bytes 9 and 10, so the ID length moves to
                // byte 11 and the text to byte 12.
                m_usSmpRate = BitConverter.ToUInt16(arrData, 9);

                arrTemp = new byte[arrData[11]];
                Array.Copy(arrData, 12, arrTemp, 0, arrTemp.Length);
                m_strSvId = Encoding.ASCII.GetString(arrTemp);

                m_usPacketLenght = (ushort)(m_strSvId.Length + 12);
                m_boSelected = false;
            }
            catch { }
        }

        public string GetMACstr()
        {
            return NetworkUtils.GetMACStr(m_MAC);
        }
    }

    public class ScanSvStreams
    {
        public SortedList<string, ScanSvStream> m_listSreams;

        public ScanSvStreams(byte[] arrData)
        {
            m_listSreams = new SortedList<string, ScanSvStream>(StringComparer.CurrentCultureIgnoreCase);
            byte bType = arrData[10];
            // Only buffers with type byte 2 are parsed. Any other type leaves the list empty.
            if(arrData[10] != 2) return;

            byte bSize = arrData[11];
            if(bSize < 1) return;

            for(int iPos = 12; bSize > 0; bSize--)
            {
                if(iPos > arrData.Length) break;
                byte[] arrTemp = new byte[arrData.Length - iPos];
                Array.Copy(arrData, iPos, arrTemp, 0, arrTemp.Length);

                ScanSvStream svIn = new ScanSvStream(arrTemp);
                if(svIn.m_usPacketLenght == 0) break; //no right package type
                m_listSreams.Add(svIn.m_strSvId, svIn);
                iPos += (byte)svIn.m_usPacketLenght;
            }
        }
    }

    public class Counter
    {
        private int contNum = 0;

        public Counter()
        {
            Count = 0;
        }

        public Counter(int val)
        {
            Count = val;
        }

        public int Count
        {
            get
            {
                // A stored value above Constants.MaxInContNum reads as 0. This can happen because
                // NextContNum increments without checking the limit.
                if (contNum > Constants.MaxInContNum)
                {
                    return 0;
                }
                else
                {
                    return contNum;
                }
            }
            set
            {
                // An assigned value over the limit is stored as 0.
                if (value > Constants.MaxInContNum)
                {
                    contNum = 0;
                }
                else
                {
                    contNum = value;
                }
            }
        }

        /// <summary>
        /// Returns the current value and then increments it. If the stored value equals the limit,
        /// the call returns the limit and Count then reads 0.
        /// </summary>
        public int NextContNum()
        {
            return contNum++;
        }
    }
}
