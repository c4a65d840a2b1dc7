using Autodesk.Revit.DB;

namespace WelteRex.Geometry.Extensions
{
    public static class VectorExtentions
    {
        /// <summary>
        /// Whether the vectors lie along one line, pointing the same way or opposite ways.
        /// </summary>
        public static bool AreEqualInAnyDirection(this XYZ vector, XYZ other, double tolerance)
        {
            XYZ first = vector.Normalize(), second = other.Normalize();
            return first.IsAlmostEqualTo(second, tolerance) || first.IsAlmostEqualTo(second.Negate(), tolerance);
        }
    }
}
