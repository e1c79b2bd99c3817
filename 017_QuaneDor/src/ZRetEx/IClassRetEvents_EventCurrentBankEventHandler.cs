/*
 * COM event delegate reporting the current bank as a single int, liBank.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace ZRetEx
{
   [TypeIdentifier("e7c7fea4-f9a3-49ce-8d63-11dd52c6e24c", "ZRetEx.IClassRetEvents_EventCurrentBankEventHandler")]
   public delegate void IClassRetEvents_EventCurrentBankEventHandler(int liBank);
}
