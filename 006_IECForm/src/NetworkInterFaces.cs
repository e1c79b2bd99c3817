/*
 * Builds display names for network ports and joins them into one string for a warning window. A
 * name is "ETH" or "BR" plus a number, taken either from a type code and number or from one flat
 * index. The list and flag-array inputs are named one entry at a time, empty names are skipped,
 * and the rest are joined with Constants.InterfaceSpliter. When an exception occurs, each
 * GetInterfaces overload falls back to the name for port 0.
 */
using System;
using System.Collections.Generic;

namespace IECForm {
    public static class NetworkInterFaces {
        /// <summary>
        /// Получение имени порта
        /// </summary>
        /// <param name="type"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        public static string GetInterfaceName(byte type, byte num) {
            // Type 0 gives ETH and type 1 gives BR, so (1, 3) becomes "BR3". Any other type gives
            // an empty string, and callers treat that as "skip".
            if (type == 0)
                return "ETH" + num.ToString();
            else if (type == 1)
                return "BR" + num.ToString();
            else return string.Empty;
        }
        /// <summary>
        /// Получение строки имен портов для предупреждающего окна
        /// </summary>
        /// <param name="type"></param>
        /// <param name="interfaces"></param>
        /// <returns></returns>
        public static string GetInterfacesString(byte type, List<byte> interfaces) {
            try {
                string strFace;
                string strFaces = string.Empty;
                //отображение интерфейсов
                foreach (byte val in interfaces) {
                    strFace = GetInterfaceName(type, val);
                    // Names from unknown types are dropped, and the separator goes only between
                    // names, so the result never starts or ends with it.
                    if (strFace.Length > 0) {
                        if (strFaces.Length > 0) strFaces += Constants.InterfaceSpliter;
                        strFaces += strFace;
                    }
                }
                return strFaces;
            } catch (Exception) {
                // A null list, for example, ends up here as an empty string.
                return string.Empty;
            }
        }
        /// <summary>
        /// Получение строки имен портов для предупреждающего окна
        /// </summary>
        /// <param name="ethInterfaces"></param>
        /// <param name="brInterfaces"></param>
        /// <returns></returns>
        public static string GetInterfaces(List<byte> ethInterfaces, List<byte> brInterfaces) {
            try {
                // Sorting reorders the caller's own lists in place so that names come out in
                // ascending order.
                ethInterfaces.Sort();
                brInterfaces.Sort();
                string ethInt = GetInterfacesString(0, ethInterfaces);
                string brInt = GetInterfacesString(1, brInterfaces);
                //контроль на длину
                if (ethInt.Length > 0 && brInt.Length > 0) return ethInt + Constants.InterfaceSpliter + brInt;
                else if (ethInt.Length > 0) return ethInt;
                else if (brInt.Length > 0) return brInt;
                else return string.Empty;
            } catch (Exception) {
                // On any failure, such as a null list, this returns the type 0, number 0 name,
                // "ETH0", instead of an empty string.
                return GetInterfaceName(0, 0);
            }
        }
        /// <summary>
        /// Получение имени порта
        /// </summary>
        /// <param name="num">ETH1/ETH2/BR1/BR2/BR3</param>
        /// <returns></returns>
        public static string GetInterfaceName(byte num) {
            // An index at or above MaxNetworInterfaceNums gives an empty string.
            if (num > Constants.MaxNetworInterfaceNums - 1) return string.Empty;
            // Indexes 0–4 map to ETH0–ETH4. From 5 upward, 5 is subtracted for BR, so 6 gives
            // "BR1".
            if (num < 5) return "ETH" + num.ToString();
            else return "BR" + (num - 5).ToString();
        }
        /// <summary>
        /// Получение имен портов для предупреждающего окна
        /// </summary>
        /// <param name="interfaces">Массив значений интерфейсов, true/false</param>
        /// <returns></returns>
        public static string GetInterfaces(byte[] interfaces) {
            string strFace;
            string strFaces = string.Empty;
            try {
                // An array shorter than MaxNetworInterfaceNums throws on indexing, and the catch
                // below handles it.
                for (byte i = 0; i < Constants.MaxNetworInterfaceNums; i++) {
                    // A zero byte means the port is not selected, and any nonzero value includes
                    // it.
                    if (interfaces[i] == 0x0) continue;
                    //получение текста имени
                    strFace = GetInterfaceName(i);
                    if (strFace.Length > 0) {
                        if (strFaces.Length > 0) strFaces += Constants.InterfaceSpliter;
                        strFaces += strFace;
                    }
                }
                return strFaces;
            } catch (Exception) {
                return GetInterfaceName(0);
            }
        }
    }
}
