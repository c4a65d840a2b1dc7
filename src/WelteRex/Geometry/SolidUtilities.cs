using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace WelteRex.Geometry
{
    public static class SolidUtilities
    {
        /// <summary>
        /// The element's solids that have faces, moved by the transform.
        /// </summary>
        public static List<Solid> GetVisibleNotEmptySolids(Element element, Transform transform)
        {
            var solids = element?.get_Geometry(new Options())?.OfType<Solid>().Where(s => s.Faces.Any()).ToList() ?? new List<Solid>();
            return solids.Select(s => SolidUtils.CreateTransformed(s, transform)).ToList();
        }

        public static List<Face> GetSolidFaces(Solid solid)
        {
            return solid?.Faces.ToList() ?? new List<Face>();
        }
    }
}
