/*
 * Turns a siding layer's outline and its openings into CNC cut operations and blocked-area
 * operations, and appends them to the layer's operation list. TrimSidings handles the openings
 * first. It then projects each outer side's curves from every offset profile onto the siding
 * boundary and passes them through ProcessSideForTrimAndBlockedArea, which builds point and arc
 * cuts in TrimByCurves and blocked areas through the blocked area creator. Top and bottom cuts can
 * be held on the layer instead of written; ConnectSidingTrimingTopBottomOperations later shifts
 * each element's held cuts along lx and joins them into one line per side on the first element.
 * The creator and analyzer set after New are used by nearly every step, so both must be set before
 * any trimming call.
 */
using WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.WupMachine.SheathingTrimming;
using WelteRex.CncWood.ExporterConfiguration;
using WelteRex.CncWood.Service.CncDataFormat;
using WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed;
using WelteRex.CncWood.Utils;
using WelteRex.CollectionExtensions;
using WelteRex.ElementExtentions;
using WelteRex.ElementUtils;
using WelteRex.Geometry;
using WelteRex.Geometry.DataClasses;
using WelteRex.Geometry.Extensions;
using WelteRex.GeometryAnalyzer.Analyzers;
using WelteRex.GeometryAnalyzer.FrameElement.T4;
using WelteRex.GeometryAnalyzer.Utils;
using WelteRex.GeometryAnalyzer.ValueObjects;
using WelteRex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;
using WelteRex.Utilities;
using WelteRex.Utilities.Extensions;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.WupMachine
{
    /// <summary>
    /// Keeps only the document and the two collaborators between calls; every cut, loop and blocked
    /// area it produces goes onto the HostLayer or Wup objects passed in.
    /// </summary>
    public class SidingLayerTrimmer
    {
        /// <summary>
        /// Supplies the Revit document passed to each operation the analyzer builds, and the
        /// short-curve tolerance used when an opening loop is sorted clockwise.
        /// </summary>
        DocumentContainer _docH;
        /// <summary>
        /// Builds blocked-area loops and their operations for separate side curves, round holes and
        /// inner loops; assigned through SetBlockedAreaCreator.
        /// </summary>
        private BlockedAreaCreator _blockedAreaCreator;
        /// <summary>
        /// Creates the PP point, arc and start-reference operations, and compares operation
        /// coordinates when element lines are joined.
        /// </summary>
        private ComponentOperationsAnalyzer _operationsAnalyzer;

        /// <summary>
        /// Private, so instances come from New, which leaves both collaborators unset until the
        /// setters run.
        /// </summary>
        private SidingLayerTrimmer(DocumentContainer docH)
        {
            _docH = docH;
        }

        public static SidingLayerTrimmer New(DocumentContainer docH)
        {
            return new SidingLayerTrimmer(docH);
        }

        /// <summary>
        /// Returns this so the setters can be chained after New; a later call replaces the earlier
        /// creator.
        /// </summary>
        public SidingLayerTrimmer SetBlockedAreaCreator(BlockedAreaCreator blockedAreaCreator)
        {
            _blockedAreaCreator = blockedAreaCreator;
            return this;
        }

        public SidingLayerTrimmer SetOperationsAnalyzer(ComponentOperationsAnalyzer operationsAnalyzer)
        {
            _operationsAnalyzer = operationsAnalyzer;
            return this;
        }

        private void TrimSidingsNewNotImplemented(StreamWriter wr, LayeredHostM analyzedFrame, IParsedSidingLayer sidingsLayer)
        {
            try
            {
                var trimmingConfigItem = sidingsLayer.SidingTrimming;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds every cut and blocked area for one siding layer to wL, in this order: opening cuts
        /// and their blocked areas, then outer side cuts collected over every offset profile, then
        /// the outer blocked areas. Top and bottom cuts are either written now or held on
        /// wL.SidingsTrimOperations for ConnectSidingTrimingTopBottomOperations; left and right
        /// cuts are always written here.
        /// </summary>
        public void TrimSidings(IParsedHost parsedHostFrame, HostLayer wL, IParsedSidingLayer parsedLayer, FrameAnalyzerConfiguration frameAnalyzerConfig)
        {
            // Opening operations reach wL.Operations before this method adds anything, so they
            // come ahead of the outer edge cuts. That call catches its own failures, so the outer
            // sides are still processed.
            TrimSidingOpenings(parsedHostFrame, wL, parsedLayer, frameAnalyzerConfig);
          

            // An exception stops the rest of the outer-side work quietly; cuts and blocked-area
            // loops already added to wL stay.
            try
            {
                var layerPlane = wL.ParsedLayer.CurvesParsingPlane;
                // Every start reference written by this class gets this same station index value.
                int sidingStationIndex = 2;


                // GetConfig may give null for a side, and a side without a trim config is skipped
                // in the loop below. The blocked-area configs are read only when a side is
                // actually processed.
                var topTrimConfiguration = frameAnalyzerConfig.AdvancedConfig.SidingTrimmingSettings.GetConfig(SidingTrimmingType.SidingTrimmingTop);
                var bottomTrimConfiguration = frameAnalyzerConfig.AdvancedConfig.SidingTrimmingSettings.GetConfig(SidingTrimmingType.SidingTrimmingBottom);
                var leftTrimConfiguration = frameAnalyzerConfig.AdvancedConfig.SidingTrimmingSettings.GetConfig(SidingTrimmingType.SidingTrimmingLeft);
                var rightTrimConfiguration = frameAnalyzerConfig.AdvancedConfig.SidingTrimmingSettings.GetConfig(SidingTrimmingType.SidingTrimmingRight);

                var topBlockedAreaConfig = frameAnalyzerConfig.AdvancedConfig.SidingBlockedArea.GetConfig(SidingTrimmingType.SidingTrimmingTop);
                var bottomBlockedAreaConfig = frameAnalyzerConfig.AdvancedConfig.SidingBlockedArea.GetConfig(SidingTrimmingType.SidingTrimmingBottom);
                var leftBlockedAreaConfig = frameAnalyzerConfig.AdvancedConfig.SidingBlockedArea.GetConfig(SidingTrimmingType.SidingTrimmingLeft);
                var rightBlockedAreaConfig = frameAnalyzerConfig.AdvancedConfig.SidingBlockedArea.GetConfig(SidingTrimmingType.SidingTrimmingRight);

                // Cuts are gathered per side across all profiles, so each side is sorted once and
                // written under a single start reference instead of one per profile.
                var topTrimOperations = new List<ComponentOperation>();  
                var bottomTrimOperations = new List<ComponentOperation>();
                var leftTrimOperations = new List<ComponentOperation>();
                var rightTrimOperations = new List<ComponentOperation>();
                // Blocked-area operations from all four sides share this list and are written
                // after every cut.
                var blockedAreasOperations = new List<ComponentOperation>();

                // Describes the layer for the blocked area creator. The side of the core decides
                // ExteriorSide or InteriorSide, and the plane is the one the layer's curves were
                // parsed in.
                var layer = new SheetLayerTrimmingCurves
                {
                    Configuration = frameAnalyzerConfig,
                    LayerType = wL.IsExteriorFromCore ? LayerType.ExteriorSide : LayerType.InteriorSide,
                    LayerPlane = layerPlane
                };

                // Bounding planes around the layer's parsed components, laid out along the host
                // frame's vectors; components without a parsed element add nothing. Side curves
                // are projected onto these planes and trimmed by them.
                var sidingsBoundary = BoundingPlanesUtils.CreateBoundingPlanes(
                                                                        wL.Components
                                                                            .FindAll(x => x.ParsedElement != null)
                                                                            .Select(x => x.ParsedElement.BP)
                                                                            .ToList(),
                                                                        parsedHostFrame.FrameVectors);

                // A side of a profile is worked only when the profile has curves there and a trim
                // config exists for it. All four sides take the same steps and differ only in
                // boundary plane, configs and target list.
                foreach (var sidingProfile in parsedLayer.GetSidingsTrimWithOffsetProfiles())
                {
                    if (!sidingProfile.BottomCurves.IsNullOrEmptyIList() && bottomTrimConfiguration != null)
                    {
                        // The profile's bottom curves are projected onto the boundary's bottom
                        // plane and trimmed by the boundary; an empty result skips the side.
                        var bottomSideCurves = GetSideCurves(sidingsBoundary, sidingsBoundary.Bottom, sidingProfile.BottomCurves);

                        if (bottomSideCurves.IsNotEmpty())
                        {
                            var result = ProcessSideForTrimAndBlockedArea(frameAnalyzerConfig, parsedHostFrame, wL, layer, layerPlane, bottomSideCurves, bottomTrimConfiguration, bottomBlockedAreaConfig);
                            if (result.TrimOperations.IsNotEmpty())
                            {
                                bottomTrimOperations.AddRange(result.TrimOperations);
                            }

                            // Loops are added together with their operations, so
                            // wL.BlockedAreasLoops and the blocked operations stay in step.
                            if (result.BlockedAreaOperations != null)
                            {
                                wL.BlockedAreasLoops.AddRange(result.BlockedAreasLoops);
                                blockedAreasOperations.AddRange(result.BlockedAreaOperations);
                            }
                        }
                    }


                    // Same steps for the top side, against the boundary's top plane.
                    if (!sidingProfile.TopCurves.IsNullOrEmptyIList() && topTrimConfiguration != null)
                    {
                        var topSideCurves = GetSideCurves(sidingsBoundary, sidingsBoundary.Top, sidingProfile.TopCurves);

                        if (topSideCurves.IsNotEmpty())
                        {
                            var result = ProcessSideForTrimAndBlockedArea(frameAnalyzerConfig, parsedHostFrame, wL, layer, layerPlane, topSideCurves, topTrimConfiguration, topBlockedAreaConfig);
                            if (result.TrimOperations.IsNotEmpty())
                            {
                                topTrimOperations.AddRange(result.TrimOperations);
                            }

                            if (result.BlockedAreaOperations != null)
                            {
                                wL.BlockedAreasLoops.AddRange(result.BlockedAreasLoops);
                                blockedAreasOperations.AddRange(result.BlockedAreaOperations);
                            }
                        }
                    }


                    // Left side against the boundary's left plane; unlike top and bottom, its cuts
                    // later get the cut-direction sort.
                    if (!sidingProfile.LeftSideCurves.IsNullOrEmptyIList() && leftTrimConfiguration != null)
                    {
                        var leftSideCurves = GetSideCurves(sidingsBoundary, sidingsBoundary.Left, sidingProfile.LeftSideCurves);

                        if (leftSideCurves.IsNotEmpty())
                        {
                            var result = ProcessSideForTrimAndBlockedArea(frameAnalyzerConfig, parsedHostFrame, wL, layer, layerPlane, leftSideCurves, leftTrimConfiguration, leftBlockedAreaConfig);
                            if (result.TrimOperations.IsNotEmpty())
                            {
                                leftTrimOperations.AddRange(result.TrimOperations);
                            }

                            if (result.BlockedAreaOperations != null)
                            {
                                wL.BlockedAreasLoops.AddRange(result.BlockedAreasLoops);
                                blockedAreasOperations.AddRange(result.BlockedAreaOperations);
                            }
                        }
                    }

                    // Right side against the boundary's right plane, handled like the left.
                    if (!sidingProfile.RightSideCurves.IsNullOrEmptyIList() && rightTrimConfiguration != null)
                    {
                        var rightSideCurves = GetSideCurves(sidingsBoundary, sidingsBoundary.Right, sidingProfile.RightSideCurves);

                        if (rightSideCurves.IsNotEmpty())
                        {
                            var result = ProcessSideForTrimAndBlockedArea(frameAnalyzerConfig, parsedHostFrame, wL, layer, layerPlane, rightSideCurves, rightTrimConfiguration, rightBlockedAreaConfig);
                            if (result.TrimOperations.IsNotEmpty())
                            {
                                rightTrimOperations.AddRange(result.TrimOperations);
                            }

                            if (result.BlockedAreaOperations != null)
                            {
                                wL.BlockedAreasLoops.AddRange(result.BlockedAreasLoops);
                                blockedAreasOperations.AddRange(result.BlockedAreaOperations);
                            }
                        }
                    }
                }



                
                // Top cuts from all profiles are ordered by lx, so the line runs along the element
                // in one direction; cuts at lx 2400, 0 and 1200 come out as 0, 1200, 2400.
                if (!topTrimOperations.IsNullOrEmptyIList())
                {
                    topTrimOperations = topTrimOperations.OrderBy(x => x.lx).ToList();

                    // With both JointToOneFile and MergeSidingTrimmingLine set, the sorted line is
                    // held back. ConnectSidingTrimingTopBottomOperations then joins it with the
                    // other elements' lines and writes the start reference itself.
                    if (frameAnalyzerConfig.ExportConfig.AssemblyStationConfig.JointToOneFile && frameAnalyzerConfig.ExportConfig.AssemblyStationConfig.MergeSidingTrimmingLine)
                    {
                        wL.SidingsTrimOperations.Top = new TrimOperationsWithConfig(topTrimConfiguration, topTrimOperations);
                    }
                    else
                    {
                        // Otherwise the line is written now, after a start reference built from
                        // the side's command code.
                        wL.Operations.Add(_operationsAnalyzer.CreateStartOperationRef(topTrimConfiguration.CommandCode, sidingStationIndex));
                        wL.Operations.AddRange(topTrimOperations);
                    }  
                }
                // Bottom cuts follow the same rule as top: sorted by lx, then held for joining or
                // written with their start reference.
                if (!bottomTrimOperations.IsNullOrEmptyIList())
                {
                    bottomTrimOperations = bottomTrimOperations.OrderBy(x => x.lx).ToList();

                    if (frameAnalyzerConfig.ExportConfig.AssemblyStationConfig.JointToOneFile && frameAnalyzerConfig.ExportConfig.AssemblyStationConfig.MergeSidingTrimmingLine)   
                    {
                        wL.SidingsTrimOperations.Bottom = new TrimOperationsWithConfig(bottomTrimConfiguration, bottomTrimOperations);
                    }
                    else
                    {
                        wL.Operations.Add(_operationsAnalyzer.CreateStartOperationRef(bottomTrimConfiguration.CommandCode, sidingStationIndex));
                        wL.Operations.AddRange(bottomTrimOperations);
                    }
                }
                if (!leftTrimOperations.IsNullOrEmptyIList())
                {
                    // The stable sort by lx runs first, so points with equal ly keep their lx
                    // order after the cut-direction sort. A side with an arc keeps its order, as
                    // the arc's line must follow the point it starts from.
                    if (leftTrimOperations.All(o => o.OperationType == ComponentOperationType.PP))
                    {
                        leftTrimOperations = leftTrimOperations.OrderBy(x => x.lx).ToList();
                    }
                    // The cut-direction sort then orders a PP-only list by ly; a list holding any
                    // other operation type keeps its collected order.
                    leftTrimOperations = OrderPPByCutDirecion(leftTrimOperations, leftTrimConfiguration.CutDirection);

                    // Left and right cuts are never held for joining; they are always written here
                    // with their own start reference.
                    wL.Operations.Add(_operationsAnalyzer.CreateStartOperationRef(leftTrimConfiguration.CommandCode, sidingStationIndex));
                    wL.Operations.AddRange(leftTrimOperations);
                }
                if (!rightTrimOperations.IsNullOrEmptyIList())
                {
                    if (rightTrimOperations.All(o => o.OperationType == ComponentOperationType.PP))
                    {
                        rightTrimOperations = rightTrimOperations.OrderBy(x => x.lx).ToList();
                    }
                    rightTrimOperations = OrderPPByCutDirecion(rightTrimOperations, rightTrimConfiguration.CutDirection);

                    wL.Operations.Add(_operationsAnalyzer.CreateStartOperationRef(rightTrimConfiguration.CommandCode, sidingStationIndex));
                    wL.Operations.AddRange(rightTrimOperations);
                }
                // Outer-side blocked areas come last, after the right-side cuts.
                if (!blockedAreasOperations.IsNullOrEmptyIList())
                {
                    wL.Operations.AddRange(blockedAreasOperations);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Sorts by ly only when every operation is a PP point. Descending puts the highest ly
        /// first and Ascending the lowest, so ly 10, 30, 20 becomes 30, 20, 10 or 10, 20, 30. Any
        /// other cut direction, or a list holding any other operation type, comes back unchanged.
        /// Both sorts are stable, so points with equal ly keep their incoming order.
        /// </summary>
        private List<ComponentOperation> OrderPPByCutDirecion(List<ComponentOperation> operations, SidingTrimmingCutDirection cutDirection)
        {
            if (operations.All(o => o.OperationType == ComponentOperationType.PP))
            {
                if (cutDirection == SidingTrimmingCutDirection.Descending)
                {
                    return operations.OrderByDescending(o => o.ly).ToList();
                }

                if (cutDirection == SidingTrimmingCutDirection.Ascending)
                {
                    return operations.OrderBy(o => o.ly).ToList();
                }
            }

            return operations;
        }

        /// <summary>
        /// Works one side. It builds cuts when the trim config asks for them, and a blocked area
        /// when blocked areas are switched on and this side's offset is non-zero. The two parts are
        /// independent, so a side can yield cuts only, a blocked area only, both, or nothing.
        /// </summary>
        private SideProcessingResult ProcessSideForTrimAndBlockedArea(
            FrameAnalyzerConfiguration frameAnalyzerConfig,
            IParsedHost parsedHostFrame,
            HostLayer wL,
            SheetLayerTrimmingCurves combinedLayer,
            Plane layerPlane,
            List<Curve> curves,
            SidingTrimmingConfigItem trimConfig,
            SidingBlockedAreaConfigItem blockedAreaConfigItem)
        {
            var result = new SideProcessingResult();

            // Outer-side cuts use the host frame's bounding planes and the frame's rounding
            // precision. An empty result leaves TrimOperations as the result object set it.
            if (trimConfig.Perform && !curves.IsNullOrEmptyIList())
            {
                var trimOps = TrimByCurves(
                    parsedHostFrame.BP,
                    layerPlane,
                    wL,
                    curves,
                    trimConfig.ControlCode,
                    trimConfig.CutStartOffset,
                    trimConfig.CutEndOffset,
                    trimConfig.TiltAngle,
                    parsedHostFrame.GetRoundingPrecision());

                if (!trimOps.IsNullOrEmptyIList())
                {
                    result.TrimOperations = trimOps;
                }
            }

            // An offset equal to zero within double tolerance means no blocked area for this side,
            // even when blocked areas are switched on.
            if (frameAnalyzerConfig.AdvancedConfig.SidingBlockedArea.Perform && !DoubleUtilities.IsDoublesEqual(blockedAreaConfigItem.BlockedAreaOffset, 0))
            {
                var blockedAreaResult = _blockedAreaCreator.CreateBlockedAreasForSeparateCurves(combinedLayer, curves, parsedHostFrame, blockedAreaConfigItem.BlockedAreaOffset);

                // A result with fewer than two operations is dropped, together with its loops.
                if (!blockedAreaResult.Item2.IsNullOrEmptyIList() && blockedAreaResult.Item2.Count > 1)
                {
                    result.BlockedAreasLoops.AddRange(blockedAreaResult.Item1);
                    result.BlockedAreaOperations.AddRange(blockedAreaResult.Item2);
                }
            }

            return result;
        }

        /// <summary>
        /// Projects a side's curves onto the given boundary plane, then trims them by the boundary
        /// of all siding components. When projection gives nothing, an empty list is returned and
        /// the caller skips the side.
        /// </summary>
        private List<Curve> GetSideCurves(BoundingPlanes sidingsBoundary, Plane onPlane, List<Curve> sideCurves)
        {
            var projectedSideCurves = onPlane.Project(sideCurves);
            if (projectedSideCurves.IsNotEmpty())
            {
                return sidingsBoundary.TrimCurves(projectedSideCurves);
            }

            return new List<Curve>();
        }

        /// <summary>
        /// Adds cuts and blocked areas for every offset opening profile of the siding layer. Within
        /// one profile curve model the sides go left, top, right, bottom, each under its own start
        /// reference. The cuts of each model form one group; groups are keyed by their lowest lx
        /// and written in ascending key order, and all opening blocked areas follow them.
        /// </summary>
        private void TrimSidingOpenings(IParsedHost parsedHostFrame, HostLayer wL, IParsedSidingLayer parsedLayer, FrameAnalyzerConfiguration frameAnalyzerConfig)
        {
            // A failure before the final writes drops every collected opening operation, but loops
            // already added to wL.BlockedAreasLoops stay.
            try
            {
                var profiles = parsedLayer.GetOffsettedOpeningsProfiles();
                // With no opening profiles nothing is read or written.
                if (profiles.IsEmpty())
                {
                    return;
                }

                // Openings use their own trim and blocked-area config kinds, separate from the
                // outer siding edges.
                var topTrimConfig = frameAnalyzerConfig.AdvancedConfig.SidingTrimmingSettings.GetConfig(SidingTrimmingType.OpeningTrimmingTop);
                var bottomTrimConfig = frameAnalyzerConfig.AdvancedConfig.SidingTrimmingSettings.GetConfig(SidingTrimmingType.OpeningTrimmingBottom);
                var leftTrimConfig = frameAnalyzerConfig.AdvancedConfig.SidingTrimmingSettings.GetConfig(SidingTrimmingType.OpeningTrimmingLeft);
                var rightTrimConfig = frameAnalyzerConfig.AdvancedConfig.SidingTrimmingSettings.GetConfig(SidingTrimmingType.OpeningTrimmingRight);

                var topBlockedAreaConfig = frameAnalyzerConfig.AdvancedConfig.SidingBlockedArea.GetConfig(SidingTrimmingType.OpeningTrimmingTop);
                var bottomBlockedAreaConfig = frameAnalyzerConfig.AdvancedConfig.SidingBlockedArea.GetConfig(SidingTrimmingType.OpeningTrimmingBottom);
                var leftBlockedAreaConfig = frameAnalyzerConfig.AdvancedConfig.SidingBlockedArea.GetConfig(SidingTrimmingType.OpeningTrimmingLeft);
                var rightBlockedAreaConfig = frameAnalyzerConfig.AdvancedConfig.SidingBlockedArea.GetConfig(SidingTrimmingType.OpeningTrimmingRight);

                var layerPlane = wL.ParsedLayer.CurvesParsingPlane;
                int stationIndex = 2;

                // Blocked-area operations of all openings; they are written after all opening
                // cuts.
                var operations = new List<ComponentOperation>();
                // Cut groups keyed by the lowest lx of their point operations. Models with exactly
                // the same key share one entry, in the order they were met.
                var mergedLineTrimOperations = new Dictionary<double, List<ComponentOperation>>();


                var layer = new SheetLayerTrimmingCurves
                {
                    Configuration = frameAnalyzerConfig,
                    LayerType = wL.IsExteriorFromCore ? LayerType.ExteriorSide : LayerType.InteriorSide,
                    LayerPlane = layerPlane
                };

                foreach (var openingProfile in profiles)
                {
                    foreach (var profileCurveModel in openingProfile)
                    {

                        // A new list for each profile curve model, so each model's cuts form one
                        // group for the lx keying below.
                        var profileTrimOperations = new List<ComponentOperation>();
                        if (profileCurveModel != null)
                        {
                            // One blocked area around the whole opening replaces the four per-side
                            // ones only when merging is configured, all four opening trims are set
                            // to perform, and the model's curves form a closed loop. A missing
                            // config counts as not performing.
                            var mergeLoops = frameAnalyzerConfig.AdvancedConfig.SidingBlockedArea.MergeCloseLoopBlockedAreas
                                                                && leftTrimConfig?.Perform == true
                                                                && rightTrimConfig?.Perform == true
                                                                && topTrimConfig?.Perform == true
                                                                && bottomTrimConfig?.Perform == true
                                                                && profileCurveModel.AllCurves.IsClosedLoop();

                            var blockedAreaPerform = frameAnalyzerConfig.AdvancedConfig.SidingBlockedArea.Perform;

                            // Left curves are the only ones passed with join set, so TrimByCurves
                            // runs ConnectConnectedParallelCurves on them first. Opening cuts take
                            // the rounding precision from the analyzer configuration rather than
                            // from the host frame.
                            if (!profileCurveModel.LeftSideCurves.IsNullOrEmptyIList() && leftTrimConfig != null)
                            {
                                if(leftTrimConfig.Perform)
                                {
                                    var leftTrimOps = TrimByCurves(parsedHostFrame.BP, layerPlane, wL, profileCurveModel.LeftSideCurves, leftTrimConfig.ControlCode,
                                        leftTrimConfig.CutStartOffset, leftTrimConfig.CutEndOffset, leftTrimConfig.TiltAngle, frameAnalyzerConfig.GetRoundingPrecision(), true);

                                    if (!leftTrimOps.IsNullOrEmptyIList())
                                    {
                                        // Left and right opening cuts get the cut-direction sort;
                                        // top and bottom keep the order TrimByCurves produced.
                                        leftTrimOps = OrderPPByCutDirecion(leftTrimOps, leftTrimConfig.CutDirection);
                                        profileTrimOperations.Add(_operationsAnalyzer.CreateStartOperationRef(leftTrimConfig.CommandCode, stationIndex));
                                        profileTrimOperations.AddRange(leftTrimOps);
                                    }
                                }

                                // Per-side blocked areas are skipped when a merged loop will be
                                // made below. Otherwise each side's own offset decides whether it
                                // gets one.
                                if (blockedAreaPerform && !mergeLoops && !DoubleUtilities.IsDoublesEqual(leftBlockedAreaConfig.BlockedAreaOffset, 0))
                                {
                                    var blockedAreaResult = _blockedAreaCreator.CreateBlockedAreasForSeparateCurves(layer, profileCurveModel.LeftSideCurves, parsedHostFrame, leftBlockedAreaConfig.BlockedAreaOffset);
                                    if (!blockedAreaResult.Item2.IsNullOrEmptyIList() && blockedAreaResult.Item2.Count > 1)
                                    {
                                        wL.BlockedAreasLoops.AddRange(blockedAreaResult.Item1);
                                        operations.AddRange(blockedAreaResult.Item2);
                                    }
                                }
                            }


                            // Top, right and bottom repeat the left steps with their own configs,
                            // so each model's group reads left, top, right, bottom.
                            if (!profileCurveModel.TopCurves.IsNullOrEmptyIList() && topTrimConfig != null)
                            {
                                if (topTrimConfig.Perform)
                                {
                                    var topTrimOps = TrimByCurves(parsedHostFrame.BP, layerPlane, wL, profileCurveModel.TopCurves, topTrimConfig.ControlCode,
                                        topTrimConfig.CutStartOffset, topTrimConfig.CutEndOffset, topTrimConfig.TiltAngle, frameAnalyzerConfig.GetRoundingPrecision());

                                    if (!topTrimOps.IsNullOrEmptyIList())
                                    {
                                        profileTrimOperations.Add(_operationsAnalyzer.CreateStartOperationRef(topTrimConfig.CommandCode, stationIndex));
                                        profileTrimOperations.AddRange(topTrimOps);
                                    }
                                }

                                if (blockedAreaPerform && !mergeLoops && !DoubleUtilities.IsDoublesEqual(topBlockedAreaConfig.BlockedAreaOffset, 0))
                                {
                                    var blockedAreaResult = _blockedAreaCreator.CreateBlockedAreasForSeparateCurves(layer, profileCurveModel.TopCurves, parsedHostFrame, topBlockedAreaConfig.BlockedAreaOffset);
                                    if (!blockedAreaResult.Item2.IsNullOrEmptyIList() && blockedAreaResult.Item2.Count > 1)
                                    {
                                        wL.BlockedAreasLoops.AddRange(blockedAreaResult.Item1);
                                        operations.AddRange(blockedAreaResult.Item2);
                                    }
                                }
                            }
                           

                            if (!profileCurveModel.RightSideCurves.IsNullOrEmptyIList() && rightTrimConfig != null)
                            {
                                if (rightTrimConfig.Perform)
                                {
                                    var rightTrimOps = TrimByCurves(parsedHostFrame.BP, layerPlane, wL, profileCurveModel.RightSideCurves, rightTrimConfig.ControlCode,
                                        rightTrimConfig.CutStartOffset, rightTrimConfig.CutEndOffset, rightTrimConfig.TiltAngle, frameAnalyzerConfig.GetRoundingPrecision());

                                    if (!rightTrimOps.IsNullOrEmptyIList())
                                    {
                                        rightTrimOps = OrderPPByCutDirecion(rightTrimOps, rightTrimConfig.CutDirection);

                                        profileTrimOperations.Add(_operationsAnalyzer.CreateStartOperationRef(rightTrimConfig.CommandCode, stationIndex));
                                        profileTrimOperations.AddRange(rightTrimOps);
                                    }
                                }


                                if (blockedAreaPerform && !mergeLoops && !DoubleUtilities.IsDoublesEqual(rightBlockedAreaConfig.BlockedAreaOffset, 0))
                                {
                                    var blockedAreaResult = _blockedAreaCreator.CreateBlockedAreasForSeparateCurves(layer, profileCurveModel.RightSideCurves, parsedHostFrame, rightBlockedAreaConfig.BlockedAreaOffset);
                                    if (!blockedAreaResult.Item2.IsNullOrEmptyIList() && blockedAreaResult.Item2.Count > 1)
                                    {
                                        wL.BlockedAreasLoops.AddRange(blockedAreaResult.Item1);
                                        operations.AddRange(blockedAreaResult.Item2);
                                    }
                                }
                            }


                            if (!profileCurveModel.BottomCurves.IsNullOrEmptyIList() && bottomTrimConfig != null)
                            {
                                if (bottomTrimConfig.Perform)
                                {
                                    var bottomTrimOps = TrimByCurves(parsedHostFrame.BP, layerPlane, wL, profileCurveModel.BottomCurves, bottomTrimConfig.ControlCode,
                                        bottomTrimConfig.CutStartOffset, bottomTrimConfig.CutEndOffset, bottomTrimConfig.TiltAngle, frameAnalyzerConfig.GetRoundingPrecision());

                                    if (!bottomTrimOps.IsNullOrEmptyIList())
                                    {
                                        profileTrimOperations.Add(_operationsAnalyzer.CreateStartOperationRef(bottomTrimConfig.CommandCode, stationIndex));
                                        profileTrimOperations.AddRange(bottomTrimOps);
                                    }
                                }


                                if (blockedAreaPerform && !mergeLoops && !DoubleUtilities.IsDoublesEqual(bottomBlockedAreaConfig.BlockedAreaOffset, 0))
                                {
                                    var blockedAreaResult = _blockedAreaCreator.CreateBlockedAreasForSeparateCurves(layer, profileCurveModel.BottomCurves, parsedHostFrame, bottomBlockedAreaConfig.BlockedAreaOffset);
                                    if (!blockedAreaResult.Item2.IsNullOrEmptyIList() && blockedAreaResult.Item2.Count > 1)
                                    {
                                        wL.BlockedAreasLoops.AddRange(blockedAreaResult.Item1);
                                        operations.AddRange(blockedAreaResult.Item2);
                                    }
                                }
                            }


                            if (blockedAreaPerform && mergeLoops)
                            {
                                // The merged loop uses the largest of the four opening offsets, so
                                // 20, 30, 0 and 10 give 30. A zero offset on one side does not
                                // stop the merge.
                                Double offsetMax = new List<Double>() { leftBlockedAreaConfig.BlockedAreaOffset, rightBlockedAreaConfig.BlockedAreaOffset,
                                                                                topBlockedAreaConfig.BlockedAreaOffset, bottomBlockedAreaConfig.BlockedAreaOffset }.Max();
                                // A copy of the model's curves, kept as the fallback loop when
                                // joining or sorting gives nothing usable.
                                var profileCurves = profileCurveModel.AllCurves.Select(x => x).ToList();

                                var joinedProfileCurves = profileCurveModel.AllCurves.ConnectConnectedParallelCurves();
                                if (!joinedProfileCurves.IsNullOrEmptyIList())
                                {
                                    var sortedLoop = CurvesAnalyzer.MakeCurvesGoClockwiseByLowestLeftPoint(joinedProfileCurves,
                                                                                            parsedHostFrame.FrameVectors.LeftToRight,
                                                                                            parsedHostFrame.FrameVectors.BottomToTop,
                                                                                            _docH.Doc.Application.ShortCurveTolerance, false, _docH.Doc);
                                    // The sorted loop is used only when it kept every joined
                                    // curve; otherwise the unjoined copy stays.
                                    if(sortedLoop.Count == joinedProfileCurves.Count)
                                    {
                                        profileCurves = sortedLoop;
                                    }
                                }

                                var blockedAreaResult = new ValueTuple<List<List<Curve>>, List<ComponentOperation>>(new List<List<Curve>>(), new List<ComponentOperation>());
                                // When every curve is an arc around the first arc's center, only
                                // the first arc is passed to CreateBlockedAreaForDrillHole. Any
                                // other loop goes to CreateBlockedAreaForInnerLoop.
                                if (profileCurves.All(x => x is Arc) && profileCurves.All(x => (x as Arc).Center.ArePointsEqual((profileCurves[0] as Arc).Center)))
                                {
                                    blockedAreaResult = _blockedAreaCreator.CreateBlockedAreaForDrillHole(layer, profileCurves[0], parsedHostFrame, offsetMax);
                                }
                                else
                                {
                                    blockedAreaResult = _blockedAreaCreator.CreateBlockedAreaForInnerLoop(layer, profileCurves, parsedHostFrame, offsetMax);
                                }
                                
                                // As with per-side areas, a result with fewer than two operations
                                // is dropped along with its loops.
                                if (!blockedAreaResult.Item2.IsNullOrEmptyIList() && blockedAreaResult.Item2.Count > 1)
                                {
                                    wL.BlockedAreasLoops.AddRange(blockedAreaResult.Item1);
                                    operations.AddRange(blockedAreaResult.Item2);
                                }
                            }
                        }

                        if (!profileTrimOperations.IsNullOrEmptyIList())
                        {
                            // The key is the lowest lx among the group's operations, leaving out
                            // the start reference and the other listed operation kinds. A group
                            // holding a start reference and points at lx 850, 600 and 900 gets key
                            // 600.
                            var minLx = profileTrimOperations
                                .Where(x => 
                                    !(x.OperationType == ComponentOperationType.PSF)
                                    && !(x.OperationType == ComponentOperationType.PSG)
                                    && !(x.OperationType == ComponentOperationType.PSGRef)
                                    && !(x.OperationType == ComponentOperationType.PAFRef)) 
                                .Min(lx => lx.lx);

                            // A later model with the same lowest lx is appended to that group
                            // instead of replacing it.
                            if (mergedLineTrimOperations.ContainsKey(minLx))
                            {
                                mergedLineTrimOperations[minLx].AddRange(profileTrimOperations);
                            }
                            else
                            {
                                mergedLineTrimOperations.Add(minLx, profileTrimOperations);
                            }
                        }
                    }
                }


                if (mergedLineTrimOperations != null && mergedLineTrimOperations.Count > 0)
                {
                    // Groups are ordered by key before writing; with keys 1200 and 300, the group
                    // at 300 is placed first in the rebuilt dictionary.
                    mergedLineTrimOperations = mergedLineTrimOperations.OrderBy(x => x.Key).ToDictionary(k => k.Key, v => v.Value);
                    foreach (var trimOps in mergedLineTrimOperations)
                    {
                        wL.Operations.AddRange(trimOps.Value);
                    }
                }

                // Opening blocked areas follow every opening cut.
                if (!operations.IsNullOrEmptyIList())
                {
                    wL.Operations.AddRange(operations);
                }
            }
            catch(Exception)
            {
                
            }
        }

        /// <summary>
        /// Turns a chain of curves into cut operations. Each new curve start adds a PP point, an
        /// arc adds an arc operation, a line adds its end point, and a closed chain repeats its
        /// first point at the end. All operations share the control code, the tilt angle in decimal
        /// degrees, and depth values derived from the layer thickness. On an exception, the
        /// operations built so far are returned.
        /// </summary>
        private List<ComponentOperation> TrimByCurves(BoundingPlanes bp, Plane layerPlane, HostLayer wL, List<Curve> curves,
                int controlCode, double startOffset, double endOffset, double tiltAngle, int rounding, bool join = false)
        {
            var operations = new List<ComponentOperation>();

            try
            {
                var thickness = wL.ParsedLayer.GetThickness();

                // The two signs depend on the layer's side and on flipping. Exterior unflipped
                // gives direction -1 and startDirection -1; exterior flipped gives -1 and 1;
                // interior unflipped gives -1 and 1; interior flipped gives 1 and -1. Each sign
                // multiplies the thickness passed to the analyzer.
                var direction = (wL.ParsedLayer.ExportFlipped && !wL.IsExteriorFromCore) ? 1 : -1;
                var startDirection = wL.IsExteriorFromCore ? -1 : 1;

                if (wL.ParsedLayer.ExportFlipped)
                {
                    startDirection = startDirection * (-1);
                }
                bool isClosedLoop;

                // Joined curves replace the input only when joining returns a non-empty list.
                if (join)
                {
                    var joinedCurves = curves.ConnectConnectedParallelCurves();
                    if (!CollectionUtils.IsNullOrEmptyIList(joinedCurves))
                    {
                        curves = joinedCurves;
                    }
                }

                // Closedness is checked after joining, so it describes the path that is actually
                // cut. An open chain has its first curve lengthened with startOffset and its last
                // with endOffset; a closed loop keeps its curves.
                isClosedLoop = curves.CheckIfLoopIsClosed();
                if (!isClosedLoop)
                {
                    // The first and last curves are replaced in a copy, so the caller's curves
                    // stay as they are.
                    curves = curves.ToList();
                    curves[0] = curves[0].LengthenCurve(startOffset, 0);
                    curves[curves.Count - 1] = curves[curves.Count - 1].LengthenCurve(0, endOffset);
                }

                // Points already emitted, compared with double tolerance. A match anywhere in this
                // list, not only with the last point, suppresses a new PP operation.
                var insertedPoints = new List<XYZ>();
                // The tilt angle is converted once and shared by every operation in the chain.
                var tiltAngleDecimalDegrees = tiltAngle.ConvertToDecimalDegreesWithRounding(rounding);

                foreach (var c in curves)
                {
                    // A curve's start point is skipped when it equals a point already emitted, so
                    // a start that meets the previous curve's end adds nothing.
                    if (!insertedPoints.Any(x => x.IsTwoPointsEqualByDoubleComparison(c.GetEndPoint(0))))
                    {
                        operations.Add(_operationsAnalyzer.CalculatePPOperationForPoint(_docH.Doc, bp, c.GetEndPoint(0), layerPlane, direction * thickness, startDirection * thickness, controlCode, tiltAngleDecimalDegrees, rounding));
                        insertedPoints.Add(c.GetEndPoint(0));
                    }
                    if (c is Arc arc)
                    {
                        // The arc operation takes the first of the arc's points that differs from
                        // the last emitted point; that point is then recorded as emitted.
                        var otherPoint = c.GetCurvePoints().Find(x => !x.IsTwoPointsEqualByDoubleComparison(insertedPoints.Last()));

                        operations.Add(_operationsAnalyzer.CreateArcOperation(_docH.Doc, bp, c, otherPoint,
                            direction * thickness, startDirection * thickness, controlCode, tiltAngleDecimalDegrees, rounding));

                        insertedPoints.Add(otherPoint);
                    }
                    else if (!insertedPoints.Any(x => x.IsTwoPointsEqualByDoubleComparison(c.GetEndPoint(1))))
                    {
                        // For a line, the end point is emitted unless it is already present.
                        operations.Add(_operationsAnalyzer.CalculatePPOperationForPoint(_docH.Doc, bp, c.GetEndPoint(1), layerPlane, direction * thickness, startDirection * thickness, controlCode, tiltAngleDecimalDegrees, rounding));
                        insertedPoints.Add(c.GetEndPoint(1));
                    }
                }

                // During the loop a closed chain never re-emits its start, so the first point is
                // added again here to close the path. Three lines A to B, B to C and C to A give
                // A, B, C and then A.
                if (isClosedLoop)
                {
                    operations.Add(_operationsAnalyzer.CalculatePPOperationForPoint(_docH.Doc, bp, insertedPoints[0], layerPlane, direction * thickness, startDirection * thickness, controlCode, tiltAngleDecimalDegrees, rounding));
                }
            }
            catch
            {

            }

            return operations;
        }

        /// <summary>
        /// Joins the held top and bottom siding cuts of all elements into one line per side and
        /// layer on element 0. Each later element's cuts are shifted along lx by the lengths and
        /// gaps of the elements before it, then appended, so the combined line runs across the
        /// laid-out elements. When joining is not possible, each element writes its own held cuts
        /// instead.
        /// </summary>
        public void ConnectSidingTrimingTopBottomOperations(List<WelteRex.CncWood.Service.CncDataFormat.Wup> analyzedFrames, double spacingBetweenFrames, int rounding)
        {
            try
            {
                var sidingLayersIndexes = GetSidingLayersIndxes(analyzedFrames);

                // Without a siding on element 0 nothing is joined; the later elements write their
                // own cuts.
                if (sidingLayersIndexes.IsNullOrEmptyIList())
                {
                    AddTrimFromSidingLayerOperations(analyzedFrames);
                    return;
                }


                // A single element, or any element lacking a siding at one of element 0's siding
                // indexes, falls back to per-element cuts.
                if (analyzedFrames.Count == 1 || !AllFramesHaveSameSidings(analyzedFrames, sidingLayersIndexes))
                {
                    AddTrimFromSidingLayerOperations(analyzedFrames);
                    return;
                }


                var joinedTrimmingCollection = InitializeJoinedTrimmingCollection(analyzedFrames, sidingLayersIndexes);

                // An empty collection, for example after a failure while copying element 0's cuts,
                // also falls back.
                if (joinedTrimmingCollection == null || joinedTrimmingCollection.Count == 0)
                {
                    AddTrimFromSidingLayerOperations(analyzedFrames);
                    return;
                }


                var offsetSpacingMM = spacingBetweenFrames.ConvertToMillimetersWithRounding(rounding);
                // The running offset starts at the first element's length, and spacing is added
                // only after the second element is placed; the gap before each element is added
                // when its cuts are joined to the line.
                var currentOffsetMm = analyzedFrames[0].lx.ConvertToMillimetersWithRounding(rounding);
                // With element lengths 3000, 2500 and 2000 and a spacing of 100, element 1 is
                // shifted by 3000 and joined with another 100, landing at 3100. The offset then
                // grows by 2500 + 100 to 5600, and element 2 lands at 5700, which equals 3000 +
                // 100 + 2500 + 100.
                for (int wupIndx = 1; wupIndx < analyzedFrames.Count; wupIndx++)
                {
                    foreach (var index in sidingLayersIndexes)
                    {
                        // Pairs element 0's copied line for this layer index with the later
                        // element's layer at the same index.
                        var collectionToBuild = joinedTrimmingCollection[index];
                        var sidingLayer = analyzedFrames[wupIndx].FrameLayers[index];

                        // Every held cut of the later element is shifted in place before joining,
                        // so its lx is comparable with the line's last point when JoinWithNext
                        // looks for a shared point.
                        OffsetTrimmingOperations(sidingLayer, currentOffsetMm);

                        // A side's cuts are joined to the line of the elements before; the first
                        // element with cuts on a side starts its line, shifted by the spacing as
                        // joined cuts are.
                        if (!collectionToBuild.Bottom?.Operations.IsNullOrEmptyIList() ?? false)
                        {
                            if (!sidingLayer.SidingsTrimOperations.Bottom?.Operations.IsNullOrEmptyIList() ?? false)
                            {
                                collectionToBuild.Bottom.Operations = JoinWithNext(collectionToBuild.Bottom.Operations, sidingLayer.SidingsTrimOperations.Bottom.Operations, offsetSpacingMM);
                            }
                        }
                        else if (!sidingLayer.SidingsTrimOperations.Bottom?.Operations.IsNullOrEmptyIList() ?? false)
                        {
                            collectionToBuild.Bottom = StartJoinedLine(sidingLayer.SidingsTrimOperations.Bottom, offsetSpacingMM);
                        }

                        if (!collectionToBuild.Top?.Operations.IsNullOrEmptyIList() ?? false)
                        {
                            if (!sidingLayer.SidingsTrimOperations.Top?.Operations.IsNullOrEmptyIList() ?? false)
                            {
                                collectionToBuild.Top.Operations = JoinWithNext(collectionToBuild.Top.Operations, sidingLayer.SidingsTrimOperations.Top.Operations, offsetSpacingMM);
                            }
                        }
                        else if (!sidingLayer.SidingsTrimOperations.Top?.Operations.IsNullOrEmptyIList() ?? false)
                        {
                            collectionToBuild.Top = StartJoinedLine(sidingLayer.SidingsTrimOperations.Top, offsetSpacingMM);
                        }

                        // Writing back keeps the entry current whether the collection is held by
                        // reference or by value.
                        joinedTrimmingCollection[index] = collectionToBuild;
                    }

                    // Moves the offset past this element and one gap.
                    currentOffsetMm += analyzedFrames[wupIndx].lx.ConvertToMillimetersWithRounding(rounding) + offsetSpacingMM;
                }

                // The joined lines go only onto element 0's layers, each after a start reference.
                // On this path the later elements' held top and bottom cuts are not written to
                // their own layers.
                int stationIndx = 2;
                foreach (var keyValuePair in joinedTrimmingCollection)
                {
                    foreach (var trimOperations in keyValuePair.Value.TrimmingOperations)
                    {
                        analyzedFrames[0].FrameLayers[keyValuePair.Key].Operations.Add(_operationsAnalyzer.CreateStartOperationRef(trimOperations.Config.CommandCode, stationIndx));
                        analyzedFrames[0].FrameLayers[keyValuePair.Key].Operations.AddRange(trimOperations.Operations);
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Appends the next element's cuts to the line. When the next list starts where the line
        /// ends and the spacing is zero, the shared point appears only once. An arc point at the
        /// line's end wins over the next list's first point; the line's last point gives way to an
        /// arc point that starts the next list; between two plain points, the next one is dropped.
        /// The next list is changed in place, shifted by the spacing, then appended.
        /// </summary>
        private List<ComponentOperation> JoinWithNext(List<ComponentOperation> mainOperations, List<ComponentOperation> operations, double offsetSpacingMM)
        {
            // The analyzer compares lx, ly and lz before the spacing is added; with a non-zero gap
            // both points are kept.
            if (_operationsAnalyzer.AreLxLyLzEqual(operations[0], mainOperations.Last()) && offsetSpacingMM.IsDoubleEqual(0))
            {
                if(operations[0].IsArcPPOperation() || mainOperations.Last().IsArcPPOperation())
                {
                    if (mainOperations.Last().IsArcPPOperation())
                    {
                        operations.RemoveAt(0);
                    }
                    else 
                    {
                        mainOperations.RemoveAt(mainOperations.Count - 1);
                    }
                }
                else
                {
                    operations.RemoveAt(0);
                }
            }

            OffsetTrimmingOperations(operations, offsetSpacingMM);
            mainOperations.AddRange(operations);

            return mainOperations;
        }

        /// <summary>
        /// A copy of an element's cuts on a side that starts the joined line, shifted by the
        /// spacing as the cuts joined to a line are.
        /// </summary>
        private TrimOperationsWithConfig StartJoinedLine(TrimOperationsWithConfig trimOperations, double offsetSpacingMM)
        {
            // The element's own list is shifted in place, and the returned wrapper holds a new
            // list of the same operation objects.
            OffsetTrimmingOperations(trimOperations.Operations, offsetSpacingMM);
            return new TrimOperationsWithConfig(trimOperations.Config, trimOperations.Operations.Select(x => x).ToList());
        }

        /// <summary>
        /// Shifts every held trim group of the layer, whichever side it belongs to.
        /// </summary>
        private void OffsetTrimmingOperations(HostLayer sidingLayer, double offsetLengthMm)
        {
            foreach (var trimOperations in sidingLayer.SidingsTrimOperations.TrimmingOperations)
            {
                OffsetTrimmingOperations(trimOperations.Operations, offsetLengthMm);
            }
        }

        private void OffsetTrimmingOperations(List<ComponentOperation> operations, double offsetLengthMm)
        {
            foreach (var operation in operations)
            {
                OffsetLx(operation, offsetLengthMm);
            }
        }

        /// <summary>
        /// lx and lx1 move by the same amount, so a point at lx 400 with lx1 500, shifted by 3000,
        /// becomes 3400 and 3500; ly and the other coordinates stay.
        /// </summary>
        private void OffsetLx(ComponentOperation co, double offsetLengthMm)
        {
            co.lx += offsetLengthMm;
            co.lx1 += offsetLengthMm;
        }

        /// <summary>
        /// Seeds the joined line for each siding index from element 0's held top and bottom cuts.
        /// New lists are made so that appends and removals during joining leave element 0's own
        /// held lists unchanged, although the operation objects are shared. A side that element 0
        /// does not hold stays null until a later element starts it. A failure returns the entries
        /// made so far.
        /// </summary>
        private Dictionary<int, SidingTrimingOperations> InitializeJoinedTrimmingCollection(List<WelteRex.CncWood.Service.CncDataFormat.Wup> analyzedFrames, List<int> sidingLayersIndexes)
        {
            var joinedTrimmingCollection = new Dictionary<int, SidingTrimingOperations>();

            try
            {
                foreach (var index in sidingLayersIndexes)
                {
                    SidingTrimingOperations sidingData = new SidingTrimingOperations();

                    if (analyzedFrames[0].FrameLayers[index].SidingsTrimOperations.Bottom != null)
                    {
                        sidingData.Bottom = new TrimOperationsWithConfig(analyzedFrames[0].FrameLayers[index].SidingsTrimOperations.Bottom.Config,
                                    analyzedFrames[0].FrameLayers[index].SidingsTrimOperations.Bottom.Operations.Select(x => x).ToList());
                    }

                    if (analyzedFrames[0].FrameLayers[index].SidingsTrimOperations.Top != null)
                    {
                        sidingData.Top = new TrimOperationsWithConfig(analyzedFrames[0].FrameLayers[index].SidingsTrimOperations.Top.Config,
                                    analyzedFrames[0].FrameLayers[index].SidingsTrimOperations.Top.Operations.Select(x => x).ToList());
                    }

                    joinedTrimmingCollection.Add(index, sidingData);
                }
            }
            catch (Exception)
            {

            }

            return joinedTrimmingCollection;
        }

        /// <summary>
        /// Indexes of element 0's siding layers in layer order; the later elements are checked
        /// against these positions.
        /// </summary>
        private List<int> GetSidingLayersIndxes(List<WelteRex.CncWood.Service.CncDataFormat.Wup> analyzedFrames)
        {
            var sidingLayersIndexes = new List<int>();
            analyzedFrames[0].FrameLayers.FindAll(x => x.IsSidingLayer())
                .ForEach(siding =>
                {
                    sidingLayersIndexes.Add(analyzedFrames[0].FrameLayers.IndexOf(siding));
                });

            return sidingLayersIndexes;
        }

        /// <summary>
        /// For each element and each of its siding layers, writes every held trim group after a
        /// start reference built from its config's command code. Elements without siding layers are
        /// skipped, and a failure stops the writing quietly, keeping what was already added.
        /// </summary>
        private void AddTrimFromSidingLayerOperations(List<WelteRex.CncWood.Service.CncDataFormat.Wup> analyzedFrames)
        {
            try
            {
                int stationIndx = 2;
                foreach (var analyzedFrame in analyzedFrames)
                {
                    var sidingLayers = analyzedFrame.FrameLayers.FindAll(x => x.IsSidingLayer());
                    if (sidingLayers.IsNullOrEmptyIList())
                    {
                        continue;
                    }

                    foreach (var sidingLayer in sidingLayers)
                    {
                        foreach (var trimOperations in sidingLayer.SidingsTrimOperations.TrimmingOperations)
                        {
                            sidingLayer.Operations.Add(_operationsAnalyzer.CreateStartOperationRef(trimOperations.Config.CommandCode, stationIndx));
                            sidingLayer.Operations.AddRange(trimOperations.Operations);
                        }
                    }
                }
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// True only when every element, element 0 included, has a siding layer at each of element
        /// 0's siding indexes; the layers' contents are not compared.
        /// </summary>
        private bool AllFramesHaveSameSidings(List<WelteRex.CncWood.Service.CncDataFormat.Wup> analyzedFrames, List<int> sidingLayersIndexes)
        {
            foreach (var frame in analyzedFrames)
            {
                // A later element with fewer layers than element 0 has no siding at its indexes.
                if (!sidingLayersIndexes.All(i => i < frame.FrameLayers.Count && frame.FrameLayers[i].IsSidingLayer()))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
