/*
 * Exports localized texts for the Z library types: the "Z" category and descriptions for the
 * group, defend and test keys, mapped to shared LibraryLocalization strings.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;

using Ralvevel.Frameworks.Relay;

namespace Ralvevel.Library.Z
{
	[Export(typeof(TypeLocalization))]
	public class LibraryZTypeLocalization : TypeLocalization
	{
		/// <summary>
		/// The dictionaries are static, so every instance returns the same objects, and any change
		/// made through a property is seen by all instances.
		/// </summary>
		static Dictionary<string, LocalString> _Category = new Dictionary<string, LocalString>()
		{
			{ "Z", LocalString.Create("RZ", "РС") },
		};
		public override Dictionary<string, LocalString> Category
		{ get { return _Category; } }

		/// <summary>
		/// Keys must match the type names that are looked up, and a missing key gets no description
		/// from this class.
		/// </summary>
		static Dictionary<string, LocalString> _Description = new Dictionary<string, LocalString>()
		{
			{ "Group",LibraryLocalization.Common.Group},
			{ "Defend",LibraryLocalization.Common.Defend},

			{ "Zoperate", LibraryLocalization.Z.OperateTest },
			{ "ZPhiTest", LibraryLocalization.Z.PhiTest },
			{ "ZToperateTest", LibraryLocalization.Z.TOperateTest },
			{ "ZoffTest", LibraryLocalization.Z.offTest },
			{ "ZItpTest", LibraryLocalization.Z.ItpTest },
			{ "ZGraphTest", LibraryLocalization.Z.GraphTest },
			{ "ZGraphFSideLine", LibraryLocalization.Z.GraphSideLineTest },
			{ "ZEksTest", LibraryLocalization.Z.EksTest },

		};
		public override Dictionary<string, LocalString> Description
		{ get { return _Description; } }
	}
}
