/*
 * Supplies, through MEF export as TypeLocalization, the localized category name for "P" and
 * descriptions keyed by test type name. Both dictionaries are static, so every instance shares
 * them. The properties hand out those same dictionary objects, so any change a caller makes is
 * seen by all lookups.
 */
using Ralvevel.Frameworks.Relay;
using System.Collections.Generic;
using System.ComponentModel.Composition;
namespace Ralvevel.Library.P
{
    [Export(typeof(TypeLocalization))]
    class LibraryPTypeLocalization : TypeLocalization
    {
        public override Dictionary<string, LocalString> Category
        {
            get { return _Category; }
        }

        private static Dictionary<string, LocalString> _Category = new Dictionary<string, LocalString>
        {
            {"P", LocalString.Create("RP", "РМ")} 
        };

        public override Dictionary<string, LocalString> Description
        {
            get { return _Description; }
        }

        /// <summary>
        /// Each key is a test class name from this library, mapped to a shared LibraryLocalization
        /// string.
        /// </summary>
        private static Dictionary<string, LocalString> _Description = new Dictionary<string, LocalString>
        {
            {"PoperateTest", LibraryLocalization.P.Operate},
            {"PresetTest", LibraryLocalization.P.Reset},
            {"PIsamTest", LibraryLocalization.I.Sam},
            {"PPhiTest", LibraryLocalization.Phi.MCh},
            {"PresetInvTest", LibraryLocalization.P.ResetInv},
            {"PToperateTest", LibraryLocalization.T.Operate},
            {"PTreorTest", LibraryLocalization.T.Reor},
            {"PTresetTest", LibraryLocalization.T.Reset},
            {"PUsamTest", LibraryLocalization.U.Sam},
            {"PVibrTest", LibraryLocalization.P.Vibr}
        };
    }
}
