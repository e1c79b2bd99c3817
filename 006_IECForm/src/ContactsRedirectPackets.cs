/*
 * Builds a byte packet that tells the device which output contacts each input contact is
 * redirected to. The input list comes either from the inputs in the loaded XML configuration or
 * from a default contact group. Both public builders push onto a Stack<byte> in reverse, so
 * ToArray yields the header first: the 0xA60 value, a length, the MAC, a record count, then one
 * record per input that has outputs. Each record is 0xF0, the input number, the output count and
 * the output numbers. Errors are shown in a message box and make the builder return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;

namespace IECForm
{
    /// <summary> Класс для формирования пакета перенаправления контактов </summary>
    class ContactsRedirectPackets:BasePacket
    { 
        /// <summary> конструктор </summary>
        public ContactsRedirectPackets(XDocument XDoc, String MAC)
            : base(MAC,false)
        {
            // Keeps the root so GetDataArray can query the inputs by XPath later.
            this.rootXElement = XDoc.Root;
        }

        /// <summary> добавляет в стек элемент перенаправления контакта </summary>
        private bool AddInContPacket(ContactInput input, ref Stack<byte> stk)
        {
            try
            {
                if (input.m_listRedirectOutContacts.Count > 0)
                {
                    
                    // The stack gives bytes back last-in-first-out, so reversing before pushing
                    // makes the array list the outputs in their original order; for outputs 3 and
                    // 5 the record reads F0, Num, 02, 03, 05.
                    input.m_listRedirectOutContacts.Reverse();
                    foreach (int NumOut in input.m_listRedirectOutContacts)
                        stk.Push((byte)NumOut);
                    stk.Push((byte)input.m_listRedirectOutContacts.Count);
                    stk.Push(input.Num);
                    // Pushed last so the record marker comes before the input number in the final
                    // array.
                    stk.Push(0xF0);
                
                    return true;
                }
                else
                    return false;
            }
            catch
            {
                // The caller treats this false like an input without outputs and does not count
                // it.
                MessageBox.Show("Ошибка получения пакета перенапрвления контактов!", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary> добавляет в стек элемент перенаправления контакта </summary>
        private bool AddInContPacket(XElement elInput,ref Stack<byte> stk)
        {
            try
            {
                if (elInput == null)
                    return false;

                // Returns false when the input has no outputs, and the caller skips that input.
                return AddInContPacket(new ContactInput(elInput), ref stk);
            }
            catch
            {
                MessageBox.Show("Ошибка получения пакета перенапрвления контактов!", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary> формирует данные для регистрации в прибор для значения по умолчанию </summary>
        public bool GetDefaultDataArray(out byte[] arrData)
        {
            // Stays null if building fails, so callers must check the return value before using
            // the array.
            arrData = null;
            try
            {
                Byte countInputsXId = 0;

                Stack<byte> stk = new Stack<byte>();

                ContactGroup group = new ContactGroup(0, "", true);

                // Reversed for the same stack-order reason, so records follow the group's input
                // order.
                group.listInputs.m_listContacts.Reverse();
                foreach (ContactInput input in group.listInputs.m_listContacts)
                {
                    if (AddInContPacket(input, ref stk))
                        countInputsXId++;
                }


                // Pushed after the records so it comes before them in the array.
                stk.Push(countInputsXId);


                #region заголовок

                PushToStack.PushMAC(this.compMAC, ref stk);

                // The length counts only the bytes pushed so far (the MAC, the record count and
                // the records), not itself or the 0xA60 value.
                PushToStack.Push((ushort)stk.Count(), ref stk, false);
                // Pushed last, so it opens the array.
                PushToStack.Push(0xA60, ref stk, false);
                #endregion

                arrData = stk.ToArray();
                return true;

            }
            catch
            {

                MessageBox.Show("Ошибка получения пакета для регистрации SV потока!", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary> формирует данные для регистрации в прибор </summary>
        public bool GetDataArray(out byte[] arrData)
        {
            arrData = null;
            try
            {
                Byte countInputsXId = 0;

                Stack<byte> stk = new Stack<byte>();


                // As in the default packet, an input without outputs is skipped. If no Input
                // elements match, it returns true with a record count of
                // 0.
                foreach (XElement input in rootXElement.XPathSelectElements("RetomConfig/IO/Contacts/Inputs/Group/Inputs/Input").Reverse())
                {
                    if (AddInContPacket(input, ref stk))
                        countInputsXId++;
                    else
                        continue;
                }

                stk.Push(countInputsXId);


                #region заголовок

                PushToStack.PushMAC(this.compMAC,ref stk);

                // Same length rule as the default packet: the MAC, the count byte and the records
                // only.
                PushToStack.Push((ushort)stk.Count(),ref stk,false);
                PushToStack.Push(0xA60, ref stk,false);
                #endregion

                arrData = stk.ToArray();
                return true;

            }
            catch
            {

                MessageBox.Show("Ошибка получения пакета для регистрации SV потока!", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
    }
}
