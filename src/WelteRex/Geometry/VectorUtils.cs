using Autodesk.Revit.DB;

namespace WelteRex.Geometry
{
    public static class VectorUtils
    {
        public const double Tolerance = 1e-6;

        /// <summary>
        /// Whether the vectors point the same way, whatever their lengths.
        /// </summary>
        public static bool IsVectorsEqual(XYZ first, XYZ second)
        {
            return first.Normalize().IsAlmostEqualTo(second.Normalize(), Tolerance);
        }
    }
}
