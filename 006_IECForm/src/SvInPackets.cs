/*
 * Turns the enabled SvCB entries under the SVIn element of an XML configuration into one byte
 * array. Bytes are pushed onto a Stack<byte> from the end of the packet backwards, and ToArray
 * returns the most recently pushed byte first. The resulting array therefore reads in forward
 * order: the 0x0A30 value, the length, the MAC, 0xFF, the entry count, then one record per entry.
 * Elements are reversed before pushing so the records keep document order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;

namespace IECForm
{
    class SvInPackets : BasePacket
    {
        public SvInPackets(XDocument XDoc, string MAC) : base(MAC, false)
        {
            rootXElement = XDoc.Root;
        }

        private bool AddSVCBPacket(XElement svCB, ref Stack<byte> stk)
        {
            try
            {
                if (svCB == null) return false;

                SvIn svInInf = new SvIn(svCB);

                // Because the bytes are pushed in reverse, a record reads 0xF0, destination MAC,
                // 0x00, AppId, 0xF1, Id, 0xF2, base vector, 0xF3, then the m_boEnableOscil flag as
                // 0x01 or 0x00.
                stk.Push((byte)(svInInf.m_boEnableOscil? 0x01 : 0x00));
                stk.Push(0xF3);
                // Indices up to 7 are sent unchanged; anything larger, e.g. 8, is sent as 0xFF.
                stk.Push((byte)(svInInf.m_iBaseVector <= 7? svInInf.m_iBaseVector : 0xFF));
                stk.Push(0xF2);
                PushToStack.Push(svInInf.m_strId, ref stk, true);
                stk.Push(0xF1);
                PushToStack.Push(svInInf.m_uiAppId, ref stk, true);
                stk.Push(0x00);
                PushToStack.PushMAC(svInInf.m_strDstMac, ref stk);
                stk.Push(0xF0);

                return true;
            }
            catch
            {
                MessageBox.Show("Ошибка получения пакета для приема SV потока!", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        public bool GetDataArray(out byte[] arrData)
        {
            arrData = null;

            try
            {
                byte btSVCBCount = 0;
                Stack<byte> stk = new Stack<byte>();

                // A missing SVIn element throws here, and the catch below reports it.
                IEnumerable<XElement> xesvCBColl = rootXElement.Element("SVIn").XPathSelectElements("SvCB[@Enable='true']").Reverse();
                foreach (XElement xesvCB in xesvCBColl)
                {
                    // One failing entry aborts the whole packet and leaves arrData null.
                    if (AddSVCBPacket(xesvCB, ref stk)) btSVCBCount++;
                    else return false;
                }
                // The count is a single byte, so 256 entries would wrap to 0.
                stk.Push(btSVCBCount);
                stk.Push(0xFF);

                /// Добавляем MAC и длину
                PushToStack.PushMAC(compMAC, ref stk);
                // The stack count here equals the number of bytes that follow the length in the
                // final array: the MAC, 0xFF, the count and every record.
                PushToStack.Push((UInt16)stk.Count, ref stk, false);
                PushToStack.Push(0x0A30, ref stk, false);

                arrData = stk.ToArray();
                return true;
            }
            catch
            {
                MessageBox.Show("Ошибка получения пакета для приема SV потока!", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
    }
}
