using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;

namespace IECForm
{
    /// <summary>
    /// Пакеты SV потоков.
    /// </summary>
    class SvOutPackets : BasePacket
    {
        public SvOutPackets(XDocument XDoc, String MAC) : base(MAC, false)
        {
            // Settings are read from this root on each GetDataArray call, not copied, so later
            // edits to the document are picked up.
            rootXElement = XDoc.Root;
        }

        /// <summary>
        /// Получение пакета для передачи значений сигнала.
        /// </summary>
        /// <param name="chan"> Заполненный клас для передачи. </param>
        /// <param name="stk"> Заполняемый пакет. </param>
        /// <returns> Истину в случае успешного завершения, либо ложь в противном случае. </returns>
        private Boolean AddChanPacket(SVChanel chan, Boolean boUseCommonQuality, UInt32 uiCommonQual, ref Stack<Byte> stk)
        {
            try
            {
                // With common quality enabled, every channel gets the stream-wide quality instead
                // of its own.
                UInt32 t = boUseCommonQuality ? uiCommonQual : chan.Quality;
                // Per channel the wire order is amplitude as a double, then phase and frequency as
                // floats, then quality, because of stack reversal.
                PushToStack.Push(t, ref stk);
                PushToStack.Push((Single)chan.Freq, ref stk);
                PushToStack.Push((Single)chan.Phase, ref stk);
                PushToStack.Push((Double)chan.Amp, ref stk);
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Получение пакета для передачи значений напряжений.
        /// </summary>
        /// <param name="dataSet"> Заполненный клас для передачи. </param>
        /// <param name="stk"> Заполняемый пакет. </param>
        /// <returns> Истину в случае успешного завершения, либо ложь в противном случае. </returns>
        private Boolean AddUPacket(SvDataSet dataSet, Boolean boUseCommonQuality, UInt32 uiCommonQual, ref Stack<Byte> stk)
        {
            try
            {
                if (!AddChanPacket(dataSet.Un, boUseCommonQuality, uiCommonQual, ref stk))
                    return false;
                if (!AddChanPacket(dataSet.Uc, boUseCommonQuality, uiCommonQual, ref stk))
                    return false;
                if (!AddChanPacket(dataSet.Ub, boUseCommonQuality, uiCommonQual, ref stk))
                    return false;
                if (!AddChanPacket(dataSet.Ua, boUseCommonQuality, uiCommonQual, ref stk))
                    return false;
                // Channels are pushed N, C, B, A so that A comes first in the array. The derived
                // flag and the 0xF6 tag then lead the block.
                stk.Push(dataSet.DerivedU ? (Byte)1 : (Byte)0);
                stk.Push(0xF6);
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Получение пакета для передачи значений токов.
        /// </summary>
        /// <param name="dataSet"> Заполненный клас для передачи. </param>
        /// <param name="stk"> Заполняемый пакет. </param>
        /// <returns> Истину в случае успешного завершения, либо ложь в противном случае. </returns>
        private Boolean AddIPacket(SvDataSet dataSet, Boolean boUseCommonQuality, UInt32 uiCommonQual, ref Stack<Byte> stk)
        {
            try
            {
                if (!AddChanPacket(dataSet.In, boUseCommonQuality, uiCommonQual, ref stk))
                    return false;
                if (!AddChanPacket(dataSet.Ic, boUseCommonQuality, uiCommonQual, ref stk))
                    return false;
                if (!AddChanPacket(dataSet.Ib, boUseCommonQuality, uiCommonQual, ref stk))
                    return false;
                if (!AddChanPacket(dataSet.Ia, boUseCommonQuality, uiCommonQual, ref stk))
                    return false;
                // The order mirrors the voltage block, with 0xF5 as the current tag.
                stk.Push(dataSet.DerivedI ? (Byte)1 : (Byte)0);
                stk.Push(0xF5);
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Получение пакета для передачи коэффициентов преобразования.
        /// </summary>
        /// <param name="nomParams"> Заполненный класс для передачи. </param>
        /// <param name="stk"> Заполняемый пакет. </param>
        /// <returns> Истину в случае успешного завершения, либо ложь в противном случае. </returns>
        private Boolean AddKuKiPacket(NominalParams nomParams, ref Stack<Byte> stk)
        {
            try
            {
                // Ratios are primary over secondary. For example, PriUln 110000 and SecUln 100
                // give Ku = 1100. A zero secondary gives infinity or NaN rather than an exception,
                // so no error is reported.
                Single Ku = (Single)(nomParams.PriUln / nomParams.SecUln);
                Single Ki = (Single)(nomParams.PriInom / nomParams.SecInom);
                PushToStack.Push((Single)nomParams.KUlnU0, ref stk);
                PushToStack.Push((Single)nomParams.KIlnI0, ref stk);
                PushToStack.Push(Ku, ref stk);
                PushToStack.Push(Ki, ref stk);
                stk.Push(0xF4);
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Получение пакета для передачи при включении.
        /// </summary>
        /// <param name="outVal"> Параметры SV потока. </param>
        /// <param name="nomParams"> Номинальные параметры. </param>
        /// <param name="stk"> Заполняемый пакет. </param>
        /// <returns> Истину в случае успешного завершения, либо ложь в противном случае. </returns>
        private Boolean AddCBPacket(SvOut outVal, NominalParams nomParams, ref Stack<Byte> stk)
        {
            try
            {
                // Per-stream nominal values replace the common ones unless UseForAll is set. The
                // reassignment only changes the local reference.
                if (!nomParams.UseForAll)
                    nomParams = outVal.m_NomValues;
                if (!AddUPacket(outVal.m_DataSet, outVal.m_boCommonQuality, outVal.m_uiQuality, ref stk))
                    return false;
                if (!AddIPacket(outVal.m_DataSet, outVal.m_boCommonQuality, outVal.m_uiQuality, ref stk))
                    return false;
                if (!AddKuKiPacket(nomParams, ref stk))
                    return false;

                // A value of 255 is sent when the sample synch is not set from the program.
                stk.Push(outVal.m_boSmpSynchFromProg ? outVal.m_bySmpSynch : (Byte)255);
                stk.Push(0xF3);

                // This block always carries the constant 1.
                PushToStack.Push(1u, ref stk);
                stk.Push(0xF2);
 
                PushToStack.Push(outVal.m_strId, ref stk, true);
                stk.Push(0xF1);

                // This flag byte has no tag of its own. It is followed on the wire by the
                // addressing fields below and ends with the 0xF0 tag.
                stk.Push(outVal.m_DataSet.NullUIPostOut ? (Byte)1 : (Byte)0);

                PushToStack.Push(outVal.m_uiAppId, ref stk, true);
                PushToStack.Push(GetVLan(outVal.m_byVLanPriority, outVal.m_uiVLanId, false), ref stk, true);
                stk.Push(GetActiveIntefaceNum(outVal.m_byPortNum));
                PushToStack.PushMAC(outVal.m_strMAC, ref stk);
                
                // Only a rate above 80 sets this flag. For example, 80 gives 0 and 256 gives 1.
                stk.Push(outVal.m_uiRate > 80 ? (Byte)1 : (Byte)0);
                stk.Push(0xF0);
                return true;
            }
            catch
            {
                MessageBox.Show("Ошибка получения пакета для передачи SV потока!", "Внимание!",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

        }

        private Boolean AddCBPacket(XElement svCB, NominalParams nomParams, ref Stack<Byte> stk)
        {
            if (svCB == null)
                return false;
            else
                return AddCBPacket(new SvOut(svCB), nomParams, ref stk);
        }

        /// <summary>
        /// Поиск индекса для сигнала.
        /// </summary>
        /// <param name="svOut"> Список переменных. </param>
        /// <param name="id"> Переменная, для которой ищем. </param>
        /// <returns></returns>
        private Byte SvIndexToDAC(IEnumerable<SvOut> svOut, String id)
        {
            try
            {
                if (String.IsNullOrEmpty(id))
                    return 255;
                // This returns the position of the first stream whose Id matches, counted in
                // document order among enabled streams. A null or empty Id, no match, or any
                // exception all give 255.
                for (Int32 i = 0; i < svOut.Count(); i++)
                {
                    if (svOut.ElementAt(i).m_strId == id)
                        return (Byte)i;
                }
                return 255;
            }
            catch (Exception)
            {
                return 255;
            }            
        }

        private Boolean AddDACPackets(IEnumerable<SvOut> svOuts, ref Stack<Byte> stk)
        {
            try
            {
                Byte Outs = 0;
                // If the element is missing, default parameters are used instead of failing.
                XElement xelSVtoDAC = rootXElement.XPathSelectElement("RetomConfig/IO/Analog/Outputs/SVtoDAC");
                //Если такого элемента еще нет - инициализируем его!
                var svToDAC = (xelSVtoDAC == null) ? new SVtoDACParams() : new SVtoDACParams(xelSVtoDAC);
                Byte bySvIndex = SvIndexToDAC(svOuts, svToDAC.Id);                
                // A value of 255 means no enabled stream matched the configured Id, so no DAC
                // block and no 0xF7 tag are emitted.
                if (bySvIndex < 255)
                {
                    // These ratios are secondary over primary, the inverse of the Ku/Ki block. For
                    // example, SecI 5 and PriI 1000 give KI = 0.005.
                    Single KI = (Single)(svToDAC.SecI / svToDAC.PriI);
                    Single KU = (Single)(svToDAC.SecU / svToDAC.PriU);
                    // The same KU is written four times and the same KI four times, so all phases
                    // of the output share one ratio.
                    for (Int32 i = 0; i < 4; i++)
                        PushToStack.Push(KU, ref stk);
                    for (Int32 i = 0; i < 4; i++)
                        PushToStack.Push(KI, ref stk);
                    stk.Push(bySvIndex);
                    stk.Push(0);
                    Outs++;
                }                
                // At most one mapping is built here, so Outs is either 0 or 1.
                if (Outs > 0)
                {
                    stk.Push(Outs);
                    stk.Push(0xF7);
                }                
                return true;
            }
            catch
            {
                MessageBox.Show("Ошибка получения пакета для передачи SV потока!", "Внимание!", 
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
        }

        /// <summary>
        /// Функция получает массив для передачи РЕТОМу.
        /// </summary>
        /// <param name="arrData"> Сформированный массив для передачи. </param>
        /// <returns> Истину в случае успешного завершения, либо ложь в противном случае. </returns>
        public bool GetDataArray(out Byte[] arrData)
        {
            arrData = null;
            try
            {
                Byte counter = 0;
                Stack<Byte> stk = new Stack<Byte>();
                NominalParams nomParams = new NominalParams(rootXElement.Element("Parameters").Element("NominalValues"));
                
                // This query is lazy, so every enumeration re-reads the XML and builds new SvOut
                // objects. AddDACPackets and the loop below each enumerate it separately.
                var svOuts = rootXElement.XPathSelectElements("SVOut[@Enable='true']/SvCB[@Enable='true']").Select(el => new SvOut(el));
                //Назначение входов ЦАП.
                if (!AddDACPackets(svOuts, ref stk))
                    return false;
                // Streams are pushed in reverse, so they appear in document order in the array.
                // This keeps them aligned with the document-order index that SvIndexToDAC gives
                // the DAC block.
                foreach (var svCB in svOuts.Reverse())
                {
                    if (AddCBPacket(svCB, nomParams, ref stk))
                        counter++;
                    else
                        return false;
                }
                // The count byte is omitted when no stream is enabled. It is a byte, so counts
                // above 255 wrap.
                if (counter > 0)
                    stk.Push(counter);
                // A nominal frequency below 55 gives 0 and anything else gives 1. For example, 50
                // Hz gives 0 and 60 Hz gives 1.
                stk.Push((Byte)(nomParams.Freq < 55 ? 0 : 1));
                PushToStack.PushMAC(compMAC, ref stk);
                // Stack.ToArray yields bytes in pop order, so the last push comes first in the
                // array. Every block is therefore pushed payload-first and tag-last, so the tag
                // byte leads it on the wire. The length is read before the length and sequence
                // fields are pushed, so it excludes those four bytes.
                PushToStack.Push((UInt16)stk.Count, ref stk, false);
                PushToStack.Push(0xA40, ref stk, false);//Seq
                arrData = new Byte[stk.Count];
                // Because of pop order, this header is at the front of the array, followed by the
                // MAC, the frequency flag, the stream count, the stream blocks and the DAC block
                // last.
                arrData = stk.ToArray();
                return true;
            }
            catch
            {
                MessageBox.Show("Ошибка получения пакета для передачи SV потока!", "Внимание!", 
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
        }
    }
}
