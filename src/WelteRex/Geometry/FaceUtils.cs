using Autodesk.Revit.DB;
using WelteRex.Geometry.Extensions;

namespace WelteRex.Geometry
{
    public static class FaceUtils
    {
        /// <summary>
        /// The normal of a planar face; null for other faces.
        /// </summary>
        public static XYZ GetNormal(this Face face)
        {
            return (face as PlanarFace)?.FaceNormal;
        }

        /// <summary>Whether the curve lies on the planar face within the tolerance; false for other faces.</summary>
        public static bool IsOnFace(Face face, Curve curve, double tolerance)
        {
            return face is PlanarFace planar && planar.IsOnFace(curve, tolerance);
        }
}
}
