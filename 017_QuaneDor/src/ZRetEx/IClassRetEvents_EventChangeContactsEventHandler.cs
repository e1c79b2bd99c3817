/*
 * COM event delegate for input-contact changes, passing a short group number and a 64-bit ulong
 * bit field.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace ZRetEx
{
    [TypeIdentifier("e7c7fea4-f9a3-49ce-8d63-11dd52c6e24c", "ZRetEx.IClassRetEvents_EventChangeContactsEventHandler")]
    public delegate void IClassRetEvents_EventChangeContactsEventHandler(short nGroup,ulong dwBinaryInput);
}
