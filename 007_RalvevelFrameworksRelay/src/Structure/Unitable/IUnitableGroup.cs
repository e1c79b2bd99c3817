/*
 * A unitable group with active and first-active flags and a method that updates the group.
 */
using Ralvevel.Frameworks.Relay.Globalization;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable
{
    public interface IUnitableGroup : IUnitable
    {
        bool IsFirstActiveGroup { get; set; }
        bool IsActiveGroup { get; }
        void UpdateGroup();
    }
}
