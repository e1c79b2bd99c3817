/*
 * Gives any implementing object a read-only Guid identity.
 */
using System;

namespace QuaneDor.Info.Base
{
    public interface IGuid
    {
        Guid GUID { get; }
    }
}
