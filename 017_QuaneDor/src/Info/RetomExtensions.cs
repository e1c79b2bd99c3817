/*
 * Extension methods let a Retom instance or a RetomTypeEnum value check a serial number and get
 * the valid serial-number bounds by passing the type to Retom's static methods. A null Retom never
 * reaches those methods: the validity check returns false and each bound returns -1.
 */
using QuaneDor.Info.Base;
namespace QuaneDor.Info
{
    public static class RetomExtensions
    {
        public static bool IsValidSN(this Retom retom, int checkedSN)
        {
            if (retom==null)
            {
                return false;
            }
            return Retom.IsValidSN(retom.Type, checkedSN);
        }
        /// <summary>
        /// This enum overload needs no null guard, because an enum is a value type and can't be
        /// null.
        /// </summary>
        public static bool IsValidSN(this RetomTypeEnum retom, int checkedSN)
        {
            return Retom.IsValidSN( retom, checkedSN);
        }
        public static int GetMinValidSN(this Retom retom)
        {
            if (retom==null)
            {
                return -1;
            }
            return Retom.GetMinValidSN(retom.Type);
        }
        public static int GetMinValidSN(this RetomTypeEnum retom)
        {
            return Retom.GetMinValidSN(retom);
        }
        public static int GetMaxValidSN(this Retom retom)
        {
            if (retom == null)
            {
                return -1;
            }
            return Retom.GetMaxValidSN(retom.Type);
        }
        public static int GetMaxValidSN(this RetomTypeEnum retom)
        {
            return Retom.GetMaxValidSN(retom);
        }
    }
}
