using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace WelteRex.Geometry.Comparers
{
    /// <summary>
    /// Points within the geometry tolerance of each other are the same. Every point hashes alike,
    /// so that points this close always meet.
    /// </summary>
    public class XYZEqualityComparer : IEqualityComparer<XYZ>
    {
        public bool Equals(XYZ first, XYZ second)
        {
            return first == null ? second == null : second != null && first.IsAlmostEqualTo(second, VectorUtils.Tolerance);
        }

        public int GetHashCode(XYZ point)
        {
            return 0;
        }
    }
}
