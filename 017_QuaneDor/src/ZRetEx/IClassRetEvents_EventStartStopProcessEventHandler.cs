/*
 * COM event delegate for process start and stop, with a byte stop flag, a double time and a uint
 * of input contact states.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace ZRetEx
{
    [TypeIdentifier("e7c7fea4-f9a3-49ce-8d63-11dd52c6e24c", "ZRetEx.IClassRetEvents_EventStartStopPocessEventHandler")]
    public delegate void IClassRetEvents_EventStartStopPocessEventHandler(byte bProcessStop,double dTime,uint dwStateInContacts);
}
