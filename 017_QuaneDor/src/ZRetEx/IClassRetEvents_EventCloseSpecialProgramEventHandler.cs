/*
 * COM event delegate for closing a special program; its one string argument is marshalled as a
 * BSTR.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace ZRetEx
{
    [TypeIdentifier("e7c7fea4-f9a3-49ce-8d63-11dd52c6e24c", "ZRetEx.IClassRetEvents_EventCloseSpecialProgramEventHandler")]
    public delegate void IClassRetEvents_EventCloseSpecialProgramEventHandler([MarshalAs(UnmanagedType.BStr)]string str);
}
