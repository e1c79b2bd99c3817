/*
 * Serializes sampled-value output bank settings from XML into one flat byte array. GetDataArray
 * walks each Group and its enabled SvCB links. GetStreamDataArray walks that group's Banks, and
 * GetBankPacket writes one bank's contact settings, using the voltage and current helpers that
 * write each channel through GetSvChanPacket. All of them push onto one shared Stack<byte> in
 * reverse order, because Stack.ToArray yields the last pushed byte first. So lists are visited by
 * descending number, and each marker or count is pushed after the data it introduces. When a step
 * returns false, its caller pops back to the stack depth it saved before the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace IECForm
{
    class SvOutBanksPackets: BasePacket
    {
        public SvOutBanksPackets(string MAC)
            : base(MAC, false)
        {
        }

        /// <summary>
        /// Pushes frequency, then phase, then amplitude for a channel described by XML attributes;
        /// a missing Phase or Ampl becomes 0, and a conversion error returns false, leaving bytes
        /// already pushed on the stack.
        /// </summary>
        bool GetChanPacket(float freq, XElement elChan, ref Stack<Byte> stk)
        {
            try
            {
                PushToStack.Push(freq, ref stk);

                XAttribute attrib = elChan.Attribute("Phase");
                float Phase = attrib == null ? 0 : Convert.ToSingle(attrib.Value.Replace('.', ','));//запятые съедаются чтобы преобразовать
                PushToStack.Push(Phase, ref stk);

                attrib = elChan.Attribute("Ampl");
                double Amp= attrib == null ? 0 : Convert.ToDouble(attrib.Value.Replace('.', ','));//запятые съедаются чтобы преобразовать
                PushToStack.Push(Amp, ref stk);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Picks the channel for output slot nChanIndex. A non-negative arrOutNumbers entry indexes
        /// the bank's own channels. A negative one yields an all-zero channel when NullToUnselect
        /// is set, and otherwise the SvOut data set's channel at the same slot. An out-of-range
        /// index throws and becomes false.
        /// </summary>
        bool GetSvChanPacket(int nChanIndex, SvDataSet svBankDataSet, SVForDepends svDeps, SvOut svOut, ref Stack<Byte> stk)
        {
            try
            {
                SVChanel svChanel;

                if (svDeps.arrOutNumbers[nChanIndex] >= 0)
                {
                    svChanel=svBankDataSet.Channels[svDeps.arrOutNumbers[nChanIndex]];//канал присутствует в банке
                }
                else if (svDeps.NullToUnselect)
                {
                    svChanel = new SVChanel(0, string.Empty, string.Empty, 0, 0, 0, 0, 0, false);
                }else
                    svChanel = svOut.m_DataSet.Channels[nChanIndex];//канал отключен в машине состояний

                // A channel whose amplitude magnitude is below 0.000001 is replaced by the
                // all-zero channel, so its frequency and phase are also written as 0.
                if (Math.Abs(svChanel.Amp) < 0.000001M)
                    svChanel = new SVChanel(0, string.Empty, string.Empty, 0, 0, 0, 0, 0, false);//амплитуда канала 0

                // Pushed as freq, phase, amp, so in the final array each channel reads amplitude
                // first, then phase, then frequency.
                PushToStack.Push((float)svChanel.Freq, ref stk);
                PushToStack.Push((float)svChanel.Phase, ref stk);
                PushToStack.Push((double)svChanel.Amp, ref stk);

                return true;
            }
            catch
            {
                return false;
            }
        }

        bool GetCurrentChanPackets(SvDataSet svBankDataSet, SVForDepends svDeps, SvOut svOut, ref Stack<Byte> stk)
        {
            try
            {
                // Current channels are the lower half of the slots; walking down puts slot 0 first
                // in the output, e.g. with SVChanNum of 8 the loop visits 3, 2, 1, 0.
                for (int i = Constants.SVChanNum/2-1; i >= 0; i--)
                    if (!GetSvChanPacket(i, svBankDataSet, svDeps, svOut, ref stk))
                        return false;

                stk.Push(Convert.ToByte(svOut.m_DataSet.DerivedI));
                // Pushed after the channels so that, once reversed, the marker precedes the
                // DerivedI flag and the channel data.
                stk.Push(242);//метка начала

                return true;
            }
            catch
            {
                return false;
            }
        }

        bool GetVoltageChanPackets(SvDataSet svBankDataSet, SVForDepends svDeps, SvOut svOut, ref Stack<Byte> stk)
        {
            try
            {
                // Voltage channels are the upper half, SVChanNum/2 to SVChanNum-1; with 8 slots
                // the loop visits 7 down to 4.
                for (int i = Constants.SVChanNum - 1; i >= Constants.SVChanNum/2; i--)
                    if (!GetSvChanPacket(i, svBankDataSet, svDeps, svOut, ref stk))
                        return false;

                stk.Push(Convert.ToByte(svOut.m_DataSet.DerivedU));
                stk.Push(243);//метка начала

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Builds one bank record; since voltages are pushed first and the time last, the bytes
        /// read back as time, contact settings, output contacts, marker 242 with currents, then
        /// marker 243 with voltages. A null argument, a malformed Time, or an OutContact without an
        /// integer Num returns false, possibly after some bytes were pushed.
        /// </summary>
        bool GetBankPacket(XElement elBank, XElement elDependsSV, XElement elSvCB, ref Stack<Byte> stk)
        {
            try
            {
                if (elBank == null || elDependsSV == null || elSvCB == null)
                    return false;

                SvDataSet svBankDataSet = new SvDataSet(elBank);
                SVForDepends svDeps = new SVForDepends(elDependsSV);
                SvOut svOut = new SvOut(elSvCB);

                if (!GetVoltageChanPackets(svBankDataSet, svDeps, svOut, ref stk))
                    return false;

                if (!GetCurrentChanPackets(svBankDataSet, svDeps, svOut, ref stk))
                    return false;

                XAttribute attrib = elBank.Attribute("Time");
                // A missing Time defaults to 1; a malformed one throws and fails the whole bank.
                float fTime = attrib == null ? 1f : float.Parse(attrib.Value.Replace('.', ','));//запятые съедаются чтобы преобразовать

                byte cBankNumber = Constants.UnsetContactNum;
                byte cIncontactType = 0;
                byte cIncontactExType= Constants.UnsetContactNum; 
                byte cIncontactExStartType = 0;
                byte cContinuePhase = 1;

                //извлекаем данные по входному контакту
                XElement elIn = elBank.Element("InContact");
                // Without InContact the bank number stays unset, the type 0 and ContinuePhase 1.
                // An unparsable Num or Enable="false" both give UnsetContactNum, while an
                // unparsable Enable or ContinuePhase counts as true.
                if (elIn != null)
                {
                    attrib = elIn.Attribute("Num");
                    if (attrib == null || !byte.TryParse(attrib.Value, out cBankNumber))
                        cBankNumber = Constants.UnsetContactNum;

                    attrib = elIn.Attribute("Enable");
                    bool bEnable;
                    if (attrib == null || !bool.TryParse(attrib.Value, out bEnable))
                        bEnable = true;
                    if (!bEnable)
                        cBankNumber = Constants.UnsetContactNum;


                    attrib = elIn.Attribute("Type");
                    if (attrib == null || !byte.TryParse(attrib.Value, out cIncontactType))
                        cIncontactType = 0;

                    attrib = elIn.Attribute("ContinuePhase");
                    if (attrib == null || !bool.TryParse(attrib.Value, out bEnable))
                        bEnable = true;
                    cContinuePhase = Convert.ToByte(bEnable);
                }


                // Same rules as InContact, without a ContinuePhase flag.
                XElement elInStart = elBank.Element("InContactExStart");
                if (elInStart != null)
                {
                    attrib = elInStart.Attribute("Num");
                    if (attrib == null || !byte.TryParse(attrib.Value, out cIncontactExType))
                        cIncontactExType = Constants.UnsetContactNum;

                    attrib = elInStart.Attribute("Enable");
                    bool bEnable;
                    if (attrib == null || !bool.TryParse(attrib.Value, out bEnable))
                        bEnable = true;
                    if (!bEnable)
                        cIncontactExType = Constants.UnsetContactNum;


                    attrib = elInStart.Attribute("Type");
                    if (attrib == null || !byte.TryParse(attrib.Value, out cIncontactExStartType))
                        cIncontactExStartType = 0;
                }


                //извлекаем данные по выходным контактам

                IEnumerable<XElement> outs=elBank.XPathSelectElements("OutContacts/OutContact").OrderByDescending(el => int.Parse(el.Attribute("Num").Value));

                byte cOutContactCount = 0;

                // Contacts come in descending Num so they read back ascending. The sort parses Num
                // while enumerating, so a missing or non-integer Num throws here and fails the
                // bank. A Num or State that is unparsable or outside 0–255 skips only that contact
                // and leaves it uncounted. Each pair reads back as number, then state.
                foreach (XElement el in outs)
                {
                    byte num;
                    attrib = el.Attribute("Num");
                    if (attrib == null || !byte.TryParse(attrib.Value, out num))
                    {
                        continue;
                    }


                    byte state;
                    attrib = el.Attribute("State");
                    if (attrib == null || !byte.TryParse(attrib.Value, out state))
                    {
                        continue;
                    }


                    stk.Push(state);
                    stk.Push(num);
                    cOutContactCount++;
                }

                // Pushed after the pairs so the count precedes them in the output.
                stk.Push(cOutContactCount);

                // Reversed, these read: time, ContinuePhase, extended start contact number, its
                // type, input contact number, its type, then the output-contact count.
                stk.Push(cIncontactType);
                stk.Push(cBankNumber);
                stk.Push(cIncontactExStartType);
                stk.Push(cIncontactExType);
                stk.Push(cContinuePhase);


                PushToStack.Push(fTime, ref stk);

                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Writes one stream, the group's numbered Banks against one SvCB. Each successful bank is
        /// prefixed in read order by marker 241 and counted. A failed bank is popped back to the
        /// saved depth and dropped, so a stream can succeed with zero banks. The bank count and the
        /// SvCB's MAC-Address are pushed last, so they lead the stream; a missing MAC attribute
        /// throws and fails it.
        /// </summary>
        public bool GetStreamDataArray(XElement elGroup, XElement elDepemdsSV, XElement elSvCB,
            ref Stack<byte> stk)
        {
            try
            {
                byte cBankCount=0;

                // Bank[@Num] guarantees the attribute exists, but a non-integer Num throws during
                // the sort and fails the stream.
                IEnumerable<XElement> elBanks=elGroup.XPathSelectElements("Bank[@Num]")
                    .OrderByDescending(el => int.Parse(el.Attribute("Num").Value));

                foreach (XElement elBank in elBanks)
                {
                    int nDepth = stk.Count;
                    if (!GetBankPacket(elBank, elDepemdsSV, elSvCB, ref stk))
                    {
                        while (stk.Count > nDepth)
                            stk.Pop();
                        continue;
                    }

                    stk.Push(241);
                    cBankCount++;
                }

                stk.Push(cBankCount);

                string MAC = elSvCB.Attribute("MAC-Address").Value;
                PushToStack.PushMAC(MAC, ref stk);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Read front to back, the array holds 2625, the byte length, compMAC, the stream count,
        /// then each stream preceded by marker 240. Any exception, e.g. a missing SVOut element,
        /// returns false with arrData null.
        /// </summary>
        public bool GetDataArray(XElement elRoot, XElement elBanks, out byte[] arrData)
        {
            arrData = null;

            try
            {
                byte cGroupsCount = 0;

                Stack<Byte> stk = new Stack<Byte>();
                IEnumerable<XElement> groups = elBanks.XPathSelectElements("Group[@Num]")
                    .OrderByDescending(el => int.Parse(el.Attribute("Num").Value));
                foreach (XElement elGroup in groups)
                {
                    if (elGroup.Attribute("Num") == null)
                        continue;

                    // Enabled SvCB links come from the analog output Group whose Index equals this
                    // group's Num, reversed so they read back in document order; one lacking Id or
                    // a matching SVOut entry is skipped.
                    IEnumerable<XElement> svCBs = elRoot.XPathSelectElements("RetomConfig/IO/Analog/Outputs/Group[@Index='" +
                        elGroup.Attribute("Num").Value + "']/DependsSv/SvCB[@Enable='true']").Reverse();

                    foreach (XElement elDependsSv in svCBs)
                    {
                        if (elDependsSv.Attribute("Id") == null)
                            continue;
                        string cbId = elDependsSv.Attribute("Id").Value;
                        XElement elSvCB = elRoot.Element("SVOut").XPathSelectElement("SvCB[@Id='" + cbId + "']");
                        if (elSvCB == null)
                            continue;

                        int nDepth = stk.Count;
                        // cGroupsCount counts streams, one per group and SvCB pair, not distinct
                        // groups; a failed stream is rolled back and not counted.
                        if(GetStreamDataArray(elGroup, elDependsSv, elSvCB, ref stk))
                            cGroupsCount++;
                        else
                        {
                            while (stk.Count > nDepth)
                                stk.Pop();
                            continue;
                        }
                        
                        stk.Push(240);                       
                    }
                }

                stk.Push(cGroupsCount);

                PushToStack.PushMAC(compMAC, ref stk);

                // The length covers every byte pushed so far, i.e. everything after the length and
                // 2625 fields; with 120 bytes on the stack, size is 120 and both header values go
                // on top.
                UInt16 size = (UInt16)stk.Count();
                PushToStack.Push(size, ref stk, false);//длина конфига

                PushToStack.Push(2625, ref stk, false);


                // Stack.ToArray returns the most recently pushed byte first, turning the reversed
                // pushing into front-to-back order.
                arrData = stk.ToArray();

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
