using System.Collections.Generic;
using Autodesk.Revit.DB;
using WelteRex.CompoundStructureExtensions.Classes;
using WelteRex.Geometry.DataClasses;
using WelteRex.GeometryAnalyzer.GeometryParsers.PartParsers;
using WelteRex.GeometryAnalyzer.Models;
using WelteRex.GeometryAnalyzer.ValueObjects;

namespace WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed
{
    /// <summary>
    /// A sheet of a sheathing layer: one part of the host.
    /// </summary>
    public interface IParsedSheat
    {
        Element E { get; }

        BoundingPlanes BP { get; }

        /// <summary>The sheet's length from left to right.</summary>
        double L_by_Solids_PV { get; }
    }

    public class ParsedSheat : ParsedElement, IParsedSheat
    {
        public ParsedSheat(Element e, BoundingPlanes bp, List<FaceInfo> faces, List<XYZ> points, FrameVectors fv, BoundingPlanes frameBP)
            : base(e, bp, faces, points, fv, frameBP)
        {
        }

        public double L_by_Solids_PV => (BP.Right.Origin - BP.Left.Origin).DotProduct(BP.Right.Normal);
    }

    /// <summary>
    /// A sheathing layer, made of the host's parts in it.
    /// </summary>
    public class ParsedLayerPaneling : ParsedLayer
    {
        public ParsedLayerPaneling(List<CompoundStructureLayerInfo> layers, List<IParsedSheat> sheets, bool isVirtual)
            : base(layers, isVirtual, false)
        {
            Sheets = sheets;
        }

        public List<IParsedSheat> Sheets { get; }

        /// <summary>The outline its sheets make together; null when it has none.</summary>
        public LayerMainContour LayerMainContour { get; set; }
    }

    /// <summary>
    /// A structural layer of solid timber panels (cross-laminated timber) made of the host's parts in it.
    /// </summary>
    public class ParsedLayerCLT : ParsedLayer
    {
        public ParsedLayerCLT(List<CompoundStructureLayerInfo> layers, bool isVirtual)
            : base(layers, isVirtual, false)
        {
        }
    }
}
