/*
 * COM event delegate for the AvaryXML event; its single string argument arrives marshalled as a
 * BSTR.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace ZRetEx
{
    [TypeIdentifier("e7c7fea4-f9a3-49ce-8d63-11dd52c6e24c", "ZRetEx.IClassRetEvents_EventAvaryXMLEventHandler")]
    public delegate void IClassRetEvents_EventAvaryXMLEventHandler([MarshalAs(UnmanagedType.BStr)]string str);
}
