using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Library.Z.Extensions;

namespace Ralvevel.Library.Z.Containers
{
    public partial class DefendGroupZ
    {
        public DefendGroupZ(string id, LocalString description = null, LocalString descriptionExtended = null, bool? isEditableDefends = null)
            : base(id, description, descriptionExtended, isEditableDefends)
        {
            // The group's zones are imported from an XRIO file by the exported import manager,
            // found by its type name among NodeFactory.ImportManagers.
            ImportManagerNamespace = typeof(ZImportExtensionManager).FullName;
        }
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
