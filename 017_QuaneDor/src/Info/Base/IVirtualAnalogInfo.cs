/*
 * Extends an analog channel with a child count, a merge mode and a virtual kind; the generic form
 * also lists the child channels.
 */
using System.Collections.Generic;

namespace QuaneDor.Info.Base
{
    public interface IVirtualAnalogInfo : IAnalogInfo, IGuid
    {
        int Count { get; }
        AnalogDataUnionEnum Union { get; set; }
        VirtualTypeEnum VirtualType { get; set; }
    }

    public interface IVirtualAnalogInfo<T> : IVirtualAnalogInfo, IAnalogInfo, IGuid
    {
        IList<T> ChildChanels { get; }
    }
}
