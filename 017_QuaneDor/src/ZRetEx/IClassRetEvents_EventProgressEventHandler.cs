/*
 * COM event delegate for progress: a byte finish flag, then percent done, current time and
 * predicted process time as doubles.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace ZRetEx
{
    [TypeIdentifier("e7c7fea4-f9a3-49ce-8d63-11dd52c6e24c", "ZRetEx.IClassRetEvents_EventProgressEventHandler")]
    public delegate void IClassRetEvents_EventProgressEventHandler(byte bProcessFinish,double dPercentOfProgress,double dTimeCurrent,double dTimePrognosisOfProcess);
}
