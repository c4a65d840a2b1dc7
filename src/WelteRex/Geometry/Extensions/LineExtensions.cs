using Autodesk.Revit.DB;

namespace WelteRex.Geometry.Extensions
{
    public static class LineExtensions
    {
        /// <summary>
        /// The line moved across its direction so that it runs through the point.
        /// </summary>
        public static Line MoveTo(this Line line, XYZ point)
        {
            var offset = point - line.GetEndPoint(0);
            var across = offset - line.Direction * offset.DotProduct(line.Direction);
            return (Line) line.CreateTransformed(Transform.CreateTranslation(across));
        }
    }
}
