/*
 * Turns the parsed cuts of one framing or sheathing part into ComponentOperation records for the
 * WUP export, and also builds nailer marking layers, siding marks and sheathing nail lines for a
 * panel. Analyze walks the cuts in order, hands each CutType to a private builder and appends
 * whatever non-empty result comes back. Builders measure points against bounding planes and
 * convert them to millimetres and degrees with the precision in _rounding, which Analyze sets
 * before any builder runs. Routed shapes come out as a reference operation followed by PP and KB
 * points, saw cuts as SG operations, and drills as BO types or one MP point.
 */
using WelteRex.CncWood.Enums;
using WelteRex.CncWood.ExporterConfiguration;
using WelteRex.CncWood.Service.CncDataFormat;
using WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed;
using WelteRex.CncWood.Utils;
using WelteRex.CollectionExtensions;
using WelteRex.ElementExtentions;
using WelteRex.GeometryAnalyzer.Analyzers;
using WelteRex.GeometryAnalyzer.Enums;
using WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers;
using WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using WelteRex.GeometryAnalyzer.GeometryParsers.CutParsing;
using WelteRex.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes;
using WelteRex.GeometryAnalyzer.GeometryParsers.PartParsers;
using WelteRex.GeometryAnalyzer.Models;
using WelteRex.GeometryAnalyzer.ValueObjects;
using WelteRex.Geometry;
using WelteRex.Geometry.Comparers;
using WelteRex.Geometry.Extensions;
using WelteRex.Revit.Extentions;
using WelteRex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;
using WelteRex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig;
using WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.CncNailing;
using WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.PartAndFrame;
using WelteRex.Revit.FramingExtensions4D.Classes.Profile;
using WelteRex.Revit.FramingExtensions4D.Frame.Enums;
using WelteRex.Utilities.Extensions;
using WelteRex.Utilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.WupMachine
{
    /// <summary>
    /// Instances come only from New, because the constructor is private. Each instance carries
    /// _rounding, which every Analyze call overwrites, so private builders use the precision of the
    /// last frame analysed. The public point, arc, line and nailing helpers take their own rounding
    /// argument instead.
    /// </summary>
    public class ComponentOperationsAnalyzer
    {
        private DocumentContainer _docH;
        /// <summary>
        /// Decimal places used by the private builders when converting feet to millimetres and
        /// radians to degrees. It starts at 2 and is replaced by cncFrame.GetRoundingPrecision() at
        /// the start of Analyze. Single-nail lines and nailer marks use the configuration's
        /// precision instead.
        /// </summary>
        private int _rounding = 2;

        private ComponentOperationsAnalyzer(DocumentContainer docH)
        {
            this._docH = docH;
        }

        public static ComponentOperationsAnalyzer New(DocumentContainer docH)
        {
            return new ComponentOperationsAnalyzer(docH);
        }

        /// <summary>
        /// Builds the operations for one part, co, from its cuts. The list follows the order of
        /// cuts and, within a cut, the order its builder produced, for example a PAF reference
        /// before its contour points. Each cut is cast with as to the class its builder expects,
        /// and a cut of another class becomes null, which the builders answer with null or an empty
        /// list. Only plates and studs get StudCutPlaneType and AlongSideCut operations, while
        /// vertical nailers and both siding types are skipped for seat cuts, openings, birds
        /// mouths, V cuts and end cutouts.
        /// </summary>
        public List<ComponentOperation> Analyze(Component co, IParsedElement parsedItem, List<ICut> cuts, IParsedHost cncFrame, IParsedLayer layer, bool dimmensionsWereSwaped, FrameAnalyzerConfiguration frameAnalyzerConfig)
        {
            List<ComponentOperation> result = new List<ComponentOperation>();

            try
            {
                // Set first so every builder called below converts with this frame's precision
                // rather than one left from an earlier frame.
                _rounding = cncFrame.GetRoundingPrecision();
                // bp holds the panel's bounding planes and goes to builders that place points in
                // panel coordinates; builders that work in the part's own coordinates read
                // parsedItem.BP instead.
                BoundingPlanes bp = cncFrame.BP;
                foreach (ICut cut in cuts)
                {
                    // Cut types without a case here add nothing to the result.
                    switch (cut.Type)
                    {
                        case CutType.LongitudinalSaws:
                            // CreateLongitudinalSawing never returns null, so IsNotEmpty can be
                            // called directly; a failure inside it shows up as an empty list.
                            List<ComponentOperation> longitudinalSawingOperations = CreateLongitudinalSawing(cncFrame, co, parsedItem, cut as LongitudinalSawingCut);
                            if (longitudinalSawingOperations.IsNotEmpty())
                            {
                                result.AddRange(longitudinalSawingOperations);
                            }
                            break;
                        case CutType.NailingLineCutE_Single:
                            // Uses the configuration's rounding precision rather than _rounding.
                            // Points that the helper cannot turn into an operation are dropped, so
                            // the list may hold fewer entries than there are nailing points.
                            List<ComponentOperation> nailingOperations = this.CreateNailingLineBySingleNailsOperations(bp, cncFrame.Frame.GetFrameVectors(), parsedItem, cut as NailingLineCut, frameAnalyzerConfig.GetRoundingPrecision());
                            if (nailingOperations.IsNotEmpty())
                            {
                                result.AddRange(nailingOperations);
                            }
                            break;
                        case CutType.NailingPads:
                            // The null-conditional chain turns any missing level of the advanced
                            // configuration into a null setting, for which the builder returns
                            // null and no pad nailing is added.
                            ComponentOperation padsNailingOperations = this.CreatePadNailingOperation(bp, cncFrame.Frame.GetFrameVectors(), parsedItem, cut as NailingLineCut, frameAnalyzerConfig?.AdvancedConfig?.MainFrameConfig?.PadsNailingSettings);
                            if (padsNailingOperations != null)
                            {
                                result.Add(padsNailingOperations);
                            }
                            break;
                        case CutType.StudCutPlaneType:

                            // StudCutPlaneType cuts are handled as MachineOperation; a cut of
                            // another class is skipped without error.
                            MachineOperation machineOperation = cut as MachineOperation;

                            if (machineOperation != null)
                            {
                                if (co.TypeOfComponent == ComponentType.TopPlate ||
                                    co.TypeOfComponent == ComponentType.BottomPlate ||
                                    co.TypeOfComponent == ComponentType.VerticalStud ||
                                    co.TypeOfComponent == ComponentType.HorizontalStud)
                                {
                                    // Saw cuts are emitted only when angle or bevel differs from
                                    // 90 degrees, since a square end needs no extra cut.
                                    if (!DoubleUtilities.IsDoublesEqual(Math.Abs(machineOperation.Angle), Math.PI / 2) ||
                                        !DoubleUtilities.IsDoublesEqual(Math.Abs(machineOperation.Bevel), Math.PI / 2))
                                    {
                                        // CreateCut returns null unless the operation has exactly
                                        // one cut face, and dimmensionsWereSwaped switches it to
                                        // measuring from the opposite end.
                                        ComponentOperation operation = this.CreateCut(cncFrame.Frame.GetFrameVectors(), parsedItem, machineOperation,
                                            dimmensionsWereSwaped);

                                        if (operation != null)
                                        {
                                            result.Add(operation);
                                        }
                                    }
                                }
                            }

                            break;
                        case CutType.AlongSideCut:
                            if (cut as MachineOperation != null)
                            {
                                if (co.TypeOfComponent == ComponentType.TopPlate ||
                                    co.TypeOfComponent == ComponentType.BottomPlate ||
                                    co.TypeOfComponent == ComponentType.VerticalStud ||
                                    co.TypeOfComponent == ComponentType.HorizontalStud)
                                {
                                    // Reference side and planes come from the cut's Position; a
                                    // cut with Position None or without a matching side gives null
                                    // and nothing is added.
                                    ComponentOperation operation = this.CreateAlongSideCut(bp, cncFrame.Frame.GetFrameVectors(), parsedItem, cut as MachineOperation);

                                    if (operation != null)
                                    {
                                        result.Add(operation);
                                    }
                                }
                            }

                            break;
                        case CutType.SeatCut:
                            // VerticalNailer is tested twice; the net effect excludes nailers and
                            // both siding types.
                            if ((cut as SeatCut != null) &&
                                co.TypeOfComponent != ComponentType.VerticalNailer && co.TypeOfComponent != ComponentType.VerticalSiding && co.TypeOfComponent != ComponentType.HorizontalSiding && co.TypeOfComponent != ComponentType.VerticalNailer)
                            {
                                // The configured seat cut command decides between a routed PAF
                                // contour and a single milling operation; CreateSeatCut tries
                                // routing first and decides the fallback.
                                List<ComponentOperation> seatOpetation = this.CreateSeatCut(frameAnalyzerConfig.ExportConfig.FrameElementsConfig.SeatCutOperationWupCommand, cncFrame, parsedItem, cut as SeatCut);

                                // CreateSeatCut can return null, so the null-or-empty check is
                                // needed here rather than IsNotEmpty.
                                if (seatOpetation.IsNotNullOrEmptyIList())
                                {
                                    result.AddRange(seatOpetation);
                                }
                            }

                            break;
                        case CutType.MultiDrillPattern:
                        case CutType.HoleCut:

                            // Multi-drill patterns and single holes are both handled one DrillCut
                            // at a time; other classes are skipped.
                            DrillCut drilC = cut as DrillCut;

                            if (drilC != null)
                            {
                                List<ComponentOperation> operations = null;
                                // Drills take the PAF routed path first when configured for their
                                // diameter class; if that yields null they fall back to a plain
                                // drill operation.
                                if (this.CheckDrillingOperationType(co, drilC, frameAnalyzerConfig))
                                {
                                    // The PAF path reads layer type through the layer, while the
                                    // fallback below reads it from the first layer.
                                    operations = this.CreateDrillCutByPAF(cncFrame, co, bp, parsedItem, drilC, layer.GetLayerTypeFromConfig());
                                }
                                // Reached when PAF is not configured for this diameter class or
                                // the routed path could not be built.
                                if (operations == null)
                                {
                                    // The fallback returns one BO-type operation or null; null
                                    // leaves this drill with no operation at all.
                                    ComponentOperation operation = this.CreateDrillCut(bp, cncFrame.Frame.GetFrameVectors(), co, parsedItem, drilC, layer.FirstLayer().LayerTypeFromConfig);

                                    if (operation != null)
                                    {
                                        operations = new List<ComponentOperation> { operation };
                                    }
                                }

                                if (operations != null)
                                {
                                    foreach (var operation in operations)
                                    {
                                        result.Add(operation);
                                    }
                                }
                            }

                            break;
                        case CutType.RectangularOpening:
                        case CutType.CircularOpening:
                            // Circular openings also go through CreateRectangularOpeningCuts,
                            // which walks the loop the RectHoleCut carries; a circular cut of
                            // another class casts to null and yields nothing.
                            if (co.TypeOfComponent != ComponentType.VerticalNailer && co.TypeOfComponent != ComponentType.VerticalSiding &&
                                co.TypeOfComponent != ComponentType.HorizontalSiding && co.TypeOfComponent != ComponentType.VerticalNailer)
                            {
                                List<ComponentOperation> operations = this.CreateRectangularOpeningCuts(cncFrame, bp, parsedItem, cut as RectHoleCut, layer.GetLayerTypeFromConfig());

                                if (operations.IsNotNullOrEmptyIList())
                                {
                                    result.AddRange(operations);
                                }
                            }
                            break;
                        case CutType.Housing:

                            // Housings are routed for every component type, with no nailer or
                            // siding exclusion.
                            List<ComponentOperation> housingOperations = this.CreateHousingAsPAF(cncFrame, co, parsedItem, cut as HousingCut);
                            if (housingOperations.IsNotNullOrEmptyIList())
                            {
                                result.AddRange(housingOperations);
                            }
                            break;
                        case CutType.Profile:
                            // Profiles, like housings, are routed for every component type.
                            List<ComponentOperation> profileOperations = this.CreateProfileAsPAF(cncFrame, co, parsedItem, cut as ProfileContourCut);
                            if (profileOperations.IsNotNullOrEmptyIList())
                            {
                                result.AddRange(profileOperations);
                            }
                            break;
                        case CutType.BirdsMouth:
                            if (co.TypeOfComponent != ComponentType.VerticalNailer && co.TypeOfComponent != ComponentType.VerticalSiding &&
                                co.TypeOfComponent != ComponentType.HorizontalSiding && co.TypeOfComponent != ComponentType.VerticalNailer)
                            {
                                // A birds mouth gives at most one SG operation, wrapped in a list,
                                // or null.
                                List<ComponentOperation> operations = this.CreateBirdsMouthCut(bp, parsedItem, cut as MachineOperation);

                                if (operations.IsNotNullOrEmptyIList())
                                {
                                    result.AddRange(operations);
                                }
                            }
                            break;
                        case CutType.VCut:
                            if (co.TypeOfComponent != ComponentType.VerticalNailer && co.TypeOfComponent != ComponentType.VerticalSiding &&
                                co.TypeOfComponent != ComponentType.HorizontalSiding && co.TypeOfComponent != ComponentType.VerticalNailer)
                            {
                                // A V cut gives exactly two SG operations or null.
                                List<ComponentOperation> vCutoperations = this.CreateVCutsOperations(cncFrame.Frame.GetFrameVectors(), parsedItem, cut as VCutOperation);

                                if (vCutoperations.IsNotNullOrEmptyIList())
                                {
                                    result.AddRange(vCutoperations);
                                }
                            }
                            break;
                        case CutType.RectangularOpeningOnEnd:
                            if (co.TypeOfComponent != ComponentType.VerticalNailer && co.TypeOfComponent != ComponentType.VerticalSiding &&
                                co.TypeOfComponent != ComponentType.HorizontalSiding && co.TypeOfComponent != ComponentType.VerticalNailer)
                            {
                                // End cutouts are sawn in repeated SG passes across their width.
                                List<ComponentOperation> operations = this.CreateCutoutOnEndCut(parsedItem, cut as RectHoleCut);
                                if (operations.IsNotNullOrEmptyIList())
                                {
                                    result.AddRange(operations);
                                }
                            }
                            break;
                        case CutType.SlotCutoutOnEnd:
                            if (co.TypeOfComponent != ComponentType.VerticalNailer && co.TypeOfComponent != ComponentType.VerticalSiding &&
                                co.TypeOfComponent != ComponentType.HorizontalSiding && co.TypeOfComponent != ComponentType.VerticalNailer)
                            {
                                // Slot cutouts on an end are sawn in passes the same way as end
                                // cutouts, with angle and rotation added.
                                List<ComponentOperation> operations = this.CreateSlotCutoutOnEndCut(parsedItem, cut as EndSlotCut);
                                if (operations.IsNotNullOrEmptyIList())
                                {
                                    result.AddRange(operations);
                                }
                            }
                            break;
                        case CutType.LayoutPositionMarkCut:
                            // Position marks come back as MPL lines; an empty list means nothing
                            // was marked.
                            List<ComponentOperation> operationsPC = this.CreateLayoutPositionMarks(frameAnalyzerConfig, bp, cncFrame.Frame.GetFrameVectors(), parsedItem, cut as LayoutPositionMarkCut);
                            if (operationsPC.IsNotNullOrEmptyIList())
                            {
                                result.AddRange(operationsPC);
                            }
                            break;
                    }
                }
            }
            catch (Exception)
            {
                // A cut that cannot be made fails the member rather than leaving it without its
                // remaining cuts.
                throw;
            }

            // Reached only when nothing threw; an exception from a step without its own catch,
            // such as a null entry in cuts, leaves through the rethrow above.
            return result;
        }

        /// <summary>
        /// With a limit of 0.1, a diameter of exactly 0.1 still counts as normal because the first
        /// test includes the limit, while 0.11 is judged by the large drill setting alone. The two
        /// tests never both apply to one diameter.
        /// </summary>
        private bool CheckDrillingOperationType(Component co, DrillCut drilC, FrameAnalyzerConfiguration frameAnalyzerConfig)
        {
            // Diameters up to the limit follow the normal drill setting and larger ones follow the
            // large drill setting; either being PAF selects routing.
            return (drilC.Diameter.IsLessOrEqual(frameAnalyzerConfig.ExportConfig.FrameElementsConfig.DrillOperationWupCommandMaxDiameter)
                   && frameAnalyzerConfig.ExportConfig.FrameElementsConfig.DrillOperationWupCommand == DrillingOperationType.PAF)
                   || (drilC.Diameter.IsMoreAndNotEqual(frameAnalyzerConfig.ExportConfig.FrameElementsConfig.DrillOperationWupCommandMaxDiameter)
                   && frameAnalyzerConfig.ExportConfig.FrameElementsConfig.LargeDrillOperationWupCommand == DrillingOperationType.PAF);
        }

        /// <summary>
        /// Picks the reference operation that opens a routed path: ProtectedCuttingArea gives
        /// PSGRef, CounterCuttingArea gives PAFRef, and any other value falls through to PSGRef.
        /// </summary>
        public ComponentOperation CreateStartOperationRef(TrimmingOperationType commandType, int referenceSide = WUPReferenceType.Right)
        {
            switch (commandType)
            {
                case TrimmingOperationType.ProtectedCuttingArea:
                    return this.CreateStartCutOperation(referenceSide);
                case TrimmingOperationType.CounterCuttingArea:
                    return this.CreateCountersingCutOperation(referenceSide);
            }

            return this.CreateStartCutOperation(referenceSide);
        }

        /// <summary>
        /// PSGRef opener with the given reference side and no coordinates;
        /// CreateRectangularOpeningCuts builds the same record inline.
        /// </summary>
        private ComponentOperation CreateStartCutOperation(int referenceSide = WUPReferenceType.Right)
        {
            return new ComponentOperation
            {
                OperationType = ComponentOperationType.PSGRef,
                ReferenceSide = referenceSide
            };
        }

        /// <summary>
        /// PAFRef opener; housing, profile and drill routing in this class start with it.
        /// </summary>
        private ComponentOperation CreateCountersingCutOperation(int referenceSide = WUPReferenceType.Right)
        {
            return new ComponentOperation
            {
                OperationType = ComponentOperationType.PAFRef,
                ReferenceSide = referenceSide
            };
        }

        /// <summary>
        /// PSF operation with a right reference side and no coordinates or depth.
        /// </summary>
        public ComponentOperation CreateProtectedAreaOperation()
        {
            return new ComponentOperation
            {
                OperationType = ComponentOperationType.PSF,
                ReferenceSide = WUPReferenceType.Right
            };
        }

        /// <summary>
        /// Builds one PP point for marking or routing. The point is projected onto layerPlane,
        /// measured from the Left, Bottom and Back planes of boundingPlanes, and converted to
        /// millimetres. Callers in this class pass 0 for layerWidth and cutDepth, so t ends as 0
        /// and lz is not shifted.
        /// </summary>
        public ComponentOperation CalculatePPOperationForPoint(Document doc, BoundingPlanes boundingPlanes, XYZ point, Plane layerPlane, double layerWidth, double cutDepth, int controlCode, double tiltAngle, int rounding)
        {
            ComponentOperation operation = new ComponentOperation();
            operation.OperationType = ComponentOperationType.PP;
            operation.ReferenceSide = WUPReferenceType.Right;
            // Projection comes first, so a point off the layer plane is placed on it before its
            // distances to the three planes are measured.
            XYZ recalculated = ModelParsingUtils.RecalculatePointByPlanes(ProjectionUtils.PointProjectionOnPlane(layerPlane, point),
                boundingPlanes.Left,
                boundingPlanes.Bottom, boundingPlanes.Back);
            operation.lx = HelperUtils.ConvertToMillimetersWithRounding(recalculated.X, rounding);
            operation.ly = HelperUtils.ConvertToMillimetersWithRounding(recalculated.Y, rounding);
            operation.lz = HelperUtils.ConvertToMillimetersWithRounding(recalculated.Z, rounding);
            // A positive height is shifted up by the full layer width, so points on the far face
            // of the layer are measured from the other side; e.g. lz 10 mm on a 20 mm layer
            // becomes 30 mm.
            if (operation.lz > 0)
            {
                // Math.Abs keeps the shift upward even when layerWidth is negative, and an lz of
                // exactly 0 gets no shift.
                operation.lz = operation.lz + HelperUtils.ConvertToMillimetersWithRounding(Math.Abs(layerWidth), rounding);
            }

            // With a zero cutDepth the tool depth equals the layer width, e.g. a width of 0.1 ft
            // gives t = 30.48 at two decimals.
            operation.t = HelperUtils.ConvertToMillimetersWithRounding(layerWidth, rounding);
            // A non-zero cut depth takes priority over the layer width as the tool depth.
            if (!DoubleUtilities.IsDoublesEqual(cutDepth, 0))
            {
                operation.t = HelperUtils.ConvertToMillimetersWithRounding(cutDepth, rounding);
            }

            // The control code and tilt are copied as given, with no conversion.
            operation.ControlIndex = controlCode;
            operation.TiltAngle = tiltAngle;
            return operation;
        }

        /// <summary>
        /// Builds a KB arc move to endP. arc must be an Arc, since the cast result is read for its
        /// radius. Unlike the PP helper, endP is not projected onto a layer plane and the depth
        /// goes into tz rather than t. A sweep of exactly 180 degrees counts as clockwise when type
        /// is left at Invalid.
        /// </summary>
        public ComponentOperation CreateArcOperation(Document doc, BoundingPlanes boundingPlanes, Curve arc, XYZ endP, double layerWidth, double cutDepth, int controlCode, double tiltAngle, int rounding, WUPArcType type = WUPArcType.Invalid)
        {
            ComponentOperation operation = new ComponentOperation();
            Arc a = arc as Arc;
            operation.OperationType = ComponentOperationType.KB;
            if (type == WUPArcType.Invalid)
            {
                // When no direction is given it comes from the sweep: arcs up to 180 degrees are
                // clockwise, larger ones counter-clockwise.
                type = DoubleUtilities.IsLessOrEqual(CurveUtils.GetArcAngle(a), Math.PI) ? WUPArcType.ClockWise : WUPArcType.CounterClockWise;
            }
            // The radius of the whole arc is written, e.g. 0.5 ft gives R = 152.4.
            operation.R = HelperUtils.ConvertToMillimetersWithRounding(a.Radius, rounding);
            XYZ recalculated = ModelParsingUtils.RecalculatePointByPlanes(endP, boundingPlanes.Left, boundingPlanes.Bottom, boundingPlanes.Back);
            operation.lx = HelperUtils.ConvertToMillimetersWithRounding(recalculated.X, rounding);
            operation.ly = HelperUtils.ConvertToMillimetersWithRounding(recalculated.Y, rounding);
            operation.lz = HelperUtils.ConvertToMillimetersWithRounding(recalculated.Z, rounding);
            if (operation.lz > 0)
            {
                // Same upward shift as for PP points, so arc ends and PP points on one contour
                // share their height reference.
                operation.lz = operation.lz + HelperUtils.ConvertToMillimetersWithRounding(Math.Abs(layerWidth), rounding);
            }

            // layerWidth is the default depth and a non-zero cutDepth replaces it, as in
            // CalculatePPOperationForPoint.
            operation.tz = HelperUtils.ConvertToMillimetersWithRounding(layerWidth, rounding);
            if (!DoubleUtilities.IsDoublesEqual(cutDepth, 0))
            {
                operation.tz = HelperUtils.ConvertToMillimetersWithRounding(cutDepth, rounding);
            }

            operation.ArcType = type;
            operation.ControlIndex = controlCode;
            operation.TiltAngle = tiltAngle;
            return operation;
        }

        /// <summary>
        /// Builds a PPXYDepth point measured from the Left, Bottom and Back planes without any
        /// projection. Here depth is always written to t, even when zero, and layerDepth only
        /// drives the lz shift for positive heights.
        /// </summary>
        public ComponentOperation CalculatePPXYDepthOperationForPoint(Document doc, XYZ point, BoundingPlanes boundingPlanes, double layerDepth, double depth, int rounding)
        {
            ComponentOperation operation = new ComponentOperation();
            operation.OperationType = ComponentOperationType.PPXYDepth;
            operation.ReferenceSide = WUPReferenceType.Right;

            XYZ recalculated = ModelParsingUtils.RecalculatePointByPlanes(point, boundingPlanes.Left, boundingPlanes.Bottom, boundingPlanes.Back);
            operation.lx = HelperUtils.ConvertToMillimetersWithRounding(recalculated.X, rounding);
            operation.ly = HelperUtils.ConvertToMillimetersWithRounding(recalculated.Y, rounding);
            operation.lz = HelperUtils.ConvertToMillimetersWithRounding(recalculated.Z, rounding);
            if (operation.lz > 0)
            {
                operation.lz = operation.lz + HelperUtils.ConvertToMillimetersWithRounding(Math.Abs(layerDepth), rounding);
            }

            // No fallback applies here: a depth of 0 gives t = 0.
            operation.t = HelperUtils.ConvertToMillimetersWithRounding(depth, rounding);
            return operation;
        }

        /// <summary>
        /// Adds nailer markings to a panel by changing wup.FrameLayers in place: it may insert one
        /// marking layer before the first nailer layer and appends siding mark operations to the
        /// nailer layers themselves. Nothing happens unless the panel has a vertical or horizontal
        /// nailer layer. Calling it twice on the same wup inserts a second marking layer and
        /// repeats the siding marks.
        /// </summary>
        public void CreatePMLOperationForNailers(Wup wup, FrameAnalyzerConfiguration frameAnalyzerConfig)
        {
            NailersMarkingConfig config = frameAnalyzerConfig.AdvancedConfig.NailersMarkingSettings;

            if (wup.FrameLayers.IsNotNullOrEmptyIList())
            {
                if (wup.FrameLayers.Any(x => x.LayerType == LayerDesignationType.VerticalNailer || x.LayerType == LayerDesignationType.HorizontalNailer))
                {
                    // Find returns null when an item is missing; both items are read once a
                    // marking layer is built, and the General item again for siding marks, so a
                    // configuration that marks needs both items.
                    NailersMarkingConfigItem generalMarkingSettings = config.ConfigItems.Find(x => x.LayerType == MarkingLayerType.General);
                    NailersMarkingConfigItem layerMarkingSettings = config.ConfigItems.Find(x => x.LayerType == MarkingLayerType.SeparateLayer);

                    // FindIndex and FirstOrDefault use the same predicate, so each index is -1
                    // exactly when its layer is null.
                    int verticalNaileLayerIndex = wup.FrameLayers.FindIndex(x => x.LayerType == LayerDesignationType.VerticalNailer);
                    HostLayer verticalNailerLayer = wup.FrameLayers.FirstOrDefault(x => x.LayerType == LayerDesignationType.VerticalNailer);

                    int horizontalNaileLayerIndex = wup.FrameLayers.FindIndex(x => x.LayerType == LayerDesignationType.HorizontalNailer);
                    HostLayer horizontalNailerLayer = wup.FrameLayers.FirstOrDefault(x => x.LayerType == LayerDesignationType.HorizontalNailer);

                    SidingMarkingOnNailerConfig sidingMarkingConfig = frameAnalyzerConfig.MarkingConfig.SidingMarkingRules.SidingMarkingOnNailerConfig;

                    // The Perform flags decide only whether a marking layer is built; the siding
                    // marks below depend on DoMarking alone.
                    if (config.ConfigItems.Any(x => x.Perform))
                    {
                        // Marking layer goes in just before the first nailer layer, vertical or
                        // horizontal.
                        int layerInseticIndex = -1;
                        if ((horizontalNailerLayer != null && !CollectionUtils.IsNullOrEmptyIList(horizontalNailerLayer.Components) && horizontalNailerLayer.Components.Any(x => x.ParsedBeamI?.ParsedBeam != null))
                            || (verticalNailerLayer != null && !CollectionUtils.IsNullOrEmptyIList(verticalNailerLayer.Components) && verticalNailerLayer.Components.Any(x => x.ParsedBeamI?.ParsedBeam != null)))
                        {
                            // The lower of the two indices wins, e.g. vertical nailers at index 4
                            // and horizontal nailers at 6 give 4.
                            if (horizontalNaileLayerIndex != -1 && verticalNaileLayerIndex != -1)
                            {
                                layerInseticIndex = Math.Min(horizontalNaileLayerIndex, verticalNaileLayerIndex);
                            }
                            else if (horizontalNaileLayerIndex != -1)
                            {
                                layerInseticIndex = horizontalNaileLayerIndex;
                            }
                            else if (verticalNaileLayerIndex != -1)
                            {
                                layerInseticIndex = verticalNaileLayerIndex;
                            }

                            // The condition above needs a non-null nailer layer, so a valid index
                            // was found. The recalculated index is read before the insertion, so
                            // the marking layer takes over the nailer layer's number.
                            int recalc = wup.FrameLayers[layerInseticIndex].RecalculatedLayerIndex;

                            // A nailer layer at index 0 gets no marking layer.
                            if (layerInseticIndex > 0)
                            {
                                // The marking layer is sized from the panel's bounding planes and
                                // its lx and ly in millimetres, and is given the PI of the nailer
                                // layer it will precede.
                                HostLayer markingLayer = HostLayer.CreateLayerWithPanelComponentByBoundingPlanes(wup.DocH.Doc, wup.BP, wup.FrameLayers[layerInseticIndex].PI, "35", HelperUtils.ConvertToMillimetersWithRounding(wup.lx, frameAnalyzerConfig.GetRoundingPrecision()), HelperUtils.ConvertToMillimetersWithRounding(wup.ly, frameAnalyzerConfig.GetRoundingPrecision()), 180, 0);
                                // Sharing the nailer layer's ParsedLayer ties the marking layer to
                                // the same parsed data.
                                markingLayer.ParsedLayer = wup.FrameLayers[layerInseticIndex].ParsedLayer;
                                markingLayer.LayerTypeFromConfig = FrameLayerType.SubLayer;
                                markingLayer.LayerType = LayerDesignationType.NailersMarking;
                                markingLayer.RecalculatedLayerIndex = recalc;
                                // General settings mark vertical nailers and separate layer
                                // settings mark horizontal nailers.
                                if (generalMarkingSettings.Perform && verticalNailerLayer != null && !CollectionUtils.IsNullOrEmptyIList(verticalNailerLayer.Components))
                                {
                                    // Vertical nailer marks use the General item's side, control
                                    // code and tilt.
                                    List<ComponentOperation> operations = this.CreateMarkingOperationsByComponents(wup, verticalNailerLayer, generalMarkingSettings, frameAnalyzerConfig.GetRoundingPrecision());
                                    if (!CollectionUtils.IsNullOrEmptyIList(operations))
                                    {
                                        markingLayer.Operations.AddRange(operations);
                                    }
                                }

                                if (layerMarkingSettings.Perform && horizontalNailerLayer != null && !CollectionUtils.IsNullOrEmptyIList(horizontalNailerLayer.Components))
                                {
                                    // Horizontal nailer marks use the SeparateLayer item but land
                                    // in the same marking layer.
                                    List<ComponentOperation> operations = this.CreateMarkingOperationsByComponents(wup, horizontalNailerLayer, layerMarkingSettings, frameAnalyzerConfig.GetRoundingPrecision());
                                    if (!CollectionUtils.IsNullOrEmptyIList(operations))
                                    {
                                        markingLayer.Operations.AddRange(operations);
                                    }
                                }
                                // After insertion, later exterior panel layers are renumbered one
                                // up so their export indices stay consecutive.
                                wup.FrameLayers.Insert(layerInseticIndex, markingLayer);
                                // The loop starts at the nailer layer that the insertion just
                                // pushed one place down. Only layers that are both exterior from
                                // the core and panels are renumbered, e.g. one with recalculated
                                // index 5 becomes 6; all others keep their number.
                                for (int i = layerInseticIndex + 1; i < wup.FrameLayers.Count; i++)
                                {
                                    if (wup.FrameLayers[i].IsExteriorFromCore && wup.FrameLayers[i].IsPanel())
                                    {
                                        wup.FrameLayers[i].RecalculatedLayerIndex = wup.FrameLayers[i].RecalculatedLayerIndex + 1;
                                    }
                                }
                            }
                        }
                    }

                    // Runs even when no marking layer was inserted, for example when the first
                    // nailer layer sits at index 0 or no Perform flag is set.
                    if (frameAnalyzerConfig.MarkingConfig.SidingMarkingRules.SidingMarkingOnNailerConfig.DoMarking)
                    {
                        HostLayer verticalSiding = wup.FrameLayers.FirstOrDefault(x => x.LayerType == LayerDesignationType.VerticalSiding);
                        HostLayer horizontalSiding = wup.FrameLayers.FirstOrDefault(x => x.LayerType == LayerDesignationType.HorizontalSiding);

                        // Horizontal siding is marked on vertical nailers and vertical siding on
                        // horizontal nailers; each pairing needs both layers present.
                        if (verticalNailerLayer != null && horizontalSiding != null)
                        {
                            if (sidingMarkingConfig.MarkHorizontalTop || sidingMarkingConfig.MarkHorizontalBottom)
                            {
                                // Siding marks on nailers use the general settings' control code,
                                // so the general item must exist.
                                List<ComponentOperation> operations = CreateHorizontalSidingMarkingOnVerticalNailersOperations(wup, verticalNailerLayer, horizontalSiding, generalMarkingSettings.ControlCode, frameAnalyzerConfig);
                                // These marks go into the nailer layer's own Operations, not into
                                // the marking layer.
                                verticalNailerLayer.Operations.AddRange(operations);
                            }
                        }

                        if (horizontalNailerLayer != null && verticalSiding != null)
                        {
                            if (sidingMarkingConfig.MarkVerticalLeft || sidingMarkingConfig.MarkVerticalRight)
                            {
                                List<ComponentOperation> operations = CreateVerticalSidingMarkingOnHorizontalNailersOperations(wup, horizontalNailerLayer, verticalSiding, generalMarkingSettings.ControlCode, frameAnalyzerConfig);
                                horizontalNailerLayer.Operations.AddRange(operations);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marks where horizontal siding boards cross vertical nailers. For every filtered nailer,
        /// the top and/or bottom face of each filtered horizontal siding is intersected with each
        /// of the nailer's side faces, and every pairing with exactly two points adds a PML and two
        /// PP operations. The work grows with nailers times sidings times faces times edge pairs.
        /// </summary>
        private List<ComponentOperation> CreateHorizontalSidingMarkingOnVerticalNailersOperations(
            Wup wup,
            HostLayer vNL,
            HostLayer hSL,
            int controlCode,
            FrameAnalyzerConfiguration frameAnalyzerConfig)
        {
            List<ComponentOperation> result = new List<ComponentOperation>();

            var markingConfig = frameAnalyzerConfig.MarkingConfig.SidingMarkingRules.SidingMarkingOnNailerConfig;

            // Every component in both layers must carry ParsedBeamI.ParsedBeam; the method has no
            // catch, so a null there propagates to the caller. Only nailers running vertically and
            // accepted by the nailer filter are used.
            var verticalNailerComponents = vNL.Components
                .Where(comp => comp.ParsedBeamI.ParsedBeam.E.GetLocationCurve().Curve.Direction().IsVertical() &&
                               frameAnalyzerConfig.SidingMarkingOnNailerNailersFilter.Belongs(comp.ParsedBeamI.ParsedBeam.E));

            foreach (var nailerComponent in verticalNailerComponents)
            {
                // Top and bottom faces are left out; only the faces along the nailer are checked
                // against the siding edges.
                List<FaceInfo> nailerFacesInfo = nailerComponent.ParsedBeamI.ParsedBeam.Faces
                    .Where(f => !f.F.IsTopFace() && !f.F.IsBottomFace())
                    .ToList();

                // The siding query is lazy and built inside the loop, so it is evaluated again for
                // each nailer.
                var horizontalSidingComponents = hSL.Components
                    .Where(comp =>
                        comp.ParsedBeamI.ParsedBeam.E.GetLocationCurve().Curve.Direction().IsHorizontal() &&
                        frameAnalyzerConfig.SidingMarkingOnNailerSidingsFilter.Belongs(comp.ParsedBeamI.ParsedBeam.E));

                foreach (var horizontalSidingComponent in horizontalSidingComponents)
                {
                    if (markingConfig.MarkHorizontalTop)
                    {
                        // FirstOrDefault with ?.F leaves topFace null when the siding has no top
                        // face.
                        var topFace = horizontalSidingComponent.ParsedBeamI.ParsedBeam.Faces
                            .FirstOrDefault(f => f.F.IsTopFace())?.F;
                        result.AddRange(CreateSidingMarkingOnNailersOperationsInnerLoop(wup, hSL, controlCode, nailerFacesInfo, topFace, frameAnalyzerConfig.GetRoundingPrecision()));
                    }
                    if (markingConfig.MarkHorizontalBottom)
                    {
                        var bottomFace = horizontalSidingComponent.ParsedBeamI.ParsedBeam.Faces
                            .FirstOrDefault(f => f.F.IsBottomFace())?.F;
                        result.AddRange(CreateSidingMarkingOnNailersOperationsInnerLoop(wup, hSL, controlCode, nailerFacesInfo, bottomFace, frameAnalyzerConfig.GetRoundingPrecision()));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Counterpart of the horizontal case for vertical siding on horizontal nailers. Here the
        /// nailer faces kept are those whose normal is perpendicular to the nailer's direction,
        /// which leaves out its end faces, and the siding faces are picked as left or right of the
        /// nailer by a cross product test.
        /// </summary>
        private List<ComponentOperation> CreateVerticalSidingMarkingOnHorizontalNailersOperations(
            Wup wup,
            HostLayer hNL,
            HostLayer vSL,
            int controlCode,
            FrameAnalyzerConfiguration frameAnalyzerConfig)
        {
            List<ComponentOperation> result = new List<ComponentOperation>();

            var markingConfig = frameAnalyzerConfig.MarkingConfig.SidingMarkingRules.SidingMarkingOnNailerConfig;

            var horizontalNailerComponents = hNL.Components
                .Where(comp =>
                    comp.ParsedBeamI.ParsedBeam.E.GetLocationCurve().Curve.Direction().IsHorizontal() &&
                    frameAnalyzerConfig.SidingMarkingOnNailerNailersFilter.Belongs(comp.ParsedBeamI.ParsedBeam.E));

            foreach (var horizontalNailerComponent in horizontalNailerComponents)
            {
                // Unlike the vertical case, faces are filtered by their normal's direction rather
                // than by being top or bottom.
                List<FaceInfo> nailerFacesInfo = horizontalNailerComponent.ParsedBeamI.ParsedBeam.Faces
                    .Where(f => f.F.GetNormal().IsPerpendicular(horizontalNailerComponent.ParsedBeamI.ParsedBeam.E.GetLocationCurve().Curve.Direction()))
                    .ToList();

                var verticalSiding = vSL.Components
                    .Where(comp =>
                        comp.ParsedBeamI.ParsedBeam.E.GetLocationCurve().Curve.Direction().IsVertical() &&
                        frameAnalyzerConfig.SidingMarkingOnNailerSidingsFilter.Belongs(comp.ParsedBeamI.ParsedBeam.E));

                foreach (var verticalSidingComponent in verticalSiding)
                {
                    // The horizontal offset between nailer and siding centres decides which siding
                    // face counts as left and which as right, via the sign of the cross product's
                    // Z.
                    XYZ comparerVector = (horizontalNailerComponent.ParsedBeamI.ParsedBeam.E.ComputeCenterBySolids() - verticalSidingComponent.ParsedBeamI.ParsedBeam.E.ComputeCenterBySolids()).ToXY();

                    if (markingConfig.MarkVerticalLeft)
                    {
                        // A left face has a normal parallel to the nailer's direction and a cross
                        // product with comparerVector whose Z is below zero; a Z of exactly zero
                        // matches neither side.
                        var leftFace = verticalSidingComponent.ParsedBeamI.ParsedBeam.Faces
                            .FirstOrDefault(f => f.N.IsParallel(horizontalNailerComponent.ParsedBeamI.ParsedBeam.E.GetLocationCurve().Curve.Direction())
                                                 && f.N.CrossProduct(comparerVector).IsVertical()
                                                 && DoubleUtilities.IsMoreAndNotEqual(0, f.N.CrossProduct(comparerVector).Z))?.F;
                        result.AddRange(CreateSidingMarkingOnNailersOperationsInnerLoop(
                            wup, vSL, controlCode, nailerFacesInfo, leftFace, frameAnalyzerConfig.GetRoundingPrecision()));
                    }
                    if (markingConfig.MarkVerticalRight)
                    {
                        // The right face uses the same test with Z above zero.
                        var rightFace = verticalSidingComponent.ParsedBeamI.ParsedBeam.Faces
                            .FirstOrDefault(f => f.N.IsParallel(horizontalNailerComponent.ParsedBeamI.ParsedBeam.E.GetLocationCurve().Curve.Direction())
                                && f.N.CrossProduct(comparerVector).IsVertical()
                                && DoubleUtilities.IsMoreAndNotEqual(f.N.CrossProduct(comparerVector).Z, 0))?.F;

                        result.AddRange(this.CreateSidingMarkingOnNailersOperationsInnerLoop(wup, vSL, controlCode, nailerFacesInfo, rightFace, frameAnalyzerConfig.GetRoundingPrecision()));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Intersects every edge of sidingFace with every edge of each nailer face. The PP points
        /// are projected onto the siding layer's PI with zero width, depth and tilt, so t is 0 and
        /// lz is not shifted. The two points are written in the order the edge loops found them.
        /// </summary>
        private List<ComponentOperation> CreateSidingMarkingOnNailersOperationsInnerLoop(Wup wup, HostLayer sidingLayer, int controlCode, IEnumerable<FaceInfo> nailerFaces, Face sidingFace, int rounding)
        {
            List<ComponentOperation> operations = new List<ComponentOperation>();
            PointEqualityComparer pointEqualityComparer = new PointEqualityComparer();

            foreach (var nailerFace in nailerFaces)
            {
                // The siding edges are fetched again for each nailer face.
                IEnumerable<Curve> sidingFaceEdgesAsCurves = sidingFace.GetEdgesAsCurves();
                var nailerFaceEdgesAsCurves = nailerFace.F.GetEdgesAsCurves().ToList();

                List<XYZ> intersectionPoints = new List<XYZ>();
                foreach (var firstEdge in sidingFaceEdgesAsCurves)
                {
                    foreach (var secondEdge in nailerFaceEdgesAsCurves)
                    {
                        if (firstEdge.IsCurvesIntersectingInAnyWay(secondEdge))
                        {
                            var intersectionPointsByTwoCurves = firstEdge.GetIntersectPointsReal(secondEdge);

                            intersectionPoints.AddRange(intersectionPointsByTwoCurves);
                        }
                    }
                }

                // PointEqualityComparer merges points found twice, such as a corner shared by two
                // siding edges, before the count is checked.
                var filteredIntersectionPoints = intersectionPoints.Distinct(pointEqualityComparer).ToList();

                // A mark is only made where the siding face edges meet the nailer face in exactly
                // two distinct points, which become the line's ends.
                if (filteredIntersectionPoints.Count == 2)
                {
                    operations.Add(this.CreatePMLOperation());
                    operations.Add(this.CalculatePPOperationForPoint(wup.DocH.Doc, wup.BP, filteredIntersectionPoints.First(), sidingLayer.PI, 0, 0, controlCode, 0, rounding));
                    operations.Add(this.CalculatePPOperationForPoint(wup.DocH.Doc, wup.BP, filteredIntersectionPoints.Last(), sidingLayer.PI, 0, 0, controlCode, 0, rounding));
                }
            }

            return operations;
        }

        /// <summary>
        /// Builds up to two marks per component in hL: a left line when MarkingSide is Both, Left
        /// or LeftInverted, and a right line when it is Both, Right or RightInverted. Each mark is
        /// a PML followed by two PP corner points, so Both gives six operations per component. The
        /// inverted sides give the same points as the plain ones here, and components without a
        /// parsed beam are skipped.
        /// </summary>
        private List<ComponentOperation> CreateMarkingOperationsByComponents(Wup wup, HostLayer hL, NailersMarkingConfigItem config, int rounding)
        {
            List<ComponentOperation> resultCollection = new List<ComponentOperation>();

            if (!CollectionUtils.IsNullOrEmptyIList(hL.Components))
            {
                foreach (Component comp in hL.Components)
                {
                    if (comp.ParsedBeamI != null && comp.ParsedBeamI.ParsedBeam != null)
                    {
                        if (config.MarkingSide == NailerMarkingSide.Both || config.MarkingSide == NailerMarkingSide.Left
                            || config.MarkingSide == NailerMarkingSide.LeftInverted)
                        {
                            resultCollection.Add(this.CreatePMLOperation());
                            // Nailers along the frame's vertical axis are marked along their long
                            // left or right edge; other nailers use the bottom or top edge.
                            if (comp.ParsedBeamI.ParsedBeam.LoctionLineDirection().IsAlmostEqualTo(wup.ParsedHost.Frame.GetFrameVectors().BottomToTop) || comp.ParsedBeamI.ParsedBeam.LoctionLineDirection().IsAlmostEqualTo(wup.ParsedHost.Frame.GetFrameVectors().BottomToTop.Negate()))
                            {
                                resultCollection.Add(CalculatePPOperationForPoint(wup.DocH.Doc, wup.BP, comp.CornerPoints.BLP, hL.PI, 0, 0, config.ControlCode, config.TiltAngle, rounding));
                                resultCollection.Add(CalculatePPOperationForPoint(wup.DocH.Doc, wup.BP, comp.CornerPoints.TLP, hL.PI, 0, 0, config.ControlCode, config.TiltAngle, rounding));
                            }
                            else
                            {
                                // Nailers not along BottomToTop take the left mark from BLP to
                                // BRP.
                                resultCollection.Add(CalculatePPOperationForPoint(wup.DocH.Doc, wup.BP, comp.CornerPoints.BLP, hL.PI, 0, 0, config.ControlCode, config.TiltAngle, rounding));
                                resultCollection.Add(CalculatePPOperationForPoint(wup.DocH.Doc, wup.BP, comp.CornerPoints.BRP, hL.PI, 0, 0, config.ControlCode, config.TiltAngle, rounding));
                            }
                        }

                        if (config.MarkingSide == NailerMarkingSide.Both || config.MarkingSide == NailerMarkingSide.Right
                            || config.MarkingSide == NailerMarkingSide.RightInverted)
                        {
                            resultCollection.Add(this.CreatePMLOperation());
                            if (comp.ParsedBeamI.ParsedBeam.LoctionLineDirection().IsAlmostEqualTo(wup.ParsedHost.Frame.GetFrameVectors().BottomToTop) || comp.ParsedBeamI.ParsedBeam.LoctionLineDirection().IsAlmostEqualTo(wup.ParsedHost.Frame.GetFrameVectors().BottomToTop.Negate()))
                            {
                                // The right mark runs BRP to TRP on a nailer along BottomToTop in
                                // either sense, and TLP to TRP otherwise.
                                resultCollection.Add(CalculatePPOperationForPoint(wup.DocH.Doc, wup.BP, comp.CornerPoints.BRP, hL.PI, 0, 0, config.ControlCode, config.TiltAngle, rounding));
                                resultCollection.Add(CalculatePPOperationForPoint(wup.DocH.Doc, wup.BP, comp.CornerPoints.TRP, hL.PI, 0, 0, config.ControlCode, config.TiltAngle, rounding));
                            }
                            else
                            {
                                resultCollection.Add(CalculatePPOperationForPoint(wup.DocH.Doc, wup.BP, comp.CornerPoints.TLP, hL.PI, 0, 0, config.ControlCode, config.TiltAngle, rounding));
                                resultCollection.Add(CalculatePPOperationForPoint(wup.DocH.Doc, wup.BP, comp.CornerPoints.TRP, hL.PI, 0, 0, config.ControlCode, config.TiltAngle, rounding));
                            }
                        }
                    }
                }
            }

            return resultCollection;
        }

        /// <summary>
        /// Header placed before the PP points of each marking line built in this class.
        /// </summary>
        private ComponentOperation CreatePMLOperation()
        {
            return new ComponentOperation
            {
                OperationType = ComponentOperationType.PML,
                ReferenceSide = WUPReferenceType.Right
            };
        }

        /// <summary>
        /// Wraps a text line in the TXT format, e.g. "abc" becomes "TXT abc;".
        /// </summary>
        private ComponentOperation CreateTXTOperation(string comment)
        {
            return new ComponentOperation
            {
                Txt = string.Format("TXT {0};", comment),
                OperationType = ComponentOperationType.TXT

            };
        }

        /// <summary>
        /// Builds one SG saw cut from a MachineOperation with exactly one cut face; anything else,
        /// or any exception, gives null. Unswapped, lx is the distance from the start,
        /// ReferenceSide is 1, ly the cut depth and tz the cut width.
        /// </summary>
        private ComponentOperation CreateCut(FrameVectors frameVectors, IParsedElement parsedItem, MachineOperation cI, bool swaped)
        {
            try
            {
                if (frameVectors != null && parsedItem != null && cI != null && !CollectionUtils.IsNullOrEmptyIList(cI.CutFaces) && cI.CutFaces.Count == 1)
                {
                    ComponentOperation operation = new ComponentOperation();
                    operation.OperationType = ComponentOperationType.SG;
                    // Angles are converted to degrees with _rounding, e.g. an angle of PI/3 gives
                    // 60.
                    operation.AlphaAngle = HelperUtils.ConvertToDecimalDegreesWithRounding(cI.Angle, this._rounding);
                    operation.TiltAngle = HelperUtils.ConvertToDecimalDegreesWithRounding(cI.Bevel, this._rounding);
                    operation.ly = HelperUtils.ConvertToMillimetersWithRounding(cI.CutDepth, this._rounding);
                    operation.tz = HelperUtils.ConvertToMillimetersWithRounding(cI.CutWidth, this._rounding);
                    if (swaped)
                    {
                        // Swapped parts measure from the opposite end and use the cut depth as
                        // width; when the right face points left-to-right the angle is mirrored,
                        // e.g. 60 becomes 120.
                        operation.lx = HelperUtils.ConvertToMillimetersWithRounding(cI.DistanceFromStartOnOposideSide, this._rounding);
                        operation.tz = HelperUtils.ConvertToMillimetersWithRounding(cI.CutDepth, this._rounding);

                        // The right plane's normal is compared with LeftToRight in either
                        // direction.
                        if (parsedItem.BP.Right.Normal.IsVectorsEqualAnySideByPointCompare(frameVectors.LeftToRight))
                        {
                            operation.AlphaAngle = 180 - operation.AlphaAngle;
                            operation.ly = HelperUtils.ConvertToMillimetersWithRounding(cI.CutWidthByOppositeSide, this._rounding);
                        }
                        else
                        {
                            operation.ly = HelperUtils.ConvertToMillimetersWithRounding(cI.CutWidth, this._rounding);
                        }

                        // Swapped parts are always referenced from the left side.
                        operation.ReferenceSide = WUPReferenceType.Left;
                    }
                    else
                    {
                        operation.lx = HelperUtils.ConvertToMillimetersWithRounding(cI.DistanceFromStart1, this._rounding);
                        operation.ReferenceSide = 1;
                    }
                    // Top cuts are ordered second, bottom cuts first and all others third.
                    switch (cI.Position)
                    {
                        case CutPosition.Top:
                            // Index only sets the order group; the cut's own data are unchanged by
                            // it.
                            operation.Index = WUPOrderType.IsTwo;
                            break;
                        case CutPosition.Bottom:
                            operation.Index = WUPOrderType.IsOne;
                            break;
                        default:
                            operation.Index = WUPOrderType.IsThree;
                            break;
                    }

                    return operation;
                }

            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Builds one NRYA pad nailing line from the cut's start to its end point, measured from
        /// the panel's Left, Bottom and Back planes. Interval, tool index and t come from the pad
        /// settings. A null setting, frame vectors, part or cut, or any exception, gives null.
        /// </summary>
        private ComponentOperation CreatePadNailingOperation(BoundingPlanes bp, FrameVectors frameVectors, IParsedElement parsedItem, NailingLineCut cI, PadsNailingConfiguration padsNalingConfig)
        {
            try
            {
                if (padsNalingConfig != null && frameVectors != null && parsedItem != null && cI != null)
                {
                    ComponentOperation operation = new ComponentOperation();
                    operation.OperationType = ComponentOperationType.NRYA;
                    XYZ p = ModelParsingUtils.RecalculatePointByPlanes(cI.StartP, bp.Left, bp.Bottom, bp.Back);
                    operation.lx = HelperUtils.ConvertToMillimetersWithRounding(p.X, this._rounding);
                    // Pad nailing writes Z into ly and Y into lz, swapping the usual axes.
                    operation.ly = HelperUtils.ConvertToMillimetersWithRounding(p.Z, this._rounding);
                    operation.lz = HelperUtils.ConvertToMillimetersWithRounding(p.Y, this._rounding);
                    // The end point only fills lx1 and ly1, taking X and Z like the start.
                    XYZ pE = ModelParsingUtils.RecalculatePointByPlanes(cI.EndP, bp.Left, bp.Bottom, bp.Back);
                    operation.lx1 = HelperUtils.ConvertToMillimetersWithRounding(pE.X, this._rounding);
                    operation.ly1 = HelperUtils.ConvertToMillimetersWithRounding(pE.Z, this._rounding);
                    // Spacing is converted like a length, e.g. 0.5 ft gives 152.4.
                    operation.Interval = HelperUtils.ConvertToMillimetersWithRounding(padsNalingConfig.NailingSpacing, this._rounding);
                    operation.NailingToolIndex = padsNalingConfig.NailingDeviceIndex;
                    operation.t = HelperUtils.ConvertToMillimetersWithRounding(padsNalingConfig.IncrementalNailingSpacing, this._rounding);
                    return operation;
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Turns each nailing point into a single nail operation through
        /// ComponentNailingHelperUtils with the cut's nailed thickness and tool. If an exception
        /// stops the loop, the operations made so far are still returned.
        /// </summary>
        private List<ComponentOperation> CreateNailingLineBySingleNailsOperations(BoundingPlanes bp, FrameVectors frameVectors, IParsedElement parsedItem, NailingLineCut cI, int rounding)
        {
            List<ComponentOperation> operations = new List<ComponentOperation>();

            try
            {
                if (frameVectors != null && parsedItem != null && cI != null)
                {
                    foreach (XYZ point in cI.NailingPoints)
                    {
                        ComponentOperation operation = ComponentNailingHelperUtils.CreateSingleNailOperation(parsedItem.E.Document, bp, cI.NailedThickness, point, cI.ToolID, rounding);

                        if (operation != null)
                        {
                            operations.Add(operation);
                        }
                    }
                }
            }
            catch
            {
            }

            return operations;
        }

        /// <summary>
        /// Builds the two SG cuts of a V cut, one per face, each with its own angle, bevel, start
        /// distance, cross measure and reference side, both ordered as IsTwo. It needs exactly two
        /// cut faces and a reference side with planes for each; otherwise, or on an exception, it
        /// returns null.
        /// </summary>
        private List<ComponentOperation> CreateVCutsOperations(FrameVectors frameVectors, IParsedElement parsedItem, VCutOperation cI)
        {
            try
            {
                if (frameVectors != null && parsedItem != null && cI != null && !CollectionUtils.IsNullOrEmptyIList(cI.CutFaces) && cI.CutFaces.Count == 2)
                {
                    int referanceSide1 = Wup.DefineReferenceSide(null, frameVectors, cI.ReferenceSide1, parsedItem.BP, out Plane x1, out Plane y1);
                    int referanceSide2 = Wup.DefineReferenceSide(null, frameVectors, cI.ReferenceSide2, parsedItem.BP, out Plane x2, out Plane y2);

                    if (referanceSide1 != -1 && x1 != null && y1 != null && referanceSide2 != -1 && x2 != null && y2 != null)
                    {
                        ComponentOperation operation1 = new ComponentOperation();
                        operation1.OperationType = ComponentOperationType.SG;
                        operation1.AlphaAngle = HelperUtils.ConvertToDecimalDegreesWithRounding(cI.Angle1, this._rounding);
                        operation1.TiltAngle = HelperUtils.ConvertToDecimalDegreesWithRounding(cI.Bevel1, this._rounding);
                        operation1.lx = HelperUtils.ConvertToMillimetersWithRounding(cI.DistanceFromStart1, this._rounding);
                        operation1.ly = HelperUtils.ConvertToMillimetersWithRounding(cI.CrossMeas1, this._rounding);
                        operation1.lz = 0;
                        // The first cut's tz is the cut centre's distance from the left side and
                        // the second's its distance from the right side.
                        operation1.tz = HelperUtils.ConvertToMillimetersWithRounding(cI.CutCenterDistanceFromLeftSide, this._rounding);
                        operation1.ReferenceSide = referanceSide1;
                        operation1.Index = WUPOrderType.IsTwo;

                        ComponentOperation operation2 = new ComponentOperation();
                        operation2.OperationType = ComponentOperationType.SG;
                        operation2.AlphaAngle = HelperUtils.ConvertToDecimalDegreesWithRounding(cI.Angle2, this._rounding);
                        operation2.TiltAngle = HelperUtils.ConvertToDecimalDegreesWithRounding(cI.Bevel2, this._rounding);
                        operation2.lx = HelperUtils.ConvertToMillimetersWithRounding(cI.DistanceFromStart2, this._rounding);
                        operation2.ly = HelperUtils.ConvertToMillimetersWithRounding(cI.CrossMeas2, this._rounding);
                        operation2.lz = 0;
                        operation2.tz = HelperUtils.ConvertToMillimetersWithRounding(cI.CutCenterDistanceFromRightSide, this._rounding);
                        operation2.ReferenceSide = referanceSide2;
                        operation2.Index = WUPOrderType.IsTwo;

                        return new List<ComponentOperation>()
                        {
                            operation1,
                            operation2,
                        };
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Builds one SG cut running along a side. lx is measured from the far end through
        /// DistanceFromEnd1, the cut's angle becomes the tilt, the alpha angle is fixed at 0, and
        /// Index is the cut's own Order.
        /// </summary>
        private ComponentOperation CreateAlongSideCut(BoundingPlanes bp, FrameVectors frameVectors, IParsedElement parsedItem, MachineOperation cI)
        {
            try
            {
                if (cI != null && cI.Position != CutPosition.None)
                {
                    int referanceSide = Wup.DefineReferenceSide(null, frameVectors, cI.Position, parsedItem.BP, out Plane x, out Plane y);

                    if (referanceSide != -1 && x != null && y != null)
                    {
                        ComponentOperation operation = new ComponentOperation()
                        {
                            OperationType = ComponentOperationType.SG,
                            lx = HelperUtils.ConvertToMillimetersWithRounding(cI.DistanceFromEnd1, this._rounding)
                        };

                        // Along-side and birds mouth heights are measured from the fence side,
                        // opposite and table side planes rather than bottom and back.
                        XYZ p = ModelParsingUtils.RecalculatePointByPlanes(cI.InsertionPoint, bp.Left, bp.FenceSideOp, bp.TableSide);
                        operation.lz = HelperUtils.ConvertToMillimetersWithRounding(p.Z, this._rounding);
                        // The cross measure comes from the second reference, CrossMeas2, and the
                        // depth from DepthV.
                        operation.ly = HelperUtils.ConvertToMillimetersWithRounding(cI.CrossMeas2, this._rounding);
                        operation.tz = HelperUtils.ConvertToMillimetersWithRounding(cI.DepthV, this._rounding);
                        operation.TiltAngle = HelperUtils.ConvertToDecimalDegreesWithRounding(cI.Angle, this._rounding);
                        operation.AlphaAngle = HelperUtils.ConvertToDecimalDegreesWithRounding(0, this._rounding);
                        operation.ReferenceSide = referanceSide;
                        operation.Index = cI.Order;

                        return operation;
                    }
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Builds a seat cut as a routed PAF contour or, when routing gives nothing under the stud
        /// cut setting, a single FRY or FRZ milling operation. It returns null for a missing frame,
        /// part, cut or centre face and for a cut square to no frame axis. The checks outside
        /// CreateSeatCutByPAF have no catch, so an exception there propagates through Analyze.
        /// </summary>
        private List<ComponentOperation> CreateSeatCut(SeatCutOperationType seatCutOperationCommand, IParsedHost cncFrame, IParsedElement parsedItem, SeatCut cI)
        {
            if (cncFrame?.Frame?.GetFrameVectors() != null && parsedItem != null && cI != null && cI.CenterFace != null)
            {
                // Only seat cuts whose centre face or left side plane lines up with one of the
                // three frame axes are handled; skewed ones return null.
                if (cI.CenterFace.N.IsVectorsEqualAnySideByPointCompare(cncFrame.Frame.GetFrameVectors().Normal) ||
                    cI.CenterFace.N.IsVectorsEqualAnySideByPointCompare(cncFrame.Frame.GetFrameVectors().LeftToRight) ||
                    cI.CenterFace.N.IsVectorsEqualAnySideByPointCompare(cncFrame.Frame.GetFrameVectors().BottomToTop) ||

                    cI.LeftSidePlane.Normal.IsVectorsEqualAnySideByPointCompare(cncFrame.Frame.GetFrameVectors().Normal) ||
                    cI.LeftSidePlane.Normal.IsVectorsEqualAnySideByPointCompare(cncFrame.Frame.GetFrameVectors().LeftToRight) ||
                    cI.LeftSidePlane.Normal.IsVectorsEqualAnySideByPointCompare(cncFrame.Frame.GetFrameVectors().BottomToTop))
                {
                    // A seat cut of zero width produces no operation.
                    if (!DoubleUtilities.IsDoublesEqual(cI.CutWidth, 0))
                    {
                        var pafOperation = this.CreateSeatCutByPAF(seatCutOperationCommand, cncFrame, parsedItem, cI);

                        // The FRY/FRZ milling fallback is built only when routing was not produced
                        // and the stud cut setting applies; under PAF a failed route yields null.
                        if (pafOperation == null && seatCutOperationCommand == SeatCutOperationType.StudCut)
                        {
                            ComponentOperation operation = new ComponentOperation();
                            // A centre face facing the frame normal either way mills as FRY; all
                            // other orientations mill as FRZ.
                            operation.OperationType = cI.CenterFace.N.IsVectorsEqualAnySideByPointCompare(cncFrame.Frame.GetFrameVectors().Normal) ?
                                ComponentOperationType.FRY :
                                ComponentOperationType.FRZ;

                            // lx is the start distance and xb the cut length, e.g. a cut 2 ft from
                            // the start and 0.25 ft long gives lx 609.6 and xb 76.2.
                            operation.lx = HelperUtils.ConvertToMillimetersWithRounding(cI.DistanceFromStart1, this._rounding);
                            operation.xb = HelperUtils.ConvertToMillimetersWithRounding(cI.CutLenght, this._rounding);

                            if (operation.OperationType == ComponentOperationType.FRY)
                            {
                                operation.ty = HelperUtils.ConvertToMillimetersWithRounding(cI.CutWidth, this._rounding);
                                // Depth sign follows the face direction: negative by default,
                                // positive when the face points against the frame normal.
                                int factor = -1;

                                if (cI.CenterFace.N.IsAlmostEqualTo(cncFrame.Frame.GetFrameVectors().Normal.Negate()))
                                {
                                    factor = 1;
                                }

                                // For example a depth of 0.1 ft gives tz -30.48 normally and
                                // +30.48 when the face points against the frame normal.
                                operation.tz = factor * HelperUtils.ConvertToMillimetersWithRounding(cI.CutDepth, this._rounding);
                            }
                            else
                            {
                                // FRZ writes the width as a negative tz and the depth into ty with
                                // the sign chosen below.
                                operation.tz = -1 * HelperUtils.ConvertToMillimetersWithRounding(cI.CutWidth, this._rounding);
                                int factor = 1;

                                // For FRZ the cross-depth sign flips to negative when the face
                                // points bottom-to-top or right-to-left.
                                if (cI.CenterFace.N.IsAlmostEqualTo(cncFrame.Frame.GetFrameVectors().BottomToTop) || cI.CenterFace.N.IsAlmostEqualTo(cncFrame.Frame.GetFrameVectors().LeftToRight.Negate()))
                                {
                                    factor = -1;
                                }

                                operation.ty = factor * HelperUtils.ConvertToMillimetersWithRounding(cI.CutDepth, this._rounding);
                            }

                            return new List<ComponentOperation>() { operation };
                        }

                        return pafOperation;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the routed version of a seat cut: a PAFRef, then PP points around the centre face
        /// outline, each with control index 211 and a negative depth in t. Under the stud cut
        /// setting a square cut returns null here, so CreateSeatCut can mill it instead. A missing
        /// reference side, an empty or incompletely ordered contour, or an exception also returns
        /// null.
        /// </summary>
        private List<ComponentOperation> CreateSeatCutByPAF(SeatCutOperationType seatCutOperationCommand, IParsedHost cncFrame, IParsedElement parsedItem, SeatCut cI)
        {
            try
            {
                // The routed PAF contour is used whenever PAF is configured, and also for any seat
                // cut that is not square (angle other than 90 degrees) even under the stud cut
                // setting.
                if (seatCutOperationCommand == SeatCutOperationType.PAF || !DoubleUtilities.IsDoublesEqual(cI.Angle, Math.PI / 2))
                {
                    int referanceSide = Wup.DefineReferenceSide(
                        null, cncFrame.Frame.GetFrameVectors(), cI.Position, parsedItem.BP, out Plane x, out Plane y);

                    if (referanceSide != -1 && x != null && y != null)
                    {
                        Document doc = parsedItem.E.Document;

                        List<ComponentOperation> operations = new List<ComponentOperation>();
                        operations.Add(new ComponentOperation()
                        {
                            OperationType = ComponentOperationType.PAFRef,
                            ReferenceSide = referanceSide
                        });

                        // The four sides of the centre face are joined through
                        // ConnectConnectedParallelCurves before ordering; an empty result ends
                        // with null.
                        var connectedCurve = CurveArrayUtils.ConnectConnectedParallelCurves(
                            new List<Curve>() { cI.LeftSideCenterFaceCurve, cI.TopSideCenterFaceCurve, cI.RightSideCenterFaceCurve, cI.BottomSideCenterFaceCurve },
                            null,
                            null,
                            null);

                        if (!CollectionUtils.IsNullOrEmptyIList(connectedCurve))
                        {
                            // The ordering must keep every curve; a result of another length means
                            // the loop could not be ordered and nothing is returned.
                            List<Curve> result = connectedCurve.MakeCurvesGoClockwiseByLowestLeftPoint(parsedItem.BP.Right.Normal, cI.RightSidePlane.Normal, 0.0001, false, doc);

                            if (result.Count == connectedCurve.Count)
                            {
                                // Endpoints are collected without repeats: a rectangle with edges
                                // A-B, B-C, C-D and D-A gives A, B, C, D, which after closing and
                                // reversing below becomes A, D, C, B, A.
                                List<XYZ> insertedPoints = new List<XYZ>();
                                foreach (var curve in result)
                                {
                                    if (!insertedPoints.Any(x => PointUtils.IsTwoPointsEqualByDoubleComparison(x, curve.GetEndPoint(0))))
                                    {
                                        insertedPoints.Add(curve.GetEndPoint(0));
                                    }
                                    if (!insertedPoints.Any(x => PointUtils.IsTwoPointsEqualByDoubleComparison(x, curve.GetEndPoint(1))))
                                    {
                                        insertedPoints.Add(curve.GetEndPoint(1));
                                    }
                                }

                                // The first point is appended again to close the contour, and the
                                // list is then reversed so the path is traced in the opposite
                                // direction to the clockwise ordering.
                                insertedPoints.Add(insertedPoints[0]);
                                insertedPoints.Reverse();

                                foreach (XYZ ip in insertedPoints)
                                {
                                    ComponentOperation ppOperation = new ComponentOperation();
                                    // Each corner is projected onto the cut position plane so
                                    // every point lies at the cut's level.
                                    XYZ proectedPoint = ProjectionUtils.PointProjectionOnPlane(cI.CutPositionPlane, ip);

                                    ppOperation.OperationType = ComponentOperationType.PP;

                                    // Control index 211 is set on every routed contour point in
                                    // this class.
                                    ppOperation.ControlIndex = 211;
                                    // Coordinates are measured from the part's left plane, the
                                    // cut's right side plane and the cut position plane, not from
                                    // the panel.
                                    XYZ recalculated = ModelParsingUtils.RecalculatePointByPlanes(proectedPoint, parsedItem.BP.Left, cI.RightSidePlane, cI.CutPositionPlane);
                                    ppOperation.lx = HelperUtils.ConvertToMillimetersWithRounding(recalculated.X, this._rounding);
                                    ppOperation.ly = HelperUtils.ConvertToMillimetersWithRounding(recalculated.Y, this._rounding);
                                    ppOperation.lz = HelperUtils.ConvertToMillimetersWithRounding(recalculated.Z, this._rounding);
                                    // Depth is written as a negative t, e.g. 0.05 ft gives -15.24.
                                    ppOperation.t = -HelperUtils.ConvertToMillimetersWithRounding(cI.CutDepth, this._rounding);

                                    operations.Add(ppOperation);
                                }

                                // The result is only returned if every contour point produced a PP
                                // operation after the leading PAF reference; otherwise null is
                                // returned.
                                if ((operations.Count - 1) == insertedPoints.Count)
                                {
                                    return operations;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Builds a plain drill operation: D is the diameter and the type comes from
        /// DefineDrillType. Only faces square to one of the frame's three axes are drilled, and the
        /// type must not be None. Position is taken in one of three ways chosen below and depth is
        /// signed by drilling side. Anything outside these cases, and any exception, returns null.
        /// </summary>
        private ComponentOperation CreateDrillCut(BoundingPlanes bp, FrameVectors frameVectors, Component component, IParsedElement parsedItem, DrillCut cI, FrameLayerType layerTypeConfig)
        {
            try
            {
                if (frameVectors != null && parsedItem != null && cI != null)
                {
                    // The main face normal is preferred; the cut position plane's normal is used
                    // when there is no main face.
                    XYZ cutFaceNormal = cI.CutData.MainFace != null ? cI.CutData.MainFace.N : cI.CutPositionPlane.Normal;
                    if (cutFaceNormal != null)
                    {
                        if (cutFaceNormal.AreEqual(frameVectors.Normal) || cutFaceNormal.AreEqual(frameVectors.Normal.Negate()) ||
                            cutFaceNormal.AreEqual(frameVectors.LeftToRight) || cutFaceNormal.AreEqual(frameVectors.LeftToRight.Negate()) ||
                            cutFaceNormal.AreEqual(frameVectors.BottomToTop) || cutFaceNormal.AreEqual(frameVectors.BottomToTop.Negate()))
                        {

                            ComponentOperationType drillType = this.DefineDrillType(frameVectors, cutFaceNormal, parsedItem.LoctionLineDirection());
                            if (drillType != ComponentOperationType.None)
                            {
                                ComponentOperation operation = new ComponentOperation();
                                operation.D = HelperUtils.ConvertToMillimetersWithRounding(cI.Diameter, this._rounding);
                                operation.OperationType = drillType;

                                // Blocking, sub-sill and control layers and PLI/PLA parts take
                                // their position from the panel's bounding planes, and only Z-axis
                                // drills are accepted there.
                                if (cI.InsertionPoint != null
                                    && (layerTypeConfig == FrameLayerType.BlockingTop
                                        || layerTypeConfig == FrameLayerType.BlockingBottom
                                        || layerTypeConfig == FrameLayerType.SubSill
                                        || layerTypeConfig == FrameLayerType.Control
                                        || component.ComponentTypeValueWithoutAnyIndex == ComponentTypeEnum.PLI.ToString()
                                        || component.ComponentTypeValueWithoutAnyIndex == ComponentTypeEnum.PLA.ToString()))
                                {
                                    if (drillType == ComponentOperationType.BOZ
                                        || drillType == ComponentOperationType.BOZMin)
                                    {
                                        // These layers and parts are measured in panel coordinates
                                        // from bp's Left, Bottom and Back planes.
                                        XYZ p = ModelParsingUtils.RecalculatePointByPlanes(cI.InsertionPoint, bp.Left, bp.Bottom, bp.Back);

                                        operation.lx = HelperUtils.ConvertToMillimetersWithRounding(p.X, this._rounding);
                                        operation.ly = HelperUtils.ConvertToMillimetersWithRounding(p.Y, this._rounding);
                                    }
                                    else
                                    {
                                        return null;
                                    }
                                }
                                else if (cI.InsertionPoint != null && parsedItem is ParsedSheat && component.TypeOfComponent == ComponentType.EBT)
                                {
                                    // EBT sheathing is also limited to Z drills, measured from
                                    // planes chosen by the cut's position.
                                    if (drillType == ComponentOperationType.BOZ
                                        || drillType == ComponentOperationType.BOZMin)
                                    {
                                        (Plane xP, Plane yP) = GetXYPlanesForBozDrillCutEBT(parsedItem, cI);

                                        // Both planes are null only when the position is neither
                                        // Right nor Left.
                                        if (xP == null && yP == null)
                                        {
                                            return null;
                                        }

                                        XYZ p = ModelParsingUtils.RecalculatePointByPlanes(cI.InsertionPoint, xP, yP, cI.CutPositionPlane);

                                        operation.lx = HelperUtils.ConvertToMillimetersWithRounding(p.X, this._rounding);
                                        operation.ly = HelperUtils.ConvertToMillimetersWithRounding(p.Y, this._rounding);
                                    }
                                    else
                                    {
                                        return null;
                                    }
                                }
                                else
                                {
                                    // Default placement: the drill sits at the cut's distance from
                                    // the start and its first cross measure.
                                    operation.lx = HelperUtils.ConvertToMillimetersWithRounding(cI.DistanceFromStart1, this._rounding);
                                    operation.ly = HelperUtils.ConvertToMillimetersWithRounding(cI.CrossMeas1, this._rounding);

                                    // For parts running bottom-to-top with BOYMin, or parts
                                    // running left-to-right with Z drills or BOYMin, the cross
                                    // measure is taken from the second reference.
                                    if (((parsedItem.LoctionLineDirection().IsAlmostEqualTo(frameVectors.BottomToTop) || parsedItem.LoctionLineDirection().IsAlmostEqualTo(frameVectors.BottomToTop.Negate())) && drillType == ComponentOperationType.BOYMin)
                                        || ((parsedItem.LoctionLineDirection().IsAlmostEqualTo(frameVectors.LeftToRight) || parsedItem.LoctionLineDirection().IsAlmostEqualTo(frameVectors.LeftToRight.Negate())) && (drillType == ComponentOperationType.BOZ || drillType == ComponentOperationType.BOZMin || drillType == ComponentOperationType.BOYMin)))
                                    {
                                        operation.ly = HelperUtils.ConvertToMillimetersWithRounding(cI.CrossMeas2, this._rounding);
                                    }
                                }

                                // Drilling from the minus side of an axis gives a negative depth,
                                // e.g. 40 mm BOZMin gives tz = -40.
                                int factor = drillType == ComponentOperationType.BOZMin || drillType == ComponentOperationType.BOYMin || drillType == ComponentOperationType.BOXMin ? -1 : 1;
                                // BOZ, BOY and BOX keep the depth positive.
                                operation.tz = factor * HelperUtils.ConvertToMillimetersWithRounding(cI.Depth, this._rounding);

                                return operation;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Chooses the planes that place a Z drill on EBT sheathing. Positions other than Right and
        /// Left return two nulls, which CreateDrillCut turns into no operation.
        /// </summary>
        private (Plane x, Plane y) GetXYPlanesForBozDrillCutEBT(IParsedElement parsedItem, DrillCut cI)
        {
            Plane x = null;
            Plane y = null;

            if (parsedItem != null && cI != null)
            {
                switch (cI.Position)
                {
                    // Right and left positions resolve to the same plane pair here.
                    case CutPosition.Right:
                        x = parsedItem.BP.TableSide;
                        y = parsedItem.BP.Right;
                        break;
                    case CutPosition.Left:
                        x = parsedItem.BP.TableSide;
                        y = parsedItem.BP.Right;
                        break;
                }
            }

            return (x, y);
        }

        /// <summary>
        /// Builds a routed drill: a PAFRef followed by one MP point with the radius as R, the
        /// centre's coordinates, control index 211 and a negative depth in tz. Missing planes, an
        /// EBT sheathing cut referenced from a side other than left or right, or an exception
        /// returns null, and Analyze then tries CreateDrillCut.
        /// </summary>
        private List<ComponentOperation> CreateDrillCutByPAF(IParsedHost cncFrame, Component component, BoundingPlanes bp, IParsedElement parsedItem, DrillCut cI, FrameLayerType layerTypeConfig)
        {
            try
            {
                if (cncFrame.Frame.GetFrameVectors() != null && parsedItem != null && cI != null)
                {
                    int referanceSide = Wup.DefineReferenceSide(null, cncFrame.Frame.GetFrameVectors(), cI.Position, parsedItem.BP, out Plane x, out Plane y);

                    // SLI parts are always referenced from the right and SLA parts from the left,
                    // whatever the cut position gives.
                    if (component.ComponentTypeValueWithoutAnyIndex == ComponentTypeEnum.SLI.ToString() || component.ComponentTypeValueWithoutAnyIndex == ComponentTypeEnum.SLA.ToString())
                    {
                        // The SLI/SLA override replaces the looked-up side even when it was -1,
                        // but the planes from the lookup must still be non-null below.
                        referanceSide = component.ComponentTypeValueWithoutAnyIndex == ComponentTypeEnum.SLI.ToString()
                                            ? WUPReferenceType.Right
                                            : WUPReferenceType.Left;
                    }

                    if (referanceSide != -1 && x != null && y != null)
                    {
                        List<ComponentOperation> operations = new List<ComponentOperation>();
                        operations.Add(this.CreateStartOperationRef(TrimmingOperationType.CounterCuttingArea, referanceSide));

                        ComponentOperation ppOperation = new ComponentOperation();

                        ppOperation.OperationType = ComponentOperationType.MP;

                        ppOperation.R = HelperUtils.ConvertToMillimetersWithRounding(cI.Radius, this._rounding);

                        // Default measurement uses the part's left plane, the cut's first
                        // cross-measure plane and the cut position plane.
                        XYZ recalculated = ModelParsingUtils.RecalculatePointByPlanes(
                            cI.InsertionPoint, parsedItem.BP.Left, cI.crossMeasPlane1, cI.CutPositionPlane);

                        // SLI, SLA, PLI and PLA parts measure the drill centre against the panel's
                        // bounding planes instead of the part's own planes.
                        if (component.ComponentTypeValueWithoutAnyIndex == ComponentTypeEnum.SLI.ToString()
                            || component.ComponentTypeValueWithoutAnyIndex == ComponentTypeEnum.SLA.ToString()
                            || component.ComponentTypeValueWithoutAnyIndex == ComponentTypeEnum.PLI.ToString()
                            || component.ComponentTypeValueWithoutAnyIndex == ComponentTypeEnum.PLA.ToString())
                        {
                            recalculated = ModelParsingUtils.RecalculatePointByPlanes(cI.InsertionPoint, bp.Left, bp.Bottom, bp.Back);
                        }

                        if (parsedItem is ParsedSheat && component.TypeOfComponent == ComponentType.EBT)
                        {
                            // EBT sheathing accepts only left or right reference sides here;
                            // anything else returns null.
                            if (referanceSide == WUPReferenceType.Right || referanceSide == WUPReferenceType.Left)
                            {
                                (_, Plane xP, Plane yP) = GetXYPlanesForPafDrillCutEBT(parsedItem, cI.Position);

                                if (xP == null && yP == null)
                                {
                                    return null;
                                }

                                // Only the planes are taken from GetXYPlanesForPafDrillCutEBT; its
                                // reference side override is discarded here, unlike for housings
                                // and profiles.
                                recalculated = ModelParsingUtils.RecalculatePointByPlanes(cI.InsertionPoint, xP, yP, cI.CutPositionPlane);
                            }
                            else
                            {
                                return null;
                            }
                        }

                        ppOperation.lx = HelperUtils.ConvertToMillimetersWithRounding(recalculated.X, this._rounding);
                        ppOperation.ly = HelperUtils.ConvertToMillimetersWithRounding(recalculated.Y, this._rounding);
                        ppOperation.lz = HelperUtils.ConvertToMillimetersWithRounding(recalculated.Z, this._rounding);
                        ppOperation.ControlIndex = 211;

                        // PAF drill depth is always written as negative.
                        int factor = -1;
                        // For example a depth of 0.1 ft gives tz -30.48.
                        ppOperation.tz = factor * HelperUtils.ConvertToMillimetersWithRounding(cI.Depth, this._rounding);

                        operations.Add(ppOperation);

                        return operations;
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Plane pairs for routing on EBT sheathing. Unlike the drill variant, Right measures
        /// against the part's Left plane and Left against its Right plane. Positions outside the
        /// four handled return -1 and two nulls.
        /// </summary>
        private (int, Plane, Plane) GetXYPlanesForPafDrillCutEBT(IParsedElement parsedItem, CutPosition position)
        {
            Plane x = null;
            Plane y = null;
            int referenceSide = -1;

            if (parsedItem != null)
            {
                switch (position)
                {
                    case CutPosition.Right:
                        x = parsedItem.BP.TableSide;
                        y = parsedItem.BP.Left;
                        break;
                    case CutPosition.Left:
                        x = parsedItem.BP.TableSide;
                        y = parsedItem.BP.Right;
                        break;
                    // Bottom and top positions also override the reference side (3 and 1); left
                    // and right keep -1, so callers keep their own side.
                    case CutPosition.Bottom:
                        referenceSide = 3;
                        x = parsedItem.BP.TableSide;
                        y = parsedItem.BP.FenceSide;
                        break;
                    case CutPosition.Top:
                        referenceSide = 1;
                        x = parsedItem.BP.TableSide;
                        y = parsedItem.BP.FenceSideOp;
                        break;
                }
            }

            return (referenceSide, x, y);
        }

        /// <summary>
        /// Routes a rectangular or circular opening: a PSGRef with the reference side from the
        /// cut's position, then PP points around the opening loop, each projected onto the cut
        /// position plane, with control index 211 and a negative depth. Points are built with
        /// InitPointOperation, so their coordinates are already millimetres at _rounding. Ordering,
        /// de-duplication, closing and reversal match CreateSeatCutByPAF, and any failure returns
        /// null.
        /// </summary>
        private List<ComponentOperation> CreateRectangularOpeningCuts(IParsedHost cncFrame, BoundingPlanes bp, IParsedElement parsedItem, RectHoleCut cI, FrameLayerType layerTypeConfig)
        {
            try
            {
                if (cncFrame.Frame.GetFrameVectors() != null && parsedItem != null && cI != null && !CollectionUtils.IsNullOrEmptyIList(cI.OpeningLoopOnPositionPlane))
                {
                    Document doc = parsedItem.E.Document;

                    int referanceSide = Wup.DefineReferenceSide(null, cncFrame.Frame.GetFrameVectors(), cI.Position, parsedItem.BP, out Plane x, out Plane y);

                    if (referanceSide != -1 && x != null && y != null)
                    {
                        List<ComponentOperation> operations = new List<ComponentOperation>();

                        operations.Add(new ComponentOperation()
                        {
                            OperationType = ComponentOperationType.PSGRef,
                            ReferenceSide = referanceSide
                        });

                        var connectedCurve = CurveArrayUtils.ConnectConnectedParallelCurves(cI.OpeningLoopOnPositionPlane, null, null);

                        if (!CollectionUtils.IsNullOrEmptyIList(connectedCurve))
                        {
                            // Orientation is judged from the part's right plane normal and the
                            // cut's right side plane normal at a fixed tolerance.
                            List<Curve> result = connectedCurve.MakeCurvesGoClockwiseByLowestLeftPoint(parsedItem.BP.Right.Normal, cI.RightSidePlane.Normal, 0.0001, false, doc);

                            if (result.Count == connectedCurve.Count)
                            {
                                List<XYZ> insertedPoints = new List<XYZ>();
                                foreach (var curve in result)
                                {
                                    if (!insertedPoints.Any(x => PointUtils.IsTwoPointsEqualByDoubleComparison(x, curve.GetEndPoint(0))))
                                    {
                                        insertedPoints.Add(curve.GetEndPoint(0));
                                    }
                                    if (!insertedPoints.Any(x => PointUtils.IsTwoPointsEqualByDoubleComparison(x, curve.GetEndPoint(1))))
                                    {
                                        insertedPoints.Add(curve.GetEndPoint(1));
                                    }
                                }

                                // The loop is closed and reversed as for seat cuts, so the path
                                // starts and ends at the same corner.
                                insertedPoints.Add(insertedPoints[0]);
                                insertedPoints.Reverse();

                                foreach (XYZ ip in insertedPoints)
                                {
                                    XYZ proectedPoint = ProjectionUtils.PointProjectionOnPlane(cI.CutPositionPlane, ip);

                                    // Each point is measured from the part's left plane, the cut's
                                    // right side plane and the cut position plane.
                                    ComponentOperation ppOperation = this.InitPointOperation(this.CalculatePointByPlanesInUnits(doc, proectedPoint, parsedItem.BP.Left, cI.RightSidePlane, cI.CutPositionPlane));
                                    ppOperation.ControlIndex = 211;
                                    ppOperation.t = -HelperUtils.ConvertToMillimetersWithRounding(cI.CutDepth, this._rounding);
                                    operations.Add(ppOperation);
                                }

                                // Same completeness check as for seat cuts: one PP per point plus
                                // the leading PSG reference.
                                if ((operations.Count - 1) == insertedPoints.Count)
                                {
                                    return operations;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Turns marking lines into MPL operations measured from lxP and lyP only, so lz stays
        /// unset. A line is dropped if either end lies in front of lxP or lxPOP. Nothing is
        /// returned for a missing lxP or lyP, a reference side of -1 or no lines, and an exception
        /// keeps the operations made so far. controlIndex defaults to 12.
        /// </summary>
        public List<ComponentOperation> CreateMPL(Document doc, Plane lxP, Plane lxPOP, Plane lyP, int referenceSide, List<Curve> markingLines, int rounding, int controlIndex = 12)
        {
            List<ComponentOperation> operations = new List<ComponentOperation>();

            try
            {
                if (lxP != null && lyP != null && referenceSide != -1 && !CollectionUtils.IsNullOrEmptyIList(markingLines))
                {
                    foreach (var line in markingLines)
                    {
                        XYZ sp = line.GetEndPoint(0);
                        XYZ ep = line.GetEndPoint(1);

                        // A marking line is kept only if neither end lies in front of either lx
                        // plane within 0.017 ft, so lines outside the part's length are dropped.
                        if (!PlaneUtils.IsPointInFrontOfPlaneByNormal(sp, lxP, false, 0.017)
                            && !PlaneUtils.IsPointInFrontOfPlaneByNormal(sp, lxPOP, false, 0.017)
                            && !PlaneUtils.IsPointInFrontOfPlaneByNormal(ep, lxP, false, 0.017)
                            && !PlaneUtils.IsPointInFrontOfPlaneByNormal(ep, lxPOP, false, 0.017))
                        {
                            ComponentOperation operation = new ComponentOperation();

                            operation.OperationType = ComponentOperationType.MPL;
                            operation.ReferenceSide = referenceSide;

                            // Only lxP and lyP are given as measuring planes; the Z of the result
                            // is not written.
                            XYZ recalculatedStart = ModelParsingUtils.RecalculatePointByPlanes(sp, lxP, lyP, null);
                            XYZ recalculatedEnd = ModelParsingUtils.RecalculatePointByPlanes(ep, lxP, lyP, null);

                            // Endpoints are ordered so the start always has the smaller Y.
                            if (recalculatedStart.Y.IsLessOrEqual(recalculatedEnd.Y))
                            {
                                operation.lx = HelperUtils.ConvertToMillimetersWithRounding(recalculatedStart.X, rounding);
                                operation.ly = HelperUtils.ConvertToMillimetersWithRounding(recalculatedStart.Y, rounding);
                                operation.lx1 = HelperUtils.ConvertToMillimetersWithRounding(recalculatedEnd.X, rounding);
                                operation.ly1 = HelperUtils.ConvertToMillimetersWithRounding(recalculatedEnd.Y, rounding);
                            }
                            else
                            {
                                // A start with the larger Y is swapped, e.g. a start at Y 300 and
                                // an end at Y 100 give ly 100 and ly1 300.
                                operation.lx1 = HelperUtils.ConvertToMillimetersWithRounding(recalculatedStart.X, rounding);
                                operation.ly1 = HelperUtils.ConvertToMillimetersWithRounding(recalculatedStart.Y, rounding);
                                operation.lx = HelperUtils.ConvertToMillimetersWithRounding(recalculatedEnd.X, rounding);
                                operation.ly = HelperUtils.ConvertToMillimetersWithRounding(recalculatedEnd.Y, rounding);
                            }

                            operation.ControlIndex = controlIndex;

                            operations.Add(operation);
                        }
                    }
                }
            }
            catch
            {
            }

            return operations;
        }

        /// <summary>
        /// Maps a drill face normal and the part's direction to a drill type. Parts along
        /// BottomToTop: a face along LeftToRight gives BOY, against it BOYMin, along BottomToTop
        /// BOX and any other BOXMin. Parts along LeftToRight: a face along BottomToTop gives
        /// BOYMin, against it BOY, along LeftToRight BOXMin and any other BOX. Parts in any other
        /// direction get None unless the face is along the frame normal.
        /// </summary>
        private ComponentOperationType DefineDrillType(FrameVectors frameVectors, XYZ drillFaceNormal, XYZ beamDirection)
        {
            ComponentOperationType operationType = ComponentOperationType.None;

            // Z drills are checked first: a face along the frame normal gives BOZMin, the opposite
            // face BOZ.
            if (drillFaceNormal.AreEqualInAnyDirection(frameVectors.Normal))
            {
                operationType = drillFaceNormal.AreEqual(frameVectors.Normal) ? ComponentOperationType.BOZMin : ComponentOperationType.BOZ;
            }

            if (operationType == ComponentOperationType.None)
            {
                if (beamDirection.AreEqualInAnyDirection(frameVectors.BottomToTop))
                {
                    if (drillFaceNormal.AreEqualInAnyDirection(frameVectors.LeftToRight))
                    {
                        operationType = drillFaceNormal.AreEqual(frameVectors.LeftToRight) ? ComponentOperationType.BOY : ComponentOperationType.BOYMin;
                    }
                    else
                    {
                        operationType = drillFaceNormal.AreEqual(frameVectors.BottomToTop) ? ComponentOperationType.BOX : ComponentOperationType.BOXMin;
                    }
                }
                else if (beamDirection.AreEqualInAnyDirection(frameVectors.LeftToRight))
                {
                    if (drillFaceNormal.AreEqual(frameVectors.BottomToTop))
                    {
                        operationType = ComponentOperationType.BOYMin;
                    }
                    else if (drillFaceNormal.AreEqual(frameVectors.BottomToTop.Negate()))
                    {
                        operationType = ComponentOperationType.BOY;
                    }
                    else
                    {
                        operationType = drillFaceNormal.AreEqual(frameVectors.LeftToRight) ? ComponentOperationType.BOXMin : ComponentOperationType.BOX;
                    }
                }
            }

            return operationType;
        }

        /// <summary>
        /// Builds a birds mouth as one SG cut. Its height is measured from the FenceSideOp and
        /// TableSide planes, its depth comes from DepthV, and the reference side is the cut's
        /// Position cast to an int. A cut without exactly one face, with Position None, or one that
        /// throws returns null.
        /// </summary>
        private List<ComponentOperation> CreateBirdsMouthCut(BoundingPlanes bp, IParsedElement parsedItem, MachineOperation cI)
        {
            try
            {
                if (cI != null && !CollectionUtils.IsNullOrEmptyIList(cI.CutFaces) && cI.CutFaces.Count == 1 && cI.Position != CutPosition.None)
                {
                    ComponentOperation operation = new ComponentOperation();
                    operation.OperationType = ComponentOperationType.SG;

                    operation.lx = HelperUtils.ConvertToMillimetersWithRounding(cI.DistanceFromStart1, this._rounding);
                    XYZ recalculated = ModelParsingUtils.RecalculatePointByPlanes(cI.InsertionPoint, bp.Left, bp.FenceSideOp, bp.TableSide);
                    operation.lz = HelperUtils.ConvertToMillimetersWithRounding(recalculated.Z, this._rounding);
                    operation.tz = HelperUtils.ConvertToMillimetersWithRounding(cI.DepthV, this._rounding);
                    operation.AlphaAngle = HelperUtils.ConvertToDecimalDegreesWithRounding(cI.Angle, this._rounding);
                    operation.TiltAngle = HelperUtils.ConvertToDecimalDegreesWithRounding(cI.Bevel, this._rounding);
                    operation.ReferenceSide = (int)cI.Position;
                    operation.Index = cI.Order;

                    return new List<ComponentOperation>() { operation };
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        // A width of whole steps, read from the model a hair over, takes no pass more.
        private static int SawPasses(double width, double step) => (int)Math.Ceiling(Math.Round(width / step, 6));

        /// <summary>
        /// Saws a rectangular cutout at a part's end in side-by-side SG passes. Each pass uses the
        /// cut length as tz and the bevel as tilt, and its lz is the pass start's distance from the
        /// left side plane. A width of one step or less, a null cut or an exception returns null. A
        /// 7 mm width gives two passes, starting at 0 and 2 mm.
        /// </summary>
        private List<ComponentOperation> CreateCutoutOnEndCut(IParsedElement parsedItem, RectHoleCut cI)
        {

            try
            {
                // 0.0164041994750656 ft is 5 mm in internal feet; each pass advances by this step,
                // and a cut must be wider than one step or no passes are emitted and null is
                // returned.
                double minGap = 0.0164041994750656;

                if (minGap < cI.CutWidth)
                {
                    List<ComponentOperation> operations = new List<ComponentOperation>();
                    // Two candidate start points, half the width to each side of the insertion
                    // point; the one nearer the left side plane is kept so passes always advance
                    // toward the right side.
                    XYZ sp = cI.InsertionPoint + cI.RightSidePlane.Normal * (cI.CutWidth / 2);
                    XYZ sp2 = cI.InsertionPoint + cI.LeftSidePlane.Normal * (cI.CutWidth / 2);

                    // The distances to the left side plane show which candidate start is nearer to
                    // it.
                    double ld = sp.DistanceTo(ProjectionUtils.PointProjectionOnPlane(cI.LeftSidePlane, sp));
                    double ld2 = sp2.DistanceTo(ProjectionUtils.PointProjectionOnPlane(cI.LeftSidePlane, sp2));

                    if (ld2 < ld)
                    {
                        sp = sp2;
                    }
                    // Top end cuts are measured from zero length, bottom end cuts from the full
                    // solid length of the part.
                    double position = cI.EndCutPosition == CutPosition.Top ? 0 : parsedItem.L_by_Solids;

                    // addedPath is the width covered once the next pass is done; it is used only
                    // to size the shortened step.
                    double addedPath = minGap;

                    // Number of saw passes needed to cover the width, e.g. a 12 mm cutout with a 5
                    // mm step gives ceil(2.4) = 3 passes.
                    int cuttings = SawPasses(cI.CutWidth, minGap);
                    for (int i = 0; i < cuttings; i++)
                    {
                        double lz = sp.DistanceTo(ProjectionUtils.PointProjectionOnPlane(cI.LeftSidePlane, sp));

                        ComponentOperation operation = new ComponentOperation();
                        operation.OperationType = ComponentOperationType.SG;

                        operation.TiltAngle = HelperUtils.ConvertToDecimalDegreesWithRounding(cI.Bevel, this._rounding);

                        operation.lx = HelperUtils.ConvertToMillimetersWithRounding(position, this._rounding);
                        operation.ly = HelperUtils.ConvertToMillimetersWithRounding(0, this._rounding);
                        operation.lz = HelperUtils.ConvertToMillimetersWithRounding(lz, this._rounding);

                        operation.tz = HelperUtils.ConvertToMillimetersWithRounding(cI.CutLenght, this._rounding);
                        // Top end cuts reference BackLeft and other ends BackRight; all passes are
                        // ordered IsTwo.
                        operation.ReferenceSide = cI.EndCutPosition == CutPosition.Top ? WUPReferenceType.BackLeft : WUPReferenceType.BackRight;
                        operation.Index = WUPOrderType.IsTwo;

                        operations.Add(operation);
                        addedPath += minGap;

                        // On the next-to-last pass the step is shrunk so the final pass ends
                        // exactly at the far side instead of overshooting; with 12 mm and 5 mm
                        // steps the passes start at 0, 5 and 7 mm.
                        if (i == cuttings - 2)
                        {
                            double tempGap = minGap + (cI.CutWidth - addedPath);
                            sp = sp + cI.RightSidePlane.Normal * tempGap;
                        }
                        else
                        {
                            sp = sp + cI.RightSidePlane.Normal * minGap;
                        }
                    }

                    return operations;
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Saws a slot at a part's end in SG passes, like CreateCutoutOnEndCut but stepping along
        /// the slot's width curve and adding angle, rotation and S = 1. Each pass's lz is the pass
        /// point, taken onto the slot's ESP by GetOnPlane along LfcplToEnd's direction, measured to
        /// the left side plane, and tz is its distance from ESP. A width not above the step, or an
        /// exception, returns null.
        /// </summary>
        private List<ComponentOperation> CreateSlotCutoutOnEndCut(IParsedElement parsedItem, EndSlotCut ci)
        {

            try
            {
                double minGap = 0.0164041994750656;

                // The 5 mm step is re-measured along the right side normal between the slot's left
                // plane and a copy offset by 5 mm, so the step follows the slot's orientation when
                // it is not square to the part.
                minGap = PlaneUtils.NewPlane(
                    ci.SlotBoundig.LeftPlane.Normal,
                    ci.SlotBoundig.LeftPlane.Origin + ci.SlotBoundig.LeftPlane.Normal * minGap)
                .DistanceTo(ci.SlotBoundig.LeftPlane, ci.RightSidePlane.Normal);

                if (minGap < ci.CutWidth)
                {
                    List<ComponentOperation> operations = new List<ComponentOperation>();

                    // insP1 is the moving pass point and insP2 the far end it is snapped back
                    // from.
                    XYZ insP1 = ci.WidthCurve.EndPoint(0);
                    XYZ insP2 = ci.WidthCurve.EndPoint(1);

                    double d1 = ci.WidthCurve.EndPoint(0).DistanceTo(ci.LeftSidePlane);
                    double d2 = ci.WidthCurve.EndPoint(1).DistanceTo(ci.LeftSidePlane);

                    // Passes start from the end of the width curve closest to the left side plane,
                    // and insP2 marks the far end.
                    if (d2 < d1)
                    {
                        insP1 = ci.WidthCurve.EndPoint(1);
                        insP2 = ci.WidthCurve.EndPoint(0);
                    }

                    XYZ lineDirection = ci.WidthCurve.Direction();

                    // fix missmatched side when width is not perpendicular
                    if (IntersectionUtils.CurvePlaneIntersection(LineUtils.NewLineBound(insP1, insP1 + lineDirection * 10000), ci.RightSidePlane, false) == null)
                    {
                        // A ray of length 10000 from insP1 that misses the right side plane shows
                        // the width curve points the other way, so its direction is reversed.
                        lineDirection = lineDirection.Negate();
                    }


                    double position = ci.EndCutPosition == CutPosition.Top ? 0 : parsedItem.L_by_Solids;

                    double addedPath = minGap;

                    int cuttings = SawPasses(ci.CutWidth, minGap);
                    for (int i = 0; i < cuttings; i++)
                    {
                        double lz = insP1.GetOnPlane(ci.SlotBoundig.SlotBoundigMainInfo.ESP, ci.SlotBoundig.FacesPlanesInterectiosnInfo.LfcplToEnd.Direction)
                            .DistanceTo(ci.LeftSidePlane);

                        ComponentOperation operation = new ComponentOperation();
                        operation.OperationType = ComponentOperationType.SG;

                        operation.TiltAngle = HelperUtils.ConvertToDecimalDegreesWithRounding(ci.Bevel, this._rounding);
                        operation.S = 1;
                        operation.AlphaAngle = HelperUtils.ConvertToDecimalDegreesWithRounding(ci.Angle, this._rounding);
                        operation.RotationAngle = HelperUtils.ConvertToDecimalDegreesWithRounding(ci.Rotation, this._rounding);

                        operation.lx = HelperUtils.ConvertToMillimetersWithRounding(position, this._rounding);
                        operation.ly = HelperUtils.ConvertToMillimetersWithRounding(0, this._rounding);
                        operation.lz = HelperUtils.ConvertToMillimetersWithRounding(lz, this._rounding);

                        // tz is recomputed for each pass, since the pass point moves along the
                        // width curve.
                        double tz = insP1.DistanceTo(ci.SlotBoundig.SlotBoundigMainInfo.ESP);
                        operation.tz = HelperUtils.ConvertToMillimetersWithRounding(tz, this._rounding);
                        operation.ReferenceSide = ci.EndCutPosition == CutPosition.Top ? WUPReferenceType.BackLeft : WUPReferenceType.BackRight;
                        // Alpha below 90 degrees is ordered as the second group, otherwise as the
                        // first.
                        operation.Index = operation.AlphaAngle < 90 ? WUPOrderType.IsTwo : WUPOrderType.IsOne;

                        operations.Add(operation);
                        addedPath += minGap;

                        // With a 12 mm slot and 5 mm steps the passes fall at 0, 5 and 7 mm from
                        // the near end.
                        insP1 += lineDirection * minGap;
                        // Before the last pass the point is snapped back one step from the far
                        // end, so the last pass lands exactly one step inside the far edge.
                        if (i == cuttings - 2)
                        {
                            insP1 = insP2 + lineDirection.Negate() * minGap;
                        }
                    }

                    return operations;
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Builds an NR nailing line along c.C from start to end, measured from the panel's Left,
        /// Bottom and Back planes, with width as both lz and lz1. The interval comes from the
        /// matching config item for the layer, else the curve length; layout mode respaces and
        /// rounds it, NailNumber sets the tool index, and fixed mode may add one single nail at the
        /// curve end. Without config items the interval is the curve length and no tool index is
        /// set.
        /// </summary>
        public List<ComponentOperation> AddNailLineForSheating(Document doc, CurrentCncNailingConfiguration nailsConfig, SheatNailingLayoutType nailsLayout, RoundingType roundingType, NailingCurve c, BoundingPlanes bP, double width, int rounding)
        {
            List<ComponentOperation> cncOperations = new List<ComponentOperation>();
            ComponentOperation secondNailOperation = null;

            XYZ curveStart = c.C.GetEndPoint(0);
            XYZ curveEnd = c.C.GetEndPoint(1);
            XYZ projectedCurveStart = ModelParsingUtils.RecalculatePointByPlanes(curveStart, bP.Left, bP.Bottom, bP.Back);
            XYZ projectedCurveEnd = ModelParsingUtils.RecalculatePointByPlanes(curveEnd, bP.Left, bP.Bottom, bP.Back);
            ComponentOperation c1 = new ComponentOperation();
            c1.OperationType = ComponentOperationType.NR;
            c1.ReferenceSide = WUPReferenceType.Right;
            c1.lx = HelperUtils.ConvertToMillimetersWithRounding(projectedCurveStart.X, rounding);
            c1.ly = HelperUtils.ConvertToMillimetersWithRounding(projectedCurveStart.Y, rounding);
            c1.lz = HelperUtils.ConvertToMillimetersWithRounding(width, rounding);
            c1.lx1 = HelperUtils.ConvertToMillimetersWithRounding(projectedCurveEnd.X, rounding);
            c1.ly1 = HelperUtils.ConvertToMillimetersWithRounding(projectedCurveEnd.Y, rounding);
            c1.lz1 = HelperUtils.ConvertToMillimetersWithRounding(width, rounding);

            if (nailsConfig != null && nailsConfig.NailingConfiguration != null && !CollectionUtils.IsNullOrEmptyIList(nailsConfig.NailingConfiguration.ConfigItems))
            {
                // The spacing comes from the matching config item; without one the interval is the
                // whole curve length, giving one nail per end.
                CncNailingConfigItem item = nailsConfig.NailingConfiguration.ConfigItems.Find(x => x.NailingOffsetType == c.NailingSpacingType);
                double resValue = 0;
                if (item != null)
                {
                    resValue = item.GetValueForLayer(nailsConfig.SheathingLayerNumber);
                }
                else
                {
                    resValue = c.C.ApproximateLength;
                }

                // Layout mode spreads spacing evenly over the curve length; a failure keeps the
                // configured spacing.
                if (nailsLayout == SheatNailingLayoutType.Layout)
                {
                    try
                    {
                        resValue = SplitExtentions.Utilities.LayoutSplitUtils.RecalculateStudSpacing(c.C.ApproximateLength, resValue);
                    }
                    catch (Exception)
                    {
                    }
                }

                // Converted to millimetres first, so Floor and Ceiling act on millimetres, e.g.
                // 152.47 becomes 152 or 153; other rounding types keep the decimals.
                c1.Interval = HelperUtils.ConvertToMillimetersWithRounding(resValue, rounding);

                if (nailsLayout == SheatNailingLayoutType.Layout)
                {
                    switch (roundingType)
                    {
                        case RoundingType.Floor:
                            c1.Interval = Math.Floor(c1.Interval);
                            break;
                        case RoundingType.Ceiling:
                            c1.Interval = Math.Ceiling(c1.Interval);
                            break;
                    }
                }

                // The NailNumber item stores the tool index as a per-layer value.
                CncNailingConfigItem cTool = nailsConfig.NailingConfiguration.ConfigItems.Find(x => x.NailingOffsetType == NailingLineOffsetType.NailNumber);
                if (cTool != null)
                {
                    try
                    {
                        // The tool index is stored as a number in the config; a value that will
                        // not convert leaves the default.
                        c1.NailingToolIndex = Convert.ToInt32(cTool.GetValueForLayer(nailsConfig.SheathingLayerNumber));
                    }
                    catch
                    {
                    }
                }

                // Fixed mode adds a single nail at the curve end when even spacing would come out
                // shorter than the fixed spacing, so the end is not left unnailed.
                if (nailsLayout == SheatNailingLayoutType.Fixed)
                {
                    try
                    {
                        // The extra nail uses the tool index already set on the line and the same
                        // width.
                        if (DoubleUtilities.IsLessAndNotEqual(SplitExtentions.Utilities.LayoutSplitUtils.RecalculateStudSpacing(c.C.ApproximateLength, resValue), resValue))
                        {
                            secondNailOperation = ComponentNailingHelperUtils.CreateSingleNailOperation(doc, bP, width, curveEnd, c1.NailingToolIndex, rounding);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else
            {
                // Without configuration the interval is the whole curve length.
                c1.Interval = HelperUtils.ConvertToMillimetersWithRounding(c.C.ApproximateLength, rounding);
            }

            // The line always comes first and the optional end nail second, so the list holds one
            // or two operations.
            cncOperations.Add(c1);

            if (secondNailOperation != null)
            {
                cncOperations.Add(secondNailOperation);
            }

            return cncOperations;
        }

        /// <summary>
        /// Compares only lx, ly and lz with IsDoubleEqual; operation type, depth and all other
        /// fields are ignored.
        /// </summary>
        public bool AreLxLyLzEqual(ComponentOperation o1, ComponentOperation o2)
        {
            return
                o1.lx.IsDoubleEqual(o2.lx) &&
                o1.ly.IsDoubleEqual(o2.ly) &&
                o1.lz.IsDoubleEqual(o2.lz);
        }

        /// <summary>
        /// Marks a part's layout position as MPL lines for the cut's LeftLine and RightLine. Unlike
        /// other builders it passes the panel's bounding planes to DefineReferenceSide. The
        /// opposite x plane is the part's plane with the reversed normal; without it, or on any
        /// failure, the list is empty. The control code comes from the element position marking
        /// settings.
        /// </summary>
        private List<ComponentOperation> CreateLayoutPositionMarks(FrameAnalyzerConfiguration frameAnalyzerConfig, BoundingPlanes boundingPlanes, FrameVectors frameVectors, IParsedElement parsedItem, LayoutPositionMarkCut cI)
        {
            List<ComponentOperation> operations = new List<ComponentOperation>();

            try
            {
                int referanceSide = Wup.DefineReferenceSide(boundingPlanes, frameVectors, cI.Position, parsedItem.BP, out Plane lxP, out Plane lyP);

                if (referanceSide != -1 && lxP != null && lyP != null)
                {
                    Plane lxPOp = parsedItem.BP.FindPlaneByNormal(lxP.Normal.Negate());

                    if (lxPOp != null)
                    {
                        List<ComponentOperation> tempMPLOperation = this.CreateMPL(parsedItem.E.Document, lxP, lxPOp, lyP, referanceSide, new List<Curve>() { cI.LeftLine, cI.RightLine }, this._rounding, frameAnalyzerConfig.ExportConfig.FrameElementsConfig.ElementPositionMarking.MarkingControlCode);

                        if (!CollectionUtils.IsNullOrEmptyIList(tempMPLOperation))
                        {
                            operations.AddRange(tempMPLOperation);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return operations;
        }

        /// <summary>
        /// Routes a housing: a PAFRef followed by the housing contour's path points, each with
        /// control index 211 and a negative depth. Null comes back when the EBT planes cannot be
        /// found or the contour gives no points; an exception returns whatever was added so far.
        /// </summary>
        private List<ComponentOperation> CreateHousingAsPAF(IParsedHost cncFrame, Component component, IParsedElement parsedItem, HousingCut cI)
        {
            List<ComponentOperation> operations = new List<ComponentOperation>();

            try
            {
                int referanceSide = Wup.DefineReferenceSide(null, cncFrame.Frame.GetFrameVectors(), cI.Position, parsedItem.BP, out Plane x, out Plane y);

                // Planes carried by the housing cut take precedence over the ones derived from its
                // position.
                x = cI.ReferenceSide_X ?? x;
                y = cI.ReferenceSide_Y ?? y;

                // EBT sheathing takes its planes from GetXYPlanesForPafDrillCutEBT and, for top
                // and bottom positions, its reference side too.
                if (component.TypeOfComponent == ComponentType.EBT && parsedItem is ParsedSheat)
                {
                    (int referanceSidePAFOwerride, Plane xP, Plane yP) = GetXYPlanesForPafDrillCutEBT(parsedItem, cI.Position);

                    if (xP == null && yP == null)
                    {
                        return null;
                    }

                    if (referanceSidePAFOwerride != -1)
                    {
                        referanceSide = referanceSidePAFOwerride;
                    }

                    x = xP;
                    y = yP;
                }

                List<Curve> housingContour = cI.GetHousingContourOnCutPositionPlane();

                // Housing contours on side faces are reversed so their direction matches the top
                // and bottom cases.
                if (cI.Position != CutPosition.Top && cI.Position != CutPosition.Bottom)
                {
                    housingContour = housingContour.ReverseCurves(true);
                }

                // Points are measured from the x and y planes and the cut position plane, in
                // millimetres at _rounding.
                List<ComponentOperation> points = this.CreatePathPoints(
                    parsedItem.Doc, housingContour, x, y, cI.CutPositionPlane);

                if (points.IsEmpty())
                {
                    return null;
                }

                // The reference is added only after the points exist, so an empty contour never
                // leaves a bare PAFRef.
                operations.Add(this.CreateStartOperationRef(TrimmingOperationType.CounterCuttingArea, referanceSide));

                foreach (ComponentOperation po in points)
                {
                    po.ControlIndex = 211;
                    po.t = -HelperUtils.ConvertToMillimetersWithRounding(cI.CutDepth, this._rounding);
                    operations.Add(po);
                }
            }
            catch (Exception)
            {
            }

            return operations;
        }

        /// <summary>
        /// Routes a profile contour the same way as a housing, but with panel planes, the profile's
        /// own position plane and no reversal of side contours.
        /// </summary>
        private List<ComponentOperation> CreateProfileAsPAF(IParsedHost cncFrame, Component component, IParsedElement parsedItem, ProfileContourCut cI)
        {
            List<ComponentOperation> operations = new List<ComponentOperation>();

            try
            {
                int referanceSide = Wup.DefineReferenceSide(null, cncFrame.Frame.GetFrameVectors(), cI.Position, parsedItem.BP, out Plane x, out Plane y);

                // The part's reference planes are replaced by panel planes with the same normals,
                // so profile points are measured in panel coordinates; a missing match throws and
                // yields an empty list.
                x = cncFrame.BP.FindPlaneByNormal(x.Normal);
                y = cncFrame.BP.FindPlaneByNormal(y.Normal);

                if (component.TypeOfComponent == ComponentType.EBT && parsedItem is ParsedSheat)
                {
                    (int referanceSidePAFOwerride, Plane xP, Plane yP) = GetXYPlanesForPafDrillCutEBT(parsedItem, cI.Position);

                    if (xP == null && yP == null)
                    {
                        return null;
                    }

                    if (referanceSidePAFOwerride != -1)
                    {
                        referanceSide = referanceSidePAFOwerride;
                    }

                    x = xP;
                    y = yP;
                }

                List<ComponentOperation> points = this.CreatePathPoints(
                    parsedItem.Doc, cI.ProfileCurves, x, y, cI.PositionPlane);

                if (points.IsEmpty())
                {
                    return null;
                }

                operations.Add(this.CreateStartOperationRef(TrimmingOperationType.CounterCuttingArea, referanceSide));

                foreach (ComponentOperation po in points)
                {
                    po.ControlIndex = 211;
                    po.t = -HelperUtils.ConvertToMillimetersWithRounding(cI.CutDepth, this._rounding);
                    operations.Add(po);
                }
            }
            catch (Exception)
            {
            }

            return operations;
        }

        /// <summary>
        /// Turns a chain of curves into PP and KB points in millimetres at _rounding. A line from A
        /// to B followed by an arc from B to C through M gives PP A, PP B, KB M and KB C, and a
        /// closed loop adds PP A again. Points already emitted within tolerance are skipped, and an
        /// exception returns the points made so far.
        /// </summary>
        private List<ComponentOperation> CreatePathPoints(Document doc, List<Curve> curves, Plane x, Plane y, Plane z, double tolerance = 0.0001)
        {
            List<ComponentOperation> operations = new List<ComponentOperation>();

            try
            {
                List<XYZ> insertedPoints = new List<XYZ>();

                foreach (var curve in curves)
                {
                    // Endpoints already emitted within the tolerance are skipped, so shared
                    // corners of adjacent curves appear once.
                    if (!insertedPoints.Any(p => PointUtils.IsTwoPointsEqualByDoubleComparison(p, curve.GetEndPoint(0), tolerance)))
                    {
                        operations.Add(this.InitPointOperation(this.CalculatePointByPlanesInUnits(doc, curve.EndPoint(0), x, y, z)));
                        insertedPoints.Add(curve.EndPoint(0));
                    }

                    // An arc is sent as two KB moves, to its midpoint and then to its far end,
                    // each carrying the radius and direction of its half.
                    if (curve is Arc arc)
                    {
                        XYZ arcMiddle = arc.MiddlePoint();

                        // The arc is split at its midpoint so each KB move carries the radius and
                        // sweep of its own half; if the split gives nothing the whole arc is used.
                        List<Curve> splitCurve = arc.SplitCurve(arcMiddle, 0.0025602645572916664, true);

                        if (!CollectionUtils.IsNullOrEmptyIList(splitCurve) && splitCurve.Count > 0)
                        {
                            arc = splitCurve[0] as Arc;
                        }

                        operations.Add(this.InitArcPointOperation(arc, this.CalculatePointByPlanesInUnits(doc, arcMiddle, x, y, z), doc));

                        if (!CollectionUtils.IsNullOrEmptyIList(splitCurve) && splitCurve.Count > 1)
                        {
                            arc = splitCurve[1] as Arc;
                        }

                        // The far end is the first arc point differing from the last emitted
                        // point, so arcs traced either way continue from where the path stands.
                        XYZ nexPointOnArc = curve.GetCurvePoints(false, false).Find(p => !p.ArePointsEqual(insertedPoints.Last(), tolerance));
                        // If the split gave a second half, that half sets the radius and direction
                        // of the move to the far end.
                        operations.Add(this.InitArcPointOperation(arc, this.CalculatePointByPlanesInUnits(doc, nexPointOnArc, x, y, z), doc));

                        // Only the arc's far end is recorded, not its midpoint, so a following
                        // curve that starts there is not repeated.
                        insertedPoints.Add(nexPointOnArc);
                    }
                    else if (!insertedPoints.Any(p => p.ArePointsEqual(curve.EndPoint(1), tolerance)))
                    {
                        operations.Add(this.InitPointOperation(this.CalculatePointByPlanesInUnits(doc, curve.EndPoint(1), x, y, z)));
                        insertedPoints.Add(curve.EndPoint(1));
                    }
                }

                // A closed loop returns to its first point to finish the contour.
                if (curves.IsClosedLoop(tolerance))
                {
                    operations.Add(this.InitPointOperation(this.CalculatePointByPlanesInUnits(doc, insertedPoints[0], x, y, z)));
                }
            }
            catch (Exception)
            {
            }

            return operations;
        }

        /// <summary>
        /// Measures a point from three planes and returns the result in millimetres at _rounding,
        /// not in model units; it feeds InitPointOperation and InitArcPointOperation, which copy it
        /// unchanged.
        /// </summary>
        private XYZ CalculatePointByPlanesInUnits(Document doc, XYZ point, Plane x, Plane y, Plane z)
        {
            XYZ recalculated = ModelParsingUtils.RecalculatePointByPlanes(point, x, y, z);

            return new XYZ(
                HelperUtils.ConvertToMillimetersWithRounding(recalculated.X, this._rounding),
                HelperUtils.ConvertToMillimetersWithRounding(recalculated.Y, this._rounding),
                HelperUtils.ConvertToMillimetersWithRounding(recalculated.Z, this._rounding));
        }

        /// <summary>
        /// Wraps already converted coordinates as a PP operation; callers add control index and
        /// depth afterwards.
        /// </summary>
        private ComponentOperation InitPointOperation(XYZ p)
        {
            return new ComponentOperation()
            {
                OperationType = ComponentOperationType.PP,

                lx = p.X,
                ly = p.Y,
                lz = p.Z,
            };
        }

        /// <summary>
        /// Wraps converted coordinates as a KB move, taking the radius and, when type is Invalid,
        /// the direction from arc: a sweep up to 180 degrees is clockwise and a larger one
        /// counter-clockwise.
        /// </summary>
        private ComponentOperation InitArcPointOperation(Arc arc, XYZ p, Document doc, WUPArcType type = WUPArcType.Invalid)
        {
            ComponentOperation operation = new ComponentOperation()
            {
                OperationType = ComponentOperationType.KB,

                lx = p.X,
                ly = p.Y,
                lz = p.Z,
            };

            if (type == WUPArcType.Invalid)
            {
                type = DoubleUtilities.IsLessOrEqual(CurveUtils.GetArcAngle(arc), Math.PI) ? WUPArcType.ClockWise : WUPArcType.CounterClockWise;
            }

            operation.R = HelperUtils.ConvertToMillimetersWithRounding(arc.Radius, this._rounding);
            operation.ArcType = type;

            return operation;
        }

        /// <summary>
        /// Saws a longitudinal cut along cI.SawLine as a PSGRef followed by path points, each with
        /// control index 211, the cut depth as a negative t and the cut angle as tilt. A straight
        /// saw line gives a point at its start and one at its end. An empty path or an exception
        /// returns an empty list, never null.
        /// </summary>
        private List<ComponentOperation> CreateLongitudinalSawing(IParsedHost cncFrame, Component co, IParsedElement parsedItem, LongitudinalSawingCut cI)
        {
            List<ComponentOperation> operations = new List<ComponentOperation>();

            try
            {
                // Only the reference side from this lookup is used, for the PSGRef.
                int referanceSide = Wup.DefineReferenceSide(null, cncFrame.Frame.GetFrameVectors(), cI.Position, parsedItem.BP, out Plane xP, out Plane yP);

                // Path points use the saw cut's own reference planes; the planes from the
                // reference side lookup are not used.
                List<ComponentOperation> points = this.CreatePathPoints(
                    parsedItem.Doc, new List<Curve>() { cI.SawLine }, cI.ReferenceSide_X, cI.ReferenceSide_Y, cI.CutPositionPlane);

                if (points.IsEmpty())
                {
                    return operations;
                }

                // Longitudinal sawing starts with a protected cutting area reference, unlike
                // housing and profile routing, which use counter cutting.
                operations.Add(this.CreateStartOperationRef(TrimmingOperationType.ProtectedCuttingArea, referanceSide));

                foreach (ComponentOperation po in points)
                {
                    po.ControlIndex = 211;
                    po.t = -HelperUtils.ConvertToMillimetersWithRounding(cI.Depth, this._rounding);
                    po.TiltAngle = HelperUtils.ConvertToDecimalDegreesWithRounding(cI.Angle, this._rounding);
                    operations.Add(po);
                }
            }
            catch (Exception)
            {
            }

            return operations;
        }
    }
}
