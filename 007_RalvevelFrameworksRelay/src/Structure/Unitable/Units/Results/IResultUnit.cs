/*
 * A result unit with markup container behaviour, a generated id, and a command that clears its
 * result.
 */
using Ralvevel.Frameworks.Relay.Models.Results;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Markup;
using System.Windows.Input;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results
{
    public interface IResultUnit: IUnit, IUnitableMarkupContainer
    {
        string GeneratedId { get; }
        ICommand ClearResultCommand { get; }
    }
}
