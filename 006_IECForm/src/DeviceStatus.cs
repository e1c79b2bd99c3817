/*
 * Flag values for device states; each is a distinct bit, so they combine.
 */
using System;

namespace IECForm
{
    [Flags()]
    public enum DeviceStatus
    { 
        Ready       = 1,
        Assotiation = 2,
        ReciveRules = 4,
        Work        = 8
    }
}
