namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract
{
    using Ralvevel.Frameworks.Relay.Models.Enums;

    public partial class EnumItemBaseUnit<T>
    {
        /// <summary>
        /// The items fill the limiter; data is the selected item.
        /// </summary>
        public EnumItemBaseUnit(string id, LocalString description = null, LocalString descriptionExtended = null, bool isActive = true, T data = default(T), T[] items = null)
            : base(id, description, descriptionExtended, isActive, data, items)
        { }
    }
}
