/*
 * A unitable that also reports a debug information string.
 */
using System;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable
{
    public interface IUnitableDebug : IUnitable
    {
        String DebugInfo { get; }
    }
}
