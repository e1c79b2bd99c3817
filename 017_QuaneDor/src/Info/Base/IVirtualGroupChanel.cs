/*
 * Requires only a settable name for a virtual group channel.
 */
using System;

namespace QuaneDor.Info.Base
{
    public interface IVirtualGroupChanel
    {
        String Name { get; set; }
    }
}
