/*
 * Lets hash-based collections compare Revit lines, with equality decided by LineUtils and hashing
 * based on the text of both endpoints, start then end.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace WelteRex.Geometry
{
    public class LineComparer : IEqualityComparer<Line>
    {
        public bool Equals(Line x, Line y)
        {
            return LineUtils.AreLinesEqual(x, y);
        }

        public int GetHashCode(Line obj)
        {
            try
            {
                return (CurveUtils.GetEndPoint(obj, 0).ToString() + CurveUtils.GetEndPoint(obj, 1).ToString()).GetHashCode();
            }
            catch { }
            // Reached only when reading or formatting an endpoint throws.
            return obj.GetHashCode();
        }
    }
}
