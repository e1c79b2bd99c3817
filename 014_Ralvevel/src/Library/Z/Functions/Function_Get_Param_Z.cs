/*
 * Z.Get_Param maps a parameter name to a value from the first figure of a zone. The shape names
 * return booleans, and the other names return the figure's numeric properties as doubles. An
 * unknown name, a null zone or a zone with no figures returns a null string with an ObjectError.
 */
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Formula.Functions;
using Ralvevel.Frameworks.Relay.Models.Xrio;

namespace Ralvevel.Library.Z.Functions
{
	[Export(typeof(Function))]
	public sealed class Function_Get_Param_Z : Function<XrioData.Zone,string>
	{
		public Function_Get_Param_Z() : base("Z.Get_Param", LocalString.Create("Returns a parameter of the zone figure", "Возвращает параметр фигуры зоны")) { }

		protected override IOut EvaluateGeneric(XrioData.Zone Zone, string param)
		{
			if (Zone != null && Zone.Count > 0)
			{
				// Names are matched exactly, case-sensitively, and each compares ShapeMode with a
				// fixed text.
				if (param == "ellipse")
					return new Out<bool>(Zone[0].ShapeMode == "LENSTOMATOSHAPE");
				if (param == "round")
					return new Out<bool>(Zone[0].ShapeMode == "MHOSHAPE");
				if (param == "polygon")
					return new Out<bool>(Zone[0].ShapeMode == "GENERICSHAPE");
				if (param == "Z")
					return new Out<double>(Zone[0].Reach);
				if (param == "Ang")
					return new Out<double>(Zone[0].Angle);
				if (param == "Off")
					return new Out<double>(Zone[0].Offset);
				if (param == "Eks")
					return new Out<double>(Zone[0].RatioAB);

			}

			// This is reached both for a missing zone and for an unmatched name.
			return new Out<string>(null, new ObjectError(null, null, null, null));
		}
	}
}
