using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace WelteRex.Geometry.Comparers
{
    /// <summary>Points equal within the geometry tolerance.</summary>
    public class PointEqualityComparer : IEqualityComparer<XYZ>
    {
        public bool Equals(XYZ first, XYZ second)
        {
            return first != null && second != null && first.IsTwoPointsEqualByDoubleComparison(second);
        }

        /// <summary>One bucket for all: points within the tolerance may round apart.</summary>
        public int GetHashCode(XYZ point)
        {
            return 0;
        }
    }
}
