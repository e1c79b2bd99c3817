/*
 * Draws and maintains a mostly right-angled connector path from this WPF canvas's origin to the
 * canvas bound to the target connector. The route is kept in Points, and a copy with hop points
 * added goes into LayeredPoints. Static registries group every loaded canvas under the root
 * content control it draws inside, in registration order. Earlier canvases act as layers that
 * later ones hop over, and parallel segments of all canvases are spread apart. Position changes
 * flow from LayoutUpdated through AbsolutePositionChanged into RedrawPath, which queues work on
 * the dispatcher and then rebuilds or adjusts the path in InvalidateConnections. Rebuilds and
 * non-empty drags (MoveStarted, Move, MoveCompleted) end in InvalidatePoints, which aligns,
 * spreads, clamps and re-layers the points in that order.
 */
using Ralvevel.Frameworks.Relay.Models.Connectors;
using Ralvevel.Frameworks.Relay.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;

namespace Ralvevel.Frameworks.Relay.Xaml.Controls.Designer
{
    /// <summary>
    /// Points live in this canvas's own coordinates. The path builders here keep the first point at
    /// the origin and the last at FinishVector, and move only interior points.
    /// </summary>
    public class DesignerConnectionCanvas : Canvas
    {
        /// <summary>
        /// Holds every canvas between Init or Loaded and Unloaded. UpdateTargetCanvas searches it
        /// for the canvas whose DataContext is the target connector.
        /// </summary>
        private static HashSet<DesignerConnectionCanvas> ConnectionCanvases = new HashSet<DesignerConnectionCanvas>();
        /// <summary>
        /// Canvases grouped by the content control they draw inside, in registration order. That
        /// order decides which canvases count as layers below a given one.
        /// </summary>
        private static Dictionary<ContentControl, List<DesignerConnectionCanvas>> ConnectionRoots = new Dictionary<ContentControl, List<DesignerConnectionCanvas>>();
        /// <summary>
        /// Appends the canvas to its root's list, creating the list on first use, so a
        /// later-registered canvas sits above the earlier ones.
        /// </summary>
        static void RegisterRootItem(ContentControl root, DesignerConnectionCanvas canvas)
        {
            if (!ConnectionRoots.ContainsKey(root))
            {
                ConnectionRoots.Add(root, new List<DesignerConnectionCanvas>());
            }
            ConnectionRoots[root].Add(canvas);
        }
        /// <summary>
        /// Drops the root entry once its last canvas leaves, which is how
        /// ConnectionRoot_SizeChanged detects an unregistered root. The root is expected to be
        /// present.
        /// </summary>
        static void UnregisterRootItem(ContentControl root, DesignerConnectionCanvas canvas)
        {
            ConnectionRoots[root].Remove(canvas);
            if (ConnectionRoots[root].Count == 0)
            {
                ConnectionRoots.Remove(root);
            }
        }

        /// <summary>
        /// Returns this canvas and every canvas registered after it under the same root, which are
        /// the ones whose hop points can depend on this path.
        /// </summary>
        static IEnumerable<DesignerConnectionCanvas> GetChildLayers(ContentControl root, DesignerConnectionCanvas canvas)
        {
            return ConnectionRoots[root].SkipWhile(x => x != canvas);
        }
        /// <summary>
        /// Takes the paths of canvases registered before this one only, so a connection hops over
        /// earlier connections and never the reverse.
        /// </summary>
        static IEnumerable<Point[]> GetRootLayers(ContentControl root, DesignerConnectionCanvas canvas, DesignerConnectionCanvas excludedCanvas)
        {
            return GetLayersPoints(
                ConnectionRoots[root].TakeWhile(x => x != canvas),
                canvas);
        }
        /// <summary>
        /// Takes the paths of all canvases under the root, used to keep parallel segments apart
        /// regardless of registration order.
        /// </summary>
        static IEnumerable<Point[]> GetLayers(ContentControl root, DesignerConnectionCanvas canvas)
        {
            return GetLayersPoints(ConnectionRoots[root], canvas);
        }
        /// <summary>
        /// Skips empty paths and any canvas with the same target connector as the asking canvas,
        /// which includes the asking canvas itself. Each remaining path is shifted by
        /// WindowsHelper.GetOffsetCollection, using the position of the asking canvas's origin
        /// inside the other canvas.
        /// </summary>
        static IEnumerable<Point[]> GetLayersPoints(IEnumerable<DesignerConnectionCanvas> canvases, DesignerConnectionCanvas canvas)
        {
            return from cc in canvases
            where cc._ConnectionTargetData != canvas._ConnectionTargetData && cc.Points != null && cc.Points.Count > 0
            select WindowsHelper.GetOffsetCollection(cc.Points, (Vector)canvas.TranslatePoint(new Point(), cc)).ToArray();
        }

        /// <summary>
        /// Direction of a segment as classified by GetOrientation(Vector). None covers both
        /// near-zero and diagonal segments.
        /// </summary>
        public enum Orientation { None, Horizontal, Vertical }

        #region Dependency Properties

        /// <summary>
        /// Spacing unit for the routing: it sets the snapping tolerance, the minimum gap between
        /// parallel lines and the hop size.
        /// </summary>
        public static readonly DependencyProperty GridStepProperty = DependencyProperty.Register(
            "GridStep", typeof(double), typeof(DesignerConnectionCanvas), new FrameworkPropertyMetadata(10.0));
        public double GridStep
        {
            get { return (double)GetValue(GridStepProperty); }
            set { SetValue(GridStepProperty, value); }
        }

        /// <summary>
        /// Route points in this canvas's coordinates. UpdateConnection sets them from the bound
        /// model's Points, and every path method edits the collection in place.
        /// </summary>
        public static readonly DependencyProperty PointsProperty = DependencyProperty.Register(
            "Points", typeof(PointCollection), typeof(DesignerConnectionCanvas), new FrameworkPropertyMetadata(null));
        public PointCollection Points
        {
            get { return GetValue(PointsProperty) as PointCollection; }
            set { SetValue(PointsProperty, value); }
        }

        /// <summary>
        /// Points plus the hop points inserted where the path crosses earlier layers.
        /// InvalidateLayeredPoints rebuilds it as a new collection.
        /// </summary>
        public static readonly DependencyProperty LayeredPointsProperty = DependencyProperty.Register(
            "LayeredPoints", typeof(PointCollection), typeof(DesignerConnectionCanvas), new FrameworkPropertyMetadata(null));
        public PointCollection LayeredPoints
        {
            get { return GetValue(LayeredPointsProperty) as PointCollection; }
            set { SetValue(LayeredPointsProperty, value); }
        }
        #endregion

        /// <summary>
        /// Model taken from the DataContext. Its PropertyChanged is subscribed for as long as it is
        /// held.
        /// </summary>
        ConnectorBase _ConnectionData;
        /// <summary>
        /// Target connector cached from the model. When it is null, RedrawPath clears the path.
        /// </summary>
        protected ConnectorBase _ConnectionTargetData;
        /// <summary>
        /// Screen origin expressed in this canvas's coordinates, from PointFromScreen. The
        /// difference between two canvases' values gives FinishVector.
        /// </summary>
        protected Point AbsolutePostion;
        /// <summary>
        /// Target canvas origin relative to this canvas: this canvas's AbsolutePostion minus the
        /// target's. Without scaling or rotation, a target 100 to the right and 50 below gives
        /// (100, 50).
        /// </summary>
        Vector FinishVector = new Vector(0, 0);
        /// <summary>
        /// Canvas whose DataContext is the target connector. Its AbsolutePositionChanged triggers
        /// RedrawPath(false).
        /// </summary>
        DesignerConnectionCanvas _TargetCanvas;
        /// <summary>
        /// Area the path must stay inside, and the key into ConnectionRoots.
        /// </summary>
        ContentControl _ConnectionRoot;
        /// <summary>
        /// Index of the segment being dragged. Move updates it as segments get inserted.
        /// </summary>
        int _MoveSeqmentIndex;

        #region Events

        /// <summary>
        /// Raised from LayoutUpdated when this canvas's screen position changes. Canvases that
        /// target this one listen to it.
        /// </summary>
        public event EventHandler AbsolutePositionChanged;
        void OnAbsolutePositionChanged()
        {
            if (AbsolutePositionChanged != null)
                AbsolutePositionChanged(this, new EventArgs());
        }
        #endregion

        #region Public Properties

        public double ConnectorBaseWidth { get { return 1.5; } }
        public double ConnectorWidth { get { return 20.0; } }
        #endregion

        public DesignerConnectionCanvas()
        {
            this.Init();
        }

        #region Public Methods

        /// <summary>
        /// Finds the segment nearest the offset, within half a grid step, via
        /// GetClosestSeqmentIndex and classifies it. Points must hold at least two points.
        /// </summary>
        public Orientation GetOrientation(Point offset)
        {
            var index = offset.GetClosestSeqmentIndex(Points, GridStep / 2.0);
            return this.GetOrientation(Points[index], Points[index + 1]);
        }
        /// <summary>
        /// Refreshes the layers before the drag starts. The segment found here is the one Move
        /// keeps shifting.
        /// </summary>
        public void MoveStarted(Point offset)
        {
            this.InvalidateLayers(this);
            this._MoveSeqmentIndex = offset.GetClosestSeqmentIndex(Points, GridStep / 2.0);
        }
        /// <summary>
        /// MoveSegment may insert points, so its returned index replaces the stored one to keep
        /// following the same segment.
        /// </summary>
        public void Move(Vector move)
        {
            this._MoveSeqmentIndex = this.MoveSegment(this._MoveSeqmentIndex, move);
        }
        /// <summary>
        /// When empty is false, the full align, spread, clamp and re-layer pass runs; otherwise the
        /// dragged points are left as they are.
        /// </summary>
        public void MoveCompleted(bool empty)
        {
            if (!empty)
            {
                this.InvalidatePoints();
            }
        }
        #endregion

        Orientation GetOrientation(Point p1, Point p2)
        {
            return this.GetOrientation(p1 - p2);
        }
        /// <summary>
        /// The explicit Vector-to-Size conversion takes absolute values, so the sign of the
        /// direction does not matter.
        /// </summary>
        Orientation GetOrientation(Vector vector)
        {
            Size size = (Size)vector;
            var isMinHorizontal = size.Width <= GridStep;
            var isMinVertical = size.Height <= GridStep;
            // This is true when isMinHorizontal equals isMinVertical: both spans within GridStep
            // (a near point) or both larger (a diagonal) give None. With GridStep 10, (50, 3) is
            // Horizontal, (3, 50) is Vertical, and (5, 5) and (50, 50) are None.
            if ((!isMinHorizontal || isMinVertical) && (isMinHorizontal || !isMinVertical))
            {
                return Orientation.None;
            }
            return !isMinHorizontal ? Orientation.Horizontal : Orientation.Vertical;
        }
        /// <summary>
        /// All or nothing: the full move is taken only if the moved point needs no clamping;
        /// otherwise the point stays where it was.
        /// </summary>
        Point GetAvaibleMove(Point point, Vector move)
        {
            var nextPoint = point + move;
            return nextPoint == this.GetAvaiblePosition(nextPoint) ? nextPoint : point;
        }
        /// <summary>
        /// Clamps a point into the connection root's rectangle, measured in this canvas's
        /// coordinates and inset on each side.
        /// </summary>
        Point GetAvaiblePosition(Point point)
        {
            // The inset is half the connector width plus 2, which is 12 with the fixed width of
            // 20.
            var offset = (ConnectorWidth / 2.0) + 2.0;
            var shapePoint = this._ConnectionRoot.TranslatePoint(new Point(), this);
            return new Point(
                Math.Min(Math.Max(shapePoint.X + offset, point.X), shapePoint.X + this._ConnectionRoot.ActualWidth - offset),
                Math.Min(Math.Max(shapePoint.Y + offset, point.Y), shapePoint.Y + this._ConnectionRoot.ActualHeight - offset));
        }
        /// <summary>
        /// Splits an end segment so only an inner part moves: it inserts a point a third of the way
        /// from the fixed end, plus a moved copy of it. It returns false and inserts nothing when
        /// the move is refused or zero.
        /// </summary>
        bool CreateNewSegment(Point startPoint, Point endPoint, Vector move, bool isFirst, int addedIndex = 0)
        {
            // For isFirst this is start + (end - start) / 3, otherwise end + (start - end) / 3.
            // Example: isFirst with (0,0)-(90,0) and move (0,20) gives (30,0) and (30,20).
            var point = new Point(
                (isFirst ? startPoint.X : endPoint.X) + ((startPoint.X - endPoint.X) / 3.0) * (isFirst ? -1 : 1),
                (isFirst ? startPoint.Y : endPoint.Y) + ((startPoint.Y - endPoint.Y) / 3.0) * (isFirst ? -1 : 1));
            var nextPoint = this.GetAvaibleMove(point, move);
            if (point != nextPoint)
            {
                // In the first case the order becomes fixed end, point, moved point. In the last
                // case the second insert lands at the same index as the first, giving moved point,
                // point, fixed end. addedIndex shifts both inserts one place inward for the second
                // and second-to-last segments.
                this.Points.Insert((isFirst ? 1 : this.Points.Count - 1) + addedIndex, point);
                this.Points.Insert((isFirst ? 2 : this.Points.Count - 2) + addedIndex, nextPoint);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Moves one segment across its own direction and returns the moved segment's index
        /// afterwards, which changes when points are inserted.
        /// </summary>
        int MoveSegment(int seqmentIndex, Vector move)
        {
            var startPoint = this.Points[seqmentIndex];
            var finishPoint = this.Points[seqmentIndex + 1];
            // Only the perpendicular part of the move is kept: a horizontal segment drops the X
            // move and a vertical one the Y move. A diagonal segment loses both and does nothing.
            if (startPoint.X != finishPoint.X)
                move.X = 0.0;
            if (startPoint.Y != finishPoint.Y)
                move.Y = 0.0;
            if (move.X != 0 || move.Y != 0)
            {
                var isFirst = seqmentIndex == 0;
                var isLast = seqmentIndex + 1 >= this.Points.Count - 1;
                // Flags the second segment when its moved start would no longer lie more than one
                // connector width left of the origin. The second-to-last check is the mirror case:
                // its moved end would no longer lie more than one connector width right of
                // FinishVector.
                var isFirstSecond = seqmentIndex == 1 && startPoint.X + move.X >= -this.ConnectorWidth;
                var isLastSecond = seqmentIndex == this.Points.Count - 3 && -finishPoint.X - move.X + this.FinishVector.X >= -this.ConnectorWidth;
                if (isFirst || isLast || isFirstSecond || isLastSecond)
                {
                    // Segments at or next to an end that are shorter than three connector widths
                    // (60) are left alone and keep their index.
                    if ((startPoint - finishPoint).Length < this.ConnectorWidth * 3.0)
                    {
                        return seqmentIndex;
                    }
                }
                // An end anchored at a connector is never moved directly. The inner ends move
                // through GetAvaibleMove, each on its own.
                if (!isFirst && !isFirstSecond)
                {
                    this.Points[seqmentIndex] = this.GetAvaibleMove(this.Points[seqmentIndex], move);
                }
                if (!isLast && !isLastSecond)
                {
                    this.Points[seqmentIndex + 1] = this.GetAvaibleMove(this.Points[seqmentIndex + 1], move);
                }
                if (isFirstSecond || isLastSecond)
                {
                    // Uses the end points captured before the moves above to place the split
                    // point. The +1 or -1 targets the segment beside the end one.
                    if (this.CreateNewSegment(startPoint, finishPoint, move, isFirstSecond, isFirstSecond ? 1 : -1))
                    {
                        // The moved segment sits after the two new points: index 3 at the start,
                        // or Count - 5 at the end, since two points were added behind it.
                        return !isFirstSecond ? this.Points.Count - 5 : 3;
                    }
                }
                else if (isFirst || isLast)
                {
                    // Splits the last segment when isLast and the first when isFirst; both run for
                    // a single-segment path. If a needed split is refused, the old index is
                    // returned.
                    if ((!isLast || this.CreateNewSegment(startPoint, finishPoint, move, false, 0)) &&
                        (!isFirst || this.CreateNewSegment(startPoint, finishPoint, move, true, 0)))
                    {
                        // After a split, the moved segment is index 2 at the start, or its
                        // original index at the end when the path had at least four points; the
                        // clamp to [2, Count - 3] yields exactly these.
                        return Math.Min(Math.Max(2, seqmentIndex), this.Points.Count - 3);
                    }
                }
            }
            return seqmentIndex;
        }

        /// <summary>
        /// Clamps interior points into the root area and leaves both end points in place. With
        /// cascade, any change triggers the full InvalidatePoints pass; InvalidatePoints itself
        /// passes false so it does not re-enter.
        /// </summary>
        void InvalidatePointsAreaSize(bool cascade = true)
        {
            var invalidated = false;
            for (var i = 1; i < this.Points.Count - 1; i++)
            {
                var point = this.Points[i];
                var nextPoint = this.GetAvaiblePosition(point);
                if (point != nextPoint)
                {
                    invalidated = true;
                    this.Points[i] = nextPoint;
                }
            }
            if (cascade)
            {
                if (invalidated)
                {
                    this.InvalidatePoints();
                }
            }
        }
        /// <summary>
        /// Returns the last index reachable from index while each following point stays within
        /// GridStep of Points[index] on at least one axis. That is the end of a run that is nearly
        /// straight from that point.
        /// </summary>
        int GetNextRequired(int index)
        {
            var point = this.Points[index];
            while (index < this.Points.Count - 1)
            {
                var diff = (Size)(point - this.Points[index + 1]);
                if (Math.Min(diff.Width, diff.Height) >= this.GridStep)
                    break;
                index++;
            }
            return index;
        }
        /// <summary>
        /// When the two points differ on both axes, moves the second onto the first's line along
        /// the axis with the smaller gap; a tie snaps Y. Example: first (0,0) and second (100,4)
        /// make the second (100,0).
        /// </summary>
        void AlignPoints(int indexFirst, int indexSecond)
        {
            var first = this.Points[indexFirst];
            var second = this.Points[indexSecond];
            var diff = first - second;
            if (diff.X != 0.0 && diff.Y != 0.0)
            {
                var isVertical = Math.Abs(diff.X) < Math.Abs(diff.Y);
                this.Points[indexSecond] = new Point(isVertical ? first.X : second.X, !isVertical ? first.Y : second.Y);
            }
        }
        /// <summary>
        /// Collects every crossing of the segment with any layer segment, through the IsIntersected
        /// extension with tolerance 0.01. Each layer segment that is hit adds one crossing.
        /// </summary>
        List<Point> GetIntersectPoints(Point startPoint, Point finishPoint, IList<Point[]> layers)
        {
            var intersectedPoints = new List<Point>();
            foreach (var layer in layers)
            {
                Point intersectedPoint;
                for (var i = 0; i < layer.Length - 1; i++)
                {
                    if (startPoint.IsIntersected(finishPoint, layer[i], layer[i + 1], true, true, 0.01, out intersectedPoint))
                    {
                        intersectedPoints.Add(intersectedPoint);
                    }
                }
            }
            return intersectedPoints;
        }
        /// <summary>
        /// Extends a run of sorted crossings while each next one lies within 3 * GridStep on both
        /// axes, so nearby crossings share one hop.
        /// </summary>
        int GetIntersectFinishPoint(int index, List<Point> points)
        {
            while (index < points.Count - 1)
            {
                var diff = (Size)(points[index] - points[index + 1]);
                if (Math.Max(diff.Width, diff.Height) >= 3.0 * GridStep)
                    break;
                index++;
            }
            return index;
        }
        /// <summary>
        /// Builds the four points of a hop around crossings from startPoint to finishPoint. One
        /// point sits an adder before the first crossing on the travel axis, two sit half an adder
        /// to the side, and one sits an adder past the last. Example: horizontal, adder 10,
        /// crossings at (50,0) and (60,0) give (40,0), (45,5), (65,5), (70,0).
        /// </summary>
        IEnumerable<Point> GenerateIntersectAddedPoints(Point startPoint, Point finishPoint, double adder, bool horizontalAdd)
        {
            // add points
            if (horizontalAdd)
            {
                yield return new Point(startPoint.X - adder, startPoint.Y);
                yield return new Point(startPoint.X - adder / 2.0, startPoint.Y + adder / 2.0);
                yield return new Point(finishPoint.X + adder / 2.0, finishPoint.Y + adder / 2.0);
                yield return new Point(finishPoint.X + adder, finishPoint.Y);
            }
            else
            {
                yield return new Point(startPoint.X, startPoint.Y - adder);
                yield return new Point(startPoint.X + adder / 2.0, startPoint.Y - adder / 2.0);
                yield return new Point(finishPoint.X + adder / 2.0, finishPoint.Y + adder / 2.0);
                yield return new Point(finishPoint.X, finishPoint.Y + adder);
            }
        }
        /// <summary>
        /// Turns a segment's crossings into hop points in travel order, one hop per group of nearby
        /// crossings. An empty list gives no points.
        /// </summary>
        List<Point> GenerateIntersectPath(Point startPoint, Point finishPoint, List<Point> intersectedPoints)
        {
            var result = new List<Point>();
            // path between points
            if (intersectedPoints.Count > 0)
            {
                var pointDirection = finishPoint - startPoint;
                // Any Y change that is non-zero after rounding to two decimals makes the segment
                // count as vertical.
                var isHorizontal = Math.Round(pointDirection.Y, 2) == 0;
                var multiplier = (isHorizontal ? pointDirection.X > 0 : pointDirection.Y > 0) ? 1 : -1;

                // Sorting by the travel coordinate times the direction sign orders crossings from
                // startPoint toward finishPoint. The same sign makes the hop offsets reach
                // backward before the crossings and forward after them.
                var intersectedOrderedPoints = intersectedPoints.OrderBy(p => (isHorizontal ? p.X : p.Y) * multiplier).ToList();
                for (var i = 0; i < intersectedOrderedPoints.Count; i++)
                {
                    var finishIntersectedIndex = this.GetIntersectFinishPoint(i, intersectedOrderedPoints);
                    var from = intersectedOrderedPoints[i];
                    var to = intersectedOrderedPoints[finishIntersectedIndex];
                    // Removes the crossings merged into this hop, so the next loop pass starts at
                    // the following group.
                    for (var x = i + 1; x <= finishIntersectedIndex; x++)
                    {
                        intersectedOrderedPoints.RemoveAt(i + 1);
                    }
                    result.AddRange(GenerateIntersectAddedPoints(from, to, this.GridStep * multiplier, isHorizontal));
                }
            }
            return result;
        }

        /// <summary>
        /// Copies Points, then splices hop points after the start of each segment that crosses an
        /// earlier layer.
        /// </summary>
        protected void InvalidateLayeredPoints(DesignerConnectionCanvas excludedCanvas = null)
        {
            var layeredPoints = new PointCollection(this.Points);
            var layers = GetRootLayers(_ConnectionRoot, this, excludedCanvas).ToArray();
            for (var i = 0; i < layeredPoints.Count - 1; i++)
            {
                var startPoint = layeredPoints[i];
                var finishPoint = layeredPoints[i + 1];
                var intersectedPoints = GetIntersectPoints(startPoint, finishPoint, layers);
                // insert points
                if (intersectedPoints.Count > 0)
                {
                    var pathPoints = GenerateIntersectPath(startPoint, finishPoint, intersectedPoints);
                    layeredPoints.InsertRange(i + 1, pathPoints);
                    // Jumps past the inserted points so the next pass starts at the original
                    // finish. The pieces between hop points are not re-tested for crossings.
                    i += pathPoints.Count;
                }
            }
            this.LayeredPoints = layeredPoints;
        }
        /// <summary>
        /// Tests one-dimensional overlap of [a1,a2] and [b1,b2], counting gaps up to 2 * offset as
        /// overlap. Example: [0,10] and [25,30] with offset 10 overlap, because 10 + 20 &gt;= 25.
        /// </summary>
        static bool IsIntersected(double a1, double a2, double b1, double b2, double offset = 0.0)
        {
            var max1 = Math.Max(a1, a2);
            var min1 = Math.Min(a1, a2);
            var max2 = Math.Max(b1, b2);
            var min2 = Math.Min(b1, b2);
            return max1 + 2 * offset >= min2 && min1 - 2 * offset <= max2;
        }
        /// <summary>
        /// None matches any orientation, so short or diagonal segments are compared with
        /// everything.
        /// </summary>
        bool SameOrientation(Orientation a, Orientation b)
        {
            return a == b || a == Orientation.None || b == Orientation.None;
        }
        /// <summary>
        /// Yields the signed perpendicular distance from this segment's start to each compatible
        /// layer segment whose span overlaps this one within the gap tolerance. A segment that is
        /// not Horizontal is measured along X.
        /// </summary>
        IEnumerable<double> GetLayersDifference(Orientation orientation, Point startPoint, Point finishPoint, Point[][] layers)
        {
            foreach (var layer in layers)
            {
                for (var i = 0; i < layer.Length - 1; i++)
                {
                    var point1 = layer[i];
                    var point2 = layer[i + 1];
                    if (this.SameOrientation(orientation, this.GetOrientation(point1, point2)))
                    {
                        if (orientation == Orientation.Horizontal)
                        {
                            if (IsIntersected(startPoint.X, finishPoint.X, point1.X, point2.X, this.GridStep))
                            {
                                yield return point1.Y - startPoint.Y;
                            }
                        }
                        else
                        {
                            if (IsIntersected(startPoint.Y, finishPoint.Y, point1.Y, point2.Y, this.GridStep))
                            {
                                yield return point1.X - startPoint.X;
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Walks the distances outward from zero and returns the nearest shift that leaves more
        /// than |offset| of room before the next line on that side; with no distances it returns 0.
        /// Example: offset 10 and distances 0, 5, 40 move last to 10, then 15, and return 15
        /// because 40 - 15 &gt; 10.
        /// </summary>
        double GetAvaibleDifference(IEnumerable<double> differences, double offset)
        {
            double last = 0.0;
            foreach (double difference in differences)
            {
                // Lines at zero or on the other side never end the search, but they still push
                // last when they lie within offset of zero.
                if(offset * difference > 0.0 && Math.Abs(difference - last) > Math.Abs(offset))
                {
                    return last;
                }
                // The next candidate lies one offset beyond this line and never crosses to the
                // other side of zero.
                last = offset < 0.0 ? Math.Min(0.0, difference + offset) : Math.Max(0.0, difference + offset);
            }
            return last;
        }
        /// <summary>
        /// Picks the direction with the smaller shift. If its room to the area edge is too small,
        /// it falls back to the other direction, limited by that side's room. Example: shifts -15
        /// and 10 with room -100 and 5 give -15.
        /// </summary>
        double GetAvaibleDifferenceMove(double negativeDifference, double negativeAvaible, double positiveDifference, double positiveAvaible)
        {
            if (positiveDifference <= -negativeDifference)
            {
                return positiveAvaible >= positiveDifference ? positiveDifference : Math.Max(negativeDifference, negativeAvaible);
            }
            return negativeAvaible <= negativeDifference ? negativeDifference : Math.Min(positiveDifference, positiveAvaible);
        }
        /// <summary>
        /// Spreads segments that run too close to parallel segments of other connections,
        /// restarting from the first segment after each change.
        /// </summary>
        void InvalidateLines()
        {
            var executeCount = 0;
            var offset = Math.Max(System.Math.Abs(FinishVector.X), System.Math.Abs(FinishVector.Y));
            // Short connections, with the target within two connector widths (40) on both axes,
            // are not spread.
            if (offset >= 2 * ConnectorWidth)
            {
                var layers = GetLayers(_ConnectionRoot, this).ToArray();
                for (var i = 0; i < Points.Count - 1; i++)
                {
                    if (i == 0)
                    {
                        // Each restart passes here. After 1001 passes the method gives up, which
                        // bounds restarts that keep moving points.
                        if (executeCount++ > 1000)
                        {
                            return;
                        }
                    }
                    var point1 = Points[i];
                    var point2 = Points[i + 1];
                    var orientation = this.GetOrientation(point1, point2);
                    // Sorts the distances ascending. The TakeUntil and SkipUntil extensions split
                    // them at the value <= 0 predicate: the negative search reads its part
                    // reversed, the positive search reads the rest.
                    var differencies = this.GetLayersDifference(orientation, point1, point2, layers).OrderBy(x => x).ToArray();
                    var negativeDifference = Math.Round(this.GetAvaibleDifference(
                        differencies
                            .TakeUntil(value => value <= 0.0, false)
                            .Reverse(), -this.GridStep), 2);
                    var positiveDifference = Math.Round(this.GetAvaibleDifference(
                        differencies
                            .SkipUntil(value => value <= 0.0), this.GridStep), 2);
                    // A shift happens only when both searches report a non-zero result; with no
                    // nearby lines both are 0.
                    if (positiveDifference != 0.0 && negativeDifference != 0.0)
                    {
                        // self resource coordinates
                        var point = this.TranslatePoint(point1, _ConnectionRoot);
                        // End segments keep their anchored point. Instead of moving, such a
                        // segment gets a jog one connector width away from the anchor.
                        if (i == 0 || i == Points.Count - 2)
                        {
                            // Only end segments spanning at least two connector widths (40) in X
                            // get a jog; shorter ones are left as they are.
                            var firstOrLast = Math.Abs(point2.X - point1.X) >= 2 * ConnectorWidth;
                            if (firstOrLast)
                            {
                                var from = i == 0 ? point1 : point2;
                                var to = i == 0 ? point2 : point1;
                                var toOffset = i == 0 ? -ConnectorWidth : ConnectorWidth;
                                // Room is measured from point1 in root coordinates to the root's
                                // top and bottom edges, less one grid step.
                                var toY = Math.Round(this.GetAvaibleDifferenceMove(
                                    negativeDifference, -(point.Y - this.GridStep),
                                    positiveDifference, this._ConnectionRoot.ActualHeight - point.Y - this.GridStep), 2);
                                // Shifts the inner point by toY, and the two inserts land between
                                // it and the anchor. This gives anchor, (anchor.X ± 20, anchor.Y),
                                // (anchor.X ± 20, anchor.Y + toY), shifted inner point, with the
                                // jog left of the start and right of the end.
                                Points[i == 0 ? 1 : Points.Count - 2] = new Point(
                                    to.X,
                                    to.Y + toY);
                                Points.Insert(i == 0 ? 1 : Points.Count - 1, new Point(from.X + toOffset, from.Y + toY));
                                Points.Insert(i == 0 ? 1 : Points.Count - 1, new Point(from.X + toOffset, from.Y));
                                // Setting i to -1 restarts the scan at segment 0 after the loop
                                // increment.
                                i = -1;
                            }
                        }
                        else
                        {
                            // Middle segments move as a whole across their direction, both ends by
                            // the same amount, limited by the room inside the root area.
                            double moveX = 0.0, moveY = 0.0;
                            if (orientation == Orientation.Horizontal)
                            {
                                moveY = Math.Round(this.GetAvaibleDifferenceMove(
                                    negativeDifference, -(point.Y - this.GridStep),
                                    positiveDifference, this._ConnectionRoot.ActualHeight - point.Y - this.GridStep), 2);
                            }
                            else
                            {
                                moveX = Math.Round(this.GetAvaibleDifferenceMove(
                                    negativeDifference, -(point.X - this.GridStep),
                                    positiveDifference, this._ConnectionRoot.ActualWidth - point.X - this.GridStep), 2);
                            }
                            if (moveX != 0.0 || moveY != 0)
                            {
                                Points[i] = new Point(point1.X + moveX, point1.Y + moveY);
                                Points[i + 1] = new Point(point2.X + moveX, point2.Y + moveY);
                                // Realigns before the restart, collapsing any jogs the move made
                                // smaller than a grid step.
                                this.InvalidatePointsAlign();
                                i = -1;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds LayeredPoints for this canvas and every later one under the root, since their
        /// hops depend on this path.
        /// </summary>
        void InvalidateLayers(DesignerConnectionCanvas excludedCanvas = null)
        {
            GetChildLayers(_ConnectionRoot, this).ForEach(x =>
            {
                x.InvalidateLayeredPoints(excludedCanvas);
            });
        }
        /// <summary>
        /// Collapses runs of points that are nearly straight from Points[i]: the run's end is
        /// aligned and the points in between are removed. Example with GridStep 10:
        /// (0,0),(50,0),(50,4),(100,4),(100,50) becomes (0,0),(100,0),(100,50).
        /// </summary>
        void InvalidatePointsAlign()
        {
            for (var i = 0; i < this.Points.Count - 1; i++)
            {
                var nextIndex = this.GetNextRequired(i);
                if(nextIndex > i + 1)
                {
                    // The last point is an anchor and must not move, so when a run reaches it, the
                    // run's start is aligned to it instead. A run from the very first point is
                    // straightened only when both anchors share a Y; otherwise alignment stops
                    // here.
                    if (nextIndex == this.Points.Count - 1)
                    {
                        if (i != 0)
                        {
                            this.AlignPoints(nextIndex, i);
                        }
                        else
                        {
                            var first = this.Points[0];
                            var last = this.Points[this.Points.Count - 1];
                            if (first.Y != last.Y)
                                return;
                        }
                    }
                    else
                    {
                        this.AlignPoints(i, nextIndex);
                    }
                    // Removing at i + 1 repeatedly deletes every point between the run's start and
                    // end.
                    for (var x = i + 1; x < nextIndex; x++)
                    {
                        this.Points.RemoveAt(i + 1);
                    }
                }
            }
        }
        /// <summary>
        /// Order matters here. Jogs are collapsed before InvalidateLines measures gaps, clamping
        /// runs without cascade to avoid recursion, and layers are rebuilt last from the finished
        /// points.
        /// </summary>
        void InvalidatePoints()
        {
            this.InvalidatePointsAlign();
            this.InvalidateLines();
            this.InvalidatePointsAreaSize(false);
            this.InvalidateLayers();
        }
        /// <summary>
        /// Makes the path leave the start toward negative X and enter the finish from positive X,
        /// each by more than one connector width. If not, it shifts the neighbour by one connector
        /// width in Y and inserts a two-point hook two widths out.
        /// </summary>
        void GenerateConnectorDirection(bool isFirst)
        {
            var index1 = isFirst ? 0 : this.Points.Count - 1;
            var index2 = isFirst ? 1 : this.Points.Count - 2;
            var last = this.Points[index1];
            var lastSecond = this.Points[index2];
            var diff = (lastSecond - last).X;
            // The 0.1 margin makes a neighbour exactly one connector width away count as too
            // close.
            if ((isFirst && diff > -this.ConnectorWidth - 0.1) || (!isFirst && diff < this.ConnectorWidth + 0.1))
            {
                var x = last.X + this.ConnectorWidth * 2 * (isFirst ? -1 : 1);
                this.Points[index2] = new Point(lastSecond.X, lastSecond.Y - this.ConnectorWidth);
                this.Points.Insert(isFirst ? 1 : index1, new Point(x, last.Y));
                this.Points.Insert(isFirst ? 2 : index1, new Point(x, last.Y - this.ConnectorWidth));
            }
        }
        /// <summary>
        /// Builds a three-segment elbow split at half of FinishVector.X, then adds the end hooks.
        /// Example: FinishVector (100, 50) yields
        /// (0,0),(-40,0),(-40,-20),(50,-20),(50,30),(140,30),(140,50),(100,50).
        /// </summary>
        void GenerateConnection()
        {
            this.Points.Clear();
            this.Points.Add(new Point(0, 0));
            this.Points.Add(new Point(this.FinishVector.X / 2.0, 0));
            this.Points.Add(new Point(this.FinishVector.X / 2.0, this.FinishVector.Y));
            this.Points.Add((Point)this.FinishVector);
            this.GenerateConnectorDirection(true);
            this.GenerateConnectorDirection(false);
        }
        /// <summary>
        /// selfMoveSource says which end moved: true for this canvas, false for the target, and
        /// null when a target change or an unregistered root's resize triggered the redraw.
        /// </summary>
        void InvalidateConnections(bool? selfMoveSource)
        {
            // Paths of four or fewer points, and targets within 60.3 in X (three connector widths
            // plus margin), are rebuilt from scratch.
            if (this.Points.Count <= 4 || Math.Abs(this.FinishVector.X) <= 3 * (this.ConnectorWidth + 0.1))
            {
                this.GenerateConnection();
            }
            else
            {
                if (selfMoveSource == null)
                {
                    // The path is rebuilt only when its ends no longer sit at the origin and at
                    // FinishVector, compared by EqualsVectors with 2.
                    if (!((Vector)(this.Points.First())).EqualsVectors(new Vector(), 2) || !((Vector)this.Points.Last()).EqualsVectors(this.FinishVector, 2))
                    {
                        this.GenerateConnection();
                    }
                }
                else if (selfMoveSource == true)
                {
                    // If the first segment spans no more than one connector width in X, the start
                    // hook is gone and the path is rebuilt.
                    var directionVector = this.Points[0] - this.Points[1];
                    if (Math.Abs(directionVector.X) <= this.ConnectorWidth + 0.1)
                    {
                        this.GenerateConnection();
                    }
                    else
                    {
                        // change first point
                        var offsets = FinishVector - (Vector)this.Points.Last();
                        // The origin moved with this canvas, so every other point is shifted by
                        // the change in FinishVector, keeping the route's shape near the target.
                        // The first interior point is then realigned with the origin.
                        for (var x = 1; x < this.Points.Count; x++)
                        {
                            this.Points[x] = this.Points[x] + offsets;
                        }
                        this.AlignPoints(0, 1);
                    }
                }
                else if (selfMoveSource == false)
                {
                    var directionVector = this.Points[this.Points.Count - 1] - this.Points[this.Points.Count - 2];
                    if (Math.Abs(directionVector.X) <= this.ConnectorWidth + 0.1)
                    {
                        this.GenerateConnection();
                    }
                    else
                    {
                        // change last point
                        this.Points[this.Points.Count - 1] = (Point)this.FinishVector;
                        // Only the end point follows the target, and its neighbour is snapped onto
                        // a line with it.
                        this.AlignPoints(this.Points.Count - 1, this.Points.Count - 2);
                    }
                }
            }
            // Clamps with cascade, which may already run InvalidatePoints, and then runs
            // InvalidatePoints again.
            this.InvalidatePointsAreaSize();
            this.InvalidatePoints();
        }
        /// <summary>
        /// Registers the canvas at construction; Loaded repeats this after an Unloaded removed it.
        /// </summary>
        void Init()
        {
            ConnectionCanvases.Add(this);
            this.DataContextChanged += DesignerConnectionCanvas_DataContextChanged;
            this.LayoutUpdated += DesignerConnectionCanvas_LayoutUpdated;
            this.Unloaded += DesignerConnectionCanvas_Unloaded;
            this.Loaded += DesignerConnectionCanvas_Loaded;
            this.UpdateConnection();
        }
        /// <summary>
        /// Moves the PropertyChanged subscription from the old model to the new one and adopts its
        /// Points. A DataContext that is not a ConnectorBase leaves Points null.
        /// </summary>
        void UpdateConnection()
        {
            this.Points = null;
            if (_ConnectionData != null)
            {
                _ConnectionData.PropertyChanged -= ConnectionData_PropertyChanged;
            }
            _ConnectionData = this.DataContext as ConnectorBase;
            if (_ConnectionData != null)
            {
                _ConnectionData.PropertyChanged += ConnectionData_PropertyChanged;
                this.Points = _ConnectionData.Points;
            }
            this.UpdateTargetPath();
        }

        ConnectorBase GetCurrentTarget()
        {
            return _ConnectionData != null ? _ConnectionData.TargetConnector : null;
        }
        /// <summary>
        /// Moves the root registration to the DesignerItem whose DataContext is the model's Root,
        /// preferring its descendant named PART_ConnectionArea.
        /// </summary>
        void UpdateConnectionRoot()
        {
            if (_ConnectionRoot != null)
            {
                _ConnectionRoot.SizeChanged -= ConnectionRoot_SizeChanged;
                UnregisterRootItem(_ConnectionRoot, this);
            }
            var designerItem = this.GetConnectionRoot<DesignerItem>();
            _ConnectionRoot = XamlHelper.FindVisualChildrens<ContentControl>(designerItem).FirstOrDefault(x => x.Name == "PART_ConnectionArea") ?? designerItem;
            if (_ConnectionRoot != null)
            {
                _ConnectionRoot.SizeChanged += ConnectionRoot_SizeChanged;
                RegisterRootItem(_ConnectionRoot, this);
            }
        }

        /// <summary>
        /// If the root was unregistered, the whole path is redrawn; otherwise the points are
        /// clamped into the new size.
        /// </summary>
        void ConnectionRoot_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!ConnectionRoots.ContainsKey(_ConnectionRoot))
            {
                RedrawPath(null);
            }
            else
            {
                this.InvalidatePointsAreaSize(true);
            }
        }
        void UpdateTargetCanvas()
        {
            if (_TargetCanvas != null)
            {
                _TargetCanvas.AbsolutePositionChanged -= TargetCanvas_AbsolutePositionChanged;
            }
            // Picks the first registered canvas whose DataContext equals the target connector. It
            // stays null until such a canvas is loaded, and RedrawPath retries then.
            _TargetCanvas = ConnectionCanvases.FirstOrDefault(x => Object.Equals(this._ConnectionTargetData, x.DataContext));
            if (_TargetCanvas != null)
            {
                _TargetCanvas.AbsolutePositionChanged += TargetCanvas_AbsolutePositionChanged;
            }
        }
        /// <summary>
        /// Refreshes the cached target and its canvas only when the model's target differs, but
        /// always queues a redraw.
        /// </summary>
        void UpdateTargetPath()
        {
            if(this.GetCurrentTarget() != _ConnectionTargetData)
            {
                // When HasTargetConnector is false, the cached target stays null even if
                // TargetConnector holds a value.
                _ConnectionTargetData = _ConnectionData != null && _ConnectionData.HasTargetConnector ? _ConnectionData.TargetConnector : null;
                this.UpdateTargetCanvas();
            }
            this.RedrawPath(null);
        }
        /// <summary>
        /// Walks up from this element through DesignerItem ancestors found by FindParent and
        /// returns the first whose DataContext is the model's Root. It returns null without a model
        /// or root.
        /// </summary>
        T GetConnectionRoot<T>() where T : FrameworkElement
        {
            if (_ConnectionData != null)
            {
                var root = _ConnectionData.Root;
                if (root != null)
                {
                    for (FrameworkElement element = this; element != null; element = XamlHelper.FindParent<T>(element, false))
                    {
                        if (element.DataContext == root)
                        {
                            return element as T;
                        }
                    }
                }
            }
            return null;
        }
        IEnumerable<DesignerItem> GetConnectionDesignerItems()
        {
            var root = this.GetConnectionRoot<DesignerItem>();
            if (root != null)
            {
                foreach (var item in XamlHelper.FindClosestVisualChildrens<DesignerItem>(root))
                {
                    yield return item;
                }
            }
        }
        Rect[] GetConnectionAreas()
        {
            return (from x in this.GetConnectionDesignerItems() select new Rect(x.Left, x.Top, x.ActualWidth, x.ActualHeight)).ToArray();
        }
        /// <summary>
        /// Defers the redraw at Background priority, so it runs after higher-priority dispatcher
        /// work such as layout and rendering.
        /// </summary>
        void RedrawPath(bool? selfMoveSource)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                if (this._ConnectionData != null && this._ConnectionTargetData != null)
                {
                    // Resolves the target canvas and the root here, since either may not have been
                    // loaded when the target was set.
                    if (this._TargetCanvas == null)
                    {
                        this.UpdateTargetCanvas();
                    }
                    if (this._ConnectionRoot == null)
                    {
                        this.UpdateConnectionRoot();
                    }
                    if (this._TargetCanvas != null && this._ConnectionRoot != null)
                    {
                        var finishVector = (Vector)this.AbsolutePostion - (Vector)this._TargetCanvas.AbsolutePostion;
                        // For a move, nothing is recomputed unless FinishVector changed beyond the
                        // tolerance of 2; null forces the rebuild.
                        if (selfMoveSource == null || !finishVector.EqualsVectors(this.FinishVector, 2))
                        {
                            this.FinishVector = finishVector;
                            this.InvalidateConnections(selfMoveSource);
                        }
                    }
                }
                else
                {
                    // Without a model or a target, both the path and the hops are cleared.
                    if (this.Points != null)
                        this.Points.Clear();
                    this.LayeredPoints = null;
                }
            }, System.Windows.Threading.DispatcherPriority.Background);
        }

        void DesignerConnectionCanvas_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.UpdateConnection();
        }
        /// <summary>
        /// Leaves the static registries and drops every subscription except Loaded and Unloaded, so
        /// a later Loaded can restore them.
        /// </summary>
        void DesignerConnectionCanvas_Unloaded(object sender, RoutedEventArgs e)
        {
            ConnectionCanvases.Remove(this);
            if(this._ConnectionRoot != null)
            {
                _ConnectionRoot.SizeChanged -= ConnectionRoot_SizeChanged;
                UnregisterRootItem(_ConnectionRoot, this);
                _ConnectionRoot = null;
            }
            if (_TargetCanvas != null)
            {
                _TargetCanvas.AbsolutePositionChanged -= TargetCanvas_AbsolutePositionChanged;
                _TargetCanvas = null;
            }
            if (_ConnectionData != null)
            {
                _ConnectionData.PropertyChanged -= ConnectionData_PropertyChanged;
            }
            this.DataContextChanged -= DesignerConnectionCanvas_DataContextChanged;
            this.LayoutUpdated -= DesignerConnectionCanvas_LayoutUpdated;
        }
        void DesignerConnectionCanvas_Loaded(object sender, RoutedEventArgs e)
        {
            ConnectionCanvases.Add(this);
            // Removing before adding keeps exactly one subscription whether or not Unloaded ran,
            // since Init already subscribed.
            this.DataContextChanged -= DesignerConnectionCanvas_DataContextChanged;
            this.DataContextChanged += DesignerConnectionCanvas_DataContextChanged;
            this.LayoutUpdated -= DesignerConnectionCanvas_LayoutUpdated;
            this.LayoutUpdated += DesignerConnectionCanvas_LayoutUpdated;
            this.UpdateConnection();
        }
        void DesignerConnectionCanvas_LayoutUpdated(object sender, EventArgs e)
        {
            // PointFromScreen needs the canvas to be connected to a presentation source, which it
            // is not while detached.
            if (PresentationSource.FromVisual(this) != null)
            {
                // LayoutUpdated fires for layout passes anywhere in the tree, so work happens only
                // when this canvas's screen position actually changed.
                var absolutePostion = this.PointFromScreen(new Point(0, 0));
                if (absolutePostion != this.AbsolutePostion)
                {
                    this.AbsolutePostion = absolutePostion;
                    this.OnAbsolutePositionChanged();
                    this.RedrawPath(true);
                }
            }
        }

        #region Connection
        void ConnectionData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to the target affect the route, and they are matched by property name
            // string.
            if (e.PropertyName == "TargetConnector" || e.PropertyName == "HasTargetData")
            {
                this.UpdateTargetPath();
            }
        }

        void TargetCanvas_AbsolutePositionChanged(object sender, EventArgs e)
        {
            this.RedrawPath(false);
        }
        #endregion
    }
}
