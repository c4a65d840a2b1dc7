using Autodesk.Revit.DB;

namespace WelteRex.Geometry
{
    public static class LineUtils
    {
        /// <summary>
        /// Lines are equal when their end points are, in the same order.
        /// </summary>
        public static bool AreLinesEqual(Line first, Line second)
        {
            return CurveUtils.GetEndPoint(first, 0).IsAlmostEqualTo(CurveUtils.GetEndPoint(second, 0))
                   && CurveUtils.GetEndPoint(first, 1).IsAlmostEqualTo(CurveUtils.GetEndPoint(second, 1));
        }

        public static Line NewLineBound(XYZ start, XYZ end)
        {
            return Line.CreateBound(start, end);
        }
}
}
