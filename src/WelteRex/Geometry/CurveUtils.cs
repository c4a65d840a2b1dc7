using Autodesk.Revit.DB;
using WelteRex.Geometry.Extensions;

namespace WelteRex.Geometry
{
    public static class CurveUtils
    {
        public static XYZ GetEndPoint(Curve curve, int index)
        {
            return curve.GetEndPoint(index);
        }

        /// <summary>
        /// The line made longer by the lengths at its start and end; negative lengths shorten it.
        /// </summary>
        public static Curve LenthenCurve(Curve curve, double atStart, double atEnd)
        {
            return curve.LengthenCurve(atStart, atEnd);
        }

        /// <summary>Whether the curves, projected onto the plane when one is given, close a loop.</summary>
        public static bool CheckIfLoopIsClosed(List<Curve> curves, Plane onPlane, double tolerance)
        {
            return (onPlane == null ? curves : onPlane.Project(curves)).IsClosedLoop(tolerance);
        }

        /// <summary>The curve's ends (its middle between them with withMiddle), from its end back with reversed.</summary>
        public static List<XYZ> GetCurvePoints(this Curve curve, bool withMiddle = false, bool reversed = false)
        {
            var points = withMiddle
                ? new List<XYZ> { curve.GetEndPoint(0), curve.MiddlePoint(), curve.GetEndPoint(1) }
                : new List<XYZ> { curve.GetEndPoint(0), curve.GetEndPoint(1) };
            if (reversed)
            {
                points.Reverse();
            }

            return points;
        }

        public static double GetArcAngle(Arc arc)
        {
            return CurveTrimmingExtensions.Sweep(arc);
        }

        /// <summary>Whether the curves, their collinear neighbours joined, are four lines meeting at right angles in a closed loop.</summary>
        public static bool IsRectangular(IEnumerable<Curve> curves)
        {
            var lines = curves.ToList().ConnectConnectedParallelCurves();
            return lines.Count == 4 && lines.All(c => c is Line) && lines.IsClosedLoop(VectorUtils.Tolerance)
                   && lines.Select((c, i) => Math.Abs(((Line)c).Direction.DotProduct(((Line)lines[(i + 1) % 4]).Direction))).All(d => d < VectorUtils.Tolerance);
        }
}
}
