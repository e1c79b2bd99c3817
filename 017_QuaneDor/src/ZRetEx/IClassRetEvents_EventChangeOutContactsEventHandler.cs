/*
 * Counterpart for output contacts: a short group number plus a 64-bit ulong holding the output
 * bits.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace ZRetEx
{
    [TypeIdentifier("e7c7fea4-f9a3-49ce-8d63-11dd52c6e24c", "ZRetEx.IClassRetEvents_EventChangeOutContactsEventHandler")]
    public delegate void IClassRetEvents_EventChangeOutContactsEventHandler(short nGroup,ulong dwBinaryOutput);
}
