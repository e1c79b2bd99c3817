using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;

namespace IECForm {
    public static class PushToStack {
        /// <summary>
        /// Записать/добавить значение в старшем формате
        /// </summary>
        /// <param name="Val"></param>
        /// <param name="stk"></param>
        public static void Push(float Val, ref Stack<byte> stk) {
            // The bytes are pushed reversed, so the least significant byte ends up on top. Popping
            // the stack then gives the bytes in big-endian order.
            byte[] bytes = BitConverter.GetBytes(Val).Reverse().ToArray();
            foreach (byte val in bytes) stk.Push(val);
        }
        /// <summary>
        /// Записать/добавить значение в старшем формате
        /// </summary>
        /// <param name="Val"></param>
        /// <param name="stk"></param>
        public static void Push(double Val, ref Stack<byte> stk) {
            byte[] bytes = BitConverter.GetBytes(Val).Reverse().ToArray();
            foreach (byte val in bytes) stk.Push(val);
        }
        /// <summary>
        /// Записать/добавить значение в старшем формате
        /// </summary>
        /// <param name="Val"></param>
        /// <param name="stk"></param>
        public static void Push(uint Val, ref Stack<byte> stk) {
            byte[] bytes = BitConverter.GetBytes(Val).Reverse().ToArray();
            foreach (byte val in bytes) stk.Push(val);
        }
        /// <summary>
        /// Записать/добавить uint16 значение
        /// </summary>
        public static void Push(ushort Val, ref Stack<byte> stk, bool boReverse = true) {
            // With boReverse false the bytes are pushed unreversed, so popping gives little-endian
            // order. For 0x0102 the pops are 0x02 then 0x01.
            byte[] bytes = boReverse ? BitConverter.GetBytes(Val).Reverse().ToArray() : BitConverter.GetBytes(Val);
            foreach (byte val in bytes) stk.Push(val);
        }
        /// <summary>
        /// Добавление строкового параметра в стек
        /// </summary>
        /// <param name="Val"></param>
        /// <param name="stk"></param>
        public static void Push(string Val, ref Stack<byte> stk, bool addCount = true) {
            // Characters outside ASCII become '?'.
            byte[] bytes = Encoding.ASCII.GetBytes(Val).Reverse().ToArray();
            foreach (byte val in bytes) stk.Push(val);
            //добавление количества символов
            if (addCount) stk.Push((byte)bytes.Count());
        }
        /// <summary>
        /// Добавление Mac-адресов в старшем формате
        /// </summary>
        /// <param name="Val"></param>
        /// <param name="stk"></param>
        public static void Push(PhysicalAddress Val, ref Stack<byte> stk) {
            byte[] bytes = Val.GetAddressBytes().Reverse().ToArray();
            foreach (byte val in bytes) stk.Push(val);
        }
        /// <summary>
        /// Добавление Mac-адресов в старшем формате
        /// </summary>
        /// <param name="MAC">Значение mac-адреса</param>
        /// <param name="stk"></param>
        public static void PushMAC(string MAC, ref Stack<byte> stk) {
            // A MAC string that cannot be parsed pushes nothing, and the stack is left unchanged
            // without any error.
            try {
                PushToStack.Push(PhysicalAddress.Parse(MAC), ref stk);
            } catch (Exception) { }
        }
    }
}
