using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace WelteRex.Geometry
{
    public static class PolygonUtils
    {
        /// <summary>
        /// Whether the point, seen along the normal, lies inside the loops (even-odd: an outer loop
        /// and its holes) or within the tolerance of one of their edges.
        /// </summary>
        public static bool IsInside(IEnumerable<CurveLoop> loops, XYZ normal, XYZ point, double tolerance)
        {
            var n = normal.Normalize();
            var u = (Math.Abs(n.X) < 0.9 ? XYZ.BasisX : XYZ.BasisY).CrossProduct(n).Normalize();
            var v = n.CrossProduct(u);
            var inside = false;
            foreach (var curve in loops.SelectMany(l => l))
            {
                XYZ a = curve.GetEndPoint(0) - point, b = curve.GetEndPoint(1) - point;
                double ax = a.DotProduct(u), ay = a.DotProduct(v), bx = b.DotProduct(u), by = b.DotProduct(v);
                double ex = bx - ax, ey = by - ay, squared = ex * ex + ey * ey;
                var along = squared < 1e-18 ? 0 : Math.Max(0, Math.Min(1, -(ax * ex + ay * ey) / squared));
                if (Math.Sqrt(Math.Pow(ax + ex * along, 2) + Math.Pow(ay + ey * along, 2)) <= tolerance)
                {
                    return true;
                }

                if ((ay > 0) != (by > 0) && ax - ay * ex / ey > 0)
                {
                    inside = !inside;
                }
            }

            return inside;
        }
    }
}
