/*
 * Builds CNC nailing lines for sheathing panels by following each sheet's contour. Provide checks
 * its arguments, gathers nailing data for the layer, and hands it to
 * CalculateLayerPartsNailingInfo. That method turns each part's outer and inner edges into lines:
 * each edge is projected onto the nail-to plane, clipped to the part's united solid, moved inward
 * and shortened at both ends in CalculateInitialLine, then projected onto the nailing plane. The
 * center-length and center-width lines of each parsed sheet are added through CalculateCenterCurve
 * with the same placement. Per-part results are ordered by bottom-left point and flattened into
 * one list of sorted nailing curves. The only instance state is the document container, which is
 * read for the short-curve tolerance.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed;
using WelteRex.CncWood.BuisnessLogic.Frame.CncFrameAnalysis.Implementations.Common;
using WelteRex.CollectionExtensions;
using WelteRex.ElementExtentions;
using WelteRex.Geometry;
using WelteRex.Common.Filtering.Implementations;
using WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.PartAndFrame;
using WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.CncNailing;
using WelteRex.Revit.FramingExtensions4D.Classes.Profile;
using WelteRex.GeometryAnalyzer.ValueObjects;
using WelteRex.GeometryAnalyzer.GeometryParsers.PartParsers;
using WelteRex.Utilities;
using WelteRex.Utilities.Extensions;
using WelteRex.Geometry.Extensions;
using System.Linq;

namespace WelteRex.CncWood.BuisnessLogic.Frame.CncFrameAnalysis.Implementations.NailingLines;

/// <summary>
/// Cпециальный провайдер нумерации для обшивок
/// Линии создаются по контуру обшивки
/// </summary>
public class NailingBySheatsContourProvider : INailingLinesProvider
{
    /// <summary>
    /// Holds the document container. Only its application's ShortCurveTolerance is read, both as a
    /// minimum line length and as the tolerance for finding the inward direction.
    /// </summary>
    private DocumentContainer _docH;
    /// <summary>
    /// ctor
    /// </summary>
    public NailingBySheatsContourProvider(DocumentContainer docH)
    {
        _docH = docH;
    }
    /// <summary>
    /// Провайдит необходимые линии для нумерации
    /// </summary>
    public NailingLinesProviderResult Provide(NailingLinesProviderArgs item)
    {
        try
        {
            // Any missing argument or empty result yields null, never an empty result; an exception
            // is passed on.
            if (item?.Host == null || item?.Layer == null || item?.Config == null || item?.CurrentLayerConfig == null)
                return null;

            // Nailing data supplies the parts, the nailing and nail-to planes, the parsed layer
            // and the current configuration that every later step uses; a null result ends the
            // run.
            var nailingData = NailingData.InitNailingForSheathing(item);
            if (nailingData == null)
                return null;

            var partsNailingInfos = CalculateLayerPartsNailingInfo(item.Host, nailingData);
            if (partsNailingInfos.IsEmpty())
                return null;

            // отфильтруем детали по отдельному фильтру
            if (item.Config?.NailingPartsFiltering != null 
                && item.Config.NailingPartsFiltering is not EmptyFilter<Element>)
            {
                // Parts that the configured filter accepts are removed, not kept. An EmptyFilter
                // skips this step entirely.
                partsNailingInfos.RemoveAll(x => item.Config.NailingPartsFiltering.Belongs(x.PartInfo.Part));
            }

            // The filter can remove every part, so emptiness is checked again here.
            if (partsNailingInfos.IsNullOrEmptyIList())
                return null;

            // составим коллекцию всех линий частей, объявленных выше
            var nailingCurves = new List<NailingCurve>();
            foreach (var partInfo in partsNailingInfos)
            {
                // Each part's lines are sorted by CncNailingCalculator and appended in the part
                // order already set by the bottom-left sort, so the flat list keeps each part's
                // lines together.
                nailingCurves.AddRange(CncNailingCalculator.GetNailingCurvesSorted(partInfo, item.Host.FrameVectors));
            }

            return new NailingLinesProviderResult()
            {
                AppliedCncNailingConfiguration = item.CurrentLayerConfig,
                NailCurves = nailingCurves
            };
        }
        catch
        {
            throw;
        }
    }

    /// <summary>
    /// Рассчитывает информацию о линиях нумерации, рассчитанных для деталей заполнения каркаса
    /// </summary>
    private List<PartNailingInfo> CalculateLayerPartsNailingInfo(IParsedHost frame, NailingData nailingData)
    {
        try
        {
            // The nailing plane normal orients the part analysis and also selects the faces that
            // must face that way.
            var analysisNormal = nailingData.NailingPlane.Normal;

            // результирующий список, который необходимо наполнить
            var result = new List<PartNailingInfo>();

            // необходимо заполнить свойства для каждой детали
            var frameVectors = frame.FrameVectors;
            var parts = nailingData.Parts;

            // One analysis info is built per part from the frame vectors and the normal. Each one
            // supplies the part, its front face, its profile model and the outer and inner edge
            // models used below.
            var partAnalysisInfos = PartsAnalysisInfoBuilder.Create(frameVectors).SetAnalysisNormal(analysisNormal).Build(parts, true);
            foreach (var partInfo in partAnalysisInfos)
            {
                // заполним линии для текущей детали
                var solids = SolidUtilities.GetVisibleNotEmptySolids(partInfo.Part, Transform.Identity);
                if (solids.IsNullOrEmptyIList())
                    continue;

                // A part made of several visible solids is united into one, so edges are clipped
                // against the whole sheet; a single solid is used as it is.
                var partsJoinedSolid = solids[0];
                for (int i=1; i< solids.Count; i++)
                {
                    partsJoinedSolid = BooleanOperationsUtils.ExecuteBooleanOperation(partsJoinedSolid, solids[i], BooleanOperationsType.Union);
                }

                var faces = SolidUtilities.GetSolidFaces(partsJoinedSolid);
                if (faces.IsNullOrEmptyIList())
                    continue;

                // Only non-cylindrical faces whose normal equals the analysis normal remain, and a
                // part with no such face is skipped.
                faces.RemoveAll(x => x is CylindricalFace || !VectorUtils.IsVectorsEqual(FaceUtils.GetNormal(x), analysisNormal));
                if (faces.IsNullOrEmptyIList())
                    continue;

                // сместим на расстояние до обвязки
                var detailToBack = nailingData.Configuration.GetOffset(NailingLineOffsetType.DetailToBack);

                // наполним все линии нумерации
                var allEdgesSources = new List<PartNailingSource>();
                // Both outer and inner models are walked, so inner contours get lines as well as
                // the outer one.
                foreach (var model in partInfo.GetOutterAndInnerModels())
                {
                    foreach (var edge in model.GetAllEdges())
                    {
                        // нужно получить линию внешнего по Edge, расширенную до контура грани
                        try
                        {
                            // вычисляем все линии, проецирующиеся на обшивку
                            var edgeOnBack = ProjectionUtils.CurveProjectionOnPlane(edge.EdgeCurve, nailingData.NailToPlane);
                            if (edgeOnBack != null)
                            {
                                // Clipping keeps only the pieces of the projected edge that lie
                                // inside the united solid, and connected parallel pieces are
                                // joined back. An edge broken by a gap in the solid therefore
                                // yields one segment on each side of it.
                                var lines = partsJoinedSolid.TrimCurveBySolid(edgeOnBack, SolidCurveIntersectionMode.CurveSegmentsInside, true).ConnectConnectedParallelCurves()?.ToList();
                                if (lines.IsNullOrEmptyIList())
                                    continue;

                                // при первоначальном анализе фильтруем только тонкие полосы
                                var shortCurveTolerance = _docH.Doc.Application.ShortCurveTolerance;
                                // The tolerance is read once per edge and shared by both placement
                                // attempts.
                                foreach (var line in lines)
                                {
                                    // Segments no longer than the detail-to-back offset are
                                    // dropped; with that offset at 0.5, a 0.4 piece gives no line.
                                    if (line.ApproximateLength > detailToBack)
                                    {
                                        // An edge split into several segments is placed segment by
                                        // segment; one in a single piece as the whole edge.
                                        var movedEdge = CalculateInitialLine(nailingData.Configuration, edge, lines.Count == 1 ? edgeOnBack : line, partInfo, model, frameVectors, shortCurveTolerance);
                                        PartNailingSource partNailingSource = null;
                                        if (movedEdge != null)
                                        {
                                            // The moved and shortened line is projected from the
                                            // nail-to plane onto the nailing plane, so every
                                            // source lies on the nailing plane.
                                            partNailingSource = PartNailingSource.Create([ProjectionUtils.CurveProjectionOnPlane(movedEdge, nailingData.NailingPlane)], partInfo, null);
                                        }
                                        else
                                        {
                                            // If the line is too short after the end offsets, this
                                            // retries with the trimmed segment inside the joined
                                            // solid.
                                            movedEdge = CalculateInitialLine(nailingData.Configuration, edge, line, partInfo, model, frameVectors, shortCurveTolerance);
                                            if (movedEdge != null)
                                            {
                                                partNailingSource = PartNailingSource.Create([ProjectionUtils.CurveProjectionOnPlane(movedEdge, nailingData.NailingPlane)], partInfo, null);
                                            }
                                        }
                                        if (partNailingSource != null)
                                        {
                                            // для обвязки есть исключение по позиции - там будет edge
                                            // поэтому переобъявим
                                            edge.EdgePositionByProfile = PartEdgePosition.Undefined;
                                            partNailingSource.EdgeInfo = edge;
                                            allEdgesSources.Add(partNailingSource);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // при сложной геометрии могут возникать ошибки - придется их заржать
                        }
                    }
                }

                // добавим из параметров
                allEdgesSources.AddRange(CalculateCenterLinesForSheathings(frameVectors, nailingData, partInfo, partsJoinedSolid));

                // The list is empty when no edge segment survived and no center line applied; such
                // a part adds no entry.
                if (!allEdgesSources.IsNullOrEmptyIList())
                {
                    allEdgesSources = CalculateFinalNailingCurves(allEdgesSources);
                    result.Add(new PartNailingInfo(partInfo, allEdgesSources));
                }
            }

            // отсортируем и вернем результат
            if (!result.IsNullOrEmptyIList())
            {
                // Parts are ordered by their bottom-left point in frame vectors. An empty list
                // returns null; a failure is passed on, so that no part's lines go missing unseen.
                return NailingAnalysisEngine.SortByPartBottomLeftPoint(frame.FrameVectors, result);
            }
        }
        catch 
        {
            throw;
        }
        return null;
    }
    /// <summary>
    /// Рассчитывает линии CenterLine и CenterWidth для обшивок
    /// </summary>
    public List<PartNailingSource> CalculateCenterLinesForSheathings(FrameVectors fv, NailingData nailingData, PartAnalysisInfo partInfo)
    {
        // The public overload builds the united solid itself for callers that have none. No
        // visible solids, or a null union, gives an empty list rather than null.
        var solids = SolidUtilities.GetVisibleNotEmptySolids(partInfo.Part, Transform.Identity);
        if (solids.IsEmpty())
            return [];
        
        var partsJoinedSolid = solids[0];
        for (var i = 1; i < solids.Count; i++)
            partsJoinedSolid = BooleanOperationsUtils.ExecuteBooleanOperation(partsJoinedSolid, solids[i], BooleanOperationsType.Union);

        if (partsJoinedSolid == null)
            return [];

        return CalculateCenterLinesForSheathings(fv, nailingData, partInfo, partsJoinedSolid);
    }
    private List<PartNailingSource> CalculateCenterLinesForSheathings(FrameVectors fv, NailingData nailingData, PartAnalysisInfo partInfo, Solid partsJoinedSolid)
    {
        var result = new List<PartNailingSource>();
        try
        {
            // Only a paneling layer has sheets. The sheet is matched to the part by UniqueId, and
            // a non-paneling layer or an unmatched part gives an empty list.
            var parsedSheat = nailingData.ParsedLayerToNail is ParsedLayerPaneling panel
                ? panel.Sheets?.Find(ps => ps.E.UniqueId == partInfo.Part.UniqueId)
                : null;

            if (parsedSheat == null)
                return result;

            // Here the detail-to-back offset serves as the minimum segment length passed to
            // CalculateCenterCurve.
            var detailToBack = nailingData.Configuration.GetOffset(NailingLineOffsetType.DetailToBack);
            
            #region CenterLine
            {
                var centerLineOffset = nailingData.Configuration.GetOffset(NailingLineOffsetType.CenterLength);
                var centerLinePosition = nailingData.Configuration.GetNailingLinePosition(NailingLineOffsetType.CenterLength);

                // The center-length offset is checked against the length of the width center line.
                // With CenterW 1.2 long, an offset of 0.5 passes, while 0 or 1.2 fail. The line is
                // still made whenever the configured position is Center.
                var offsetValid = centerLineOffset.IsNotZero() && centerLineOffset.IsLessAndNotEqual(parsedSheat.BP.CenterW.ApproximateLength);
                if ((centerLinePosition == NailingLinePosition.Center) || offsetValid)
                {
                    // The length center line is tagged CenterLine with Tension; as a CenterLine,
                    // GetOffsetFromEdge gives it no inward shift.
                    var partEdge = new PartEdgeInfo(parsedSheat.BP.CenterL, EdgePosition.Top)
                    {
                        EdgeType = PartEdgeType.CenterLine,
                        EdgePositionByProfile = PartEdgePosition.Tension
                    };
                    var centerCurve = ProjectionUtils.CurveProjectionOnPlane(parsedSheat.BP.CenterL, nailingData.NailToPlane);

                    var centerLines = CalculateCenterCurve(nailingData, fv, detailToBack, partInfo, partsJoinedSolid, partEdge, centerCurve);
                    if (centerLines.IsNotEmpty())
                    {
                        result.AddRange(centerLines);
                    }
                }
            }
            #endregion

            #region CenterWidth
            {
                var centerWidthOffset = nailingData.Configuration.GetOffset(NailingLineOffsetType.CenterWidth);
                var centerWidthPosition = nailingData.Configuration.GetNailingLinePosition(NailingLineOffsetType.CenterWidth);

                // This mirrors the center-length check with the roles swapped: the center-width
                // offset must be nonzero and shorter than the length center line.
                var offsetValid = centerWidthOffset.IsNotZero() && centerWidthOffset.IsLessAndNotEqual(parsedSheat.BP.CenterL.ApproximateLength);
                if ((centerWidthPosition == NailingLinePosition.Center) || offsetValid)
                {
                    // Tagged Compression instead of Tension; apart from the source curve, this is
                    // the only difference from the center-length line.
                    var partEdge = new PartEdgeInfo(parsedSheat.BP.CenterW, EdgePosition.Top)
                    {
                        EdgeType = PartEdgeType.CenterLine,
                        EdgePositionByProfile = PartEdgePosition.Compression
                    };
                    var centerCurve = ProjectionUtils.CurveProjectionOnPlane(parsedSheat.BP.CenterW, nailingData.NailToPlane);

                    var centerLines = CalculateCenterCurve(nailingData, fv, detailToBack, partInfo, partsJoinedSolid, partEdge, centerCurve);
                    if (centerLines.IsNotEmpty())
                    {
                        result.AddRange(centerLines);
                    }
                }
            }
            #endregion
        }
        catch 
        { 
        }

        // A failure in either block is swallowed, so a center-length line already added is still
        // returned when the width line fails.
        return result;
    }

    private List<PartNailingSource> CalculateCenterCurve(NailingData nailingData, FrameVectors fv, double minLineLength, PartAnalysisInfo partInfo, Solid partsJoinedSolid, PartEdgeInfo partEdge, Curve centerCurve)
    {
        var result = new List<PartNailingSource>();

        // Clipping and joining work as for contour edges, and only segments longer than
        // minLineLength are placed.
        var lines = partsJoinedSolid.TrimCurveBySolid(centerCurve, SolidCurveIntersectionMode.CurveSegmentsInside, true).ConnectConnectedParallelCurves()?.ToList();
        if (lines.IsEmpty())
            return result;

        foreach (var line in lines)
        {
            if (line.ApproximateLength > minLineLength)
            {
                // The part's own profile model is passed to find the inward direction for the
                // center line.
                var centerLine = CalculateInitialLine(nailingData.Configuration, partEdge, line, partInfo, partInfo.ProfileModel, fv, _docH.Doc.Application.ShortCurveTolerance);
                if (centerLine != null)
                {
                    result.Add(PartNailingSource.Create([ProjectionUtils.CurveProjectionOnPlane(centerLine, nailingData.NailingPlane)], partInfo, null));
                }
            }
        }

        return result;
    }
    /// <summary>
    /// Рассчитывает линию для первоначального размещения линии нумерации
    /// </summary>
    private Curve CalculateInitialLine(CurrentCncNailingConfiguration currentLayerConfig, PartEdgeInfo partEdge, Curve edgeOnBack, PartAnalysisInfo partInfo, PartProfileModel profileModel, FrameVectors fv, double shortCurveTolerance)
    {
        try
        {
            // EndOffset both gates the length and trims lines that do not run along BottomToTop.
            // EndHorizontalOffset trims lines that run along BottomToTop. DetailToBack is a
            // further minimum length.
            var sheathsOffsetVertical = currentLayerConfig.GetOffset(NailingLineOffsetType.EndOffset);
            var sheathsOffsetHorizontal = currentLayerConfig.GetOffset(NailingLineOffsetType.EndHorizontalOffset);
            var detailToBack = currentLayerConfig.GetOffset(NailingLineOffsetType.DetailToBack);
            // смещение определим - по направлению вектора FrontToInsideOfPart
            var directionInToPart = NailingToBeamsProvider.VectorFromPartEdgeToInsidePart(shortCurveTolerance, profileModel, partEdge, partEdge.EdgeCurve, partInfo.PartFrontFace);
            var offsetFromEdge = GetOffsetFromEdge(fv, partEdge, currentLayerConfig);
            // The projected curve is translated by direction times offset; for center lines the
            // offset is 0, so the curve stays where it is.
            var edgeCurvedToBeam = edgeOnBack.CreateTransformed(Transform.CreateTranslation(directionInToPart * offsetFromEdge));
            // сделаем линию укороченной на учёт удаления от краёв детали
            if ((edgeCurvedToBeam.ApproximateLength - (sheathsOffsetVertical * 2)) > shortCurveTolerance
                && (edgeCurvedToBeam.ApproximateLength - (sheathsOffsetVertical * 2)) > detailToBack)
            {
                // Reaching here means the length minus twice EndOffset exceeds both the
                // short-curve tolerance and DetailToBack. With length 2.0, EndOffset 0.1 and
                // DetailToBack 0.5, the result 1.8 passes; a length of 0.6 gives 0.4 and returns
                // null. A direction along BottomToTop, in either sense and within 0.0001, selects
                // the horizontal end offset.
                if (fv.BottomToTop.AreEqualInAnyDirection(edgeCurvedToBeam.Direction(), 0.0001))
                {
                    edgeCurvedToBeam = CurveUtils.LenthenCurve(edgeCurvedToBeam, -sheathsOffsetHorizontal, -sheathsOffsetHorizontal);
                }
                else
                {
                    // Negative amounts shorten both ends equally; a 2.0 line with EndOffset 0.1
                    // becomes 1.8.
                    edgeCurvedToBeam = CurveUtils.LenthenCurve(edgeCurvedToBeam, -sheathsOffsetVertical, -sheathsOffsetVertical);
                }
                return edgeCurvedToBeam;
            }
        }
        catch
        {
        }
        // Null means the line is too short or the geometry failed. Callers treat both cases the
        // same: they retry with the clipped segment or drop the line.
        return null;
    }

    /// <summary>
    /// Предварительно рассчитанных линий нумерации (начальное размещение)
    /// </summary>
    private List<PartNailingSource> CalculateFinalNailingCurves(List<PartNailingSource> nailingCurves)
    {
        return nailingCurves;
    }
    /// <summary>
    /// определить значение отступа по линии грани
    /// </summary>
    public double GetOffsetFromEdge(FrameVectors fv, PartEdgeInfo partEdge, CurrentCncNailingConfiguration currentLayerConfig)
    {
        // Panel edges use the sheet-end offset and center lines use none. Every other edge type
        // combines an end offset and a side offset chosen by edge position.
        var edgeType = partEdge.EdgeType;
        switch (edgeType)
        {
            case PartEdgeType.PanelEdge:
                return currentLayerConfig.GetOffset(NailingLineOffsetType.SheatEnd);
            case PartEdgeType.CenterLine:
                return 0;
            default:
                var detailEnd = currentLayerConfig.GetOffset(NailingLineOffsetType.DetailEnd);
                // Right edges take DetailStart instead of DetailEnd, and Left edges take the
                // opposite side offset; other positions keep the defaults.
                if (partEdge.Position == EdgePosition.Right)
                {
                    detailEnd = currentLayerConfig.GetOffset(NailingLineOffsetType.DetailStart);
                }
                var detailSide = currentLayerConfig.GetOffset(NailingLineOffsetType.SideOffsetFromBorder);
                if (partEdge.Position == EdgePosition.Left)
                {
                    detailSide = currentLayerConfig.GetOffset(NailingLineOffsetType.SideOffsetFromBorderOpposite);
                }
                // NailingAnalysisEngine chooses between the end and side values for this edge
                // curve, using the frame vectors.
                return NailingAnalysisEngine.GetAppropriateSideOffset(fv, partEdge.EdgeCurve, detailEnd, detailSide);
        }
    }
}
