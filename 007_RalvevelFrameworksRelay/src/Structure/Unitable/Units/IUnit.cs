/*
 * A modular unit that combines item value and formula behaviour with unitable behaviour. It adds
 * reset and reset-data commands, a flag for staying active on derived nodes, and a settable owning
 * group.
 */
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers;
using System.Windows.Input;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units
{
    /// <summary>
    /// Base interface for modular content component
    /// </summary>
    public interface IUnit : IItem, IUnitable
    {
        ICommand ResetCommand { get; }
        ICommand ResetDataCommand { get; }
        bool StayActiveOnDerived { get; set; }
        IUnitableGroup GroupOwner { get; set; }
    }
}
