/*
 * Turns the element lists and parameters of relay zone figures into chart geometry: polygon or arc
 * contours, circles, ellipses, perpendicular test lines and tolerance bands.
 * FillElementsWithIntersection and FillZoneLinesIntersections pick a builder from each figure's
 * ShapeMode; every builder fills chart slot 0 and then calls FillGraphikFromTestPoints and
 * FillFIgureTolerance. A figure's chart collection uses fixed slots: 0 for the main contour, 1 and
 * 2 for the inner and outer tolerance contours, and 3 for test lines. The builders turn chart
 * updates off while they add points and turn them back on at the end. The nested Intersections
 * class finds where arcs meet their neighbours, as angles around the arc centre, and uses them to
 * trim each arc.
 */
using System;


using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

using System.Collections.Generic;

using System.Xml.Linq;
using System.Linq;
using System.Numerics;

using DalriRex.GraphView;
using Ralvevel.Frameworks.Relay.Models.Xrio;
using Ralvevel.Library.Z.Functions;
using Ralvevel.Frameworks.Relay.Collections.ObjectModel;
using Ralvevel.Frameworks.Relay.Models.Ranges;
using Ralvevel.Library.Z.Models.Xrio.Geometry;
using Ret_LibraryZ.ObjectsMethodeExpanders;

namespace Ralvevel.Frameworks.Relay.Models.Xrio
{
    public class XrioFiguresManipulator
    {
        /// <summary>
        /// Shared by every call through GetRangeDelta, which evaluates it for a figure's parent
        /// zone at the figure's angle to find the base value the tolerance band is built around.
        /// </summary>
        private static Function_Find_Z func = new Function_Find_Z();
        /// <summary>
        /// Rebuilds the test-line chart in slot 3, with one segment per stored test point running
        /// from the point to its VektorEnd. It turns chart updates back on when it ends, even when
        /// a caller such as FillGenericShape turned them off earlier.
        /// </summary>
        static public void FillGraphikFromTestPoints(XrioData.Zone.Figure figure )
        {
            // Pads with empty charts so the test chart lands at index 3 and slots 0 to 2 stay free
            // for the contour and the two tolerance contours.
            while (figure.myPathesCollection.Count < 3)
            {
                figure.myPathesCollection.Add(new Chart());
            }

            figure.myPathesCollection.setDisableUpdateCharts();
            Chart chartPoints = new Chart {
                ChartType = SettingsModel.Type.Mixed,
                Color = new SolidColorBrush(Colors.Green),
                Name = "Характеристики поиска"
            };
            // After the padding the count is at least 3, so a count of exactly 3 means slot 3 is
            // appended; otherwise the old slot 3 is replaced and its points are dropped.
            if (figure.myPathesCollection.Count < 4)
            {
                figure.myPathesCollection.Add(chartPoints);
            }
            else
            {
                figure.myPathesCollection[3] = chartPoints;
            }
            foreach (XrioData.Zone.Figure.VektorElem testelement in figure.TestPoints)
            {
                chartPoints.Add(new LineEx(testelement.X, testelement.Y, testelement.VektorEnd.X, testelement.VektorEnd.Y));
            }
            figure.myPathesCollection.setEnableUpdateCharts();
        }


        /// <summary>
        /// Stores the selected chart object on the figure and derives the controlling start and end
        /// vectors from it. The type checks use exact GetType equality, so a LineEx is handled only
        /// by the line branch, even though LineEx values are also stored in PointEx variables
        /// elsewhere.
        /// </summary>
        static public void AddLineElementToCharts(object lex, XrioData.Zone.Figure figure)
        {
            figure.myPathesCollection.setDisableUpdateCharts();
            // The test chart is appended only when exactly three charts exist. With fewer charts,
            // no slot 3 is created here.
            if (figure.myPathesCollection.Count == 3) {
                Chart chartPoints = new Chart {
                    ChartType = SettingsModel.Type.Mixed,
                    Color = new SolidColorBrush(Colors.Green),
                    Name = "Характеристики поиска"
                };
                figure.myPathesCollection.Add(chartPoints);
            }
            figure.Lex = lex;
            // Both vectors are reset before the type checks, so an object that is neither LineEx
            // nor PointEx leaves ControllingPoint null and the end vector at the origin.
            figure.ControllingPoint = null;
            figure.ControllingPointEnd = new XrioData.Zone.Figure.VektorElem(new Point(), "+Z");
            if (lex.GetType() == typeof(LineEx)) {
                LineEx line = (LineEx)lex;
                Point p1 = new Point(line.X1, line.Y1);
                Point p2 = new Point(line.X2, line.Y2);
                figure.ControllingPoint = new XrioData.Zone.Figure.VektorElem(p1, "+Z");
                // Only the line case overwrites TestingType with an empty string. A point
                // selection keeps whatever the VektorElem constructor gave it.
                figure.ControllingPoint.TestingType = "";
                figure.ControllingPointEnd = new XrioData.Zone.Figure.VektorElem(p2, "+Z");
            }
            if (lex.GetType() == typeof(PointEx)) {
                PointEx point = (PointEx)lex;
                Point p = new Point(point.X, point.Y);
                figure.ControllingPoint = new XrioData.Zone.Figure.VektorElem(p, "+Z");
            }
            figure.myPathesCollection.setEnableUpdateCharts();
        }

        /// <summary>
        /// Links each zone back to the data object before building its figures, then returns the
        /// same instance it was given, changed in place. FromXML is left false here, so every
        /// generic shape gets freshly computed test lines and a recomputed ZTOLABS.
        /// </summary>
        static public XrioData FillElementsWithIntersection(XrioData InputData)
        {
            foreach (XrioData.Zone zone in InputData.ZonesList) {
                zone.Parent = InputData;
                FillZoneLinesIntersections(zone);
            }
            return InputData;
        }

        static public void ChangeSimplePointInSimpleFigureOfZone()
        {

        }
        /// <summary>
        /// Builds a polygon or arc contour from ElemsList. The steps are: convert polar reference
        /// points, link every element to its cyclic neighbours, intersect adjacent lines, trim
        /// arcs, share the corner points, create perpendicular test lines, then draw and close the
        /// contour and add tolerance contours. An empty ElemsList changes nothing. FromXML keeps
        /// the stored test points and the stored ZTOLABS instead of regenerating them.
        /// </summary>
        static public void FillGenericShape(XrioData.Zone.Figure figure, bool FromXML =false)
        {
            if (figure.ElemsList.Count > 0)
            {
                // The collection is created on demand and keeps proportional scaling.
                if (figure.myPathesCollection == null)
                {
                    figure.myPathesCollection = new Charts {
                        SaveProportioanal = true
                    };
                }
                
                figure.myPathesCollection.setDisableUpdateCharts();

                Chart chartMain = new Chart {
                    ChartType = SettingsModel.Type.Mixed,
                    Color = new SolidColorBrush(Colors.Gray),
                    CounturType = 0,
                    Name = "Контур многоугольника"
                };

                // Slot 0 is replaced rather than cleared, so points left over from an earlier
                // build do not survive.
                if (figure.myPathesCollection.Count > 0)
                {
                    figure.myPathesCollection[0] = chartMain;
                }
                else
                {
                    figure.myPathesCollection.Add(chartMain);
                }
                Complex c;
                foreach (XrioData.Zone.Figure.Element el in figure.ElemsList)
                {
                    // All polar reference points are converted in a separate pass first, because
                    // the neighbour intersections below read RefPointR and RefPointX of other
                    // elements. For example, magnitude 10 at 90° becomes R≈0, X=10.
                    if(el.Polar)
                    {
                        c = Complex.FromPolarCoordinates(el.RefPointMag,el.RefPointAngle*Math.PI / 180);
                        el.RefPointR = (float)c.Real;
                        el.RefPointX = (float)c.Imaginary;
                    }
                }
                bool HaveArc = false;
                foreach (XrioData.Zone.Figure.Element el in figure.ElemsList)
                {
                    
                    // The indices wrap around the list. With 4 elements, index 3 gets next 0 and
                    // index 0 gets previous 3; a single element becomes its own next and previous.
                    // IndexOf returns the first match, so an element object listed twice gets the
                    // neighbours of its first position.
                    int indexof = figure.ElemsList.IndexOf(el),
                        nextindexof = indexof,
                        predIndexof = indexof;
                    if (nextindexof == figure.ElemsList.Count - 1)
                    {
                        nextindexof = 0;
                    }
                    else
                    {
                        nextindexof++;
                    }

                    if (predIndexof == 0)
                    {
                        predIndexof = figure.ElemsList.Count - 1;
                    }
                    else
                    {
                        predIndexof--;
                    }

                    el.NextElement = figure.ElemsList.ElementAt(nextindexof); ;
                    el.PredElement = figure.ElemsList.ElementAt(predIndexof);
                    el.ParentFigure = figure;

                    // Only line-to-line corners are computed here. A corner between a line and an
                    // arc is written into the line's intersection fields by FixArc, through
                    // ArcWithLine.
                    if (el.ElemType == XrioData.Zone.Figure.Element.Type.Line && el.NextElement.ElemType == XrioData.Zone.Figure.Element.Type.Line)
                    {
                        el.IntersectionWithNextElem = (PointEx)FindIntersection(el);
                    }
                    // FixArc reads both neighbours, so it depends on the links set just above in
                    // this same iteration. The neighbours' reference points are already Cartesian
                    // from the first pass.
                    if(el.ElemType == XrioData.Zone.Figure.Element.Type.Arc)
                    {
                        Intersections.FixArc(el);
                        HaveArc = true;
                    }
                }
                // A contour with no arcs is drawn as a plain polyline rather than as mixed
                // segments.
                if (!HaveArc)
                {
                    chartMain.ChartType = SettingsModel.Type.Lines;
                }

                // This pass makes every element's backward corner equal its predecessor's forward
                // corner. The test lines for an element are built in the same iteration, after
                // both of its corners are set.
                foreach (XrioData.Zone.Figure.Element el in figure.ElemsList)
                {
                    el.NextElement.IntersectionWithBehindElem = el.IntersectionWithNextElem;
                    el.IntersectionWithBehindElem = el.PredElement.IntersectionWithNextElem;
                    Create90RotAutoTestLine(el, FromXML);
                }
                // Runs before the loop below because AddTestLinesToViewAndData does nothing unless
                // slot 3 exists, and this call guarantees it.
                FillGraphikFromTestPoints(figure);
                // Outside XML loading, the old test points and the slot 3 segments drawn from them
                // are discarded, so slot 3 is refilled only with the lines added below.
                if (!FromXML)
                {
                    figure.TestPoints.Clear();
                }

                if (!FromXML)
                {
                    if (figure.myPathesCollection.Count > 3)
                    {
                        figure.myPathesCollection[3].Clear();
                    }
                }

                foreach (XrioData.Zone.Figure.Element el in figure.ElemsList)
                {
                    // Only lines with both corners contribute. With arcs present, each line is
                    // drawn as its own segment between its two corners; without arcs, consecutive
                    // lines share corners, so only each line's forward corner is added as a
                    // polygon vertex.
                    if (el.ElemType == XrioData.Zone.Figure.Element.Type.Line 
                        && el.IntersectionWithNextElem!=null && el.IntersectionWithBehindElem!=null)
                    {
                        PointEx point = new PointEx();
                        if (HaveArc)
                        {
                            point = new LineEx(
                                el.IntersectionWithBehindElem.X, 
                                el.IntersectionWithBehindElem.Y,
                                el.IntersectionWithNextElem.X,
                                el.IntersectionWithNextElem.Y);
                        }
                        else
                        {
                            point = new PointEx(el.IntersectionWithNextElem.X, el.IntersectionWithNextElem.Y);
                            if (!FromXML)
                            {
                                AddTestLinesToViewAndData(el);
                            }
                        }
                        chartMain.Add(point);
                    }
                    // An arc is drawn around its reference point with the trimmed angles from
                    // FixArc. These are in radians, and when trimming finds no candidates they
                    // default to the full circle from 0 to 2π.
                    if (el.ElemType == XrioData.Zone.Figure.Element.Type.Arc )
                    {
                        CircleEx arcPoint = new CircleEx();
                        arcPoint.X = el.RefPointR;
                        arcPoint.Y = el.RefPointX;
                        arcPoint.StartAngle = el.OptStartAngle;
                        arcPoint.EndAngle = el.OptEndAngle;
                        arcPoint.Radius = el.Radius;
                        chartMain.Add(arcPoint);
                    }
                }
                // Appending the first entry again closes the contour. FillFIgureTolerance removes
                // this closing entry before it offsets the shape.
                chartMain.Add(chartMain[0]);
                figure.myPathesCollection.DeepCalculateMaximum();
                FillFIgureTolerance(figure);
            }
        }

        /// <summary>
        /// Rebuilds the test lines from the corners already stored, without computing any
        /// intersection again. Only lines with Proverka set get new test lines. Because FromXML is
        /// left false, ZTOLABS is recomputed and written back to the zone, and slot 3 is refilled
        /// only when it already exists.
        /// </summary>
        public static void RefreshTestPoints(XrioData.Zone.Figure figure)
        {
            foreach (XrioData.Zone.Figure.Element el in figure.ElemsList)
            {
                el.NextElement.IntersectionWithBehindElem = el.IntersectionWithNextElem;
                el.IntersectionWithBehindElem = el.PredElement.IntersectionWithNextElem;
                Create90RotAutoTestLine(el);
            }
            figure.TestPoints.Clear();
            if (figure.myPathesCollection.Count > 3)
            {
                figure.myPathesCollection[3].Clear();
            }
            foreach (XrioData.Zone.Figure.Element el in figure.ElemsList)
            {
                if (el.ElemType == XrioData.Zone.Figure.Element.Type.Line && el.Proverka==true)
                {
                    AddTestLinesToViewAndData(el);
                }
            }
        }

        /// <summary>
        /// Draws an element's two perpendicular test lines into slot 3 and records each one as a
        /// test vector belonging to the figure. Nothing happens when slot 3 does not exist. Each
        /// vector runs from the line's IntersectionWithNextElem (p − C in FillLine) to its
        /// IntersectionWithBehindElem (p + C), which is the edge angle plus 90°.
        /// </summary>
        public static void AddTestLinesToViewAndData(XrioData.Zone.Figure.Element elem)
        {
            XrioData.Zone.Figure figure = elem.ParentFigure;
            if (figure.myPathesCollection.Count > 3)
            {
                LineEx firstLine = new LineEx(
                    elem.FirstInterLine.IntersectionWithNextElem.X,
                    elem.FirstInterLine.IntersectionWithNextElem.Y,
                    elem.FirstInterLine.IntersectionWithBehindElem.X,
                    elem.FirstInterLine.IntersectionWithBehindElem.Y
                    );
                figure.myPathesCollection[3].Add(firstLine);
                

                LineEx secondLine = new LineEx(
                    elem.SecondInterLine.IntersectionWithNextElem.X,
                    elem.SecondInterLine.IntersectionWithNextElem.Y,
                    elem.SecondInterLine.IntersectionWithBehindElem.X,
                    elem.SecondInterLine.IntersectionWithBehindElem.Y
                    );
                figure.myPathesCollection[3].Add(secondLine);

                if (elem.FirstInterLine != null)
                {
                    XrioData.Zone.Figure.VektorElem A = new XrioData.Zone.Figure.VektorElem(new Point(firstLine.X1,firstLine.Y1), "+Z");
                    A.Elemlabel = elem;
                    A.VektorEnd = new XrioData.Zone.Figure.VektorElem(new Point(firstLine.X2, firstLine.Y2), "+Z");
                    A.ParentFigure = figure;
                    figure.TestPoints.Add(A);
                }
                if (elem.SecondInterLine != null)
                {
                    XrioData.Zone.Figure.VektorElem B = new XrioData.Zone.Figure.VektorElem(new Point(secondLine.X1, secondLine.Y1), "+Z");
                    B.Elemlabel = elem;
                    B.VektorEnd = new XrioData.Zone.Figure.VektorElem(new Point(secondLine.X2, secondLine.Y2), "+Z");
                    B.ParentFigure = figure;
                    figure.TestPoints.Add(B);
                }
            }
        }


        /// <summary>
        /// Builds two test lines perpendicular to an edge, placed 10% in from each of its corners,
        /// each 4·deltaR long and centred on the edge. Example: backward corner (0,0), forward
        /// corner (10,0), angle 0 and deltaR 0.5 give crossing points (1,0) and (9,0), with
        /// C=(0,1), so the first line runs from (1,-1) to (1,1).
        /// </summary>
        static public void Create90RotAutoTestLine(XrioData.Zone.Figure.Element el , bool FromXML=false)
        {
            Range absRange = GetRangeDelta(el.ParentFigure);

            // From XML, the zone's stored ZTOLABS is used. Otherwise it is replaced by the
            // tolerance range maximum, which changes the value for every figure in that zone.
            double deltaR = el.ParentFigure.Parent.ZTOLABS;
            if (!FromXML)
            {
                deltaR = el.ParentFigure.Parent.ZTOLABS = absRange.Max;
            }

            Complex C;
            // An element missing either corner keeps whatever test lines it already had.
            if (el.IntersectionWithBehindElem != null && el.IntersectionWithNextElem != null)
            {
                Point p, r;

                double difXErr = el.IntersectionWithBehindElem.X - el.IntersectionWithNextElem.X;
                double difYErr = el.IntersectionWithBehindElem.Y - el.IntersectionWithNextElem.Y;
                
                p = new Point(
                    el.IntersectionWithBehindElem.X - 0.1 * difXErr,
                    el.IntersectionWithBehindElem.Y - 0.1 * difYErr);

                

                r = new Point(
                    el.IntersectionWithNextElem.X + 0.1 * difXErr,
                    el.IntersectionWithNextElem.Y + 0.1 * difYErr);

                C = Complex.FromPolarCoordinates(2 * deltaR, (el.Angle + 90) * Math.PI / 180);

                XrioData.Zone.Figure.Element linFirst = new XrioData.Zone.Figure.Element();
                linFirst.ElemType = XrioData.Zone.Figure.Element.Type.Line;
                XrioData.Zone.Figure.Element linSecond = new XrioData.Zone.Figure.Element();
                linSecond.ElemType = XrioData.Zone.Figure.Element.Type.Line;
                FillLine(ref linFirst, p, C);
                FillLine(ref linSecond, r, C);

                el.FirstInterLine = linFirst;
                el.SecondInterLine = linSecond;
            }
        }

        /// <summary>
        /// Uses an Element only as a two-point carrier: the backward slot gets p + C and the
        /// forward slot gets p − C, so the segment is centred on p and is twice |C| long.
        /// </summary>
        static public void FillLine(ref XrioData.Zone.Figure.Element line , Point p , Complex C)
        {
            line.ElemType = XrioData.Zone.Figure.Element.Type.Line;
            Point tocsRotRithg = new Point(p.X+ C.Real, p.Y + C.Imaginary);
            Point tocsRotLeft = new Point(p.X - C.Real, p.Y - C.Imaginary);
            line.IntersectionWithBehindElem = (PointEx)tocsRotRithg;
            line.IntersectionWithNextElem = (PointEx)tocsRotLeft;
        }
        
        /// <summary>
        /// A mho circle whose diameter lies along Angle between Offset and Reach. Example: reach
        /// 10, offset 2 and angle 90° give radius 4 and centre magnitude 6, so the centre is at
        /// (0,6) and the circle spans 2 to 10 on that axis. The element's values are copied onto
        /// the parent figure first. When reach is not greater than offset, nothing is drawn.
        /// </summary>
        static public void FillMhoShape(XrioData.Zone.Figure.Element element)
        {
            if (element.Reach > element.Offset)
            {
                float Radius = (element.Reach - element.Offset) / 2;
                Complex c = Complex.FromPolarCoordinates(Radius+element.Offset, element.Angle * Math.PI / 180);
                element.ParentFigure.Offset = element.Offset;
                element.ParentFigure.RatioAB = element.RatioAB;
                element.ParentFigure.Reach = element.Reach;
                element.ParentFigure.Angle = element.Angle;
                FillDetailMhoShape(Radius, c, element.ParentFigure);
            }
        }
        /// <summary>
        /// Samples the circle every 5° from 0° to 360° inclusive, which gives 73 points with the
        /// last equal to the first, so the polyline closes itself. Stored test points are cleared,
        /// so slot 3 is rebuilt empty before the tolerance contours are added.
        /// </summary>
        static private void FillDetailMhoShape(float Radius, Complex c, XrioData.Zone.Figure figure)
        {
            if (figure != null)
            {
                if (figure.myPathesCollection == null)
                {
                    figure.myPathesCollection = new Charts { SaveProportioanal = true };
                }
                
                figure.myPathesCollection.setDisableUpdateCharts();

                Chart chartMain = new Chart {
                    ChartType = SettingsModel.Type.Lines,
                    Color = new SolidColorBrush(Colors.Gray),
                    CounturType = 0,
                    Name = "Контур окружности"
                };

                if (figure.myPathesCollection.Count > 0)
                {
                    figure.myPathesCollection[0] = chartMain;
                }
                else
                {
                    figure.myPathesCollection.Add(chartMain);
                }
                PointEx pInter = null;
                for (int i = 0; i < 361; i += 5)
                {
                    Complex C = Complex.FromPolarCoordinates(Radius, i * Math.PI / 180);
                    pInter = new PointEx(c.Real+C.Real, c.Imaginary+C.Imaginary);
                    chartMain.Add(pInter);
                }
                // A figure with no elements gets one Round element seeded from the figure's
                // values. Existing elements are not updated from the figure.
                if (figure.ElemsList.Count() == 0)
                {
                    figure.ElemsList.Add(new XrioData.Zone.Figure.Element());
                    XrioData.Zone.Figure.Element el = figure.ElemsList.First();
                    el.Reach = figure.Reach;
                    el.Offset = figure.Offset;
                    el.Angle = figure.Angle;
                    el.RatioAB = figure.RatioAB;
                    el.ElemType = XrioData.Zone.Figure.Element.Type.Round;
                    el.ParentFigure = figure;
                }
                figure.TestPoints.Clear();
                FillGraphikFromTestPoints(figure);
                FillFIgureTolerance(figure);
            }
        }
       
        /// <summary>
        /// Same geometry as the element overload, but it uses the figure's own values and copies
        /// nothing.
        /// </summary>
        static public void FillMhoShape(XrioData.Zone.Figure figure)
        {
            if (figure.Reach > figure.Offset)
            {
                float Radius = (figure.Reach - figure.Offset) / 2;
                Complex c = Complex.FromPolarCoordinates(Radius + figure.Offset, figure.Angle * Math.PI / 180);
                FillDetailMhoShape(Radius,c,figure);
            }
        }
        /// <summary>
        /// Draws an ellipse with semi-axis A along the figure's angle and semi-axis B across it,
        /// centred at c. Each sample is scaled, then rotated by adding the figure angle to its
        /// phase, then shifted. Example: A=4, B=2 and angle 90° turn the 0° sample (4,0) into
        /// (0,4)+c. The sample count, test-point reset and seeding of an empty element list match
        /// the mho builder.
        /// </summary>
        static private void FillLensTomatoDetails(float A,float B,Complex c,XrioData.Zone.Figure figure)
        {
            if (figure.myPathesCollection == null)
            {
                figure.myPathesCollection = new Charts {
                    SaveProportioanal = true
                };
            }
            
            figure.myPathesCollection.setDisableUpdateCharts();

            Chart chartMain = new Chart {
                ChartType = SettingsModel.Type.Lines,
                Color = new SolidColorBrush(Colors.Gray),
                CounturType = 0,
                Name = "Контур эллипса"
            };

            if (figure.myPathesCollection.Count > 0)
            {
                figure.myPathesCollection[0] = chartMain;
            }
            else
            {
                figure.myPathesCollection.Add(chartMain);
            }
            PointEx pInter = null;
            Complex compAngle = Complex.FromPolarCoordinates(1, figure.Angle * Math.PI / 180);
            for (int i = 0; i < 361; i += 5)
            {
                Complex t = Complex.FromPolarCoordinates(1, i * Math.PI / 180);
                double xr = A * t.Real;
                double yr = B * t.Imaginary;
                Complex pointEllipse = new Complex(xr, yr);
                pointEllipse = Complex.FromPolarCoordinates(pointEllipse.Magnitude,pointEllipse.Phase + compAngle.Phase);
                pInter = new PointEx(c.Real + pointEllipse.Real, c.Imaginary + pointEllipse.Imaginary);
                chartMain.Add(pInter);
            }
            if (figure.ElemsList.Count() == 0)
            {
                figure.ElemsList.Add(new XrioData.Zone.Figure.Element());
                XrioData.Zone.Figure.Element el = figure.ElemsList.First();
                el.Reach = figure.Reach;
                el.Offset = figure.Offset;
                el.Angle = figure.Angle;
                el.RatioAB = figure.RatioAB;
                el.ElemType = XrioData.Zone.Figure.Element.Type.ArcEllipse;
                el.ParentFigure = figure;
            }
            figure.TestPoints.Clear();
            FillGraphikFromTestPoints(figure);
            FillFIgureTolerance(figure);
        }
        /// <summary>
        /// Uses the same centre as the mho circle, with semi-axis B equal to the radius times
        /// RatioAB. Example: reach 10, offset 2 and ratio 0.5 give A=4, B=2 and a centre at
        /// magnitude 6 along the angle. Nothing is drawn when reach is not greater than offset.
        /// </summary>
        static public void FillLensTomatoShape(XrioData.Zone.Figure.Element elem)
        {
            if (elem.Reach > elem.Offset)
            {
                float Radius = (elem.Reach - elem.Offset) / 2;
                float RadiusB = Radius * elem.RatioAB;
                Complex c = Complex.FromPolarCoordinates(Radius + elem.Offset, elem.Angle * Math.PI / 180);
                elem.ParentFigure.Offset = elem.Offset;
                elem.ParentFigure.RatioAB = elem.RatioAB;
                elem.ParentFigure.Reach = elem.Reach;
                elem.ParentFigure.Angle = elem.Angle;
                FillLensTomatoDetails(Radius, RadiusB, c, elem.ParentFigure);
            }
        }
        static private void FillLensTomatoShape(XrioData.Zone.Figure figure)
        {
            if (figure.Reach > figure.Offset)
            {
                float Radius = (figure.Reach - figure.Offset) / 2;
                float RadiusB = Radius * figure.RatioAB;
                Complex c = Complex.FromPolarCoordinates(Radius + figure.Offset, figure.Angle * Math.PI / 180);
                FillLensTomatoDetails(Radius, RadiusB, c, figure);
            }
        }

        /// <summary>
        /// The match on ShapeMode is exact and case-sensitive; any other value leaves the figure
        /// untouched. Only generic shapes receive the FromXML flag.
        /// </summary>
        static public void FillZoneLinesIntersections(XrioData.Zone zone , bool FromXML=false)
        {
            foreach (XrioData.Zone.Figure figure in zone)
            {
                switch (figure.ShapeMode)
                {
                    case "GENERICSHAPE":
                        FillGenericShape(figure,FromXML);
                        break;
                    case "MHOSHAPE":
                        FillMhoShape(figure);
                        break;
                    case "LENSTOMATOSHAPE":
                        FillLensTomatoShape(figure);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Treats this element and the next one in the list (wrapping to index 0) as infinite lines
        /// through their reference points at their angles, and returns where they cross. The
        /// constant converts degrees to radians. Parallel or coincident lines (state below 1) give
        /// the midpoint of the two reference points; for example, (0,0) and (2,2) give (1,1).
        /// Without a parent figure, the stored forward corner is returned.
        /// </summary>
        static public Point FindIntersection(XrioData.Zone.Figure.Element first)
        {
            if (first.ParentFigure != null)
            {
                int index = first.ParentFigure.ElemsList.IndexOf(first);
                index++;
                if (index == first.ParentFigure.ElemsList.Count)
                {
                    index = 0;
                }
                XrioData.Zone.Figure.Element second = first.ParentFigure.ElemsList[index];
                
                Point result=new Point();
                Complex cfirst = Complex.FromPolarCoordinates(1,0.0174532925199433*first.Angle);
                Complex csec = Complex.FromPolarCoordinates(1, 0.0174532925199433 * second.Angle);
                int state=-2;
                Point p = GetIntersectionPointOfTwoLines(new Point(first.RefPointR, first.RefPointX), new Point(first.RefPointR + cfirst.Real, first.RefPointX + cfirst.Imaginary), new Point(second.RefPointR, second.RefPointX), new Point(second.RefPointR + csec.Real, second.RefPointX + csec.Imaginary), out state);
                if (state < 1)
                {
                    result = new Point((float)(first.RefPointR + second.RefPointR) / 2, (float)(second.RefPointX + first.RefPointX) / 2);
                }
                else
                {
                    result = p;
                }
                return result;
            }
            return first.IntersectionWithNextElem;
        }

        /// <summary>
        /// Finds where two infinite lines cross using parameters along each line. da is the
        /// denominator, and db/da and df/da place the point on the first and second line. The state
        /// is -1 for parallel distinct lines, 0 for collinear lines (the point stays at the
        /// origin), 1 for a crossing outside a segment and 2 for a crossing within both segments.
        /// Example: (0,0)–(1,0) with (0.5,-1)–(0.5,1) gives da=2 and both parameters 0.5, so the
        /// result is (0.5,0) with state 2.
        /// </summary>
        static public Point GetIntersectionPointOfTwoLines(Point p1_1, Point p1_2, Point p2_1, Point p2_2 , out int state)
        {
            state = -2;
            Point intersection=new Point();

            double db = (p2_2.X - p2_1.X) * (p1_1.Y - p2_1.Y) - (p2_2.Y - p2_1.Y) * (p1_1.X - p2_1.X);
            double df = (p1_2.X - p1_1.X) * (p1_1.Y - p2_1.Y) - (p1_2.Y - p1_1.Y) * (p1_1.X - p2_1.X);
            double da = (p2_2.Y - p2_1.Y) * (p1_2.X - p1_1.X) - (p2_2.X - p2_1.X) * (p1_2.Y - p1_1.Y);

            // Rounding to six decimal places makes nearly parallel lines count as parallel. At
            // very small coordinate scales, real crossings also round to zero and are treated as
            // parallel.
            da = Math.Round(da, 6);
            db = Math.Round(db, 6);
            df = Math.Round(df, 6);

            if (da == 0 && db != 0)
            {
                state = -1;
            }
            else if (db == 0 && da == 0)
            {
                state = 0;
            }
            else
            {
                double eb = db / da;
                double ea = df / da;
                intersection.X = p1_1.X + eb * (p1_2.X - p1_1.X);
                intersection.Y = p1_1.Y + eb * (p1_2.Y - p1_1.Y);
                state = 1;
                if (eb >= 0 && eb <= 1 && ea >= 0 && ea <= 1)
                {
                    state = 2;
                }
            }
            return intersection;
        }
        /// <summary>
        /// Builds the helper's absolute deviation range from the zone's tolerance at the value
        /// evaluated for the figure's angle, clamped to ±1,000,000. Without a tolerance it returns
        /// Range.Symmetrical(0).
        /// </summary>
        public static Range GetRangeDelta(XrioData.Zone.Figure figure)
        {
            if (figure.Parent.Tolerance != null)
            {
                
                var z = func.Evaluate(figure.Parent, figure.Angle).Data;
                Range absRange = Tolerances.ToleranceHelper.GetAbsoluteDeviationRange(figure.Parent.Tolerance, (double)z);
                if (absRange.Max > 1000000)
                {
                    absRange.Max = 1000000;
                }
                if (absRange.Min < -1000000)
                {
                    absRange.Min = -1000000;
                }
                return absRange;
            }
            return Range.Symmetrical(0);
        }



        /// <summary>
        /// Offsets the slot 0 contour by the range minimum to build the inner contour in slot 1,
        /// and by the maximum to build the filled outer contour in slot 2. A minimum of exactly
        /// zero marks the contour with CounturType -1 and builds neither contour, so slots 1 and 2
        /// keep their old charts. Without a tolerance the method does nothing, and the chart update
        /// state stays as the caller left it.
        /// </summary>
        static public void FillFIgureTolerance(XrioData.Zone.Figure figure)
        {
            if (figure != null && figure.Parent !=null && figure.Parent.Tolerance != null)
            {
                figure.myPathesCollection.setDisableUpdateCharts();
                List<Point> Figure = new List<Point>();
                if (figure.myPathesCollection.Count > 0)
                {

                    Range absRange = GetRangeDelta(figure);
                    absRange.Type = RangeType.Symmetrical;
                    if (absRange.Min == 0)
                    {
                        figure.myPathesCollection[0].CounturType = -1;
                    }
                    else
                    {
                        figure.myPathesCollection[0].CounturType = 0;

                        Chart Inside = new Chart
                        {
                            ChartType = SettingsModel.Type.Lines,
                            CounturType = 1,
                            Name = "Внутренний контур",
                            Color = new SolidColorBrush(Colors.Black),
                        };
                        
                        // Slot 0 is known to exist here, so a count of 1 appends at index 1, and
                        // the later check appends at index 2 after this one.
                        if (figure.myPathesCollection.Count < 2)
                        {
                            figure.myPathesCollection.Add(Inside);
                        }
                        else
                        {
                            figure.myPathesCollection[1] = Inside;
                        }
                        foreach (var item in figure.myPathesCollection[0])
                        {
                            Figure.Add(item);
                        }
                        // The closing point that duplicates the first point is removed before
                        // offsetting.
                        if (Figure.Count != 0)
                        {
                            Figure.RemoveAt(Figure.Count - 1);
                        }

                        // Each returned polygon is closed by repeating its first point, but only
                        // the first polygon is drawn.
                        List<List<Point>> All = ToleranceMethodes.GetTolerance(Figure, absRange.Min);
                        if (All != null && All.Count > 0)
                        {
                            foreach (List<Point> el in All)
                            {
                                el.Add(el.First());
                            }
                            foreach (Point p in All.First())
                            {
                                Inside.Add(p);
                            }
                        }

                        Chart Outtside = new Chart
                        {
                            ChartType = SettingsModel.Type.Lines,
                            CounturType = 2,
                            FillPolyLine = new SolidColorBrush(Color.FromArgb(125, 125, 125, 125)),
                            Name = "Внешний контур",
                            Color = new SolidColorBrush(Colors.Black)
                        };
                        if (figure.myPathesCollection.Count < 3)
                        {
                            figure.myPathesCollection.Add(Outtside);
                        }
                        else
                        {
                            figure.myPathesCollection[2] = Outtside;
                        }

                        List<List<Point>> All2 = ToleranceMethodes.GetTolerance(Figure, absRange.Max);
                        if (All2 != null && All2.Count > 0)
                        {
                            foreach (List<Point> el in All2)
                            {
                                el.Add(el.First());
                            }
                            foreach (Point p in All2.First())
                            {
                                Outtside.Add(p);
                            }
                        }
                    }
                }

                figure.myPathesCollection.DeepCalculateMaximum();
                figure.myPathesCollection.setEnableUpdateCharts();
            }
        }

        /// <summary>
        /// Finds where an arc meets its neighbours, as phases around the arc centre, and chooses
        /// the longest trimmed arc. Angles are in radians.
        /// </summary>
        public static class Intersections
        {
           
            /// <summary>
            /// The phases where the arc meets its previous element become start candidates, and
            /// those where it meets its next element become end candidates. When a neighbour is a
            /// line, the call also writes that line's corner point: the forward corner of a
            /// preceding line and the backward corner of a following line.
            /// </summary>
            static public void FixArc(XrioData.Zone.Figure.Element element)
            {
                List<double> FirstElementsInter = new List<double>();
                FirstElementsInter.AddRange(GetAngsFromElemsInter(element, element.NextElement));
                FirstElementsInter= OptimizeValues(FirstElementsInter);

                List<double> SecondElementsInter = new List<double>();
                // Phases are taken about this arc's centre, so an arc neighbour is intersected from
                // this arc's side.
                SecondElementsInter.AddRange(element.PredElement.ElemType == XrioData.Zone.Figure.Element.Type.Arc
                    ? ArcWithArc(element, element.PredElement) : GetAngsFromElemsInter(element.PredElement, element));
                SecondElementsInter = OptimizeValues(SecondElementsInter);
                
                // The argument order is intentional: the previous element's phases are passed as
                // FList (starts), and the next element's phases as SList (ends).
                Tuple<double, double> optAngles = OptimizeArcs(SecondElementsInter, FirstElementsInter, element.StartAngle, element.EndAngle);
                element.OptStartAngle = (float)optAngles.Item1;
                element.OptEndAngle = (float)optAngles.Item2;
                
            }
            /// <summary>
            /// Each start/end pair is clipped to the configured StartAngle–EndAngle window, given
            /// in degrees and converted here. The pair with the largest absolute difference wins;
            /// on a tie the later pair wins because of the &lt;=. When either list is empty there
            /// are no candidates, and the full circle from 0 to 2π is returned.
            /// </summary>
            static public Tuple<double,double> OptimizeArcs(List<double> FList , List<double> SList , double StartAngle , double EndAngle)
            {
                List<Tuple<double, double>> ArcVariants = new List<Tuple<double, double>>();
                List<Tuple<double, double>> ArcRound = new List<Tuple<double, double>>();
                Tuple<double,double> ArcPlace = new Tuple<double,double>(StartAngle * Math.PI / 180, EndAngle * Math.PI / 180);
                
                foreach (double f in FList)
                {
                    double RangeAngleCurrentOne = (double)f;
                    foreach (double s in SList)
                    {
                        double RangeAngleCurrentTwo = (double)s;
                        ArcRound.Add(new Tuple<double, double>(RangeAngleCurrentOne, RangeAngleCurrentTwo));
                        ArcVariants.Add(GetArcOptimal(ArcRound.Last(), ArcPlace));
                    }
                }

                Tuple<double, double> result = new Tuple<double, double>(0, 2 * Math.PI);
                double lnresult = 0;
                foreach (Tuple<double, double> ares in ArcVariants)
                {
                    // The length is a plain difference, not wrapped, so a candidate from 5.5 to
                    // 0.5 scores 5.0.
                    double lncurrent = Math.Abs(ares.Item2 - ares.Item1);
                    if(lnresult <= lncurrent)
                    {
                        result = ares;
                        lnresult = lncurrent;
                    }
                }
               
                return result;
            }
            /// <summary>
            /// Both ends inside the window keep the candidate as it is. One end inside splits the
            /// window at that end and keeps the longer part. Neither end inside also returns the
            /// candidate unchanged.
            /// </summary>
            static public Tuple<double,double> GetArcOptimal(Tuple<double, double> ArcAngles ,Tuple<double, double> RealAngles)
            {
                bool State1 = false;
                if (HaveAngleInArea(ArcAngles.Item1, RealAngles.Item1, RealAngles.Item2))
                {
                    State1 = true;
                }
                bool State2 = false;
                if (HaveAngleInArea(ArcAngles.Item2, RealAngles.Item1, RealAngles.Item2))
                {
                    State2 = true;
                }
                

                if (State1)
                {
                    if (State2)
                    {
                        return ArcAngles;
                    }
                }
                if (State1 && !State2)
                {
                    return GetLongerPara(RealAngles.Item1, ArcAngles.Item1, RealAngles.Item2);
                }

                if (!State1)
                {
                    if (State2)
                    {
                        return GetLongerPara(RealAngles.Item1, ArcAngles.Item2, RealAngles.Item2);
                    }
                }

                return ArcAngles;
            }

            /// <summary>
            /// Splits the window from startAngle to endangle at splitAngle and returns the longer
            /// part. Example in direct order: start 0, split 1, end 3 give parts 1 and 2, so the
            /// result is (1,3). In wrapped order (start &gt; end), the part that passes through 0
            /// gets 2π added. Example: start 5, split 0.5, end 1 give 1.78 against 0.5, so the
            /// result is (5,0.5).
            /// </summary>
            static public Tuple<double, double> GetLongerPara(double startAngle , double splitAngle ,double endAngle)
            {
                Tuple<double, double> tupleReslut = new Tuple<double, double>(0, 0);
                if (startAngle < endAngle)
                {// прямая ориентация
                    if (splitAngle - startAngle > endAngle - splitAngle)
                    {
                        tupleReslut = new Tuple<double, double>(startAngle, splitAngle);
                    }
                    else
                    {
                        tupleReslut = new Tuple<double, double>(splitAngle, endAngle);
                    }
                }
                else
                {// обратная ориентация
                    if (splitAngle >= 0 && splitAngle <= endAngle)
                    {
                        if (splitAngle + 2 * Math.PI - startAngle > endAngle - splitAngle)
                        {
                            tupleReslut = new Tuple<double, double>(startAngle, splitAngle);
                        }
                        else
                        {
                            tupleReslut = new Tuple<double, double>(splitAngle, endAngle);
                        }
                    }
                    else
                    {
                        if (splitAngle - startAngle > endAngle + 2 * Math.PI - splitAngle)
                        {
                            tupleReslut = new Tuple<double, double>(startAngle, splitAngle);
                        }
                        else
                        {
                            tupleReslut = new Tuple<double, double>(splitAngle, endAngle);
                        }
                    }
                    
                }
                return tupleReslut;
            }

            /// <summary>
            /// Inclusive test. When start ≥ end the window wraps through 0: with start 5 and end 1,
            /// the value 0.3 is inside and 3 is not. Equal bounds count as wrapped and accept every
            /// value.
            /// </summary>
            static public bool HaveAngleInArea(double val,double startangle ,double endangle)
            {
                bool result = false;
                if(startangle >= endangle)
                {
                    if (val >= startangle || val <= endangle)
                    {
                        result = true;
                    }
                }
                else
                {
                    if (startangle <= val && val <= endangle)
                    {
                        result = true;
                    }
                }
                return result;
            }


            /// <summary>
            /// C# % keeps the sign, so 7 becomes 0.717, -7 becomes -0.717, and every result lies
            /// strictly between -2π and 2π.
            /// </summary>
            static public List<double> OptimizeValues(List<double> EnterValues)
            {
                List<double> result = new List<double>();
                foreach (double item in EnterValues)
                {
                   double x= (double)item;
                    result.Add(x % (2 * Math.PI));
                }
                return result;
            }
           
            /// <summary>
            /// Returns phases around the arc's centre for an arc paired with an arc or a line. The
            /// flag passed to ArcWithLine tells it whether the line comes before the arc. Any other
            /// pair, such as line with line or an element of another type, gives an empty list.
            /// </summary>
            static public List<double> GetAngsFromElemsInter(XrioData.Zone.Figure.Element FirstElem, XrioData.Zone.Figure.Element SecondElem)
            {
                if (FirstElem.ElemType == XrioData.Zone.Figure.Element.Type.Arc)
                {
                    if (SecondElem.ElemType == XrioData.Zone.Figure.Element.Type.Arc)
                    {
                        return ArcWithArc(FirstElem, SecondElem);
                    }
                    else if (SecondElem.ElemType == XrioData.Zone.Figure.Element.Type.Line)
                    {
                        return ArcWithLine(FirstElem, SecondElem, false);
                    }
                }
                else if (FirstElem.ElemType == XrioData.Zone.Figure.Element.Type.Line && SecondElem.ElemType == XrioData.Zone.Figure.Element.Type.Arc)
                {
                    return ArcWithLine(SecondElem, FirstElem, true);
                }
                else
                {
                    return new List<double>();
                }
                return new List<double>();
            }


            static public List<double> ArcWithArc(XrioData.Zone.Figure.Element ArcElem, XrioData.Zone.Figure.Element ArcElemNext)
            {
                return ArcWithArc(ArcElem.Radius, ArcElem.RefPointR, ArcElem.RefPointX, ArcElemNext.Radius, ArcElemNext.RefPointR, ArcElemNext.RefPointX);
            }
            /// <summary>
            /// The intersection points returned are in plane coordinates, and their phases are
            /// taken around the arc centre. Only real intersections produce angles, so a line that
            /// misses the circle returns an empty list.
            /// </summary>
            static public List<double> ArcWithLine(XrioData.Zone.Figure.Element ArcElem , XrioData.Zone.Figure.Element LineElemNext,bool LineFirst=true)
            {
                Complex c = Complex.FromPolarCoordinates(1, LineElemNext.Angle * Math.PI / 180);
                // Writes the neighbour line as a·x + b·y + c = 0 relative to the arc centre, with
                // normal (sin θ, −cos θ), so the circle can be intersected as one centred at the
                // origin.
                double lineOffset =
                (LineElemNext.RefPointR - ArcElem.RefPointR) * c.Imaginary - (LineElemNext.RefPointX - ArcElem.RefPointX) * c.Real;
                
                List<double> ArcAngles = new List<double>();

                List<Tuple<Point, double>> res = ArcWithLine(ArcElem.Radius, ArcElem.RefPointR, ArcElem.RefPointX, c.Imaginary, -c.Real, -lineOffset);
                Point pfirst = new Point();
                Point psecond = new Point();
                // Two hits use the first for a preceding line and the second for a following line.
                // A tangent hit uses the same point for both. With no hit, the line's own
                // reference point becomes the corner.
                if (res.Count == 2)
                {
                    pfirst = res[0].Item1;
                    psecond = res[1].Item1;
                }
                if (res.Count == 1)
                {
                    pfirst = psecond = res[0].Item1;
                }
                if (res.Count == 0)
                {
                    psecond = new Point(LineElemNext.RefPointR , LineElemNext.RefPointX);
                    pfirst = psecond=psecond;
                }

                if (LineFirst)
                {
                    LineElemNext.IntersectionWithNextElem = new PointEx(pfirst.X,pfirst.Y);
                }else{
                    LineElemNext.IntersectionWithBehindElem = new PointEx(psecond.X, psecond.Y);
                }
                
                ArcAngles = res.Select(ia => ia.Item2).ToList();
                return ArcAngles;
            }

            /// <summary>
            /// x is the distance between the centres, z is the distance from centre 1 to the common
            /// chord, and y is half the chord. When the distance is zero or the circles are too far
            /// apart, the list is empty. A NaN y, where one circle lies inside the other, becomes
            /// 0, leaving one point on the line between the centres. Example: unit circles at (0,0)
            /// and (1,0) give z=0.5, y≈0.866 and phases -π/3 and π/3. An equal second phase is not
            /// added twice.
            /// </summary>
            static public List<double> ArcWithArc(double r1, double x1, double y1, double r2, double x2, double y2)
            {
                List<double> ArcAngles = new List<double>();
                double x = 0;
                double y = 0;

                x = Math.Sqrt(Math.Pow(x1 - x2, 2) + Math.Pow(y1 - y2, 2));
                double sum = r1 + r2;

                if (x != 0 && sum >= x)
                {
                    double z = (Math.Pow(r1, 2) - Math.Pow(r2, 2) + Math.Pow(x, 2)) / (2 * x);
                    y = Math.Sqrt(Math.Pow(r1, 2) - Math.Pow(z, 2));
                    if (double.IsNaN(y))
                    {
                        y = 0;
                    }
                    double x3 = x1 + z * (x2 - x1) / x;
                    double y3 = y1 + z * (y2 - y1) / x;
                    double x4before = x3 + y * (y2 - y1) / x;
                    double y4before = y3 - y * (x2 - x1) / x;
                    double x5before = x3 - y * (y2 - y1) / x;
                    double y5before = y3 + y * (x2 - x1) / x;

                    Complex cbefore = new Complex(x4before - x1, y4before - y1);
                    Complex c1before = new Complex(x5before - x1, y5before - y1);
                    ArcAngles.Add(cbefore.Phase); 
                    if (cbefore.Phase != c1before.Phase)
                    {
                        ArcAngles.Add(c1before.Phase);
                    }
                }
                return ArcAngles;
            }
            /// <summary>
            /// Passes through to RoundWithLine.
            /// </summary>
            static public List<Tuple<Point,double>> ArcWithLine(double r, double x, double y, double a, double b, double c)
            {
                return RoundWithLine(r, x, y, a, b, c);
            }

            /// <summary>
            /// Intersects a circle at the origin with a·x+b·y+c=0 and shifts the points by the
            /// centre. Each angle is computed before the shift, so it stays relative to the centre.
            /// </summary>
            static public List<Tuple<Point, double>> RoundWithLine(double r, double x, double y, double a, double b, double c)
            {
                List<Tuple<Point, double>> p = new List<Tuple<Point, double>>();
                p = ZeroRoundWithLine(r, a, b, c);
                List<Tuple<Point, double>> ps = new List<Tuple<Point, double>>();
                foreach (var item in p)
                {
                    ps.Add(new Tuple<Point, double>(new Point(item.Item1.X + x , item.Item1.Y + y), item.Item2));
                }
                return ps;
            }

            /// <summary>
            /// (x0,y0) is the foot of the perpendicular from the origin to the line. Comparing c²
            /// with r²(a²+b²) compares the line's distance |c|/√(a²+b²) with r, giving no point,
            /// one tangent point within e, or two points at ±mult along (b,−a). Example: r=5 with
            /// the line y=3 (a=0, b=1, c=-3) gives mult=4 and the points (4,3) and (-4,3).
            /// </summary>
            static public List<Tuple<Point , double>> ZeroRoundWithLine(double r,double a,double b,double c)
            {
                List<Tuple<Point, double>> l = new List<Tuple<Point, double>>();
                double e = 0.000001;
                double x0 = -a * c / (a * a + b * b);
                double y0 = -b * c / (a * a + b * b);
                if (c * c > r * r * (a * a + b * b) + e)
                {
                }
                else if (Math.Abs(c * c - r * r * (a * a + b * b)) < e)
                {
                    l = new List<Tuple<Point, double>>() { new Tuple<Point, double>(new Point(x0, y0),GetAngleFromPointOnRound(x0,y0)) };
                }
                else
                {
                    double d = r * r - c * c / (a * a + b * b);
                    double mult = Math.Sqrt(d / (a * a + b * b));
                    double ax, ay;
                    double bx = x0 + b * mult;
                    double by = y0 - a * mult;
                    ax = x0 - b * mult;
                    ay = y0 + a * mult;
                    l = new List<Tuple<Point, double>>() { new Tuple<Point, double>(new Point(bx, by), GetAngleFromPointOnRound(bx, by)), new Tuple<Point, double>(new Point(ax, ay), GetAngleFromPointOnRound(ax, ay)) };
                }
                
                return l;
            }
            /// <summary>
            /// Complex.Phase is atan2(y, x), so the result lies in (−π, π].
            /// </summary>
            static public double GetAngleFromPointOnRound(double x, double y)
            {
                Complex c = new Complex(x, y);
                return c.Phase;
            }
        }
    }
}
