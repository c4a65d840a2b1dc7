using Autodesk.Revit.DB;
using WelteRex.CncWood.Service.CncDataFormat;
using WelteRex.GeometryAnalyzer.ValueObjects;

namespace WelteRex.CncWood.Utils
{
    public static class ComponentNailingHelperUtils
    {
        /// <summary>
        /// One nail at the point: a nail line that starts and ends there, through the thickness, in
        /// the coordinates of the planes.
        /// </summary>
        public static ComponentOperation CreateSingleNailOperation(Document doc, BoundingPlanes bp, double thickness, XYZ point, int toolIndex, int rounding)
        {
            XYZ p = ModelParsingUtils.RecalculatePointByPlanes(point, bp.Left, bp.Bottom, bp.Back);
            return new ComponentOperation
            {
                OperationType = ComponentOperationType.NR,
                ReferenceSide = WUPReferenceType.Right,
                lx = p.X.ConvertToMillimetersWithRounding(rounding),
                ly = p.Y.ConvertToMillimetersWithRounding(rounding),
                lz = thickness.ConvertToMillimetersWithRounding(rounding),
                lx1 = p.X.ConvertToMillimetersWithRounding(rounding),
                ly1 = p.Y.ConvertToMillimetersWithRounding(rounding),
                lz1 = thickness.ConvertToMillimetersWithRounding(rounding),
                NailingToolIndex = toolIndex
            };
        }
    }
}
