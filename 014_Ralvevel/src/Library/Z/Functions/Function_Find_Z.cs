/*
 * Z.Find returns the farthest point at which a ray from the origin crosses the first figure of a
 * zone, or 0 when there is no crossing. The ray is a segment 1e6 long at the given angle in
 * degrees, so no reach beyond it can be found. Polygon figures are tested edge by edge using their
 * element intersection points. Mho figures are tested as a circle, and lens figures through their
 * first path's points.
 */
using System.Xml.Linq;
using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Formula.Functions;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using System;
using Ralvevel.Frameworks.Relay.Formula;
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Models.Xrio;
using System.Numerics;
using System.Windows;
using DalriRex.GraphView;

namespace Ralvevel.Library.Z.Functions
{
	[Export(typeof(Function))]
	public sealed class Function_Find_Z : Function<XrioData.Zone, double>
	{
		public Function_Find_Z() : base("Z.Find", LocalString.Create("Returns the reach of the zone along the angle", "Возвращает сопротивление срабатывания зоны по углу")) { }

		protected override IOut EvaluateGeneric(XrioData.Zone Zone, double angle)
		{
			double rz = 0;

			// Degrees become radians: an angle of 90 puts R1 at about (0, 1e6).
			Complex R1 = Complex.FromPolarCoordinates(1e6, angle * (Math.PI / 180));
			Point R2 = new Point(0, 0);
			Point R3 = new Point(R1.Real, R1.Imaginary);

			// A null zone, a zone with no figures, or a first figure with no elements returns 0.
			if (Zone != null && Zone.Count > 0 && Zone[0].ElemsList.Count > 0)
			{

				// The first element is used only by the mho branch.
				XrioData.Zone.Figure.Element item = Zone[0].ElemsList[0];
				Point Q1;
				Point Q2;
				int ret;
				Point intPoint;
				Complex res;

				if (Zone[0].ShapeMode == XrioData.Zone.Figure.FigureType.GENERICSHAPE.ToString())
				{
					foreach (XrioData.Zone.Figure.Element Element in Zone[0].ElemsList)
					{
						// Each edge runs from the intersection with the element behind to the one
						// with the next element, and an element lacking either point is skipped.
						if ((Element.IntersectionWithNextElem != null) && (Element.IntersectionWithBehindElem != null))
						{
							Q1 = (Point)Element.IntersectionWithBehindElem;
							Q2 = (Point)Element.IntersectionWithNextElem;
							ret = -1;
							intPoint = XrioFiguresManipulator.GetIntersectionPointOfTwoLines(R2, R3, Q1, Q2, out ret);

							// Only result code 2 counts as a crossing.
							if (ret == 2)
							{
								res = new Complex(intPoint.X, intPoint.Y);
								// Max keeps the farthest crossing over all edges.
								rz = Math.Max(res.Magnitude, rz);
							}
						}


					}
				}


				if (Zone[0].ShapeMode == XrioData.Zone.Figure.FigureType.MHOSHAPE.ToString())
				{
					// The circle spans from Offset to Reach along Angle: Reach 10 and Offset −2
					// give radius 6, with its centre 4 from the origin.
					float MHOSHAPE_R = (item.Reach - item.Offset) / 2f;
					Complex ZoneDM = Complex.FromPolarCoordinates(MHOSHAPE_R + item.Offset, item.Angle * (Math.PI / 180));

					// The ray's line sin·x − cos·y = 0, written relative to the circle centre.
					var inters = XrioFiguresManipulator.Intersections.RoundWithLine(MHOSHAPE_R, ZoneDM.Real, ZoneDM.Imaginary, R1.Imaginary, -R1.Real, R1.Imaginary * ZoneDM.Real - R1.Real * ZoneDM.Imaginary);


					// Every intersection point is measured and the farthest is kept.
					foreach (var rez in inters)
					{
						var pt = rez.Item1;
						// RoundWithLine has already moved the intersections back by the circle
						// centre.
						Complex resIntersection = new Complex(pt.X,rez.Item1.Y);
						rz = Math.Max(resIntersection.Magnitude, rz);
					}
				}

				if (Zone[0].ShapeMode == XrioData.Zone.Figure.FigureType.LENSTOMATOSHAPE.ToString())
				{
					// Consecutive points of the first path form the segments, so at least two
					// points are needed.
					if (Zone[0].myPathesCollection != null && Zone[0].myPathesCollection.Count > 0 && Zone[0].myPathesCollection[0].Count > 1)
						for (int i = 1; i < Zone[0].myPathesCollection[0].Count; i++)
						{
							Point p1 = new Point(Zone[0].myPathesCollection[0][i - 1].X, Zone[0].myPathesCollection[0][i - 1].Y);
							Point p2 = new Point(Zone[0].myPathesCollection[0][i].X, Zone[0].myPathesCollection[0][i].Y);


							ret = -1;
							intPoint = XrioFiguresManipulator.GetIntersectionPointOfTwoLines(R2, R3, p1, p2, out ret);

							if (ret == 2)
							{
								res = new Complex(intPoint.X, intPoint.Y);
								rz = Math.Max(res.Magnitude, rz);
							}
						}


				}
			}


			return new Out<double>(rz);
		}
	}
}
