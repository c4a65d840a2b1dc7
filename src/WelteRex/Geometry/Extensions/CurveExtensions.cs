using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace WelteRex.Geometry.Extensions
{
    public static class CurveExtensions
    {
        public static XYZ EndPoint(this Curve curve, int index)
        {
            return curve.GetEndPoint(index);
        }

        /// <summary>
        /// The unit vector from the curve's start to its end.
        /// </summary>
        public static XYZ Direction(this Curve curve)
        {
            return (curve.GetEndPoint(1) - curve.GetEndPoint(0)).Normalize();
        }

        /// <summary>
        /// The line or arc projected onto the plane (an arc seen edge-on becomes its chord); null
        /// when it projects to a point.
        /// </summary>
        public static Curve Project(this Plane plane, Curve curve)
        {
            if (curve == null)
            {
                return null;
            }

            XYZ start = curve.GetEndPoint(0).ProjectOnto(plane), end = curve.GetEndPoint(1).ProjectOnto(plane);
            if (curve is Arc && !start.AreEqual(end))
            {
                var middle = CurveTrimmingExtensions.PointAt(curve, 0.5).ProjectOnto(plane);
                if ((middle - start).CrossProduct(end - start).GetLength() > VectorUtils.Tolerance)
                {
                    return Arc.Create(start, end, middle);
                }
            }

            return start.AreEqual(end) ? null : Line.CreateBound(start, end);
        }

        public static List<Curve> Project(this Plane plane, List<Curve> curves)
        {
            return curves.Select(plane.Project).Where(c => c != null).ToList();
        }

        /// <summary>
        /// Drops the curves that repeat another, either way round, then joins collinear lines that
        /// meet at a point no other curve reaches.
        /// </summary>
        public static List<Curve> ConnectAndRemoveRedundantLines(this List<Curve> curves)
        {
            var result = new List<Curve>();
            foreach (var curve in curves)
            {
                if (!result.Any(c => c.AreEqual(curve, VectorUtils.Tolerance)))
                {
                    result.Add(curve);
                }
            }

            for (var joined = true; joined;)
            {
                joined = false;
                foreach (var (first, second) in result.SelectMany(a => result.Where(b => b != a), (a, b) => (a, b)))
                {
                    var point = first.GetConnectionPoint(second);
                    if (point != null && IsCollinear(first, second)
                                      && result.Count(c => c.GetEndPoint(0).AreEqual(point) || c.GetEndPoint(1).AreEqual(point)) == 2)
                    {
                        result.Remove(first);
                        result[result.IndexOf(second)] = Join(first, second, point);
                        joined = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Joins the collinear lines that follow one another in a chain, the last and the first
        /// included, so that only corners stay.
        /// </summary>
        public static List<Curve> ConnectConnectedParallelCurves(this IEnumerable<Curve> curves)
        {
            var result = curves.ToList();
            for (var i = 0; result.Count > 1 && i < result.Count;)
            {
                var next = (i + 1) % result.Count;
                if (result[i].GetEndPoint(1).AreEqual(result[next].GetEndPoint(0)) && IsCollinear(result[i], result[next]))
                {
                    result[i] = Line.CreateBound(result[i].GetEndPoint(0), result[next].GetEndPoint(1));
                    result.RemoveAt(next);
                    i = 0;
                }
                else
                {
                    i++;
                }
            }

            return result;
        }

        private static bool IsCollinear(Curve first, Curve second)
        {
            return first is Line a && second is Line b && a.Direction.CrossProduct(b.Direction).GetLength() < VectorUtils.Tolerance;
        }

        private static Curve Join(Curve first, Curve second, XYZ shared)
        {
            XYZ Far(Curve c) => c.GetEndPoint(0).AreEqual(shared) ? c.GetEndPoint(1) : c.GetEndPoint(0);
            return first.GetEndPoint(1).AreEqual(shared) ? Line.CreateBound(Far(first), Far(second)) : Line.CreateBound(Far(second), Far(first));
        }
    }
}
