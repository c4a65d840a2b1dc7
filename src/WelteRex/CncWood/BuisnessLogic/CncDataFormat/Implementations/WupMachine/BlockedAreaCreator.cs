/*
 * Builds protected-area machining operations around the trim features of sheathing layers and
 * appends them to each layer's operation list. CreateBlockedAreasForLayers gets per-layer trim
 * curves from the profile-curves collector, reads six per-position offsets from each layer's
 * configuration, and skips a layer when all six are zero. For each feature group with a nonzero
 * offset it chooses one of three shape builders: a square around a drill arc, a rectangle from
 * offset bounding planes of a loop, or a strip around each separate curve. Each builder returns a
 * protected-area marker followed by point operations tracing a closed outline, and the caller
 * keeps a result only when it holds more than that marker.
 */
using Ac;
using WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.WupMachine.SheathingTrimming;
using WelteRex.CncWood.ExporterConfiguration;
using WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed;
using WelteRex.ElementExtentions;
using WelteRex.Geometry;
using WelteRex.Geometry.Extensions;
using WelteRex.GeometryAnalyzer.Utils;
using WelteRex.GeometryAnalyzer.ValueObjects;
using WelteRex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;
using WelteRex.Utilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.WupMachine;

public partial class BlockedAreaCreator
{
    /// <summary>
    /// Private, so instances come only through New; the stored container's Doc is passed to every
    /// point operation the three builders create.
    /// </summary>
    private BlockedAreaCreator(ElementExtentions.DocumentContainer docH)
    {
        _docH = docH;
    }
    /// <summary>
    /// The builder needs both collaborators set through the setters before
    /// CreateBlockedAreasForLayers is called. Otherwise the first use throws.
    /// </summary>
    public static BlockedAreaCreator New(ElementExtentions.DocumentContainer docH)
    {
        return new BlockedAreaCreator(docH);
    }
    /// <summary>
    /// Returns the same instance so the setters chain after New; the collector is used once, at the
    /// start of CreateBlockedAreasForLayers.
    /// </summary>
    public BlockedAreaCreator SetSheatingLayersProfileCurvesCollector(SheathingLayersProfileCurvesCollector sheathingLayersProfileCurvesCollector)
    {
        _sheathingLayersProfileCurvesCollector = sheathingLayersProfileCurvesCollector;
        return this;
    }
    /// <summary>
    /// The analyzer supplies both the protected-area marker and every corner point operation in all
    /// three builders.
    /// </summary>
    public BlockedAreaCreator SetOperationsAnalyzer(ComponentOperationsAnalyzer operationsAnalyzer)
    {
        _operationsAnalyzer = operationsAnalyzer;
        return this;
    }
    private ElementExtentions.DocumentContainer _docH;
    private SheathingLayersProfileCurvesCollector _sheathingLayersProfileCurvesCollector;
    private ComponentOperationsAnalyzer _operationsAnalyzer;

    /// <summary>
    /// Walks each collected layer, gathers operations from all feature groups into one list, and
    /// appends that list to the layer; a layer whose offsets are all zero is left unchanged.
    /// </summary>
    public void CreateBlockedAreasForLayers(FrameAnalyzerConfiguration frameAnalyzerConfig, IParsedHost frame, List<Service.CncDataFormat.HostLayer> layers, ElementUtils.LayerType layerType)
    {
        try
        {
            // The final argument is true only when Core.Material is the steel structural material
            // type; a null or empty result ends the method with no layer changed.
            var layerCurveses = _sheathingLayersProfileCurvesCollector.CollectTrimCurvesForAllLayers(frameAnalyzerConfig, frame, layers, layerType, Core.Material == Autodesk.Revit.DB.Structure.StructuralMaterialType.Steel);
            if (CollectionUtils.IsNullOrEmptyIList(layerCurveses))
                return;
            foreach (var trimCurves in layerCurveses)
            {
                // Each position has its own config item, and each item yields an offset for a
                // given sheathing index, so one layer can use different margins per feature type.
                var outerLoop = trimCurves.Configuration.AdvancedConfig.SheethingBlockedArea.GetConfigItem(SheetingTrimmingPosition.OuterLoopCurves);
                var right = trimCurves.Configuration.AdvancedConfig.SheethingBlockedArea.GetConfigItem(SheetingTrimmingPosition.RightSides);
                var top = trimCurves.Configuration.AdvancedConfig.SheethingBlockedArea.GetConfigItem(SheetingTrimmingPosition.TopSideCurves);
                var inner = trimCurves.Configuration.AdvancedConfig.SheethingBlockedArea.GetConfigItem(SheetingTrimmingPosition.InnerLoopCurves);
                var sideCutouts = trimCurves.Configuration.AdvancedConfig.SheethingBlockedArea.GetConfigItem(SheetingTrimmingPosition.SideCutouts);
                var edges = trimCurves.Configuration.AdvancedConfig.SheethingBlockedArea.GetConfigItem(SheetingTrimmingPosition.InsideEdges);
                // This index, taken from the first layer of the paneling layer, selects the offset
                // for all six positions of this layer.
                var sheathingIndex = trimCurves.PanelingLayer.FirstLayer().SheathinIndexFromCore;

                // The comparison uses tolerance equality, so offsets that are near zero count as
                // zero; if every position is zero the layer gets no operations at all.
                if (DoubleUtilities.IsDoublesEqual(outerLoop.GetBlockedAreaOffset(sheathingIndex), 0) &&
                    DoubleUtilities.IsDoublesEqual(right.GetBlockedAreaOffset(sheathingIndex), 0) &&
                    DoubleUtilities.IsDoublesEqual(top.GetBlockedAreaOffset(sheathingIndex), 0) &&
                    DoubleUtilities.IsDoublesEqual(inner.GetBlockedAreaOffset(sheathingIndex), 0) &&
                    DoubleUtilities.IsDoublesEqual(sideCutouts.GetBlockedAreaOffset(sheathingIndex), 0) &&
                    DoubleUtilities.IsDoublesEqual(edges.GetBlockedAreaOffset(sheathingIndex), 0))
                    continue;


                // Operations from all groups collect here and are appended to the layer only once,
                // after every group has run.
                List<Service.CncDataFormat.ComponentOperation>? operations = new List<Service.CncDataFormat.ComponentOperation>();

                if (!CollectionUtils.IsNullOrEmptyIList(trimCurves.OpeningEdges))
                {
                    foreach (var curves in trimCurves.OpeningEdges)
                    {
                        // An opening made only of arcs uses the inner-loop offset; any other
                        // opening, and an all-arc opening whose inner offset is zero, falls to the
                        // outer-loop offset. Example: all arcs, inner 0, outer 5 gives the else
                        // branch with offset 5.
                        if (curves.All(c => c.C is Arc) && DoubleUtilities.IsDoublesEqual(inner.GetBlockedAreaOffset(sheathingIndex), 0) is false)
                        {
                            var value = CreateBlockedAreaForInnerLoop(trimCurves, curves.ToCurves(), frame,
                                inner.GetBlockedAreaOffset(sheathingIndex));
                            // Every builder puts the protected-area marker first, so a count of
                            // one means no outline point was produced, for example when the
                            // builder hit an exception, and the result is dropped.
                            if (!CollectionUtils.IsNullOrEmptyIList(value.operations) && value.operations.Count > 1)
                            {
                                operations.AddRange(value.operations);
                            }
                        }

                        else if (DoubleUtilities.IsDoublesEqual(outerLoop.GetBlockedAreaOffset(sheathingIndex), 0) is false)
                        {
                            var value = CreateBlockedAreaForInnerLoop(trimCurves, curves.ToCurves(), frame,
                                outerLoop.GetBlockedAreaOffset(sheathingIndex));
                            if (!CollectionUtils.IsNullOrEmptyIList(value.operations) && value.operations.Count > 1)
                            {
                                operations.AddRange(value.operations);
                            }
                        }
                    }
                }


                // Round loops are processed only when the inner-loop offset is nonzero; no other
                // offset is used for them.
                if (!CollectionUtils.IsNullOrEmptyIList(trimCurves.RoundLoopsCurves) && DoubleUtilities.IsDoublesEqual(inner.GetBlockedAreaOffset(sheathingIndex), 0) is false)
                {
                    foreach (var curves in trimCurves.RoundLoopsCurves)
                    {
                        // A loop whose curves all share the first arc's center is one drill hole,
                        // built from curves[0] alone; example: two half arcs with the same center
                        // give one square sized by the first arc's radius.
                        var firstArc = curves[0].C as Arc;
                        if (curves.All(arc => (arc.C as Arc).Center.ArePointsEqual(firstArc.Center)))
                        {
                            var value = CreateBlockedAreaForDrillHole(trimCurves, curves[0].C, frame,
                                inner.GetBlockedAreaOffset(sheathingIndex));
                            if (!CollectionUtils.IsNullOrEmptyIList(value.operations) && value.operations.Count > 1)
                            {
                                operations.AddRange(value.operations);
                            }
                        }
                        else
                        {
                            var value = CreateBlockedAreaForInnerLoop(trimCurves, curves.ToCurves(), frame,
                                inner.GetBlockedAreaOffset(sheathingIndex));
                            if (!CollectionUtils.IsNullOrEmptyIList(value.operations) && value.operations.Count > 1)
                            {
                                operations.AddRange(value.operations);
                            }
                        }
                    }
                }

                // Side cutouts are skipped entirely when their own offset is zero, even if other
                // positions have offsets.
                if (!CollectionUtils.IsNullOrEmptyIList(trimCurves.SideCutouts) && DoubleUtilities.IsDoublesEqual(sideCutouts.GetBlockedAreaOffset(sheathingIndex), 0) is false)
                {
                    foreach (var curve in trimCurves.SideCutouts)
                    {
                        // When merging is enabled the whole cutout gets one rectangle from its
                        // bounding planes; otherwise each curve of the cutout gets its own strip.
                        if (trimCurves.Configuration.AdvancedConfig.SheethingBlockedArea.MergeCloseLoopBlockedAreas)
                        {
                            var value = CreateBlockedAreaForInnerLoop(trimCurves, curve.ToCurves(), frame,
                                sideCutouts.GetBlockedAreaOffset(sheathingIndex));
                            if (!CollectionUtils.IsNullOrEmptyIList(value.operations) && value.operations.Count > 1)
                            {
                                operations.AddRange(value.operations);
                            }
                        }
                        else
                        {
                            var value = CreateBlockedAreasForSeparateCurves(trimCurves, curve.ToCurves(), frame,
                                sideCutouts.GetBlockedAreaOffset(sheathingIndex));
                            if (!CollectionUtils.IsNullOrEmptyIList(value.operations) && value.operations.Count > 1)
                            {
                                operations.AddRange(value.operations);
                            }
                        }
                    }

                }

                // An exception here skips the rest of this group only; operations already added
                // stay in the list and the left and right groups still run.
                try
                {
                    // The offset read under TopSideCurves is applied to both the bottom and the top
                    // side curves.
                    if (!CollectionUtils.IsNullOrEmptyIList(trimCurves.BottomSideCurves) && DoubleUtilities.IsDoublesEqual(top.GetBlockedAreaOffset(sheathingIndex), 0) is false)
                    {
                        {
                            var value = CreateBlockedAreasForSeparateCurves(trimCurves, trimCurves.BottomSideCurves.ToCurves(), frame,
                                top.GetBlockedAreaOffset(sheathingIndex));
                            if (!CollectionUtils.IsNullOrEmptyIList(value.operations) && value.operations.Count > 1)
                            {
                                operations.AddRange(value.operations);
                            }
                        }
                    }

                    if (!CollectionUtils.IsNullOrEmptyIList(trimCurves.TopSideCurves) && DoubleUtilities.IsDoublesEqual(top.GetBlockedAreaOffset(sheathingIndex), 0) is false)
                    {
                        {
                            var value = CreateBlockedAreasForSeparateCurves(trimCurves, trimCurves.TopSideCurves.ToCurves(), frame,
                                top.GetBlockedAreaOffset(sheathingIndex));
                            if (!CollectionUtils.IsNullOrEmptyIList(value.operations) && value.operations.Count > 1)
                            {
                                operations.AddRange(value.operations);
                            }
                        }
                    }
                }
                catch
                {
                    //ignored
                }

                // As with the top and bottom group, a failure here stops only the remaining left
                // and right curves.
                try
                {
                    // The offset read under RightSides is applied to both the left and the right
                    // side curves.
                    if (!CollectionUtils.IsNullOrEmptyIList(trimCurves.LeftSidesCurves) && DoubleUtilities.IsDoublesEqual(right.GetBlockedAreaOffset(sheathingIndex), 0) is false)
                    {
                        {
                            var value = CreateBlockedAreasForSeparateCurves(trimCurves, trimCurves.LeftSidesCurves.ToCurves(), frame,
                                right.GetBlockedAreaOffset(sheathingIndex));
                            if (!CollectionUtils.IsNullOrEmptyIList(value.operations) && value.operations.Count > 1)
                            {
                                operations.AddRange(value.operations);
                            }
                        }
                    }

                    if (!CollectionUtils.IsNullOrEmptyIList(trimCurves.RightSidesCurves) && DoubleUtilities.IsDoublesEqual(right.GetBlockedAreaOffset(sheathingIndex), 0) is false)
                    {
                        {
                            var value = CreateBlockedAreasForSeparateCurves(trimCurves, trimCurves.RightSidesCurves.ToCurves(), frame,
                                right.GetBlockedAreaOffset(sheathingIndex));
                            if (!CollectionUtils.IsNullOrEmptyIList(value.operations) && value.operations.Count > 1)
                            {
                                operations.AddRange(value.operations);
                            }
                        }
                    }
                }
                catch
                {
                    //ignored
                }

                // Inside edges use their own offset and are always built as separate strips, never
                // merged into one rectangle.
                try
                {
                    if (!CollectionUtils.IsNullOrEmptyIList(trimCurves.InsideEdges) && DoubleUtilities.IsDoublesEqual(edges.GetBlockedAreaOffset(sheathingIndex), 0) is false)
                    {
                        {
                            var value = CreateBlockedAreasForSeparateCurves(trimCurves, trimCurves.InsideEdges.ToCurves(), frame,
                                edges.GetBlockedAreaOffset(sheathingIndex));
                            if (!CollectionUtils.IsNullOrEmptyIList(value.operations) && value.operations.Count > 1)
                            {
                                operations.AddRange(value.operations);
                            }
                        }
                    }
                }
                catch
                {
                    //ignored
                }

                // Nothing is appended when every group was skipped or produced only markers.
                if (!CollectionUtils.IsNullOrEmptyIList(operations))
                {
                    // The new operations are added after whatever the layer already holds.
                    trimCurves.Layer.Operations.AddRange(operations);
                }
            }
        }
        catch (Exception)
        {
            // Passed on, so that a frame is not exported with its remaining layers' zones missing.
            throw;
        }
    }

    /// <summary>
    /// Builds a square in the frame's left-right and bottom-top directions, centered on the arc
    /// center, with half-side radius plus offset. Example: radius 10 and offset 5 give a 30 by 30
    /// square with corners 15 from the center along each axis.
    /// </summary>
    public (List<List<Curve>> curves, List<Service.CncDataFormat.ComponentOperation> operations) CreateBlockedAreaForDrillHole(
        SheetLayerTrimmingCurves sheathingTrimLayer, Curve drillArc, IParsedHost frame, double blockedAreaOffset)
    {
        List<List<Curve>> curves = new List<List<Curve>>();
        // The marker is added before the try, so the returned list holds it even when the geometry
        // step fails.
        List<Service.CncDataFormat.ComponentOperation>? operations = new List<Service.CncDataFormat.ComponentOperation>();
        operations.Add(_operationsAnalyzer.CreateProtectedAreaOperation());
        try
        {
            // The sign is 1 only for a flipped export of a layer whose type is not Sheathing;
            // every other case gives -1, e.g. a flipped frame with a Sheathing layer still gets
            // -1.
            var exportFlipped = frame.ExportFlipped && sheathingTrimLayer.LayerType != ElementUtils.LayerType.Sheathing ? 1 : -1;
            Arc? arc = drillArc as Arc;
            // A curve that is not an Arc makes arc null here; the exception is caught and only the
            // marker is returned, which the caller then discards.
            var radius = arc!.Radius + blockedAreaOffset;
            var bottomCenter = arc.Center + frame.Frame.GetFrameVectors().BottomToTop.Negate() * radius;
            var topCenter = arc.Center + frame.Frame.GetFrameVectors().BottomToTop * radius;
            // Corners run bottom-left, top-left, top-right, bottom-right in frame directions, so
            // p1 to p4 traces the square in order.
            var p1 = bottomCenter + frame.Frame.GetFrameVectors().LeftToRight.Negate() * radius;
            var p2 = topCenter + frame.Frame.GetFrameVectors().LeftToRight.Negate() * radius;
            var p3 = topCenter + frame.Frame.GetFrameVectors().LeftToRight * radius;
            var p4 = bottomCenter + frame.Frame.GetFrameVectors().LeftToRight * radius;

            var curve1 = PointExtensions.NewLine(p1, p2);
            var curve2 = PointExtensions.NewLine(p2, p3);
            var curve3 = PointExtensions.NewLine(p3, p4);
            var curve4 = PointExtensions.NewLine(p4, p1);
            List<Curve> curveLine = new List<Curve>()
            {
                curve1, curve2, curve3, curve4
            };
            curves.Add(curveLine);

            var depth = sheathingTrimLayer.Depth;
            // Five point operations follow the four corners and return to p1 to close the outline,
            // giving six operations with the marker.
            operations.Add(_operationsAnalyzer.CalculatePPXYDepthOperationForPoint(this._docH.Doc, p1, frame.BP,
                exportFlipped * depth, 0, frame.GetRoundingPrecision()));
            operations.Add(_operationsAnalyzer.CalculatePPXYDepthOperationForPoint(this._docH.Doc, p2, frame.BP,
                exportFlipped * depth, 0, frame.GetRoundingPrecision()));
            operations.Add(_operationsAnalyzer.CalculatePPXYDepthOperationForPoint(this._docH.Doc, p3, frame.BP,
                exportFlipped * depth, 0, frame.GetRoundingPrecision()));
            operations.Add(_operationsAnalyzer.CalculatePPXYDepthOperationForPoint(this._docH.Doc, p4, frame.BP,
                exportFlipped * depth, 0, frame.GetRoundingPrecision()));
            operations.Add(_operationsAnalyzer.CalculatePPXYDepthOperationForPoint(this._docH.Doc, p1, frame.BP,
                exportFlipped * depth, 0, frame.GetRoundingPrecision()));
        }
        catch
        {
            //ignored
        }

        return (curves, operations);
    }

    /// <summary>
    /// Builds a rectangle around a loop by taking its bounding planes in frame directions, moving
    /// each side plane by the offset, and cutting them with the layer plane.
    /// </summary>
    public (List<List<Curve>> curves, List<Service.CncDataFormat.ComponentOperation> operations) CreateBlockedAreaForInnerLoop(
        SheetLayerTrimmingCurves sheathingTrimLayer, List<Curve> innerLoop, IParsedHost frame,
        double blockedAreaOffset)
    {
        List<List<Curve>> curves = new List<List<Curve>>();
        List<Service.CncDataFormat.ComponentOperation>? operations = new List<Service.CncDataFormat.ComponentOperation>();
        operations.Add(_operationsAnalyzer.CreateProtectedAreaOperation());
        try
        {
            // All points of all curves in the loop feed the bounding planes, so arcs and lines are
            // treated alike by their points.
            var boundingPlanes = BoundingPlanesUtils.CreateBoundingPlanes(
                innerLoop.GetAllPointsOfCurves(),
                frame.FrameVectors);
            // With null or empty planes the result is the marker alone, which the caller drops.
            if (boundingPlanes is not null && boundingPlanes.NotEmpty)
            {
                // Same sign rule as in the drill-hole builder: 1 only for a flipped export of a
                // non-Sheathing layer, else -1.
                var exportFlipped = frame.ExportFlipped && sheathingTrimLayer.LayerType != ElementUtils.LayerType.Sheathing ? 1 : -1;
                // Each of the four side planes keeps its normal and shifts its origin along that
                // normal by the offset; example: offset 5 moves each origin 5 units along its own
                // normal.
                boundingPlanes.Top = PlaneUtils.NewPlane(boundingPlanes.Top.Normal,
                    boundingPlanes.Top.Origin + boundingPlanes.Top.Normal * blockedAreaOffset);
                boundingPlanes.Bottom = PlaneUtils.NewPlane(boundingPlanes.Bottom.Normal,
                    boundingPlanes.Bottom.Origin + boundingPlanes.Bottom.Normal * blockedAreaOffset);
                boundingPlanes.Left = PlaneUtils.NewPlane(boundingPlanes.Left.Normal,
                    boundingPlanes.Left.Origin + boundingPlanes.Left.Normal * blockedAreaOffset);
                boundingPlanes.Right = PlaneUtils.NewPlane(boundingPlanes.Right.Normal,
                    boundingPlanes.Right.Origin + boundingPlanes.Right.Normal * blockedAreaOffset);

                // Corners are found where the shifted side planes meet the layer plane, so the
                // outline lies in that layer.
                var pts = boundingPlanes.GetCornerPointsOfPlanesIntersectingPlane(sheathingTrimLayer.LayerPlane);

                if (!CollectionUtils.IsNullOrEmptyIList(pts))
                {
                    // The first four returned points are used in their returned order as the
                    // corners of the outline.
                    var p1 = pts[0];
                    var p2 = pts[1];
                    var p3 = pts[2];
                    var p4 = pts[3];

                    var curve1 = PointExtensions.NewLine(p1, p2);
                    var curve2 = PointExtensions.NewLine(p2, p3);
                    var curve3 = PointExtensions.NewLine(p3, p4);
                    var curve4 = PointExtensions.NewLine(p4, p1);
                    List<Curve> curveLine = new List<Curve>()
                    {
                        curve1, curve2, curve3, curve4
                    };
                    curves.Add(curveLine);

                    var depth = sheathingTrimLayer.Depth;
                    // As in the drill-hole builder, the four corners are traced and p1 repeated to
                    // close the outline.
                    operations.Add(_operationsAnalyzer.CalculatePPXYDepthOperationForPoint(this._docH.Doc, p1,
                        frame.BP, exportFlipped * depth, 0, frame.GetRoundingPrecision()));
                    operations.Add(_operationsAnalyzer.CalculatePPXYDepthOperationForPoint(this._docH.Doc, p2,
                        frame.BP, exportFlipped * depth, 0, frame.GetRoundingPrecision()));
                    operations.Add(_operationsAnalyzer.CalculatePPXYDepthOperationForPoint(this._docH.Doc, p3,
                        frame.BP, exportFlipped * depth, 0, frame.GetRoundingPrecision()));
                    operations.Add(_operationsAnalyzer.CalculatePPXYDepthOperationForPoint(this._docH.Doc, p4,
                        frame.BP, exportFlipped * depth, 0, frame.GetRoundingPrecision()));
                    operations.Add(_operationsAnalyzer.CalculatePPXYDepthOperationForPoint(this._docH.Doc, p1,
                        frame.BP, exportFlipped * depth, 0, frame.GetRoundingPrecision()));
                }
            }
        }
        catch
        {
            //ignored
        }

        return (curves, operations);
    }

    /// <summary>
    /// Builds one strip per curve, lengthened by the offset at both ends and widened by the offset
    /// on both sides. Example: a 100 long line with offset 5 gives a 110 by 10 strip. Each curve
    /// has its own marker, so the returned list holds several marker-led outlines in a row.
    /// </summary>
    public (List<List<Curve>> curves, List<Service.CncDataFormat.ComponentOperation> operations) CreateBlockedAreasForSeparateCurves(
        SheetLayerTrimmingCurves sheathingTrimLayer, List<Curve> curves, IParsedHost frame, double blockedAreaOffset)
    {
        List<List<Curve>> curvesList = new List<List<Curve>>();
        List<Service.CncDataFormat.ComponentOperation>? operationsList = new List<Service.CncDataFormat.ComponentOperation>();
        try
        {
            var depth = sheathingTrimLayer.Depth;
            foreach (var s in curves)
            {
                // Operations for one curve are kept apart and added to the result only once that
                // curve is complete, so a failure partway leaves no partial outline, while earlier
                // curves' outlines stay.
                List<Service.CncDataFormat.ComponentOperation>? operations = new List<Service.CncDataFormat.ComponentOperation>();
                operations.Add(_operationsAnalyzer.CreateProtectedAreaOperation());
                var exportFlipped = frame.ExportFlipped && sheathingTrimLayer.LayerType != ElementUtils.LayerType.Sheathing ? 1 : -1;
                // Lengthening is applied to a clone of the input curve, by the offset at the start
                // and at the end.
                var curve = s.Clone().LengthenCurve(blockedAreaOffset, blockedAreaOffset);
                var curveDerivate = curve.Direction();
                // Rotating the curve direction by a quarter turn about the frame normal gives a
                // side direction in the frame plane.
                var perp = Transform.CreateRotation(frame.FrameVectors.Normal, Math.PI / 2).OfVector(curveDerivate!);

                var normalTransLength = Transform.CreateTranslation(perp * blockedAreaOffset);
                var reverseTransLength = Transform.CreateTranslation(perp.Negate() * blockedAreaOffset);

                // The two copies shifted by plus and minus the offset form the long sides of the
                // strip, 2 times the offset apart.
                var p1Loops = curve.CreateTransformed(normalTransLength);
                var p2Loops = curve.CreateTransformed(reverseTransLength);

                // Points are projected onto the layer plane so the outline lies in the layer
                // regardless of the curve's depth.
                var p1Start = p1Loops.EndPoint(0).GetOnPlane(sheathingTrimLayer.LayerPlane);
                var p1Middle = p1Loops.MiddlePoint().GetOnPlane(sheathingTrimLayer.LayerPlane);
                var p1End = p1Loops.EndPoint(1).GetOnPlane(sheathingTrimLayer.LayerPlane);

                var p2Start = p2Loops.EndPoint(0).GetOnPlane(sheathingTrimLayer.LayerPlane);
                var p2Middle = p2Loops.MiddlePoint().GetOnPlane(sheathingTrimLayer.LayerPlane);
                var p2End = p2Loops.EndPoint(1).GetOnPlane(sheathingTrimLayer.LayerPlane);

                // The returned outline uses straight lines between the projected ends, even for
                // arcs.
                var curveLine = new List<Curve>()
                {
                    PointExtensions.NewLine(p1Start, p1End),
                    PointExtensions.NewLine(p1End, p2End),
                    PointExtensions.NewLine(p2End, p2Start),
                    PointExtensions.NewLine(p2Start, p1Start)
                };
                curvesList.Add(curveLine);
                // The trace goes p1Start, p1End, p2End, p2Start and back to p1Start, a line giving
                // six operations with its marker.
                operations.Add(_operationsAnalyzer.CalculatePPXYDepthOperationForPoint(this._docH.Doc, p1Start,
                    frame.BP,
                    exportFlipped * depth, 0, frame.GetRoundingPrecision()));
                // For an arc, the middle points of both shifted copies are inserted between their
                // ends, so the outline follows the bend; an arc gives eight operations with its
                // marker.
                if (curve is Arc) operations.Add(_operationsAnalyzer.CalculatePPXYDepthOperationForPoint(this._docH.Doc,
                    p1Middle,
                    frame.BP, exportFlipped * depth, 0, frame.GetRoundingPrecision()));
                operations.Add(_operationsAnalyzer.CalculatePPXYDepthOperationForPoint(this._docH.Doc, p1End, frame.BP,
                    exportFlipped * depth, 0, frame.GetRoundingPrecision()));
                operations.Add(_operationsAnalyzer.CalculatePPXYDepthOperationForPoint(this._docH.Doc, p2End, frame.BP,
                    exportFlipped * depth, 0, frame.GetRoundingPrecision()));
                if (curve is Arc) operations.Add(_operationsAnalyzer.CalculatePPXYDepthOperationForPoint(this._docH.Doc,
                    p2Middle,
                    frame.BP, exportFlipped * depth, 0, frame.GetRoundingPrecision()));
                operations.Add(_operationsAnalyzer.CalculatePPXYDepthOperationForPoint(this._docH.Doc, p2Start, frame.BP,
                    exportFlipped * depth, 0, frame.GetRoundingPrecision()));

                operations.Add(_operationsAnalyzer.CalculatePPXYDepthOperationForPoint(this._docH.Doc, p1Start,
                    frame.BP,
                    exportFlipped * depth, 0, frame.GetRoundingPrecision()));

                operationsList.AddRange(operations);
            }
        }
        catch
        {
            //ignored
        }

        return (curvesList, operationsList);
    }
}
