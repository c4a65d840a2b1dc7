/*
 * Builds, for each paneling sheathing layer of a framed host, the groups of trim curves that are
 * cut along, then adjusts and merges them. CollectTrimCurvesForAllLayers reads each layer's main
 * contour into curve groups sorted by trimming position. A layer without a main contour instead
 * gets lines from the host's corner points on the layer plane. It can also add free internal part
 * edges found by GetFreeInternalEdges, and it caches the result per layer type and host UniqueId.
 * ApplyTrimConfiguration then offsets, reverses and lengthens those groups from each layer's
 * settings, and CombineBetweenLayers links matching round cutouts of consecutive layers. The cache
 * stores and returns the list itself, so changes the later two steps make to a returned list also
 * show in the cache.
 */
using WelteRex.CncWood.ExporterConfiguration;
using WelteRex.CncWood.Service.CncDataFormat;
using WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed;
using WelteRex.ElementExtentions;
using WelteRex.ElementUtils;
using WelteRex.Geometry;
using WelteRex.Geometry.DataClasses;
using WelteRex.Geometry.Extensions;
using WelteRex.GeometryAnalyzer.Analyzers;
using WelteRex.GeometryAnalyzer.GeometryParsers.PartParsers;
using WelteRex.GeometryAnalyzer.Utils;
using WelteRex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;
using WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.PartAndFrame;
using WelteRex.Utilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using WelteRex.CollectionExtensions;
using WelteRex.Utilities.Extensions;

namespace WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.WupMachine.SheathingTrimming
{
    /// <summary>
    /// An instance keeps its cache for its whole lifetime, so repeated calls for the same host and
    /// layer type reuse the first non-empty result.
    /// </summary>
    public class SheathingLayersProfileCurvesCollector
    {
        #region Fields

        /// <summary>
        /// Supplies the Revit document passed to the clockwise-ordering helper and, through its
        /// application, the short curve tolerance.
        /// </summary>
        private DocumentContainer _docH;
        /// <summary>
        /// Only a starting value: the constructor overwrites it with the application's short curve
        /// tolerance, which is then used when loops are ordered clockwise.
        /// </summary>
        private double _tolerance = 0.0001;
        /// <summary>
        /// Keyed first by layer type, then by the host element's UniqueId. Only non-empty results
        /// are stored, and the stored list itself is handed back later, not a copy.
        /// </summary>
        private readonly Dictionary<LayerType, Dictionary<string, List<SheetLayerTrimmingCurves>>> _cachedCurvesByFrameHost = new Dictionary<LayerType, Dictionary<string, List<SheetLayerTrimmingCurves>>>();
        #endregion
        #region Constructors
        public SheathingLayersProfileCurvesCollector(DocumentContainer docH)
        {
            _docH = docH;
            // The tolerance is read here, so docH and its Doc must already be set when the
            // collector is built.
            _tolerance = _docH.Doc.Application.ShortCurveTolerance;
        }
        #endregion
        #region Methods

        /// <summary>
        /// Returns one SheetLayerTrimmingCurves per layer whose parsed layer is paneling. Each
        /// result holds its contour curves by trimming position, and each position holds a list of
        /// curve groups.
        /// </summary>
        public List<SheetLayerTrimmingCurves> CollectTrimCurvesForAllLayers(FrameAnalyzerConfiguration frameAnalyzerConfig, IParsedHost frame, List<HostLayer> layers, LayerType layerType, bool includeInternalFreeEdges)
        {
            List<SheetLayerTrimmingCurves> layersWithTrimCurves = new List<SheetLayerTrimmingCurves>();
            try
            {
                // The cache key is only the layer type plus the host UniqueId. A later call with
                // the same pair returns the stored list even if the layers or
                // includeInternalFreeEdges differ.
                if (_cachedCurvesByFrameHost.ContainsKey(layerType) && _cachedCurvesByFrameHost[layerType].ContainsKey(frame.Frame.GetHostElement().UniqueId))
                {
                    return _cachedCurvesByFrameHost[layerType][frame.Frame.GetHostElement().UniqueId];
                }
                foreach (var layerInfo in layers)
                {
                    // Only paneling layers give trim curves. For example, with three layers of
                    // which one is framing, two results come back.
                    var layer = layerInfo.ParsedLayer as ParsedLayerPaneling;
                    if (layer == null)
                        continue;
                    var configuration = frameAnalyzerConfig.GetConfigForLayer(layer);
                    var layerPlane = layer.FirstLayer().CurvesParsingPlane;
                    // Per-layer trimming settings are picked by the side of the core (outer or
                    // inner) and by the first sub-layer's sheathing index from the core. The same
                    // side test sets LayerType below.
                    var layerInFrameConfig = frameAnalyzerConfig.AdvancedConfig.SheathingTrimmingSettings.GetConfigurationByLayerIndex(layerInfo.IsExteriorFromCore ? LayerType.Sheathing_Outer : LayerType.Sheathing_Inner, layer.FirstLayer().SheathinIndexFromCore);

                    var layerProfiles = new SheetLayerTrimmingCurves()
                    {
                        PanelingLayer = layer,
                        Layer = layerInfo,
                        LayerPlane = layerPlane,
                        Configuration = configuration,
                        LayerConfiguration = layerInFrameConfig,
                        LayerType = layerInfo.IsExteriorFromCore ? LayerType.Sheathing_Outer : LayerType.Sheathing_Inner
                    };


                    #region Contour
                    // Without a main contour the layer gets only a bottom and a top line, built
                    // where the host's bounding planes meet the layer plane. No sides, cutouts or
                    // openings are produced in this case.
                    if (layer.LayerMainContour == null)
                    {
                        var cornerPoints = frame.BP.GetCornerPointsOfPlanesIntersectingPlane(layerPlane);
                        if (!CollectionUtils.IsNullOrEmptyIList(cornerPoints))
                        {
                            // Needs at least four corner points: the bottom line joins the first
                            // and fourth, and the top line joins the second and third.
                            var cp1 = cornerPoints[0];
                            var cp2 = cornerPoints[1];
                            var cp3 = cornerPoints[2];
                            var cp4 = cornerPoints[3];

                            var bottomCurve = cp1.NewLine(cp4);
                            // Side curves go into the first group of their position, so all bottom
                            // segments of a layer share one group. Cutouts and loops, by contrast,
                            // each add a group of their own.
                            layerProfiles.ContourCurves[SheetingTrimmingPosition.Bottom][0].Add(bottomCurve.ToTrimCurve(layer));
                            var topCurve = cp2.NewLine(cp3);
                            layerProfiles.ContourCurves[SheetingTrimmingPosition.Top][0].Add(topCurve.ToTrimCurve(layer));
                        }

                    }
                    else
                    {
                        var bpGeometries = layer.LayerMainContour;

                        #region BottomCurves
                        // Each contour section runs in its own try with an empty catch. A failure
                        // in one section drops only that section's curves, and the layer still
                        // gets the others.
                        try
                        {
                            if (bpGeometries.BottomSideWithoutSidesCutouts.IsNotEmpty())
                            {
                                // Touching parallel curves are joined first, so a side split into
                                // collinear pieces becomes fewer, longer cut lines before free
                                // internal edges are compared with it.
                                var bottomCurves = bpGeometries.BottomSideWithoutSidesCutouts.ConnectConnectedParallelCurves();
                                if (includeInternalFreeEdges)
                                {
                                    // Free internal edges are tested against the joined side
                                    // curves, so an edge that already lies on this side is not
                                    // added a second time.
                                    var freeInternalEdgesCurves = GetFreeInternalEdges(layer, frame, bottomCurves, EdgePosition.Bottom);
                                    bottomCurves.AddRange(freeInternalEdgesCurves);
                                }
                                layerProfiles.ContourCurves[SheetingTrimmingPosition.Bottom][0].AddRange(bottomCurves.ToTrimCurves(layer));
                            }
                        }
                        catch { }
                        #endregion
                        #region TopCurves
                        try
                        {
                            if (bpGeometries.TopSideWithoutSidesCutouts.IsNotEmpty())
                            {
                                List<Curve> topCurves = bpGeometries.TopSideWithoutSidesCutouts.ToList().ConnectConnectedParallelCurves();
                                if (includeInternalFreeEdges)
                                {
                                    var freeInternalEdgesCurves = GetFreeInternalEdges(layer, frame, topCurves, EdgePosition.Top);
                                    topCurves.AddRange(freeInternalEdgesCurves);
                                }
                                layerProfiles.ContourCurves[SheetingTrimmingPosition.Top][0].AddRange(topCurves.ToTrimCurves(layer));
                            }
                        }
                        catch { }

                        #endregion
                        #region LeftCurves
                        try
                        {
                            if (bpGeometries.LeftSideWithoutSidesCutouts.IsNotEmpty())
                            {
                                List<Curve> leftCurves = bpGeometries.LeftSideWithoutSidesCutouts.ToList().ConnectConnectedParallelCurves();
                                if (includeInternalFreeEdges)
                                {
                                    var freeInternalEdgesCurves = GetFreeInternalEdges(layer, frame, leftCurves, EdgePosition.Left);
                                    leftCurves.AddRange(freeInternalEdgesCurves);
                                }
                                layerProfiles.ContourCurves[SheetingTrimmingPosition.Left][0].AddRange(leftCurves.ToTrimCurves(layer));
                            }
                        }
                        catch { }
                        #endregion
                        #region RightCurves
                        try
                        {
                            if (bpGeometries.RightSideWithoutSidesCutouts.IsNotEmpty())
                            {
                                List<Curve> rightCurves = bpGeometries.RightSideWithoutSidesCutouts.ToList().ConnectConnectedParallelCurves();
                                if (includeInternalFreeEdges)
                                {
                                    var freeInternalEdgesCurves = GetFreeInternalEdges(layer, frame, rightCurves, EdgePosition.Right);
                                    rightCurves.AddRange(freeInternalEdgesCurves);
                                }
                                layerProfiles.ContourCurves[SheetingTrimmingPosition.Right][0].AddRange(rightCurves.ToTrimCurves(layer));
                            }
                        }
                        catch { }
                        #endregion
                        #region SidesCutouts
                        try
                        {
                            if (bpGeometries.SidesCutouts.IsNotEmpty())
                            {
                                // Each side cutout becomes its own group under RectangularCutOut,
                                // so its curves stay together as one cut.
                                foreach (var rectangularCutouts in bpGeometries.SidesCutouts)
                                {
                                    var cutoutLines = rectangularCutouts.ConnectConnectedParallelCurves();
                                    layerProfiles.ContourCurves[SheetingTrimmingPosition.RectangularCutOut].Add(cutoutLines.ToTrimCurves(layer));
                                }
                            }
                        }
                        catch { }
                        #endregion
                        #region RoundLoops
                        try
                        {
                            if (bpGeometries.RoundLoops.IsNotEmpty())
                            {
                                // Arcs are turned clockwise about the layer normal before the
                                // loops are read. The returned list is written back, so the
                                // contour itself holds the changed loops afterwards.
                                bpGeometries.RoundLoops = CorrectRoundLoopsDirection(layerPlane.Normal, bpGeometries.RoundLoops);

                                foreach (var drillLoop in bpGeometries.RoundLoops)
                                {
                                    if (drillLoop.IsNotNullOrEmptyIList())
                                    {
                                        // A loop is used only when every curve in it is an arc and
                                        // no equal loop is already under RoundOut, so a repeated
                                        // round cutout is kept once.
                                        if (drillLoop.All(x => x is Arc) && !layerProfiles.ContourCurves[SheetingTrimmingPosition.RoundOut].Any(loop => loop.ToCurves().AreEqual(drillLoop)))
                                        {
                                            // Two arcs are handled as one round hole. If the first
                                            // arc still runs counterclockwise about the normal,
                                            // the whole loop is reversed with its arcs made
                                            // clockwise.
                                            if (drillLoop.Count == 2)
                                            {
                                                List<Curve> roundLoopCurves = drillLoop.Select(x => x).ToList();

                                                if (!(drillLoop[0] as Arc).IsArcClocwise(layerPlane.Normal))
                                                {
                                                    roundLoopCurves = roundLoopCurves.ReverseCurves(makeArcCurveClockwise: true);
                                                }
                                                layerProfiles.ContourCurves[SheetingTrimmingPosition.RoundOut].Add(roundLoopCurves.ToTrimCurves(layer));
                                            }
                                            else
                                            {
                                                // Loops with any other number of arcs are joined,
                                                // then ordered clockwise starting at their lowest
                                                // left point, using the frame's left-to-right and
                                                // bottom-to-top axes.
                                                var loop = CurveArrayUtils.ConnectConnectedParallelCurves(drillLoop);
                                                if (!loop.IsNullOrEmptyIList())
                                                {
                                                    var loopClockwise = CurvesAnalyzer.MakeCurvesGoClockwiseByLowestLeftPoint(loop, frame.FrameVectors.LeftToRight, frame.FrameVectors.BottomToTop, _tolerance, false, _docH.Doc);
                                                    // The loop is added only if ordering kept every
                                                    // curve; a loop that came back shorter is left out
                                                    // of RoundOut.
                                                    if (loopClockwise.Count == loop.Count)
                                                    {
                                                        layerProfiles.ContourCurves[SheetingTrimmingPosition.RoundOut].Add(loopClockwise.ToTrimCurves(layer));
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch { }
                        #endregion
                        #region OpeningsCurves
                        try
                        {
                            if (bpGeometries.OtherClosedLoops.IsNotEmpty())
                            {
                                foreach (var closedLoop in bpGeometries.OtherClosedLoops)
                                {
                                    // This uses the same joining and clockwise ordering as
                                    // multi-arc round loops. The ordered loop goes into the
                                    // Openings contour curves only when no curve was lost.
                                    var loop = CurveArrayUtils.ConnectConnectedParallelCurves(closedLoop);
                                    if (loop.IsNotNullOrEmptyIList())
                                    {
                                        var loopClockwise = CurvesAnalyzer.MakeCurvesGoClockwiseByLowestLeftPoint(loop, frame.FrameVectors.LeftToRight,
                                            frame.FrameVectors.BottomToTop, _tolerance, false, _docH.Doc);

                                        if (loopClockwise.Count == loop.Count)
                                        {
                                            layerProfiles.ContourCurves[SheetingTrimmingPosition.Openings].Add(loopClockwise.ToTrimCurves(layer));
                                        }

                                        // The profile model is built from the unjoined loop. It is
                                        // added to Openings whether or not the ordered loop above
                                        // was accepted, and ApplyTrimConfiguration later offsets
                                        // its four side lists.
                                        ProfileCurveModel profileCurveModel =
                                            ProfileCurveUtils.GetProfileCurveModel(closedLoop, frame.FrameVectors.LeftToRight,
                                                frame.FrameVectors.BottomToTop, true);
                                        if (profileCurveModel != null)
                                        {
                                            layerProfiles.Openings.Add(profileCurveModel);
                                        }
                                    }
                                }
                            }
                        }
                        catch { }
                        #endregion
                        #region Additional
                        try
                        {
                            if (bpGeometries.AdditionalCurves.IsNotEmpty())
                            {
                                // Curves that fit no other category are joined and appended to the
                                // first Undefined group.
                                var additionalCurves = CurveArrayUtils.ConnectConnectedParallelCurves(bpGeometries.AdditionalCurves);
                                layerProfiles.ContourCurves[SheetingTrimmingPosition.Undefined][0].AddRange(additionalCurves.ToTrimCurves(layer));
                            }
                        }
                        catch { }
                        #endregion

                    }
                    #endregion
                    // The layer is added even when no contour curve was found, so the result count
                    // follows the paneling layers, not the curves.
                    layersWithTrimCurves.Add(layerProfiles);
                }

            }
            catch (Exception)
            {
                // Passed on, so that part of the layers is neither returned nor cached.
                throw;
            }

            // Caching runs only after all layers are built. Its empty catch means a failure while
            // caching still returns the computed list.
            try
            {
                // An empty result is not cached, so a host with no paneling layers is parsed again
                // on every call.
                if (!CollectionUtils.IsNullOrEmptyIList(layersWithTrimCurves))
                {
                    if (!_cachedCurvesByFrameHost.ContainsKey(layerType))
                    {
                        _cachedCurvesByFrameHost.Add(layerType, new Dictionary<string, List<SheetLayerTrimmingCurves>>());
                        _cachedCurvesByFrameHost[layerType].Add(frame.Frame.GetHostElement().UniqueId, layersWithTrimCurves);
                    }
                    else if(!_cachedCurvesByFrameHost[layerType].ContainsKey(frame.Frame.GetHostElement().UniqueId))
                    {
                        _cachedCurvesByFrameHost[layerType].Add(frame.Frame.GetHostElement().UniqueId, layersWithTrimCurves);
                    }
                    else
                    {
                        // Replaces any existing entry for this host, so the newest list is the one
                        // kept.
                        _cachedCurvesByFrameHost[layerType][frame.Frame.GetHostElement().UniqueId] = layersWithTrimCurves;
                    }
                }
            }
            catch
            {

            }
            return layersWithTrimCurves;
        }

        #region Round loops

        /// <summary>
        /// Ensure all round loops are clockwise always.
        /// </summary>
        private List<List<Curve>> CorrectRoundLoopsDirection(XYZ normal, List<List<Curve>> roundLoops)
        {
            if (roundLoops.IsEmpty())
            {
                return roundLoops;
            }

            foreach (var loop in roundLoops)
            {
                for (int i = 0; i < loop.Count; i++)
                {
                    // Each curve is replaced in place inside its loop list, so the caller's lists
                    // change too. MakeArcClockwise is applied to every curve in the loop, whatever
                    // its type.
                    loop[i] = loop[i].MakeArcClockwise(normal);
                }
            }

            return roundLoops;
        }
        #endregion

        /// <summary>
        /// Finds straight free edges of the layer's parts that lie on the requested side of a sheet
        /// but inside the layer outline, so they can be added as extra cut lines. A position other
        /// than the four sides leaves both vectors null, and the result is then an empty list.
        /// </summary>
        private List<Curve> GetFreeInternalEdges(ParsedLayerPaneling layer, IParsedHost frame, List<Curve> alreadyIncludedCurves, EdgePosition position)
        {
            // Parts are analysed looking outward from the core: the frame normal is used for
            // exterior layers and its negation for interior ones.
            var selectedSheetThickMovement = frame.FrameVectors.Normal;

            if (!layer.IsExteriorFromCore())
            {
                selectedSheetThickMovement = selectedSheetThickMovement.Negate();
            }

            var analysis = PartsAnalysisInfoBuilder.Create(frame.FrameVectors)
                .SetAnalysisNormal(selectedSheetThickMovement)
                .Build(layer.LayerParts(), true);

            var internalVerticalEdges = new List<Curve>();
            // Every overlap test below projects both curves onto the host's front plane first, so
            // edges at different depths still count as overlapping when they coincide in
            // elevation.
            var projectionPlane = frame.BP.Front;

            XYZ sideNormal = null;
            XYZ sideDirection = null;
            // sideNormal picks the sheet face the edge must lie on, and sideDirection the
            // direction the edge must run. For Left, that is a face pointing against left-to-right
            // and an edge running bottom-to-top.
            switch (position)
            {
                case EdgePosition.Left:
                    sideNormal = -frame.FrameVectors.LeftToRight;
                    sideDirection = frame.FrameVectors.BottomToTop;
                    break;
                case EdgePosition.Right:
                    sideNormal = frame.FrameVectors.LeftToRight;
                    sideDirection = frame.FrameVectors.BottomToTop;
                    break;
                case EdgePosition.Top:
                    sideNormal = frame.FrameVectors.BottomToTop;
                    sideDirection = frame.FrameVectors.LeftToRight;
                    break;
                case EdgePosition.Bottom:
                    sideNormal = -frame.FrameVectors.BottomToTop;
                    sideDirection = frame.FrameVectors.LeftToRight;
                    break;
            }
            var layerProfile = layer.LayerMainContour;
            
            // The profile of the first framing layer, if there is one, adds more curves an edge
            // must not already lie on. With no framing layer those two checks are skipped.
            var mainframeProfile = (frame.ParsedLayers.FirstOrDefault(la=> la is IParsedFramingLayer) as IParsedFramingLayer)?.ProfileContour;
            
            if (sideNormal != null && sideDirection != null)
                foreach (var pi in analysis)
                {
                    // This keeps free straight edges of the part that lie on the sheet's bounding
                    // plane facing the requested side; a side without an edge list has none.
                    var freeVerticalEdges = pi.ProfileModel.GetParticularPartSideInfo(position).Edges?
                        .Where(e => e.EdgeType == PartEdgeType.Free && e.EdgeCurve is Line &&
                                    PlaneUtils.IsCurveOnPlane(layer.Sheets.FirstOrDefault(s => s.E.Id == pi.Part.Id)?.BP.FindPlaneBySmallestAngleToDir(sideNormal), e.EdgeCurve, 0.017)).ToList() ?? [];
                    // An edge is kept only when all of these hold: it runs along the side
                    // direction; after projection it lies on none of the given side curves, layer
                    // contour curves, layer closed loops, or framing profile curves and loops,
                    // within 0.001; and the part profile marks it internal.
                    var internalFreeEdges = freeVerticalEdges.Where(e => (e.EdgeCurve as Line).Direction.AreParallel(sideDirection) &&
                                                                                 !alreadyIncludedCurves.Any(o => e.EdgeCurve.CurveProjectionOnPlane(projectionPlane).IsOnCurve(o.CurveProjectionOnPlane(projectionPlane), 0.001)) &&
                                                                                 !layerProfile.AllProfileCurves.Any(cl => e.EdgeCurve.CurveProjectionOnPlane(projectionPlane).IsOnCurve(cl.CurveProjectionOnPlane(projectionPlane), 0.001)) &&

                                                                                 !layerProfile.OtherClosedLoops.SelectMany(l => l).Any(cl => e.EdgeCurve.CurveProjectionOnPlane(projectionPlane).IsOnCurve(cl.CurveProjectionOnPlane(projectionPlane), 0.001)) &&
                                                                                 !(mainframeProfile != null && mainframeProfile.AllProfileCurves.Any(cl => e.EdgeCurve.CurveProjectionOnPlane(projectionPlane).IsOnCurve(cl.CurveProjectionOnPlane(projectionPlane), 0.001))) &&
                                                                                 !(mainframeProfile != null && mainframeProfile.OtherClosedLoops.SelectMany(l => l).Any(cl => e.EdgeCurve.CurveProjectionOnPlane(projectionPlane).IsOnCurve(cl.CurveProjectionOnPlane(projectionPlane), 0.001)) ) &&
                                                                                 e.EdgePositionByProfile == PartEdgePosition.Internal).ToList();
                    internalVerticalEdges.AddRange(internalFreeEdges.Select(e => e.EdgeCurve));
                }
            return internalVerticalEdges;
        }
        /// <summary>
        /// Applies each layer's per-position settings in three passes: side offset, then reversal
        /// for the anticlockwise direction, then start and end lengthening. Layers that are empty
        /// or have no main contour pass through unchanged. The list and its items are changed in
        /// place and returned.
        /// </summary>
        public List<SheetLayerTrimmingCurves> ApplyTrimConfiguration(IParsedHost frame, List<SheetLayerTrimmingCurves> layersTrimCurves)
        {
            // The outer catch is empty, so an exception leaves later layers untouched but still
            // returns the list with earlier layers already changed.
            try
            {
                for (int i = 0; i < layersTrimCurves.Count; i++)
                {
                    if (!layersTrimCurves[i].IsEmpty)
                    {
                        if (layersTrimCurves[i].PanelingLayer?.LayerMainContour != null)
                        {
                            // Opening profiles use their own four settings, separate from those of
                            // the outer sides.
                            var trimmLineLeft = layersTrimCurves[i].GetConfigItem(SheetingTrimmingPosition.OpeningLeft);
                            var trimmLineRight = layersTrimCurves[i].GetConfigItem(SheetingTrimmingPosition.OpeningRight);
                            var trimmLineBottom = layersTrimCurves[i].GetConfigItem(SheetingTrimmingPosition.OpeningBottom);
                            var trimmLineTop = layersTrimCurves[i].GetConfigItem(SheetingTrimmingPosition.OpeningTop);
                            if (layersTrimCurves[i].Openings.IsNotEmpty())
                            {
                                foreach (var profile in layersTrimCurves[i].Openings)
                                {
                                    // Every position except rectangular cutouts uses the negated
                                    // layer normal as the offset reference. The direction of this
                                    // normal decides which side of the curve the offset moves to.
                                    profile.LeftSideCurves = ApplySideOffset(profile.LeftSideCurves, trimmLineLeft, layersTrimCurves[i].LayerPlane.Normal.Negate());
                                    profile.RightSideCurves = ApplySideOffset(profile.RightSideCurves, trimmLineRight, layersTrimCurves[i].LayerPlane.Normal.Negate());
                                    profile.BottomCurves = ApplySideOffset(profile.BottomCurves, trimmLineBottom, layersTrimCurves[i].LayerPlane.Normal.Negate());
                                    profile.TopCurves = ApplySideOffset(profile.TopCurves, trimmLineTop, layersTrimCurves[i].LayerPlane.Normal.Negate());

                                    profile.LeftSideCurves = ApplyTrimDirectionIfCounterClockwise(profile.LeftSideCurves, trimmLineLeft);
                                    profile.RightSideCurves = ApplyTrimDirectionIfCounterClockwise(profile.RightSideCurves, trimmLineRight);
                                    profile.BottomCurves = ApplyTrimDirectionIfCounterClockwise(profile.BottomCurves, trimmLineBottom);
                                    profile.TopCurves = ApplyTrimDirectionIfCounterClockwise(profile.TopCurves, trimmLineTop);

                                    // End offsets run after any reversal, so the start offset acts
                                    // on whichever end comes first after reversing.
                                    profile.LeftSideCurves = ApplyEndOffsets(profile.LeftSideCurves, trimmLineLeft);
                                    profile.RightSideCurves = ApplyEndOffsets(profile.RightSideCurves, trimmLineRight);
                                    profile.BottomCurves = ApplyEndOffsets(profile.BottomCurves, trimmLineBottom);
                                    profile.TopCurves = ApplyEndOffsets(profile.TopCurves, trimmLineTop);
                                }
                            }
                            var trimmLineBottomSide = layersTrimCurves[i].GetConfigItem(SheetingTrimmingPosition.Bottom);
                            var trimmLineTopSide = layersTrimCurves[i].GetConfigItem(SheetingTrimmingPosition.Top);
                            var trimmLineLeftSide = layersTrimCurves[i].GetConfigItem(SheetingTrimmingPosition.Left);
                            var trimmLineRightSide = layersTrimCurves[i].GetConfigItem(SheetingTrimmingPosition.Right);
                            var trimmLineRoundsCutout = layersTrimCurves[i].GetConfigItem(SheetingTrimmingPosition.RoundOut);
                            var trimmLineRectangularCutout = layersTrimCurves[i].GetConfigItem(SheetingTrimmingPosition.RectangularCutOut);
                            
                            layersTrimCurves[i] = ApplySideOffset(layersTrimCurves[i], trimmLineBottomSide, layersTrimCurves[i].LayerPlane.Normal.Negate());
                            layersTrimCurves[i] = ApplySideOffset(layersTrimCurves[i], trimmLineTopSide, layersTrimCurves[i].LayerPlane.Normal.Negate());
                            layersTrimCurves[i] = ApplySideOffset(layersTrimCurves[i], trimmLineLeftSide, layersTrimCurves[i].LayerPlane.Normal.Negate());
                            layersTrimCurves[i] = ApplySideOffset(layersTrimCurves[i], trimmLineRightSide, layersTrimCurves[i].LayerPlane.Normal.Negate());
                            layersTrimCurves[i] = ApplySideOffset(layersTrimCurves[i], trimmLineRoundsCutout, layersTrimCurves[i].LayerPlane.Normal.Negate());
                            // Rectangular cutouts take the layer normal without negation, so the
                            // same positive offset moves their curves to the opposite side
                            // compared with the other positions.
                            layersTrimCurves[i] = ApplySideOffset(layersTrimCurves[i], trimmLineRectangularCutout, layersTrimCurves[i].LayerPlane.Normal);

                            layersTrimCurves[i] = ApplyTrimDirectionIfCounterClockwise(layersTrimCurves[i], trimmLineBottomSide);
                            layersTrimCurves[i] = ApplyTrimDirectionIfCounterClockwise(layersTrimCurves[i], trimmLineTopSide);
                            layersTrimCurves[i] = ApplyTrimDirectionIfCounterClockwise(layersTrimCurves[i], trimmLineLeftSide);
                            layersTrimCurves[i] = ApplyTrimDirectionIfCounterClockwise(layersTrimCurves[i], trimmLineRightSide);
                            layersTrimCurves[i] = ApplyTrimDirectionIfCounterClockwise(layersTrimCurves[i], trimmLineRoundsCutout);
                            layersTrimCurves[i] = ApplyTrimDirectionIfCounterClockwise(layersTrimCurves[i], trimmLineRectangularCutout);

                            layersTrimCurves[i] = ApplyEndOffsets(layersTrimCurves[i], trimmLineBottomSide);
                            layersTrimCurves[i] = ApplyEndOffsets(layersTrimCurves[i], trimmLineTopSide);
                            layersTrimCurves[i] = ApplyEndOffsets(layersTrimCurves[i], trimmLineLeftSide);
                            layersTrimCurves[i] = ApplyEndOffsets(layersTrimCurves[i], trimmLineRightSide);
                            layersTrimCurves[i] = ApplyEndOffsets(layersTrimCurves[i], trimmLineRoundsCutout);
                            layersTrimCurves[i] = ApplyEndOffsets(layersTrimCurves[i], trimmLineRectangularCutout);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return layersTrimCurves;
        }

        /// <summary>
        /// Offsets every group at the setting's position only when the step is performed, the
        /// offset is non-zero and the position has groups.
        /// </summary>
        private SheetLayerTrimmingCurves ApplySideOffset(SheetLayerTrimmingCurves layersTrimCurves, SheetingTrimmingConfigItem trimmingConfigItem, XYZ offsetNormal)
        {
            try
            {
                if (trimmingConfigItem.Perform && trimmingConfigItem.CutLineSideOffset.IsNotZero() && layersTrimCurves.ContourCurves.ContainsKey(trimmingConfigItem.Position))
                {
                    for (int i = 0; i < layersTrimCurves.ContourCurves[trimmingConfigItem.Position].Count; i++)
                    {
                        layersTrimCurves.ContourCurves[trimmingConfigItem.Position][i] = ApplySideOffset(layersTrimCurves.ContourCurves[trimmingConfigItem.Position][i], trimmingConfigItem, offsetNormal);
                    }
                }
            }
            catch (Exception)
            {
            }
            return layersTrimCurves;
        }

        private List<TrimCurve> ApplySideOffset(List<TrimCurve> curves, SheetingTrimmingConfigItem trimmingConfigItem, XYZ offsetNormal)
        {
            List<TrimCurve> trimCurves = new List<TrimCurve>();
            foreach (var curve in curves)
            {
                // The TrimCurve objects are reused with a new curve, so the old group list and the
                // new one share the same items.
                curve.C = curve.C.CreateOffset(trimmingConfigItem.CutLineSideOffset, offsetNormal);
                trimCurves.Add(curve);
            }
            return trimCurves;
        }
        /// <summary>
        /// Used for the side lists of opening profiles. It builds a new list of offset curves and
        /// leaves the list it was given unchanged.
        /// </summary>
        private List<Curve> ApplySideOffset(List<Curve> curves, SheetingTrimmingConfigItem trimmingConfigItem, XYZ offsetNormal)
        {
            // A side that is not cut keeps its curves, as in the other trim steps.
            if (!trimmingConfigItem.Perform)
            {
                return curves;
            }
            List<Curve> trimCurves = new List<Curve>();
            foreach (var curve in curves)
            {
                trimCurves.Add(curve.CreateOffset(trimmingConfigItem.CutLineSideOffset, offsetNormal));
            }
            return trimCurves;
        }

        /// <summary>
        /// When the position's direction is anticlockwise, each group is reversed with reverseOrder
        /// set. The opening-profile overload instead calls ReverseCurves with
        /// makeArcCurveClockwise.
        /// </summary>
        private SheetLayerTrimmingCurves ApplyTrimDirectionIfCounterClockwise(SheetLayerTrimmingCurves layersTrimCurves, SheetingTrimmingConfigItem trimmingConfigItem)
        {
            try
            {
                if (trimmingConfigItem.Perform && trimmingConfigItem.Direction == TrimmingDirection.Anticlockwise && layersTrimCurves.ContourCurves.ContainsKey(trimmingConfigItem.Position))
                {
                    for (int i = 0; i < layersTrimCurves.ContourCurves[trimmingConfigItem.Position].Count; i++)
                    {
                        layersTrimCurves.ContourCurves[trimmingConfigItem.Position][i] = layersTrimCurves.ContourCurves[trimmingConfigItem.Position][i].ReverseCurves(reverseOrder: true);
                    }
                }
            }
            catch (Exception)
            {
            }
            return layersTrimCurves;
        }
        private List<Curve> ApplyTrimDirectionIfCounterClockwise(List<Curve> curves, SheetingTrimmingConfigItem trimmingConfigItem)
        {
            try
            {
                if (trimmingConfigItem.Perform && trimmingConfigItem.Direction == TrimmingDirection.Anticlockwise)
                {
                    return curves.ReverseCurves(makeArcCurveClockwise: true);
                }
            }
            catch (Exception)
            {
            }
            return curves;
        }

        /// <summary>
        /// Lengthens every curve in every group at the position. When both offsets are zero it
        /// returns early; for example, with start 5 and end 0, LengthenCurve still runs on every
        /// curve.
        /// </summary>
        private SheetLayerTrimmingCurves ApplyEndOffsets(SheetLayerTrimmingCurves layersTrimCurves, SheetingTrimmingConfigItem trimmingConfigItem)
        {
            try
            {
                if (trimmingConfigItem.Perform)
                {
                    if (layersTrimCurves.ContourCurves.ContainsKey(trimmingConfigItem.Position))
                    {
                        if (trimmingConfigItem.CutLineStartOffset.IsZero() && trimmingConfigItem.CutLineEndOffset.IsZero())
                        {
                            return layersTrimCurves;
                        }
                        for (int i = 0; i < layersTrimCurves.ContourCurves[trimmingConfigItem.Position].Count; i++)
                        {
                            layersTrimCurves.ContourCurves[trimmingConfigItem.Position][i] = ApplyEndOffsets(layersTrimCurves.ContourCurves[trimmingConfigItem.Position][i], trimmingConfigItem);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return layersTrimCurves;
        }
        private List<TrimCurve> ApplyEndOffsets(List<TrimCurve> curves, SheetingTrimmingConfigItem trimmingConfigItem)
        {
            try
            {
                if (trimmingConfigItem.Perform)
                {
                    if (trimmingConfigItem.CutLineStartOffset.IsZero() && trimmingConfigItem.CutLineEndOffset.IsZero())
                    {
                        return curves;
                    }
                    for (int i = 0; i < curves.Count; i++)
                    {
                        // The TrimCurve items are updated in place, so the group list itself is
                        // not replaced.
                        curves[i].C = curves[i].C.LengthenCurve(trimmingConfigItem.CutLineStartOffset, trimmingConfigItem.CutLineEndOffset);
                    }
                }
            }
            catch (Exception)
            {
            }
            return curves;
        }

        private List<Curve> ApplyEndOffsets(List<Curve> curves, SheetingTrimmingConfigItem trimmingConfigItem)
        {
            try
            {
                if (trimmingConfigItem.Perform)
                {
                    if (trimmingConfigItem.CutLineStartOffset.IsZero() && trimmingConfigItem.CutLineEndOffset.IsZero())
                    {
                        return curves;
                    }
                    for (int i = 0; i < curves.Count; i++)
                    {
                        // Writes back into the caller's list rather than building a new one.
                        curves[i] = curves[i].LengthenCurve(trimmingConfigItem.CutLineStartOffset, trimmingConfigItem.CutLineEndOffset);
                    }
                }
            }
            catch (Exception)
            {
            }
            return curves;
        }

        /// <summary>
        /// Links round cutouts that repeat across consecutive layers. Each layer i is compared with
        /// the layers after it, in order, as long as each next layer also has RoundOut set to
        /// perform and combine, has round loops, and has an equal RoundOut setting. Fewer than two
        /// layers are returned unchanged.
        /// </summary>
        public List<SheetLayerTrimmingCurves> CombineBetweenLayers(List<SheetLayerTrimmingCurves> layersWithTrimCurves)
        {
            try
            {
                if (layersWithTrimCurves.Count < 2)
                {
                    return layersWithTrimCurves;
                }
                for (int i = 0; i < layersWithTrimCurves.Count - 1; i++)
                {
                    var layerConf = layersWithTrimCurves[i];

                    // The layer's own RoundOut setting decides whether it can lead a combination
                    // at all.
                    var configToCompare = layerConf.LayerConfiguration.GetConfigItem(SheetingTrimmingPosition.RoundOut);


                    if (!(configToCompare.Perform && configToCompare.CombineTrimmingBetweenLayers && layerConf.RoundLoopsCurves.IsNotEmpty()))
                    {
                        continue;
                    }
                    var currentLayerRoundCurves = layerConf.RoundLoopsCurves;
                    

                    for (int j = i + 1; j < layersWithTrimCurves.Count; j++)
                    {
                        var anyLoopIncluded = false;
                        var layerWithTrimCurvesToCompare = layersWithTrimCurves[j];
                        var compareConfig = layerWithTrimCurvesToCompare.LayerConfiguration.GetConfigItem(SheetingTrimmingPosition.RoundOut);

                        // The first layer that fails these checks ends the search for layer i. For
                        // example, with layers 0, 1 and 2, where layer 1's RoundOut setting
                        // differs, layer 0 is never compared with layer 2, even if its loops would
                        // match.
                        if (!(compareConfig.Perform && compareConfig.CombineTrimmingBetweenLayers && layerWithTrimCurvesToCompare.RoundLoopsCurves.IsNotEmpty() && compareConfig.AreConfigItemEqual(configToCompare)))
                        {
                            break;
                        }

                        var otherLayerRoundCurves = layerWithTrimCurvesToCompare.RoundLoopsCurves;
                        
                        foreach (var loop in currentLayerRoundCurves)
                        {
                            foreach (var otherLoop in otherLayerRoundCurves)
                            {
                                // Loops are compared on layer i's plane. A matched loop is removed
                                // from layer j's round loops, so later loops of layer i cannot
                                // claim it again.
                                if (loop.IsEqual(otherLoop, layerConf.LayerPlane))
                                {
                                    anyLoopIncluded = true;
                                    otherLayerRoundCurves.Remove(otherLoop);
                                    foreach (var otherTrimCurve in otherLoop)
                                    {
                                        // Each curve of the matched loop looks for a curve of
                                        // layer i's loop that it lies on after projection onto
                                        // layer i's plane. That curve must not yet be combined
                                        // with a curve of the same other layer, with Uid compared
                                        // ignoring case. So each curve takes at most one partner
                                        // per layer.
                                        var foundCurve = loop.Find(c => layerConf.LayerPlane.Project(c.C).IsOnCurveByIntersection(layerConf.LayerPlane.Project(otherTrimCurve.C)) &&
                                            !c.CombinedTrimCurves.Any(combinedC => combinedC.Layer.Uid.Equals(otherTrimCurve.Layer.Uid, StringComparison.OrdinalIgnoreCase)));
                                        if (foundCurve != null)
                                        {
                                            foundCurve.CombineWith(otherTrimCurve);
                                        }
                                    }
                                    // Leaves the inner loop after the first match, so each loop of
                                    // layer i combines with at most one loop of layer j, and
                                    // iteration stops over the collection that was just removed
                                    // from.
                                    break;
                                }

                            }
                        }
                        // anyLoopIncluded becomes true as soon as any one loop matched. The chain
                        // to further layers stops only when no loop of layer i matched in layer j.
                        if(!anyLoopIncluded)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return layersWithTrimCurves;
        }

        #endregion
    }
}
