/*
 * Turns parsed Revit framing members and sheathing sheets into Component records for CNC export,
 * carrying names, marking labels, rounded sizes, corner points, types and machine operations. A
 * ComponentCreator is made through New with a document holder and can be given a
 * ComponentOperationsAnalyzer, which supplies the cut, marking, contour-point and arc operations.
 * CreateBeamComponent settles a member's type through an ordered series of checks. It then either
 * measures a member turned against the frame axes from its end cuts or swaps its dimensions, may
 * redraw nailers and sidings as point contours, and finally adds cut operations.
 * AnalyzeBeamComponentsForConnectionMarking runs over finished components and appends marking
 * operations to them, while CreateSheathing builds panel components on its own.
 */
using WelteRex.CncWood.ExporterConfiguration;
using WelteRex.CncWood.Service.CncDataFormat;
using WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed;
using WelteRex.CncWood.Utils;
using WelteRex.CollectionExtensions;
using WelteRex.Geometry;
using WelteRex.Geometry.Extensions;
using WelteRex.GeometryAnalyzer.Analyzers;
using WelteRex.GeometryAnalyzer.Enums;
using WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers;
using WelteRex.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes;
using WelteRex.GeometryAnalyzer.GeometryParsers.PartParsers;
using WelteRex.GeometryAnalyzer.Models;
using WelteRex.GeometryAnalyzer.Utils;
using WelteRex.GeometryAnalyzer.ValueObjects;
using WelteRex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;
using WelteRex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig;
using WelteRex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.Config;
using WelteRex.Revit.FramingExtensions4D.Classes.Profile;
using WelteRex.ElementExtentions.StorageClasses.CNC;
using WelteRex.ElementUtils;
using WelteRex.Utilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using WelteRex.ElementExtentions;
namespace WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.WupMachine
{
    /// <summary>
    /// The methods write no per-call state into the two fields, so one instance can create many
    /// members in sequence once it is configured.
    /// </summary>
    public class ComponentCreator
    {
        /// <summary>
        /// Document holder used only by CreateSheathing; beam components take their document from
        /// the member's own element instead.
        /// </summary>
        DocumentContainer _docH;
        /// <summary>
        /// Optional analyzer that produces machine operations. CreateBeamComponent skips cut
        /// operations when it is null, but the connection marking and PLx contour methods need it
        /// to be set.
        /// </summary>
        ComponentOperationsAnalyzer? _operationsAnalyzer;
        private ComponentCreator(DocumentContainer docH) { _docH = docH; }

        /// <summary>
        /// Construction goes through this factory; chain SetOperationsAnalyzer on the result before
        /// creating components that need operations.
        /// </summary>
        public static ComponentCreator New(DocumentContainer docH) { return new(docH); }
        /// <summary>
        /// Returns the same instance so the call can be chained after New; passing null clears an
        /// analyzer set earlier.
        /// </summary>
        public ComponentCreator SetOperationsAnalyzer(ComponentOperationsAnalyzer? analyzer) { _operationsAnalyzer = analyzer; return this; }

        /// <summary>
        /// Resolves the component type in a fixed order where later steps override earlier ones:
        /// the caller's type, the secondary framing override, the frame-derived type when the type
        /// is still UNDEFINED, pad conversion, direction corrections, then the plate-as-panel
        /// settings. Returns null only when a member turned against the frame fails
        /// AnalyzeBTComponent; any other exception reaches the caller through the rethrow.
        /// </summary>
        internal Component? CreateBeamComponent(IParsedHost cncFrame,
            IParsedFramingLayer layer,
            IParsedBeamWithCuts parsedBeam,
            ComponentType typeOfComponent,
            FrameAnalyzerConfiguration frameAnalyzerConfig)
        {
            try
            {
                Component co = new();
                co.Doc = parsedBeam.ParsedBeam.E.Document;
                // Default name from the member's CNC part name or id; it is replaced below when
                // the marking rules produce a non-blank name.
                co.Name = parsedBeam.ParsedBeam.BeamCNCPartNameOrId();
                co.CornerPoints = parsedBeam.ParsedBeam.CornerPoints;

                string prMarkName = "";
                // Plates are named by the plate rules and every other member by the stud rules.
                if (parsedBeam.ParsedBeam.E.IsPlateByContains())
                {
                    prMarkName = frameAnalyzerConfig.MarkingConfig.PlatesMarkingRules.GenerateElementName(parsedBeam.ParsedBeam.E);
                }
                else
                {
                    prMarkName = frameAnalyzerConfig.MarkingConfig.StudsMarkingRules.GenerateElementName(parsedBeam.ParsedBeam.E);
                }

                if (!string.IsNullOrWhiteSpace(prMarkName))
                {
                    co.Name = prMarkName;
                }

                string prLabel = "";

                // A label is generated only when the matching rule has MarkMembers set. A plate
                // whose plate rules do not mark members falls through to the stud branch, so its
                // label, side and offset then come from the stud rules if those mark members.
                if (parsedBeam.ParsedBeam.E.IsPlateByContains() && frameAnalyzerConfig.MarkingConfig.PlatesMarkingRules.CommonNamingRule.MarkMembers)
                {
                    prLabel = frameAnalyzerConfig.MarkingConfig.PlatesMarkingRules.GenerateMarkName(parsedBeam.ParsedBeam.E);

                    // Marking side maps to a reference side number: F1 to 1, F5 to 2, F3 to 4, and
                    // any other side to 3. For example, a rule with MarkingSide F3 gives
                    // AnnotationReferenceSide 4.
                    if (frameAnalyzerConfig.MarkingConfig.PlatesMarkingRules.CommonNamingRule.MarkingSide == LayoutMarkingSideEnum.F5 ||
                        frameAnalyzerConfig.MarkingConfig.PlatesMarkingRules.CommonNamingRule.MarkingSide == LayoutMarkingSideEnum.F3)
                    {
                        co.AnnotationReferenceSide = frameAnalyzerConfig.MarkingConfig.PlatesMarkingRules.CommonNamingRule.MarkingSide == LayoutMarkingSideEnum.F5 ? 2 : 4;
                    }
                    else
                    {
                        co.AnnotationReferenceSide = frameAnalyzerConfig.MarkingConfig.PlatesMarkingRules.CommonNamingRule.MarkingSide == LayoutMarkingSideEnum.F1 ? 1 : 3;
                    }

                    // Label text offset, converted with the same millimetre rounding used for
                    // every size in this method.
                    co.MarkingLabelOffset = HelperUtils.ConvertToMillimetersWithRounding(frameAnalyzerConfig.MarkingConfig.PlatesMarkingRules.MarkNamingRule.TextPositioningRule.TextPositionOffset, frameAnalyzerConfig.GetRoundingPrecision());
                }
                else if (frameAnalyzerConfig.MarkingConfig.StudsMarkingRules.CommonNamingRule.MarkMembers)
                {
                    prLabel = frameAnalyzerConfig.MarkingConfig.StudsMarkingRules.GenerateMarkName(parsedBeam.ParsedBeam.E);

                    // Same side mapping as for plates, read from the stud rules instead.
                    if (frameAnalyzerConfig.MarkingConfig.StudsMarkingRules.CommonNamingRule.MarkingSide == LayoutMarkingSideEnum.F5 ||
                        frameAnalyzerConfig.MarkingConfig.StudsMarkingRules.CommonNamingRule.MarkingSide == LayoutMarkingSideEnum.F3)
                    {
                        co.AnnotationReferenceSide = frameAnalyzerConfig.MarkingConfig.StudsMarkingRules.CommonNamingRule.MarkingSide == LayoutMarkingSideEnum.F5 ? 2 : 4;
                    }
                    else
                    {
                        co.AnnotationReferenceSide = frameAnalyzerConfig.MarkingConfig.StudsMarkingRules.CommonNamingRule.MarkingSide == LayoutMarkingSideEnum.F1 ? 1 : 3;
                    }

                    co.MarkingLabelOffset = HelperUtils.ConvertToMillimetersWithRounding(frameAnalyzerConfig.MarkingConfig.StudsMarkingRules.MarkNamingRule.TextPositioningRule.TextPositionOffset, frameAnalyzerConfig.GetRoundingPrecision());
                }

                // Stays empty when neither branch ran; AnnotationReferenceSide and
                // MarkingLabelOffset are then not set here.
                co.MarkingLabel = prLabel;

                // Length is taken from the member's solids, not from its location line.
                co.Length = HelperUtils.ConvertToMillimetersWithRounding(parsedBeam.ParsedBeam.L_by_Solids, frameAnalyzerConfig.GetRoundingPrecision());
                co.IsExteriorFromCore = layer.IsExteriorFromCore();
                co.TypeOfComponent = typeOfComponent;
                // Runs before the frame-derived fallback, so it can only change a nailer or siding
                // type that the caller supplied.
                AdjustComponentTypeIfNeeded(co, layer, frameAnalyzerConfig);
                // Type implied by the frame configuration and the member's orientation in the
                // frame. It is stored separately and also becomes the working type when the caller
                // passed UNDEFINED.
                co.TypeOfComponentByFrame = HelperUtils.DefineFinalComponentType(parsedBeam.ParsedBeam, layer.GetBeamComponentTypesByFrameConfig(parsedBeam.ParsedBeam.E), layer.GetFramesConfigType(), cncFrame.Frame.GetFrameVectors(), frameAnalyzerConfig.ExportConfig.FrameElementsConfig.ExportRotated90Clocwise);

                if (co.TypeOfComponent == ComponentType.UNDEFINED)
                {
                    co.TypeOfComponent = co.TypeOfComponentByFrame;
                }                
                
                // Pads are members that any of the layer's layers reports as a pad. A bottom pad
                // typed BottomPlate, or a top pad typed TopPlate, becomes a HorizontalStud unless
                // the pad settings ask for it as a horizontal panel. Errors in these checks are
                // ignored and leave the type as it was.
                if (layer.GetLayers().Any(l => l.MemberIsPad(parsedBeam.ParsedBeam.E)))
                {
                    try
                    {
                        if (layer.GetLayers().Any(l => l.MemberIsBottomPad(parsedBeam.ParsedBeam.E)) && co.TypeOfComponent == ComponentType.BottomPlate && frameAnalyzerConfig.AdvancedConfig.MainFrameConfig.PadsSettings.BottomPadsAs != BottomPadType.HorizontalPanel)
                        {
                            co.TypeOfComponent = ComponentType.HorizontalStud;                            
                        }
                        if (layer.GetLayers().Any(l => l.MemberIsTopPad(parsedBeam.ParsedBeam.E)) && co.TypeOfComponent == ComponentType.TopPlate && frameAnalyzerConfig.AdvancedConfig.MainFrameConfig.PadsSettings.TopPadsAs != TopPadType.HorizontalPanel)
                        {
                            co.TypeOfComponent = ComponentType.HorizontalStud;
                        }
                    }
                    catch { }
                }

                // A plate or horizontal stud whose location line matches the frame's BottomToTop
                // vector runs vertically, so it is retyped as a vertical stud.
                if (co.TypeOfComponent == ComponentType.BottomPlate || co.TypeOfComponent == ComponentType.TopPlate || co.TypeOfComponent == ComponentType.HorizontalStud)
                {
                    if (parsedBeam.ParsedBeam.LoctionLineDirection().IsAlmostEqualTo(cncFrame.Frame.GetFrameVectors().BottomToTop))
                    {
                        co.TypeOfComponent = ComponentType.VerticalStud;
                    }
                }

                // Runs after the check above; a member retyped there matches BottomToTop, so it
                // cannot match LeftToRight as well and is not turned back.
                if (co.TypeOfComponent == ComponentType.VerticalStud && parsedBeam.ParsedBeam.LoctionLineDirection().IsAlmostEqualTo(cncFrame.Frame.GetFrameVectors().LeftToRight))
                {
                    co.TypeOfComponent = ComponentType.HorizontalStud;
                }
                
                // Plates configured as vertical panels become VerticalPlate; otherwise the
                // assignment keeps the plate type unchanged.
                if (co.TypeOfComponent == ComponentType.BottomPlate)
                {
                    co.TypeOfComponent = frameAnalyzerConfig.AdvancedConfig.MainFrameConfig.PlatesSettings.PlatesTypes.BottomPlateAs == BottomPlateType.VerticalPanel ? ComponentType.VerticalPlate : ComponentType.BottomPlate; 
                }
                if (co.TypeOfComponent == ComponentType.TopPlate)
                {                    
                    co.TypeOfComponent = frameAnalyzerConfig.AdvancedConfig.MainFrameConfig.PlatesSettings.PlatesTypes.TopPlateAs == TopPlateType.VerticalPanel ? ComponentType.VerticalPlate : ComponentType.TopPlate;                   
                }

                // Horizontal siding whose back face is parallel to the frame normal has width and
                // height taken the other way round from all other members.
                if (co.TypeOfComponent == ComponentType.HorizontalSiding && parsedBeam.ParsedBeam.BP.Back.Normal.IsVectorsEqualAnySide(cncFrame.Frame.GetFrameVectors().Normal))
                {
                    co.Width = HelperUtils.ConvertToMillimetersWithRounding(parsedBeam.ParsedBeam.H_by_Solids, frameAnalyzerConfig.GetRoundingPrecision());
                    co.Height = HelperUtils.ConvertToMillimetersWithRounding(parsedBeam.ParsedBeam.W_by_Solids, frameAnalyzerConfig.GetRoundingPrecision());
                }
                else
                {
                    co.Width = HelperUtils.ConvertToMillimetersWithRounding(parsedBeam.ParsedBeam.W_by_Solids, frameAnalyzerConfig.GetRoundingPrecision());
                    co.Height = HelperUtils.ConvertToMillimetersWithRounding(parsedBeam.ParsedBeam.H_by_Solids, frameAnalyzerConfig.GetRoundingPrecision());
                }

                // Passed to the operations analyzer below so it knows whether width and height
                // were exchanged for this member.
                bool swapDimmsApplied = false;

                // When the frame host is a view or a family instance, both the end-cut analysis
                // and the dimension swap are skipped.
                if (cncFrame.Frame.GetHostElement() is not View && cncFrame.Frame.GetHostElement() is not FamilyInstance)
                {
                    // A member whose left face is parallel to neither frame axis gets its size,
                    // type and outline from its end cuts. If that analysis fails, the whole member
                    // is dropped by returning null.
                    if (CheckForBTComponent(parsedBeam, cncFrame.Frame.GetFrameVectors()))
                    {
                        if (!AnalyzeBTComponent(co, parsedBeam, cncFrame.BP, cncFrame.Frame.GetFrameVectors(), frameAnalyzerConfig.GetRoundingPrecision()))
                        {
                            return null;
                        }
                    }
                    else
                    {
                        swapDimmsApplied = co.SwapDimmensionsIfNeeded(cncFrame.BP, parsedBeam.ParsedBeam);
                    }
                }

                // Set before the PLx step, which reads the parsed beam back from the component.
                co.ParsedBeamI = parsedBeam;

                // Only nailers and sidings are rebuilt as point contours, and only when additional
                // layers are exported as PLx.
                if (frameAnalyzerConfig.ExportConfig.FrameElementsConfig.ExportAdditionalLayersAs == AdditionalLayersType.PLx)
                {
                    if (co.TypeOfComponent == ComponentType.HorizontalNailer || co.TypeOfComponent == ComponentType.VerticalNailer ||
                        co.TypeOfComponent == ComponentType.HorizontalSiding || co.TypeOfComponent == ComponentType.VerticalSiding)
                    {
                        ConstructBeamAsPLxWithContourPoints(frameAnalyzerConfig, co, layer, cncFrame.BP, cncFrame.Frame.GetFrameVectors());
                    }
                }

                // Cuts are sorted by distance from the first end and written back to the input, so
                // the caller's parsed beam keeps the sorted order. The analyzer's operations
                // replace co.Operations only when some are returned, and doing so also replaces
                // any contour operations added by the PLx step; with no analyzer set, ops is null
                // and nothing changes.
                if (!parsedBeam.Cuts.IsNullOrEmptyIList())
                {
                    parsedBeam.Cuts = parsedBeam.Cuts.OrderBy(x => x.DistanceFromStart1).ToList();
                    List<ComponentOperation>? ops = _operationsAnalyzer?.Analyze(co, parsedBeam.ParsedBeam, parsedBeam.Cuts, cncFrame, layer, swapDimmsApplied, frameAnalyzerConfig);
                    if (!ops.IsNullOrEmptyIList())
                    {
                        co.Operations = ops;
                    }
                }

                return co;
            }
            catch
            {
                // Passed on, so that a frame is not exported without the member or its cuts.
                throw;
            }
        }
        /// <summary>
        /// Applies the secondary framing override. When the layer is secondary framing and the
        /// configuration for its layer index asks for vertical nailers, horizontal nailers and
        /// sidings become HorizontalStud and vertical ones become VerticalStud. Any exception
        /// leaves the type unchanged.
        /// </summary>
        private void AdjustComponentTypeIfNeeded(Component c, IParsedFramingLayer layer, FrameAnalyzerConfiguration frameAnalyzerConfig)
        {
            try
            {
                if (layer.GetFramesConfigType() == ConfigurationType.SECONDARYFRAMING)
                {
                    List<SecondaryFrameConfiguration>? configurations = frameAnalyzerConfig.AdvancedConfig?.SecondaryFramingConfig?.Configurations;
                    if (configurations.IsNotEmpty())
                    {
                        // Layers beyond the last configuration reuse the last one; with three
                        // configurations, index 5 becomes 2.
                        int layerIndex = layer.GetLayerIndexByTypeFromCore();
                        if (layerIndex > configurations.Count - 1)
                        {
                            layerIndex = configurations.Count - 1;
                        }
                        if (configurations[layerIndex].SecondaryFrameElementsAs == SecondaryFramingElementsType.VerticalNailer)
                        {
                            switch (c.TypeOfComponent)
                            {
                                case ComponentType.HorizontalNailer:
                                case ComponentType.HorizontalSiding:
                                    c.TypeOfComponent = ComponentType.HorizontalStud;
                                    break;
                                case ComponentType.VerticalNailer:
                                case ComponentType.VerticalSiding:
                                    c.TypeOfComponent = ComponentType.VerticalStud;
                                    break;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Returns true when the member's left face normal is parallel to neither LeftToRight nor
        /// BottomToTop within 0.0001, that is, when the member is turned against both frame axes. A
        /// stud whose left face lies along LeftToRight gives false.
        /// </summary>
        private bool CheckForBTComponent(IParsedBeamWithCuts parsedBeam, FrameVectors frameVectors)
        {
            bool left = parsedBeam.ParsedBeam.BP.Left.Normal.IsVectorsEqualAnySideByPointCompare(frameVectors.LeftToRight, 0.0001);
            bool bottomTop = parsedBeam.ParsedBeam.BP.Left.Normal.IsVectorsEqualAnySideByPointCompare(frameVectors.BottomToTop, 0.0001);

            if (!left && !bottomTop)
            {
                return true;
            }
            return false;
        }
        private bool CheckForBTComponent111(IParsedBeamWithCuts parsefBeam, FrameVectors frameVectors)
        {
            if (((((IParsedElement)parsefBeam.ParsedBeam).BP.Front.Normal.IsTwoPointsEqualByDoubleComparison(frameVectors.Normal, 0.0001) ||
                ((IParsedElement)parsefBeam.ParsedBeam).BP.Back.Normal.IsTwoPointsEqualByDoubleComparison(frameVectors.Normal, 0.0001) ||
               ((IParsedElement)parsefBeam.ParsedBeam).BF.FrontFaces.All(ff => ff.N.IsTwoPointsEqualByDoubleComparison(frameVectors.Normal, 0.0001)) ||
               ((IParsedElement)parsefBeam.ParsedBeam).BF.BackFaces.All(ff => ((FaceInfo)ff).N.IsTwoPointsEqualByDoubleComparison(frameVectors.Normal, 0.0001)))
               && parsefBeam.Cuts.FindAll(x => x.Type == CutType.MachineOperation && !Math.Abs(((MachineOperation)x).Angle).IsDoublesEqual(Math.PI / 2)).Count > 0)
               ||
               ((((IParsedElement)parsefBeam.ParsedBeam).BP.Top.Normal.IsTwoPointsEqualByDoubleComparison(frameVectors.Normal, 0.0001) ||
                ((IParsedElement)parsefBeam.ParsedBeam).BP.Bottom.Normal.IsTwoPointsEqualByDoubleComparison(frameVectors.Normal, 0.0001) ||
               ((IParsedElement)parsefBeam.ParsedBeam).BF.TopFaces.All(ff => ((FaceInfo)ff).N.IsTwoPointsEqualByDoubleComparison(frameVectors.Normal, 0.0001)) ||
               ((IParsedElement)parsefBeam.ParsedBeam).BF.BottomFaces.All(ff => ((FaceInfo)ff).N.IsTwoPointsEqualByDoubleComparison(frameVectors.Normal, 0.0001)))
               && parsefBeam.Cuts.FindAll(x => x.Type == CutType.MachineOperation && !Math.Abs(((MachineOperation)x).Bevel).IsDoublesEqual(Math.PI / 2)).Count > 0))
            {
                if (((IParsedElement)parsefBeam.ParsedBeam).BP.Left.Normal.IsVectorsEqualAnySide(frameVectors.LeftToRight) ||
                    ((IParsedElement)parsefBeam.ParsedBeam).BP.Left.Normal.IsVectorsEqualAnySide(frameVectors.BottomToTop))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else if (!((IParsedElement)parsefBeam.ParsedBeam).BP.Left.Normal.IsVectorsEqualAnySide(frameVectors.LeftToRight) &&
                !((IParsedElement)parsefBeam.ParsedBeam).BP.Left.Normal.IsVectorsEqualAnySide(frameVectors.BottomToTop))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Measures a member turned against the frame axes from its end cuts. It finds the bounding
        /// plane facing along the frame normal and the opposite one, takes width across the two
        /// cross planes and height between the facing pair, groups each end's machine operations,
        /// and builds six-point outlines from the cut planes. It returns false when a plane is
        /// missing, an end has three or more groups, or any step throws, and width and height may
        /// already have been written by then.
        /// </summary>
        private bool AnalyzeBTComponent(Component co, IParsedBeamWithCuts parsedBeam, BoundingPlanes bp, FrameVectors frameVectors, int rounding)
        {
            try
            {
                List<MachineOperation> end1Operations = new();
                List<MachineOperation> end2Operations = new();

                // Only machine operations at END1 and END2 take part; other cut types are ignored
                // here.
                List<ICut> end1Cuts = parsedBeam.Cuts.FindAll(x => x.Type == CutType.MachineOperation && ((MachineOperation)x).Position == CutPosition.END1);
                if (!end1Cuts.IsNullOrEmptyIList())
                {
                    end1Operations = end1Cuts.Cast<MachineOperation>().ToList();
                }

                List<ICut> end2Cuts = parsedBeam.Cuts.FindAll(x => x.Type == CutType.MachineOperation && ((MachineOperation)x).Position == CutPosition.END2);
                if (!end2Cuts.IsNullOrEmptyIList())
                {
                    end2Operations = end2Cuts.Cast<MachineOperation>().ToList();
                }

                XYZ normal = frameVectors.Normal;

                CutPosition pos = CutPosition.NONE;
                // Without a bounding plane along the frame normal, the face along it is looked up
                // among the solid faces and mapped back to a bounding plane by its position. If
                // both fail, the bounding plane closest in angle to the frame normal is used
                // instead. The later dereference of p assumes one of these steps succeeded, and
                // any exception goes to the catch and returns false.
                Plane? p = parsedBeam.ParsedBeam.BP.FindPlaneByNormal(normal, ref pos);
                if (p == null)
                {
                    p = parsedBeam.ParsedBeam.BF.FindPlaneByNormal(normal, ref pos);
                    if (p != null)
                    {
                        p = parsedBeam.ParsedBeam.BP.GetBoundingPlaneByPosition(pos);
                    }
                    if (p == null)
                    {
                        p = parsedBeam.ParsedBeam.BP.FindPlaneBySmallestAngleToDir(normal);
                        p = parsedBeam.ParsedBeam.BP.FindPlaneByNormal(p.Normal, ref pos);
                    }
                }

                CutPosition posPopp = CutPosition.NONE;
                // Opposite plane, found by the reversed normal of p, with the same solid-face
                // fallback that p uses.
                Plane? popp = parsedBeam.ParsedBeam.BP.FindPlaneByNormal(p.Normal.Negate(), ref posPopp);
                if (popp == null && p != null)
                {
                    popp = parsedBeam.ParsedBeam.BF.FindPlaneByNormal(normal.Negate(), ref posPopp);
                    if (popp != null)
                    {
                        popp = parsedBeam.ParsedBeam.BP.GetBoundingPlaneByPosition(posPopp);
                    }
                }

                Plane? cm3_plane = null;
                Plane? cm4_plane = null;
                // Cross planes for the position of p; both must exist before anything is measured.
                parsedBeam.ParsedBeam.BP.GetCrossMessPlanes(pos, ref cm3_plane, ref cm4_plane);

                if (p != null && cm3_plane != null && cm4_plane != null)
                {
                    // Width is the distance between the projections of the solids' start point
                    // onto the two cross planes, and height is the same distance between p and its
                    // opposite plane.
                    co.Width = cm3_plane.PointProjectionOnPlane(parsedBeam.ParsedBeam.Start_P_by_Solids()).DistanceTo(cm4_plane.PointProjectionOnPlane(parsedBeam.ParsedBeam.Start_P_by_Solids()));
                    co.Width = HelperUtils.ConvertToMillimetersWithRounding(co.Width, rounding);

                    co.Height = p.PointProjectionOnPlane(parsedBeam.ParsedBeam.Start_P_by_Solids()).DistanceTo(popp.PointProjectionOnPlane(parsedBeam.ParsedBeam.Start_P_by_Solids()));
                    co.Height = HelperUtils.ConvertToMillimetersWithRounding(co.Height, rounding);

                    Dictionary<double, List<MachineOperation>> end1CutGroups;
                    // At ANGLE_8 and ANGLE_4 positions the end operations are grouped by Angle,
                    // and at every other position by Bevel.
                    if (pos != CutPosition.ANGLE_8 &&
                        pos != CutPosition.ANGLE_4)
                    {
                        end1CutGroups = MachineOperation.GroupEndCutsByBevel(end1Operations);
                    }
                    else
                    {
                        end1CutGroups = MachineOperation.GroupEndCutsByAngle(end1Operations);
                    }

                    Dictionary<double, List<MachineOperation>> end2CutGroups;
                    if (pos != CutPosition.ANGLE_8 &&
                        pos != CutPosition.ANGLE_4)
                    {
                        end2CutGroups = MachineOperation.GroupEndCutsByBevel(end2Operations);
                    }
                    else
                    {
                        end2CutGroups = MachineOperation.GroupEndCutsByAngle(end2Operations);
                    }

                    // Only ends with fewer than three groups are handled. Two groups at either end
                    // make a HorizontalBT, otherwise VerticalBT, and nailers and sidings keep
                    // their type. An end without machine operations has no group, so
                    // GetEndCutPointsForBT throws and the method returns false.
                    if (end1CutGroups.Count < 3 && end2CutGroups.Count < 3)
                    {
                        if (!co.TypeOfComponent.IsNailer() && !co.TypeOfComponent.IsSiding())
                        {
                            co.TypeOfComponent = end1CutGroups.Count == 2 || end2CutGroups.Count == 2 ? ComponentType.HorizontalBT : ComponentType.VerticalBT;
                        }

                        XYZ p1PSeckelar, p2PSeckelar, centerS;
                        // End 1 points use the location direction and end 2 its reverse; both
                        // pairs are then ordered by centroid with the same forward direction, so
                        // left and right match across the two ends.
                        GetEndCutPointsForBT(parsedBeam.ParsedBeam.E.Document, parsedBeam.ParsedBeam.LoctionLineDirection(), p, cm3_plane, cm4_plane, end1CutGroups, out p1PSeckelar, out p2PSeckelar, out centerS);
                        List<XYZ> rightSideSeckelar = new() { p1PSeckelar, p2PSeckelar };
                        rightSideSeckelar = PointUtils.OrderPointsByCentroid(rightSideSeckelar, p.Normal, parsedBeam.ParsedBeam.LoctionLineDirection());
                        p1PSeckelar = rightSideSeckelar.FirstOrDefault();
                        p2PSeckelar = rightSideSeckelar.LastOrDefault();

                        XYZ p1PSeckelarLc, p2PSeckelarLc, centerSLc;
                        GetEndCutPointsForBT(parsedBeam.ParsedBeam.E.Document, parsedBeam.ParsedBeam.LoctionLineDirection().Negate(), p, cm3_plane, cm4_plane, end2CutGroups, out p1PSeckelarLc, out p2PSeckelarLc, out centerSLc);
                        List<XYZ> rightSideSeckelarLc = new() { p1PSeckelarLc, p2PSeckelarLc };
                        rightSideSeckelarLc = PointUtils.OrderPointsByCentroid(rightSideSeckelarLc, p.Normal, parsedBeam.ParsedBeam.LoctionLineDirection());
                        p1PSeckelarLc = rightSideSeckelarLc.FirstOrDefault();
                        p2PSeckelarLc = rightSideSeckelarLc.LastOrDefault();

                        // Every outline point is projected onto the plane opposite p before it is
                        // stored.
                        p2PSeckelar = popp.PointProjectionOnPlane(p2PSeckelar);
                        p1PSeckelar = popp.PointProjectionOnPlane(p1PSeckelar);
                        
                        centerS = popp.PointProjectionOnPlane(centerS);
                        
                        p2PSeckelarLc = popp.PointProjectionOnPlane(p2PSeckelarLc);
                        p1PSeckelarLc = popp.PointProjectionOnPlane(p1PSeckelarLc);
                        centerSLc = popp.PointProjectionOnPlane(centerSLc);
                          
                        // The second point of each ordered pair becomes the left corner and the
                        // first the right corner; end 1 fills the bottom corners and end 2 the top
                        // corners.
                        co.CornerPoints.BLP = p2PSeckelar;
                        co.CornerPoints.BRP = p1PSeckelar;
                        co.CornerPoints.BCP = centerS;

                        co.CornerPoints.TLP = p2PSeckelarLc;
                        co.CornerPoints.TRP = p1PSeckelarLc;
                        co.CornerPoints.TCP = centerSLc;

                        // The same points expressed against the frame's left, bottom and back
                        // planes.
                        co.CornerPoints.BottomLeft = p2PSeckelar.RecalculatePointByPlanes(bp.Left, bp.Bottom, bp.Back, false);
                        co.CornerPoints.BottomCenter = centerS.RecalculatePointByPlanes(bp.Left, bp.Bottom, bp.Back, false);
                        co.CornerPoints.BottomRight = p1PSeckelar.RecalculatePointByPlanes(bp.Left, bp.Bottom, bp.Back, false);

                        co.CornerPoints.TopLeft = p2PSeckelarLc.RecalculatePointByPlanes(bp.Left, bp.Bottom, bp.Back, false);
                        co.CornerPoints.TopCenter = centerSLc.RecalculatePointByPlanes(bp.Left, bp.Bottom, bp.Back, false);
                        co.CornerPoints.TopRight = p1PSeckelarLc.RecalculatePointByPlanes(bp.Left, bp.Bottom, bp.Back, false);

                        // Both outlines list their points in the same order: bottom left, bottom
                        // centre, bottom right, then top right, top centre and top left.
                        co.PolygonPoints = new List<XYZ> { co.CornerPoints.BLP, co.CornerPoints.BCP, co.CornerPoints.BRP, co.CornerPoints.TRP, co.CornerPoints.TCP, co.CornerPoints.TLP };
                        co.PolygonPointsCalulated = new List<XYZ> { co.CornerPoints.BottomLeft, co.CornerPoints.BottomCenter, co.CornerPoints.BottomRight, co.CornerPoints.TopRight, co.CornerPoints.TopCenter, co.CornerPoints.TopLeft };
                        return true;
                    }
                }
            }
            catch
            {

            }
            return false;
        }

        /// <summary>
        /// Adds marking operations for connections drawn on each member. Components without a
        /// parsed beam or without markings are passed over. New operations are sorted by lx and
        /// appended after the existing ones, so this runs once the components and their cut
        /// operations are built.
        /// </summary>
        internal void AnalyzeBeamComponentsForConnectionMarking(BoundingPlanes frameBP, FrameVectors frameVectors, List<Component>? components, MarkingConfigVM markingConfig, int markingControlCode, int rounding)
        {
            if (!components.IsNullOrEmptyIList())
            {
                for (int i = 0; i < components.Count; i++)
                {
                    Component co = components[i];
                    List<ComponentOperation> copsXList = new();
                    if (co.ParsedBeamI != null && !co.ParsedBeamI.ParsedBeam.BeamMarkings().IsNullOrEmptyIList())
                    {
                        BoundingPlanes tpBP = co.ParsedBeamI.ParsedBeam.BP;
                        BoundingFaces tpBF = co.ParsedBeamI.ParsedBeam.BF;

                        foreach (MarkingInfo mi in co.ParsedBeamI.ParsedBeam.BeamMarkings())
                        {
                            // A marking is processed when the plate rules print member positions,
                            // or when the stud rules print them and either the marked member
                            // counts as a stud or has no usage, or the mark is an END1 connection.
                            // Because && binds tighter than ||, the plate setting alone is enough.
                            if ((TotalFrameHelperUtils.IsStudByContainsOrEmptyUsage(mi.Beam?.E) || mi.MarkType == MarkingInfoType.BEAM_END1_CONNECTION) && markingConfig.StudsMarkingRules.CommonNamingRule.PrintMembersPositions ||
                            markingConfig.PlatesMarkingRules.CommonNamingRule.PrintMembersPositions)
                            {
                                // The marking goes on when there is no face at its position, when
                                // it lacks either centre curve, or when either centre curve lies
                                // on one of those faces within 0.0001. It is skipped only when
                                // both centre curves miss every face at its position.
                                List<FaceInfo> facesbyPosition = tpBF.GetFacesByPosition(mi.Position);
                                if (facesbyPosition.IsNullOrEmptyIList() ||
                                    mi.CenterCurvePerpedicularToLc == null || mi.CenterParallelCurve == null ||
                                    facesbyPosition.Any(f => FaceUtils.IsOnFace(f.F, mi.CenterCurvePerpedicularToLc, 0.0001)) ||
                                    facesbyPosition.Any(f => FaceUtils.IsOnFace(f.F, mi.CenterParallelCurve, 0.0001)))
                                {
                                    // A reference side of -1 means no side was found, and the
                                    // marking is then skipped; the same happens when either
                                    // reference plane is missing or the mark has no perpendicular
                                    // curves.
                                    int referenceSide = Wup.DefineReferenceSide(frameBP, frameVectors, mi.Position, tpBP, out Plane? referencePlane1, out Plane? referencePlane2);
                                    if (referenceSide != -1 && referencePlane1 != null && referencePlane2 != null && !mi.PerpedicularCurvesToLc.IsNullOrEmptyIList())
                                    {
                                        // The member's plane facing opposite the first reference
                                        // plane, passed as the vertical plane of the operation.
                                        Plane? vertPlane = tpBP.FindPlaneByNormal(referencePlane1.Normal.Negate(), false);
                                        if (vertPlane != null)
                                        {
                                            // When the mark has exactly two full-width
                                            // perpendicular curves, they are used instead of the
                                            // ordinary perpendicular curves.
                                            List<ComponentOperation>? copsx = _operationsAnalyzer.CreateMPL(co.ParsedBeamI.ParsedBeam.E.Document, referencePlane1, vertPlane, referencePlane2, referenceSide, mi.PerpedicularCurvesToLcFullWidth?.Count == 2 ? mi.PerpedicularCurvesToLcFullWidth : mi.PerpedicularCurvesToLc, rounding, markingControlCode);
                                            if (!copsx.IsNullOrEmptyIList())
                                            {
                                                copsXList.AddRange(copsx);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (!copsXList.IsNullOrEmptyIList())
                    {
                        copsXList = copsXList.OrderBy(x => x.lx).ToList();
                        co.Operations.AddRange(copsXList);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the outline points at one end from its cut groups. With one group, the first cut's
        /// main face meets the two cross planes in two lines, each line meets planeForPoints in a
        /// side point, and the centre is their midpoint. With two groups, the centre moves to where
        /// the two cut faces meet planeForPoints, and each side point becomes the last of its
        /// first-cut and second-cut points after sorting along locDir.
        /// </summary>
        private void GetEndCutPointsForBT(Document? doc, XYZ locDir, Plane planeForPoints, Plane p1, Plane p2, Dictionary<double, List<MachineOperation>> groupedCutsByAngle, out XYZ p1PS, out XYZ p2PS, out XYZ centerS)
        {
            // Only the first operation of each group supplies its plane, and groups are taken in
            // the dictionary's enumeration order.
            Line line1 = (Line)IntersectionUtils.PlanePlaneIntersection(groupedCutsByAngle.ElementAt(0).Value[0].MainFacePlane, p1);
            Line line2 = (Line)IntersectionUtils.PlanePlaneIntersection(groupedCutsByAngle.ElementAt(0).Value[0].MainFacePlane, p2);
            p1PS = IntersectionUtils.CurvePlaneIntersection(line1, planeForPoints, true);
            p2PS = IntersectionUtils.CurvePlaneIntersection(line2, planeForPoints, true);
            centerS = p1PS.GetMiddlePoint(p2PS);

            if (groupedCutsByAngle.Count == 2)
            {
                Line line1exc = (Line)IntersectionUtils.PlanePlaneIntersection(groupedCutsByAngle.ElementAt(0).Value[0].MainFacePlane, groupedCutsByAngle.ElementAt(1).Value[0].MainFacePlane);
                centerS = IntersectionUtils.CurvePlaneIntersection(line1exc, planeForPoints, true);
                Line line2exc = (Line)IntersectionUtils.PlanePlaneIntersection(groupedCutsByAngle.ElementAt(1).Value[0].MainFacePlane, p1);
                Line line3exc = (Line)IntersectionUtils.PlanePlaneIntersection(groupedCutsByAngle.ElementAt(1).Value[0].MainFacePlane, p2);
                
                XYZ centerE = IntersectionUtils.CurvePlaneIntersection(line2exc, planeForPoints, true);
                XYZ centerLE = IntersectionUtils.CurvePlaneIntersection(line3exc, planeForPoints, true);

                List<XYZ> rightSideSeckelarFirst = new() { p1PS, centerE };
                rightSideSeckelarFirst = PointUtils.SortPointsInDirection(rightSideSeckelarFirst, locDir);
                p1PS = rightSideSeckelarFirst.Last();
                
                List<XYZ> rightSideSeckelarSecond = new() { p2PS, centerLE };
                rightSideSeckelarSecond = PointUtils.SortPointsInDirection(rightSideSeckelarSecond, locDir);
                p2PS = rightSideSeckelarSecond.Last();
            }
        }
        /// <summary>
        /// Rebuilds a nailer or siding as a flat contour on the layer plane PI. It takes the
        /// corners where the member's frame-aligned bounding planes cross PI, keeps the old Z
        /// values, and recomputes length and width. When the member is turned against the frame or
        /// its outline is not a rectangle, it also writes a point operation per contour vertex plus
        /// arc operations. Any exception is swallowed, leaving the component as far as it got.
        /// </summary>
        private void ConstructBeamAsPLxWithContourPoints(FrameAnalyzerConfiguration frameAnalyzerConfig, Component co, IParsedFramingLayer layer, BoundingPlanes bp, FrameVectors frameVectors)
        {
            try
            {
                IParsedBeamWithCuts pbwc = co.ParsedBeamI;
                Document? doc = pbwc.ParsedBeam.Doc;
                // Bounding planes aligned with the frame vectors, so the corners found below
                // follow the frame's orientation rather than the member's own.
                BoundingPlanes beamBP = BoundingPlanesUtils.CreateBoundingPlanes(pbwc.ParsedBeam.CornerPoints.AllPoints, frameVectors);
                Plane beamBPFront = layer.PI;
                // Faces on the member's side that faces the same way as PI; if the lookup returns
                // null, the component is left unchanged.
                List<FaceInfo>? facesbyPosition = pbwc.ParsedBeam.BF.GetFacesByPosition(pbwc.ParsedBeam.BP.FindPositionByNormal(beamBPFront.Normal));

                if (facesbyPosition != null)
                {
                    // Needs at least four corners, read as bottom left, top left, top right and
                    // bottom right; fewer make the indexing throw into the catch.
                    List<XYZ> cornerPoints = beamBP.GetCornerPointsOfPlanesIntersectingPlane(beamBPFront);
                    beamBP.BLP = cornerPoints[0];
                    beamBP.TLP = cornerPoints[1];
                    beamBP.TRP = cornerPoints[2];
                    beamBP.BRP = cornerPoints[3];

                    BoundaryPointsByFrame bpf = new();
                    bpf.BLP = beamBP.BLP;
                    bpf.TLP = beamBP.TLP;
                    bpf.TRP = beamBP.TRP;
                    bpf.BRP = beamBP.BRP;

                    // Centre points are the midpoints of the bottom and top edges.
                    bpf.BCP = bpf.BLP.GetMiddlePoint(bpf.BRP);
                    bpf.TCP = bpf.TLP.GetMiddlePoint(bpf.TRP);

                    bpf.BLPbyFrameBP = bpf.BLP.RecalculatePointByPlanes(bp.Left, bp.Bottom, bp.Back, false);
                    bpf.BRPbyFrameBP = bpf.BRP.RecalculatePointByPlanes(bp.Left, bp.Bottom, bp.Back, false);
                    bpf.BCPbyFrameBP = bpf.BCP.RecalculatePointByPlanes(bp.Left, bp.Bottom, bp.Back, false);
                    bpf.TLPbyFrameBP = bpf.TLP.RecalculatePointByPlanes(bp.Left, bp.Bottom, bp.Back, false);
                    bpf.TRPbyFrameBP = bpf.TRP.RecalculatePointByPlanes(bp.Left, bp.Bottom, bp.Back, false);
                    bpf.TCPbyFrameBP = bpf.TCP.RecalculatePointByPlanes(bp.Left, bp.Bottom, bp.Back, false);
                    
                    // X and Y come from the new corners, but Z is copied from the component's
                    // existing corner points, so the previous Z level is kept.
                    bpf.BLP = new XYZ(bpf.BLP.X, bpf.BLP.Y, co.CornerPoints.BLP.Z);
                    bpf.TLP = new XYZ(bpf.TLP.X, bpf.TLP.Y, co.CornerPoints.TLP.Z);
                    bpf.TRP = new XYZ(bpf.TRP.X, bpf.TRP.Y, co.CornerPoints.TRP.Z);
                    bpf.BRP = new XYZ(bpf.BRP.X, bpf.BRP.Y, co.CornerPoints.BRP.Z);
                    bpf.BCP = new XYZ(bpf.BCP.X, bpf.BCP.Y, co.CornerPoints.BRP.Z);
                    bpf.TCP = new XYZ(bpf.TCP.X, bpf.TCP.Y, co.CornerPoints.TRP.Z);

                    bpf.BLPbyFrameBP = new XYZ(bpf.BLPbyFrameBP.X, bpf.BLPbyFrameBP.Y, co.CornerPoints.BLPbyFrameBP.Z);
                    bpf.BRPbyFrameBP = new XYZ(bpf.BRPbyFrameBP.X, bpf.BRPbyFrameBP.Y, co.CornerPoints.BRPbyFrameBP.Z);
                    bpf.BCPbyFrameBP = new XYZ(bpf.BCPbyFrameBP.X, bpf.BCPbyFrameBP.Y, co.CornerPoints.BCPbyFrameBP.Z);
                    bpf.TLPbyFrameBP = new XYZ(bpf.TLPbyFrameBP.X, bpf.TLPbyFrameBP.Y, co.CornerPoints.TLPbyFrameBP.Z);
                    bpf.TRPbyFrameBP = new XYZ(bpf.TRPbyFrameBP.X, bpf.TRPbyFrameBP.Y, co.CornerPoints.TRPbyFrameBP.Z);
                    bpf.TCPbyFrameBP = new XYZ(bpf.TCPbyFrameBP.X, bpf.TCPbyFrameBP.Y, co.CornerPoints.TCPbyFrameBP.Z);

                    co.CornerPoints = bpf;
                                                           
                    // Length runs along the bottom edge and width up the left edge of the new
                    // corners, replacing the values taken from the solids.
                    co.Length = HelperUtils.ConvertToMillimetersWithRounding(bpf.BLP.DistanceTo(bpf.BRP), frameAnalyzerConfig.GetRoundingPrecision());
                    co.Width = HelperUtils.ConvertToMillimetersWithRounding(bpf.BLP.DistanceTo(bpf.TLP), frameAnalyzerConfig.GetRoundingPrecision());

                    List<Curve> curves = new();
                    facesbyPosition.ForEach(fi =>
                    {
                        curves.AddRange(fi.EdgesAllAsCurves.ToList());
                    });
                    
                    // Outline of the matching faces' edges in the PI plane, built with a
                    // frame-derived vector and a 0.0001 tolerance, then passed through
                    // MakeCurvesContiguous before it is walked.
                    ProfileByVectors? exteriorProfileUnrotated = ProfileByVectorsAnalyzer.GetProfileByVectors(curves, beamBPFront, frameVectors.GetPV(beamBPFront.Normal), true, null, false, 0.0001, true);
                    if (exteriorProfileUnrotated != null)
                    {
                        ProfileByVectorsAnalyzer.MakeCurvesContiguous(exteriorProfileUnrotated);

                        // Contour operations are written if the right face is parallel to neither
                        // frame axis, or if the loop is not rectangular; a rectangular member
                        // aligned with the frame keeps only its new corner data.
                        if (!VectorExtentions.AreEqualInAnyDirection(pbwc.ParsedBeam.BP.Right.Normal, frameVectors.LeftToRight, 0.0001) &&
                            !VectorExtentions.AreEqualInAnyDirection(pbwc.ParsedBeam.BP.Right.Normal, frameVectors.BottomToTop, 0.0001) ||
                            !CurveUtils.IsRectangular(exteriorProfileUnrotated.ContourLoop))
                        {
                            double thick = layer.GetThickness();
                            // Fixed control code shared by every operation of this contour.
                            int controlCode = 30;
                            // flip is 1 only when the layer exports flipped and the member is not
                            // exterior from core, and -1 otherwise. startDirection is -1 for
                            // exterior members and 1 for others, and is negated again on flipped
                            // layers; an interior member on a flipped layer gets flip 1 and
                            // startDirection -1.
                            int flip = (layer.ExportFlipped && !co.IsExteriorFromCore == true) ? 1 : -1;
                            int startDirection = co.IsExteriorFromCore == true ? -1 : 1;

                            if (layer.ExportFlipped)
                            {
                                startDirection = startDirection * -1;
                            }

                            bool isClosed = exteriorProfileUnrotated.ContourLoop.CheckIfLoopIsClosed(null);
                            List<XYZ> insertedPoints = new();
                            // One tilt value, derived from π, used for every contour operation.
                            double tiltAngle = HelperUtils.ConvertToDecimalDegreesWithRounding(Math.PI, frameAnalyzerConfig.GetRoundingPrecision());

                            if (co.Operations == null)
                            {
                                co.Operations = new List<ComponentOperation>();
                            }

                            // Each point is written once, checked within 0.0001 against points
                            // already written. An arc adds an arc operation through one of its
                            // points that differs from the last inserted point, and its end point
                            // is not written separately, so the next curve's start supplies it.
                            // For a closed triangle of lines A-B, B-C and C-A, the operations are
                            // A, B, C, then A again from the closing step.
                            foreach (Curve c in exteriorProfileUnrotated.ContourLoop)
                            {
                                if (!insertedPoints.Any(x => x.IsTwoPointsEqualByDoubleComparison(c.GetEndPoint(0), 0.0001)))
                                {
                                    co.Operations.Add(_operationsAnalyzer.CalculatePPOperationForPoint(doc, bp, c.GetEndPoint(0), beamBPFront, flip * thick, startDirection * thick, controlCode, tiltAngle, frameAnalyzerConfig.GetRoundingPrecision()));
                                    insertedPoints.Add(c.GetEndPoint(0));
                                }

                                if (c is Arc)
                                {
                                    List<XYZ> arcS = CurveUtils.GetCurvePoints(c, false, false);
                                    XYZ middle = arcS.Find(x => !x.IsTwoPointsEqualByDoubleComparison(insertedPoints.Last(), 0.0001));

                                    co.Operations.Add(_operationsAnalyzer.CreateArcOperation(doc, bp, c, middle, flip * thick, startDirection * thick, controlCode, tiltAngle, frameAnalyzerConfig.GetRoundingPrecision(), WUPArcType.Invalid));
                                    insertedPoints.Add(middle);
                                }
                                else if (!insertedPoints.Any(x => x.IsTwoPointsEqualByDoubleComparison(c.GetEndPoint(1), 0.0001)))
                                {
                                    co.Operations.Add(_operationsAnalyzer.CalculatePPOperationForPoint(doc, bp, c.GetEndPoint(1), beamBPFront, flip * thick, startDirection * thick, controlCode, tiltAngle, frameAnalyzerConfig.GetRoundingPrecision()));
                                    insertedPoints.Add(c.GetEndPoint(1));
                                }
                            }

                            // A closed loop ends by repeating its first point, so the contour
                            // returns to where it started.
                            if (isClosed)
                            {
                                co.Operations.Add(_operationsAnalyzer.CalculatePPOperationForPoint(doc, bp, insertedPoints[0], beamBPFront, flip * thick, startDirection * thick, controlCode, tiltAngle, frameAnalyzerConfig.GetRoundingPrecision()));
                            }
                        }
                    }                
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Builds a panel component from a parsed sheet. Length and width are the sheet's
        /// bottom-left to bottom-right and bottom-left to top-left distances, height is the layer
        /// thickness, and any exception returns null.
        /// </summary>
        public Component? CreateSheathing(IParsedLayer layer, IParsedSheat ps, int rounding)
        {
            try
            {
                Component co = new();
                // Document taken from the holder passed to New, not from the sheet's element.
                co.Doc = _docH.Doc;
                co.ParsedSheetingLayer = layer;
                co.ParsedSheat = ps;
                co.TypeOfComponent = ComponentType.Panel;
                co.Part = ((IParsedElement)ps).E;
                co.Length = HelperUtils.ConvertToMillimetersWithRounding(((IParsedElement)ps).CornerPoints.BLP.DistanceTo(((IParsedElement)ps).CornerPoints.BRP), rounding);
                co.Width = HelperUtils.ConvertToMillimetersWithRounding(((IParsedElement)ps).CornerPoints.BLP.DistanceTo(((IParsedElement)ps).CornerPoints.TLP), rounding);

                // Material index read from the "Material Index" parameter of the element's
                // structural material. A failed lookup leaves 0, and 0 falls back to the same
                // parameter on the layer material.
                int materialIndex = 0;
                if (((IParsedElement)ps).E != null)
                {
                    try
                    {
                        Element matRevit = CollectorUtils.GetElement(_docH.Doc, ((IParsedElement)ps).E.GetParameterValueAsElementId(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM));
                        materialIndex = matRevit.GetParameterValueAsInteger("Material Index", 0);
                    }
                    catch
                    {

                    }
                }

                Material layerMaterial = layer.GetLayerMaterial();

                if (materialIndex == 0)
                {
                    Parameter par = ParameterUtilsAc.GetParameter(layerMaterial, "Material Index");
                    if (par != null)
                    {
                        materialIndex = par.AsInteger();
                    }
                }

                co.MaterialIndex = materialIndex;

                // Name comes from the element's sort mark, or when that is blank from the layer
                // material's name, or when there is no layer material from the layer function.
                string label = ((IParsedElement)ps).E.GetFM_SortMark(true);

                if (string.IsNullOrWhiteSpace(label))
                {
                    label = layerMaterial != null ? layerMaterial.Name : layer.GetLayerFunction().ToString();
                }

                co.Name = label;
                co.Height = HelperUtils.ConvertToMillimetersWithRounding(layer.GetThickness(), rounding);
                co.CornerPoints = ((IParsedElement)ps).CornerPoints;
                co.IsExteriorFromCore = layer.IsExteriorFromCore();

                return co;
            }
            catch
            {
            }

            return null;
        }
    }


}
