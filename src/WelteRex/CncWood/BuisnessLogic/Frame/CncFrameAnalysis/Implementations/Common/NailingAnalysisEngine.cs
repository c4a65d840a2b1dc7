using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using WelteRex.Geometry.Extensions;
using WelteRex.GeometryAnalyzer.ValueObjects;
using WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.PartAndFrame;

namespace WelteRex.CncWood.BuisnessLogic.Frame.CncFrameAnalysis.Implementations.Common
{
    public static class NailingAnalysisEngine
    {
        /// <summary>
        /// The parts from the bottom up, then from left to right, by the lower left corner of
        /// their front faces.
        /// </summary>
        public static List<PartNailingInfo> SortByPartBottomLeftPoint(FrameVectors fv, List<PartNailingInfo> partInfos)
        {
            double Lowest(PartNailingInfo info, XYZ axis) =>
                info.PartInfo.PartFrontFace.GetEdgesAsCurves().Min(c => c.GetEndPoint(0).DotProduct(axis));
            return partInfos
                .OrderBy(i => Math.Round(Lowest(i, fv.BottomToTop), 6))
                .ThenBy(i => Lowest(i, fv.LeftToRight))
                .ToList();
        }

        /// <summary>
        /// The end offset for a line along the frame's height (the end of a sheet laid along the
        /// frame), the side offset for any other.
        /// </summary>
        public static double GetAppropriateSideOffset(FrameVectors fv, Curve curve, double endOffset, double sideOffset)
        {
            return fv.BottomToTop.AreEqualInAnyDirection(curve.Direction(), 1e-4) ? endOffset : sideOffset;
        }
    }
}
