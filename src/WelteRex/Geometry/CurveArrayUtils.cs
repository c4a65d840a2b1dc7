using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using WelteRex.Geometry.Extensions;

namespace WelteRex.Geometry
{
    public static class CurveArrayUtils
    {
        /// <summary>
        /// The chain of curves with its collinear neighbours joined; projected onto the plane first
        /// when one is given, and starting with the curve that begins where startCurve begins when
        /// that is given.
        /// </summary>
        public static List<Curve> ConnectConnectedParallelCurves(List<Curve> curves, Plane onPlane = null, Curve startCurve = null, double? tolerance = null)
        {
            var chain = (onPlane == null ? curves : onPlane.Project(curves)).ConnectConnectedParallelCurves();
            var start = startCurve == null ? -1 : chain.FindIndex(c => c.GetEndPoint(0).IsTwoPointsEqualByDoubleComparison(startCurve.GetEndPoint(0), tolerance ?? VectorUtils.Tolerance));
            return start <= 0 ? chain : chain.Skip(start).Concat(chain.Take(start)).ToList();
        }
    }
}
