using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed;
using WelteRex.CompoundStructureExtensions.Classes;
using WelteRex.Geometry.Extensions;
using WelteRex.GeometryAnalyzer.FrameElement.T4;
using WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Impl;
using WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using WelteRex.GeometryAnalyzer.GeometryParsers.PartParsers;
using WelteRex.GeometryAnalyzer.Utils;
using WelteRex.GeometryAnalyzer.ValueObjects;
using WelteRex.Revit.FramingExtensions4D.Classes.Framing.FramingServices;

namespace WelteRex.CncWood.Service.Frame.LayeredFrame
{
    /// <summary>
    /// Parses a wall into its frame. The frame is seen from the wall's exterior, so the layers of
    /// its compound structure run from the front plane backwards. The family instances hosted by
    /// the wall belong to the layer their middle lies in: framing members become the layer's
    /// parsed beams and the others its structural connections; the wall's parts belong to the
    /// layer their "Layer Index" names.
    /// </summary>
    public class LayeredFrameParser
    {
        private const double Tolerance = 1e-9;

        private readonly BeamParser _beamParser;

        public LayeredFrameParser(BeamParser beamParser)
        {
            _beamParser = beamParser;
        }

        public List<IParsedHost> Parse(IEnumerable<ICncFrame> frames)
        {
            return frames.Select(Parse).Where(h => h != null).ToList();
        }

        /// <summary>
        /// Null for a host that is not a wall with a compound structure.
        /// </summary>
        public IParsedHost Parse(ICncFrame frame)
        {
            if (frame.GetHostElement() is not Wall wall || wall.WallType?.GetCompoundStructure() is not CompoundStructure structure)
            {
                return null;
            }

            var doc = wall.Document;
            var fv = new FramingHost(wall).Fv;
            var bp = BoundingPlanesUtils.CreateBoundingPlanes(wall, fv, false);
            if (bp == null)
            {
                return null;
            }

            var instances = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                .Where(fi => fi.Host?.Id == wall.Id)
                .ToList();
            var parts = PartUtils.GetAssociatedParts(doc, wall.Id, false, true).Select(doc.GetElement).ToList();

            var parsedLayers = new List<IParsedLayer>();
            var layers = structure.GetLayers();
            var front = 0.0;
            var core = layers.ToList().FindIndex(l => l.Function == MaterialFunctionAssignment.Structure);
            for (var i = 0; i < layers.Count; i++)
            {
                var back = front + layers[i].Width;
                var inLayer = instances.Where(fi => IsBetween(DepthOf(fi, bp), front, back)).ToList();
                var layerParts = parts.Where(p => p.get_Parameter(BuiltInParameter.DPART_LAYER_INDEX)?.AsInteger() == i).ToList();
                var parsed = ParseLayer(i, layers[i], inLayer, layerParts, fv, bp);
                var info = parsed.FirstLayer();
                info.Material = doc.GetElement(layers[i].MaterialId) as Material;
                info.IsExteriorFromCore = i < core;
                info.PI = Plane.CreateByNormalAndOrigin(fv.Normal, bp.Front.Origin - fv.Normal * front);
                ((ParsedLayer)parsed).ExportFlipped = frame.FrameAnalyzerConfig?.ExportConfig.FrameElementsConfig.ExportFlipped == true;
                if (parsed is ParsedLayerPaneling paneling)
                {
                    paneling.LayerMainContour = LayerContourBuilder.Build(paneling.Sheets.Select(sheet => sheet.E).ToList(), fv, info.PI, doc);
                }
                else if ((parsed as ParsedFaramingLayer ?? (parsed as ParsedLayerCombined)?.Framings as ParsedFaramingLayer) is ParsedFaramingLayer framing)
                {
                    framing.ProfileContour = LayerContourBuilder.Build(framing.ParsedBeams.Select(b => b.ParsedBeam.E).ToList(), fv, info.PI, doc);
                }

                parsedLayers.Add(parsed);
                front = back;
            }

            for (var i = 0; i < parsedLayers.Count; i++)
            {
                // Only the layers between it and the core that hold something to export count.
                parsedLayers[i].FirstLayer().IndexFromCore = parsedLayers
                    .Where((l, j) => !l.IsVirtual && !l.IsVirtualByCompoundLayerStructureInfo && (i < core ? j > i && j < core : j < i && j > core))
                    .Count();
                if (parsedLayers[i] is ParsedLayerPaneling)
                {
                    parsedLayers[i].FirstLayer().SheathinIndexFromCore = parsedLayers
                        .Where((l, j) => l is ParsedLayerPaneling && (i < core ? j >= i && j < core : j > core && j <= i))
                        .Count();
                }
            }

            return new LayeredHostM(frame, fv, bp, parsedLayers);
        }

        private IParsedLayer ParseLayer(int index, CompoundStructureLayer layer, List<FamilyInstance> instances, List<Element> parts, FrameVectors fv, BoundingPlanes hostPlanes)
        {
            var info = new CompoundStructureLayerInfo(index, layer);
            info.LayerStrucutralConnectionElements.AddRange(instances.Where(fi => fi.StructuralType == StructuralType.NonStructural));
            var infos = new List<CompoundStructureLayerInfo> { info };

            var beams = instances.Where(fi => fi.StructuralType != StructuralType.NonStructural)
                .Select(fi => _beamParser.Parse(fi, fv, hostPlanes))
                .Where(b => b != null)
                .ToList();
            var builtParts = parts.Where(p => p.get_Parameter(BuiltInParameter.DPART_EXCLUDED)?.AsInteger() != 1).ToList();
            var isVirtual = beams.Count == 0 && builtParts.Count == 0;

            if (layer.Width < Tolerance || layer.Function == MaterialFunctionAssignment.Membrane)
            {
                return new ParsedLayer(infos, isVirtual, true);
            }

            if (beams.Count > 0)
            {
                var framing = layer.Function == MaterialFunctionAssignment.Finish1 || layer.Function == MaterialFunctionAssignment.Finish2
                    ? new ParsedSidingLayer(infos, beams, fv)
                    : new ParsedFaramingLayer(infos, beams);
                return parts.Count > 0 ? new ParsedLayerCombined(infos, framing) : framing;
            }

            if (parts.Count > 0)
            {
                return layer.Function == MaterialFunctionAssignment.Structure
                    ? new ParsedLayerCLT(infos, isVirtual)
                    : new ParsedLayerPaneling(infos, builtParts.Select(p => Sheet(p, fv, hostPlanes)).Where(s => s != null).ToList(), isVirtual);
            }

            return new ParsedLayer(infos, isVirtual, false);
        }

        private static IParsedSheat Sheet(Element part, FrameVectors fv, BoundingPlanes hostPlanes)
        {
            if (ParsedElement.ReadSolids(part) is not { } geometry)
            {
                return null;
            }

            return new ParsedSheat(part, BoundingPlanesUtils.CreateBoundingPlanes(geometry.Points, fv), geometry.Faces, geometry.Points, fv, hostPlanes);
        }

        /// <summary>How far behind the host's front plane the middle of the element lies.</summary>
        private static double DepthOf(Element element, BoundingPlanes hostPlanes)
        {
            var box = element.GetBoundingBox();
            return box == null ? double.NaN : ((box.Min + box.Max) / 2).DistanceTo(hostPlanes.Front, true, 1);
        }

        private static bool IsBetween(double depth, double front, double back)
        {
            return depth >= front - Tolerance && depth < back - Tolerance;
        }
    }
}
