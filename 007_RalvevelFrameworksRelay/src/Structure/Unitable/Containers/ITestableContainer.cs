/*
 * A unitable container that exposes scheme templates, a scheme unit, a scheme manager and a test
 * manager.
 */
using Ralvevel.Frameworks.Relay.Models.Schemes;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers
{
    public interface ITestableContainer : IUnitable
    {
        SchemeGroup SchemeTemplates { get; }
        SchemeUnit Scheme { get; }
        SchemeManagerObject SchemeManager { get; }
        TestManagerBase TestManager { get; }
    }
}
