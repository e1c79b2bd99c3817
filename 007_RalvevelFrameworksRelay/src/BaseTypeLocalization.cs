/*
 * Supplies a MEF-exported TypeLocalization whose Category map is empty and whose Description map
 * gives localized text for four keys. Both maps are static, so every instance returns the same two
 * dictionaries.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay
{
    [Export(typeof(TypeLocalization))]
    public class BaseTypeLocalization : TypeLocalization
    {
        private static Dictionary<string, LocalString> _Category = new Dictionary<string, LocalString>();

        /// <summary>
        /// Built once, when the type is first initialized; each key maps to a LocalString produced
        /// by the BaseLocalization helpers.
        /// </summary>
        private static Dictionary<string, LocalString> _Description = new Dictionary<string, LocalString>()
            {
                { "Terminal", BaseLocalization.Relay.Terminal() },
                { "Group", BaseLocalization.Relay.DefendGroup() },
                { "Defend", BaseLocalization.Relay.Defend() },
                { "Test", BaseLocalization.Tests.Base() }
            };

        public BaseTypeLocalization()
        {
        }

        public override Dictionary<string, LocalString> Category
        {
            get
            {
                // Returns the shared static instance, so a caller that adds or removes entries
                // changes what every other BaseTypeLocalization returns.
                return _Category;
            }
        }

        public override Dictionary<string, LocalString> Description
        {
            get
            {
                return _Description;
            }
        }
    }
}
