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
            var direction = curve.Direction();
            return Line.CreateBound(curve.GetEndPoint(0) - direction * atStart, curve.GetEndPoint(1) + direction * atEnd);
        }
    }
}
