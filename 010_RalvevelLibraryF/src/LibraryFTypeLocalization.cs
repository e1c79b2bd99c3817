/*
 * Supplies, through a MEF export, localized names for the "F" category and for the four F test
 * types. The keys must equal the Category attribute value and the test class names to be matched.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Ralvevel.Library.F
{
    [Export(typeof(Frameworks.Relay.TypeLocalization))]
    class LibraryFTypeLocalization : Frameworks.Relay.TypeLocalization
    {
        public override Dictionary<string, LocalString> Category { get { return _Category; } }

        /// <summary>
        /// Static, so every instance returns the same dictionary; the "F" key matches the Category
        /// attribute on DefendF and DefendGroupF.
        /// </summary>
        static Dictionary<string, LocalString> _Category = new Dictionary<string, LocalString>()
        {
            { "F", LocalString.Create("RF", "РЧ") }
        };

        public override Dictionary<string, LocalString> Description { get { return _Description; } }

        /// <summary>
        /// Keys are the test class names; the two timing tests reuse the generic time operate and
        /// reset strings.
        /// </summary>
        static Dictionary<string, LocalString> _Description = new Dictionary<string, LocalString>()
        {
            { "FoperateTest", LibraryLocalization.F.Operate },
            { "FresetTest", LibraryLocalization.F.Reset },
            { "FToperateTest", LibraryLocalization.T.Operate },
            { "FTresetTest", LibraryLocalization.T.Reset },
        };
    }
}
