using Autodesk.Revit.DB;

namespace WelteRex.CncWood.Utils
{
    public static class ModelParsingUtils
    {
        /// <summary>
        /// The point in the coordinates the planes give, in feet: X and Y its distances into the box
        /// from the x and y planes (against their outward normals), Z its distance out of the z plane
        /// (along its normal; 0 without a z plane). With a frame's Left, Bottom and Back planes the
        /// frame's inner side has Z ≥ 0. A point the other side of a plane gets a negative value.
        /// With zIntoBox, Z too is measured into the box.
        /// </summary>
        public static XYZ RecalculatePointByPlanes(this XYZ point, Plane x, Plane y, Plane z, bool zIntoBox = false)
        {
            double X = -(point - x.Origin).DotProduct(x.Normal);
            double Y = -(point - y.Origin).DotProduct(y.Normal);
            double Z = z == null ? 0 : (point - z.Origin).DotProduct(z.Normal);
            return new XYZ(X, Y, zIntoBox ? -Z : Z);
        }
    }
}
