/*
 * Supplies localized texts for this library's Category and Description attribute keys, such as "I"
 * and "Group" on DefendGroupI. It does this through two static dictionaries and is exported via
 * MEF as a TypeLocalization.
 */
using Ralvevel.Frameworks.Relay;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Ralvevel.Library.I
{
    [Export(typeof(TypeLocalization))]
    public class LibraryITypeLocalization : TypeLocalization
    {
        private static Dictionary<string, LocalString> _Category = new Dictionary<string, LocalString>
        {
            { "I", LibraryLocalization.I.Group }
        };

        private static Dictionary<string, LocalString> _Description = new Dictionary<string, LocalString>
        {
            //Containers
            { "Group", LibraryLocalization.Common.Group },
            { "Defend", LibraryLocalization.Common.Defend },

            { "Ioperate", LibraryLocalization.I.Operate },
            { "Toperate", LibraryLocalization.T.Operate },

            { "Ireset", LibraryLocalization.I.Reset },
            { "Treset", LibraryLocalization.T.Reset },

            { "Graph", LibraryLocalization.I.Characteristic },
            { "ComplexGraph", LibraryLocalization.I.CharacteristicComplex },
            { "BlockFromContact", LibraryLocalization.Contact.Block },
        };

        /// <summary>
        /// Both properties return the shared static dictionaries, so a change made through any
        /// instance is seen by every instance.
        /// </summary>
        public override Dictionary<string, LocalString> Category { get { return _Category; } }
        public override Dictionary<string, LocalString> Description { get { return _Description; } }
    }
}
