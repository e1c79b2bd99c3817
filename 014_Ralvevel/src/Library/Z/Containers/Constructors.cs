using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Library.Z.Containers
{
    public partial class DefendGroupZ
    {
        public DefendGroupZ(string id, LocalString description = null, LocalString descriptionExtended = null, bool? isEditableDefends = null)
            : base(id, description, descriptionExtended, isEditableDefends)
        { }
    }

    public partial class DefendZ
    {
        public DefendZ(string id, LocalString description = null, LocalString descriptionExtended = null, bool? isEditableTests = null)
            : base(id, description, descriptionExtended, isEditableTests)
        { }
    }

    public partial class DefendZ_Plain
    {
        /// <summary>
        /// The plain variant adds its tests itself, so they are not editable.
        /// </summary>
        public DefendZ_Plain(string id, LocalString description = null, LocalString descriptionExtended = null)
            : base(id, description, descriptionExtended, false)
        { }
    }
}
