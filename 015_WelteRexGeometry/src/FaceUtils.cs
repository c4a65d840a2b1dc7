using Autodesk.Revit.DB;

namespace WelteRex.Geometry
{
    public static class FaceUtils
    {
        /// <summary>
        /// The normal of a planar face; null for other faces.
        /// </summary>
        public static XYZ GetNormal(Face face)
        {
            return (face as PlanarFace)?.FaceNormal;
        }
    }
}
