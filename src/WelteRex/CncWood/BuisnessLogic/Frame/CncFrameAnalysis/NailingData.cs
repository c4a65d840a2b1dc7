using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed;
using WelteRex.Geometry;
using WelteRex.Geometry.Extensions;
using WelteRex.GeometryAnalyzer.GeometryParsers.PartParsers;
using WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.CncNailing;

namespace WelteRex.CncWood.BuisnessLogic.Frame.CncFrameAnalysis
{
    /// <summary>
    /// What nailing a sheathing layer works with: its sheets and two planes facing away from the
    /// frame's core, the layer's outer face (where the lines are drawn, and the nailing machine
    /// works from) and its inner face (against the framing the nails go into).
    /// </summary>
    public class NailingData
    {
        public Plane NailingPlane { get; private set; }

        public Plane NailToPlane { get; private set; }

        public List<Element> Parts { get; private set; }

        public CurrentCncNailingConfiguration Configuration { get; private set; }

        public IParsedLayer ParsedLayerToNail { get; private set; }

        /// <summary>
        /// Null unless the layer is a sheathing layer of the host with sheets that have solids.
        /// </summary>
        public static NailingData InitNailingForSheathing(NailingLinesProviderArgs args)
        {
            if (args?.Host == null || args.Layer is not ParsedLayerPaneling layer)
            {
                return null;
            }

            var parts = layer.LayerParts();
            var points = parts.SelectMany(p => SolidUtilities.GetVisibleNotEmptySolids(p, Transform.Identity)).SelectMany(s => s.GetPoints()).ToList();
            if (points.Count == 0)
            {
                return null;
            }

            var outwards = layer.IsExteriorFromCore() ? args.Host.FrameVectors.Normal : args.Host.FrameVectors.Normal.Negate();
            var byDepth = points.OrderBy(p => p.DotProduct(outwards)).ToList();
            return new NailingData
            {
                NailingPlane = Plane.CreateByNormalAndOrigin(outwards, byDepth.Last()),
                NailToPlane = Plane.CreateByNormalAndOrigin(outwards, byDepth.First()),
                Parts = parts,
                Configuration = args.CurrentLayerConfig,
                ParsedLayerToNail = layer
            };
        }
    }
}
