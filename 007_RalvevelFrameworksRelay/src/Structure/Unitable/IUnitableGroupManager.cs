using Ralvevel.Frameworks.Relay.Globalization;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable
{
    /// <summary>
    /// Interface for adding functionality to group unit via display
    /// </summary>
    public interface IUnitableGroupManager: IUnitable
    {
        /// <summary>
        /// Refreshes the group state shown through this manager.
        /// </summary>
        void UpdateGroupManager();
    }
}
