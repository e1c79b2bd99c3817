using System;                   //Стандартный класс
using System.Collections.Generic;   //Коллекции
using System.Linq;                  //Linq
using System.Text;                  //Кодировки
using System.Windows.Forms;         //Уведомления
using System.Xml.Linq;              //Linq for XML
using System.Xml.XPath;             //XPath 
using System.Net.NetworkInformation;//MACAddress

namespace IECForm
{
    /// <summary>
    /// Builds the GOOSE receive configuration packet from the device XML. Bytes are pushed onto a
    /// stack in reverse, so Stack.ToArray yields them in sending order with the last push first.
    /// </summary>
    public class GooseInPackets : BasePacket
    {
        /// <summary>
        /// признак того, что двухбитный как однобитный
        /// </summary>
        private bool doubleAsSingle;
        /// <summary>
        /// конструктор
        /// </summary>
        /// <param name="XDoc">XML-представление конфига устройства</param>
        /// <param name="MAC">MAC-адрес ПК</param>
        /// <param name="isEmbeddedPlatform">Встроенная МП (!=null)</param>
        public GooseInPackets(XDocument XDoc, string MAC, bool isEmbeddedPlatform = false)
            : base(MAC, isEmbeddedPlatform)
        {
            this.rootXElement = XDoc.Root;
        }
        /// <summary>
        /// Получить информацию о номерах
        /// </summary>
        /// <param name="el"></param>
        /// <param name="dp"></param>
        /// <param name="arrData"></param>
        /// <returns></returns>
        bool GetContNums(XElement el, out bool dp, out byte[] arrData)
        {
            // The outputs are null/false on every false return. The caller skips the entry.
            arrData = null;
            dp = false;
            List<byte> al = new List<byte>();
            try
            {
                XAttribute _attr = el.Attribute("ContNum");
                if (_attr == null)
                    return false;
                string strNum = el.Attribute("ContNum").Value;
                // "0" and "0-0" mean no contact is assigned. This matches the XPath filter in
                // GetDataArray.
                if (strNum == "0" || strNum == "0-0")   //Если не назначено - выполнять не будем
                    return false;
                // A hyphen marks a double-point value. Config numbers are 1-based and are stored
                // 0-based. Example: "3-4" gives {2,3}, or only {2} when double-as-single is on.
                // "5" gives {4}.
                if (strNum.IndexOf('-') > -1)
                {
                    dp = true;
                    al.Add((byte)(byte.Parse(strNum.Split('-')[0]) - 1));
                    // doubleAsSingle must already be set by GetDataArray before this runs.
                    if (!doubleAsSingle)
                        al.Add((byte)(byte.Parse(strNum.Split('-')[1]) - 1));
                }
                else
                {
                    al.Add((byte)(byte.Parse(strNum) - 1));
                }

                arrData = al.ToArray();
                return true;
            }
            catch
            {
                // A non-numeric number makes byte.Parse throw. The FCDA is then skipped, not
                // reported.
                return false;
            }

        }
        /// <summary>
        /// Получить информацию о пакете
        /// </summary>
        /// <param name="gooseCB">GSEControl</param>
        /// <param name="stk">стек для записи</param>
        /// <returns>ошибка выполнения</returns>
        private bool GetGooseDataSetPacket(XElement gooseCB, ref Stack<byte> stk)
        {
            try
            {
                if (gooseCB == null)
                    return false;
                GooseIn gooseCBIn = new GooseIn(gooseCB);
                // The FCDAs are walked last to first so that, once the stack is reversed, they
                // come out in document order.
                IEnumerable<XElement> _fcda = gooseCB.XPathSelectElements("DataSet/FCDA").Reverse();
                //Последовательно складывать в стек в обратном порядке
                int j = 0; int count = 0; int iCurAdd;                  //порядок резервирования для выхода; количество добавлений; текущее добавление
                bool boDp;                                              //признак двухбитного состояния
                byte[] arrDataForPush;
                foreach (XElement _fcdaChild in _fcda)
                {
                    j++;
                    if (GetContNums(_fcdaChild, out boDp, out arrDataForPush))
                    {
                        // count counts only the FCDAs that carry a contact, not every FCDA.
                        count++;
                        //Pushing numbers to stack
                        foreach (byte by in arrDataForPush.Reverse())
                            stk.Push(by);
                        //Pushing desription
                        iCurAdd = _fcda.Count() - j;
                        // Push order is numbers, ARGS, XRef low, XRef high, FC. The output
                        // therefore reads FC, XRef high, XRef low, ARGS, then the contact numbers.
                        stk.Push((byte)(arrDataForPush.Count()));   //ARGS
                        stk.Push((byte)iCurAdd);                    //XRef[0]
                        stk.Push((byte)(iCurAdd >> 8));             //XRef[1]
                        // FC 0x84 marks a double-point entry and 0x83 a single one. The
                        // double-point flag comes from the ContNum format, not from
                        // doubleAsSingle.
                        if (boDp)
                            stk.Push(0x84);                         //FC
                        else
                            stk.Push(0x83);                         //FC
                    }
                }
                //Добавить информацию об элементах
                stk.Push((byte)count);                              //Count pakets[1] 0x00
                // The low byte is pushed first, so in the output the count is big-endian.
                stk.Push((byte)(count >> 8));                   //Count pakets[0] 0x01
                stk.Push(0xf4);                                 //Type Element
                // Each optional field is pushed before its enable flag and type byte. In the
                // output it reads type, flag, then the value, and the value is absent when
                // disabled.
                if (gooseCBIn.m_boEnableConfRev) //Enable_Configuration_Revision
                    PushToStack.Push(gooseCBIn.m_uiConfRev, ref stk);   //Configuration_Revision
                stk.Push(Convert.ToByte(gooseCBIn.m_boEnableConfRev));
                stk.Push(0xf3);                                 //Type Flag
                if (gooseCBIn.m_boEnableGooseId) //Enable_GooseID
                    PushToStack.Push(gooseCBIn.m_strGooseId, ref stk, true); //GooseID
                stk.Push(Convert.ToByte(gooseCBIn.m_boEnableGooseId));
                stk.Push(0xf2);                                 //Type Flag
                if (gooseCBIn.m_boEnableAppId) //Enable_AppID
                    PushToStack.Push(gooseCBIn.m_uiAppId, ref stk, true);  //AppID
                stk.Push(Convert.ToByte(gooseCBIn.m_boEnableAppId));
                stk.Push(0xf1);                                 //Type Flag
                stk.Push(0x00);                                   //Byte alligned
                // An invalid MAC string makes PhysicalAddress.Parse throw. That takes the catch,
                // which shows the message box and returns false.
                if (gooseCBIn.m_boEnableMac)  //Enable_MAC
                    PushToStack.Push(PhysicalAddress.Parse(gooseCBIn.m_strMacAdress), ref stk); //MACAdrress
                stk.Push(0x01);                                 //Count
                stk.Push(0xf0);                                 //Type Element
                return true;
            }
            catch (Exception)
            {
                // Shows a message box, so this must run on a thread that can show UI.
                MessageBox.Show("Ошибка получения пакета для приема GOOSE!", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
        /// <summary>
        /// получить массив данных для отправки
        /// </summary>
        /// <param name="arrData">массив байт</param>
        /// <returns></returns>
        public bool GetDataArray(out byte[] arrData)
        {
            arrData = null;
            try
            {
                byte byCount = 0;
                Stack<byte> stk = new Stack<byte>();
                //1. выбираем только включенные фильтры, которые включены и имеют установленный параметр DataSet/FCDA
                IEnumerable<XElement> _gsec = rootXElement.XPathSelectElements("GOOSEIn[@Enable='true']/*/GSEControl[@Enable='true']")
                    .Where(el => el
                        .XPathSelectElement("DataSet/FCDA[@ContNum!='0' and @ContNum!='0-0']") != null).Reverse();

                // Read once here because GetContNums uses the field for every FCDA of every block.
                doubleAsSingle = IsDoubleAsSingle;

                //ALG
                foreach (XElement _gsecChild in _gsec)
                {
                    if (GetGooseDataSetPacket(_gsecChild, ref stk))
                        byCount++;
                    else
                        return false;//иначе будет только одна отметка в GOOSEdataset
                }

                //End
                stk.Push(byCount);                  //CountByte[0]  //количество пакетов
                // As with the other counts, the low byte is pushed first so the output is
                // big-endian.
                stk.Push((byte)(byCount >> 8));     //CountByte[1]  //количество пакетов
                XAttribute _xaact = rootXElement.Element("GOOSEIn").Attribute("ActiveContType");
                if (_xaact != null)
                    stk.Push(Convert.ToByte(_xaact.Value));         //Тип срабатывания реле ActiveContType =1 - не защелочное, 0 - защелочное
                else
                    stk.Push(0x00);
                _xaact = rootXElement.Element("GOOSEIn").Attribute("DoubleBitAsSP"); //Двухбитный как однобитный DoubleBitAsSP = 0 - DoubleBit, 1 - SingleBit
                if (_xaact != null)
                    stk.Push(Convert.ToByte(Convert.ToBoolean(_xaact.Value)));
                else
                    stk.Push(0x01);
                stk.Push(Convert.ToByte(IOFromRetom));               //Функциональность
                PushToStack.PushMAC(compMAC, ref stk);                  //ComputerMAC
                // The length is taken after every body byte is pushed. It counts the body only,
                // not itself or the 0x0a10 word pushed after it.
                PushToStack.Push((ushort)stk.Count(), ref stk, false);  //Count
                PushToStack.Push(0x0a10, ref stk, false);       //0x10A0
                // The array starts with the last push: the 0x0a10 word, then the length, then the
                // MAC.
                arrData = stk.ToArray();//переписали в стек
                return true;
            }
            catch (Exception)
            {
                MessageBox.Show("Ошибка получения пакета для приема GOOSE!", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return false;
        }
    }
}
