/*
 * COM event delegate for Retom state changes, with a single string marshalled as a BSTR.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace ZRetEx
{
    [TypeIdentifier("e7c7fea4-f9a3-49ce-8d63-11dd52c6e24c", "ZRetEx.IClassRetEvents_EventStateRetomEventHandler")]
    public delegate void IClassRetEvents_EventStateRetomEventHandler([MarshalAs(UnmanagedType.BStr)]string str);
}
