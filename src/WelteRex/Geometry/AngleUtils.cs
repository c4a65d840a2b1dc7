using Autodesk.Revit.DB;

namespace WelteRex.Geometry
{
    public static class AngleUtils
    {
        /// <summary>
        /// The angle between the vectors, 0 to pi. A maximum below pi folds it, so that with pi/2
        /// opposite vectors count as parallel.
        /// </summary>
        public static double GetAngle(XYZ first, XYZ second, double maxAngle)
        {
            var angle = first.AngleTo(second);
            return angle > maxAngle ? Math.PI - angle : angle;
        }
    }
}
