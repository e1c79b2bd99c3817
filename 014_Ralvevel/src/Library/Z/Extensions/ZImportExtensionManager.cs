/*
 * Imports zones from an XRIO file stream into a DefendGroupZ node, replacing the defends it
 * already has. ImportData clears the group inside a Mode.Evaluate(false, ...) scope, reads the
 * zones by XPath and passes them through XrioFiguresManipulator. It then calls AddZone once per
 * zone, which creates a DefendZ and fills in its settings. XrioData.DontNotify is raised before
 * the read and lowered after the last zone is added.
 */
using System;
using System.IO;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;

using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Models.Ranges;
using Ralvevel.Library.Z.Containers;
using Ralvevel.Frameworks.Relay.Models.Tolerances;
using Ralvevel.Frameworks.Relay.Models.Xrio;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Specialized;
using Ralvevel.Frameworks.Relay.Collections.ObjectModel;

namespace Ralvevel.Library.Z.Extensions
{
	[Export(typeof(IStructureImportExtensionManager))]
	public class ZImportExtensionManager : FileImportExtensionManager
	{
		protected override void ImportData(Node context, FileStream stream)
		{
			// The context is expected to be a DefendGroupZ.
			var C = context as DefendGroupZ;
			C.Mode.Evaluate(false, () =>
			{
				// Clearing first makes an import replace the group's defends rather than append to
				// them.
				C.Defends.Clear();

				XrioData.DontNotify = true;
				var xrio = XrioReadFunctions.ReadZonesXpath(stream);
				xrio = XrioFiguresManipulator.FillElementsWithIntersection(xrio);
				// A null result or a missing zone list leaves the group empty.
				if ((xrio != null) && (xrio.ZonesList != null))
				{
					foreach (var z in xrio.ZonesList)
					{
						AddZone(ref C, z);
					}
				}

				XrioData.DontNotify = false;
			});
		}

		private void AddZone(ref DefendGroupZ C, XrioData.Zone Z)
		{
			var CL = new DefendZ();
			C.Defends.Add(CL);
			CL.GenerateDefault(true);

			// The new defend is read back as the last entry of Defends before its settings are
			// written.
			var ZoneRoot = C.Defends.Last() as DefendZ;
			ZoneRoot.Mode.Evaluate(true, () =>
			{

				// The name falls back to Id, then Label, only on an empty string: Name "" with Id
				// "Z1" gives "Z1".
				string Z_name = Z.Name;
				if (Z_name == "")
					Z_name = Z.Id;
				if (Z_name == "")
					Z_name = Z.Label;
				ZoneRoot.Description = Z_name;
				ZoneRoot.DescriptionExtended = Z.Label;
				ItemHelper.SetData(ZoneRoot.Settings["ON"] as BooleanUnit, Z.Active);
				ItemHelper.SetData(ZoneRoot.Settings["Toperate"] as NumericUnit, Z.TripTime);

				(ZoneRoot.Settings["dZ"] as ToleranceUnit).IsActive = true;
				var dZ_Unit = (ZoneRoot.Settings["dZ"] as ToleranceUnit);
				var dZ = new Tolerance();
				// dZ holds two items: flag true with a symmetrical range from ZTOLREL, and flag
				// false with one from ZTOLABS.
				var dZ_plus = new ToleranceItem(null, Range.Symmetrical(Z.ZTOLREL), true);
				dZ.Add(dZ_plus);
				var dZ_minus = new ToleranceItem(null, Range.Symmetrical(Z.ZTOLABS), false);
				dZ.Add(dZ_minus);
				ItemHelper.SetData(dZ_Unit, dZ);

				(ZoneRoot.Settings["dT"] as ToleranceUnit).IsActive = true;
				var dT_Unit = (ZoneRoot.Settings["dT"] as ToleranceUnit);
				var dT = new Tolerance();
				var dT_plus = new ToleranceItem(null, Range.Symmetrical(Z.TTOLREL), true);
				dT.Add(dT_plus);
				// Unlike dZ, the second dT item takes an asymmetric range from TTOLMINUS and
				// TTOLPLUS.
				var dT_minus = new ToleranceItem(null, Range.Normal(Z.TTOLMINUS, Z.TTOLPLUS), false);
				dT.Add(dT_minus);
				ItemHelper.SetData(dT_Unit, dT);

				// The whole zone object goes to the ZoneForm unit.
				ItemHelper.SetData((ZoneRoot.Settings["ZoneForm"] as ZoneFormUnit), Z);
			});

		}

		protected override bool IsDebugMode()
		{
			return true;
		}

	}
}
