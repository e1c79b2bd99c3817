/*
 * Builds byte frames for start, stop and bank-switch commands by pushing fields onto a Stack<byte>
 * and copying it out. Stack.ToArray returns items in pop order, so the command code pushed last
 * leads the array, followed by the count, the MAC and any payload. Each method returns false with
 * a null array if any step throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IECForm
{
    class SeqPacket : BasePacket
    {
        public SeqPacket(string MAC) : base(MAC, false)
        {
        }
        
        public bool GetStartDataArray(string fileName, out byte[] arrData)
        {
            arrData = null;
            try
            {
                Stack<byte> stackData = new Stack<byte>();
                PushToStack.Push(fileName, ref stackData, true);
                PushToStack.PushMAC(compMAC, ref stackData);
                // The count covers only the bytes pushed so far (file name and MAC), not the count
                // or code added after it.
                PushToStack.Push((ushort)stackData.Count(), ref stackData, false);
                PushToStack.Push(0xA44, ref stackData, false);
                arrData = stackData.ToArray();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool GetStopDataArray(out byte[] arrData)
        {
            arrData = null;
            try
            {
                Stack<byte> stackData = new Stack<byte>();
                PushToStack.PushMAC(compMAC, ref stackData);
                // Here the count covers only the MAC bytes, since there is no payload.
                PushToStack.Push((ushort)stackData.Count(), ref stackData, false);
                PushToStack.Push(0xA45, ref stackData, false);
                arrData = stackData.ToArray();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool GetSwitchBankDataArray(int bankIndex, out byte[] arrData)
        {
            arrData = null;
            try
            {
                Stack<byte> stackData = new Stack<byte>();
                // The cast keeps only the low 16 bits, so a bankIndex of 70000 is sent as 4464.
                PushToStack.Push((ushort)bankIndex, ref stackData, true);
                PushToStack.PushMAC(compMAC, ref stackData);
                PushToStack.Push((ushort)stackData.Count(), ref stackData, false);
                PushToStack.Push(0xA46, ref stackData, false);
                arrData = stackData.ToArray();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
