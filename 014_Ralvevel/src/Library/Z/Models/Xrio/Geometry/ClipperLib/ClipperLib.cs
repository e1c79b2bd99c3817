/*
 * Option enums for polygon clipping, covering clip operation, operand role, offset joins and line
 * ends, and fill rules. Edge side and direction stay internal to the assembly.
 */
namespace Ralvevel.Library.Z.Models.Xrio.Geometry.ClipperLib {
    public enum ClipType { ctIntersection, ctUnion, ctDifference, ctXor};
    public enum PolyType { ptSubject, ptClip};
    public enum JoinType { jtSquare, jtRound, jtMiter };
    public enum EndType { etClosedPolygon, etClosedLine, etOpenButt, etOpenSquare, etOpenRound };
    internal enum EdgeSide { esLeft, esRight};
    internal enum Direction { dRightToLeft, dLeftToRight };
    public enum PolyFillType { pftEvenOdd, pftNonZero, pftPositive, pftNegative };
}
