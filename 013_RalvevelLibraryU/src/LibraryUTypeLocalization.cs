/*
 * Supplies localized category and description names for the U library's types through a MEF export
 * of TypeLocalization. Both dictionaries are static, so every instance returns the same shared
 * objects.
 */
namespace Ralvevel.Library.U
{
    using Ralvevel.Frameworks.Relay;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;

    [Export(typeof (TypeLocalization))] internal class LibraryUTypeLocalization : TypeLocalization
    {
        /// <summary>
        /// The single category key is "U", localized in two languages through LocalString.Create.
        /// </summary>
        static Dictionary<string, LocalString> _Category = new Dictionary<string, LocalString>()
                                                               {
                                                                   { "U", LocalString.Create("RU", "РН") }
                                                               };

        /// <summary>
        /// The keys are test class names: the four tests that DefendUPlainBase adds, plus
        /// "UGraphTest".
        /// </summary>
        static Dictionary<string, LocalString> _Description = new Dictionary<string, LocalString>()
                                                                 {
                                                                     { "UGraphTest", LibraryLocalization.Characteristic.Base },
                                                                     { "UoperateTest", LibraryLocalization.U.Operate },
                                                                     { "UresetTest", LibraryLocalization.U.Reset },
                                                                     { "UToperateTest", LibraryLocalization.T.Operate },
                                                                     { "UTresetTest", LibraryLocalization.T.Reset }
                                                                 };

        /// <summary>
        /// Returns the static dictionary itself rather than a copy, so changes made through one
        /// instance are seen through every instance.
        /// </summary>
        public override Dictionary<string, LocalString> Category
        {
            get { return _Category; }
        }

        public override Dictionary<string, LocalString> Description
        {
            get { return _Description; }
        }
    }
}
