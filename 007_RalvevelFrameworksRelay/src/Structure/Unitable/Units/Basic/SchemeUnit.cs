namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic
{
    using Ralvevel.Frameworks.Relay.Models.Schemes;

    public partial class SchemeUnit
    {
        /// <summary>
        /// Without items the list holds the empty scheme ("-"), which is also the default value.
        /// </summary>
        public SchemeUnit(string id, LocalString description = null, LocalString descriptionExtended = null, bool isActive = true, SchemeItem data = null, SchemeItem[] items = null)
            : base(id, description ?? BaseLocalization.Unit.Scheme(), descriptionExtended, isActive, data ?? SchemeItem.Empty(), items ?? new[] { SchemeItem.Empty() })
        {
        }
    }
}
