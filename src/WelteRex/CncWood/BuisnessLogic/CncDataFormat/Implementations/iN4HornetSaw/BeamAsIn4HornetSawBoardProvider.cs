/*
 * Converts an analyzed beam into an iN4 Hornet Saw Board. Provide first classifies the element and
 * builds both outline views. Only when the type is defined and both views have points does it fill
 * in the board. That covers labels, family id, zero angles and bevels, inch dimensions and
 * material, and the board is then wrapped with its arguments. The two view helpers pick four
 * bounding corners from the beam's cut-face points by pairs of host plane normals. They measure
 * each corner from host planes in inches rounded to two decimals. DefineFamilyTypeId maps member
 * type names to numeric ids, and GetGrade reads the material grade with a "none" fallback.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.iN4HornetSaw.DTO;
using WelteRex.CncWood.BuisnessLogic.CncDataFormat.Interfaces;
using WelteRex.CncWood.Utils;
using WelteRex.ElementExtentions;
using WelteRex.ElementExtentions.StorageClasses.CNC.DataClasses;
using WelteRex.ElementUtils;
using WelteRex.ElementUtils.MaterialUtils;
using WelteRex.ElementUtils.StorageClasses;
using WelteRex.Geometry;
using WelteRex.Geometry.Extensions;
using WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using WelteRex.GeometryAnalyzer.Models;
using WelteRex.Revit.Extentions;
using WelteRex.Revit.UnitUtilities;
using WelteRex.Utilities;
using WelteRex.Wpf.Preload;
using WelteRex.Wpf.Styles;
using Autodesk.Revit.DB;

#endregion

namespace WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.iN4HornetSaw;

public class BeamAsIn4HornetSawBoardProvider : IBeamAsPartProvider<In4HornetSawFramePartWrapper>
{
    /// <summary>
    /// Document holder used for label and name generation and for unit conversion against
    /// CurrentProjectDocument.
    /// </summary>
    private WelteRex.ElementExtentions.DocumentContainer _docH;
    public BeamAsIn4HornetSawBoardProvider(WelteRex.ElementExtentions.DocumentContainer docH)
    {
        _docH = docH;
    }
    /// <summary>
    /// Returns null for an undefined element type or when either view has no points. It also
    /// returns null when any exception is thrown while building, including one from a null item,
    /// because the empty catch below swallows it.
    /// </summary>
    public In4HornetSawFramePartWrapper? Provide(BeamAsPartProviderArgs? item)
    {
        try
        {
            var frame = item.Frame;
            var layer = item.Layer;
            var analyzedBeam = item.Beam;
            var cncType = HelperUtils.DefineCncElementType(analyzedBeam.ParsedBeam.E);
            // Elements classified as NotDefined skip all work and fall through to null.
            if (cncType != CNCElementType.NotDefined)
            {
                var element = analyzedBeam.ParsedBeam.E;
                // Marking config chosen per element type; it generates the label, member names,
                // material name and species below.
                var config = frame.Frame.FrameAnalyzerConfig.MarkingConfig.GetMarkingConfigForElementType(cncType);

                var board = new Board();
                board.ElevationView = CalculateFrontViewPointsForPart(frame, layer, analyzedBeam);
                // BottomView takes its four corners from CalculateTopViewPointsForPart, with Y
                // measured from the Front plane.
                board.BottomView = CalculateTopViewPointsForPart(frame, layer, analyzedBeam);

                if (!board.ElevationView.IsNullOrEmptyIList() &&
                    !board.BottomView.IsNullOrEmptyIList())
                {
                    board.BoardGuid = element.UniqueId.ToLower();
                    board.Label = config.GenerateMarkLabelName(element,"",_docH);
                    // Spaces are stripped from the displayed member name, while the numeric id is
                    // computed from the separate type-id name.
                    board.FamilyMemberName = config.GenerateMemberTypeName(element, "0",_docH)?.Replace(" ", "");
                    board.FamilyMember = DefineFamilyTypeId(config.GenerateMemberTypeIdName(element, "0",_docH));
                    // Angles and bevels are always written as zero.
                    board.StartAngle = 0;
                    board.EndAngle = 0;
                    board.StartBevel = 0;
                    board.EndBevel = 0;
                    // BoardFeet and ActualLength both receive the solid length in decimal inches,
                    // rounded to two places.
                    board.BoardFeet = Math.Round(MyUnit.ConvertToDecimalInchesFromApiWithRoundingSpecified(analyzedBeam.ParsedBeam.L_by_Solids, _docH.CurrentProjectDocument, 3), 2);
                    var thickness = Math.Round(MyUnit.ConvertToDecimalInchesFromApiWithRoundingSpecified(element.GetB(), _docH.CurrentProjectDocument, 3), 2);
                    var depth = Math.Round(MyUnit.ConvertToDecimalInchesFromApiWithRoundingSpecified(element.GetBeamD(), _docH.CurrentProjectDocument, 3), 2);
                    // Thickness comes from GetB and width from GetBeamD; Size joins the rounded
                    // values in the current culture's number format, so 1.5 and 3.5 give
                    // "1.5x3.5".
                    board.Material = new DTO.Material
                    {
                        Description = config.GenerateMaterialName(element, "0",_docH),
                        Grade = GetGrade(analyzedBeam.ParsedBeam.E as FamilyInstance),
                        Species = config.GenerateSpeciesName(element, "",_docH),
                        Size = $"{thickness}x{depth}",
                        ActualThickness = thickness,
                        ActualWidth = depth,
                        ActualLength = Math.Round(MyUnit.ConvertToDecimalInchesFromApiWithRoundingSpecified(analyzedBeam.ParsedBeam.L_by_Solids, _docH.CurrentProjectDocument, 3), 2)
                    };

                    return new In4HornetSawFramePartWrapper(board, item);
                }
            }
        }
        catch (Exception)
        {
        }

        return null;
    }

    /// <summary>
    /// Plan outline of the beam: right-front, right-back, left-back and left-front corners, each as
    /// X from Left and Y from Front. The list is empty when the cut faces give no points.
    /// </summary>
    private List<WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.iN4HornetSaw.DTO.Point> CalculateTopViewPointsForPart(
        WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed.IParsedHost parsedHost,
        WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed.IParsedLayer layer,
        IParsedBeamWithCuts analyzedBeam)
    {
        var points = new List<WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.iN4HornetSaw.DTO.Point>();

        var unprojectedPoints =
            FaceInfo.CollectAllCutFacesPoints(analyzedBeam.ParsedBeam.Faces).GetDistinctPoints()
                .ToList();

        if (!unprojectedPoints.IsNullOrEmptyIList())
        {
            // Each corner is the point FindPoint selects for a pair of host plane normals; the
            // same distinct point set is searched four times.
            var rf = unprojectedPoints.FindPoint(parsedHost.BP.Right.Normal, parsedHost.BP.Front.Normal);
            var lf = unprojectedPoints.FindPoint(parsedHost.BP.Left.Normal, parsedHost.BP.Front.Normal);
            var rb = unprojectedPoints.FindPoint(parsedHost.BP.Right.Normal, parsedHost.BP.Back.Normal);
            var lb = unprojectedPoints.FindPoint(parsedHost.BP.Left.Normal, parsedHost.BP.Back.Normal);

            // The fixed order walks around the rectangle, so consecutive points share a side.
            var corners = new List<XYZ>();
            corners.Add(rf);
            corners.Add(rb);
            corners.Add(lb);
            corners.Add(lf);

            foreach (var p in corners)
            {
                var pPlot = new WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.iN4HornetSaw.DTO.Point();

                pPlot.X = p.DistanceTo(parsedHost.BP.Left, true, 1, -1);
                pPlot.X = Math.Round(MyUnit.ConvertToDecimalInchesFromApiWithRoundingSpecified(pPlot.X, _docH.CurrentProjectDocument, 3), 2);

                pPlot.Y = p.DistanceTo(parsedHost.BP.Front, true, -1, 1);
                pPlot.Y = Math.Round(MyUnit.ConvertToDecimalInchesFromApiWithRoundingSpecified(pPlot.Y, _docH.CurrentProjectDocument, 3), 2);
                points.Add(pPlot);
            }
        }

        return points;
    }

    /// <summary>
    /// Elevation outline: right-top, right-bottom, left-bottom and left-top corners, with X from
    /// Left and Y from Bottom. The list is empty when no cut-face points exist.
    /// </summary>
    private List<WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.iN4HornetSaw.DTO.Point> CalculateFrontViewPointsForPart(
        WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed.IParsedHost
            parsedHost,
        WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed.IParsedLayer layer,
        IParsedBeamWithCuts analyzedBeam)
    {
        var points = new List<WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.iN4HornetSaw.DTO.Point>();

        var unprojectedPoints =
            FaceInfo.CollectAllCutFacesPoints(analyzedBeam.ParsedBeam.Faces).GetDistinctPoints()
                .ToList();

        if (!unprojectedPoints.IsNullOrEmptyIList())
        {
            var rt = unprojectedPoints.FindPoint(parsedHost.BP.Right.Normal, parsedHost.BP.Top.Normal);
            var lt = unprojectedPoints.FindPoint(parsedHost.BP.Left.Normal, parsedHost.BP.Top.Normal);
            var rb = unprojectedPoints.FindPoint(parsedHost.BP.Right.Normal, parsedHost.BP.Bottom.Normal);
            var lb = unprojectedPoints.FindPoint(parsedHost.BP.Left.Normal, parsedHost.BP.Bottom.Normal);

            var corners = new List<XYZ>();
            corners.Add(rt);
            corners.Add(rb);
            corners.Add(lb);
            corners.Add(lt);

            foreach (var p in corners)
            {
                var pPlot = new WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.iN4HornetSaw.DTO.Point();

                pPlot.X = p.DistanceTo(parsedHost.BP.Left, true, 1, -1);
                pPlot.X = Math.Round(MyUnit.ConvertToDecimalInchesFromApiWithRoundingSpecified(pPlot.X, _docH.CurrentProjectDocument, 3), 2);

                pPlot.Y = p.DistanceTo(parsedHost.BP.Bottom, true, 1, -1);
                pPlot.Y = Math.Round(MyUnit.ConvertToDecimalInchesFromApiWithRoundingSpecified(pPlot.Y, _docH.CurrentProjectDocument, 3), 2);
                points.Add(pPlot);
            }
        }

        return points;
    }

    /// <summary>
    /// Maps a member type name to a numeric family id. Names that match nothing give 0, and a null
    /// name throws in ToLower, which the catch turns into 0.
    /// </summary>
    private int DefineFamilyTypeId(string memberTypeName)
    {
        var typeId = 0;
        try
        {
            // Substring checks run first: any name containing "block" maps to 19 and any other
            // containing "king" to 10 ("blocking" contains "king"), before the exact matches below.
            if (memberTypeName.ToLower().Contains("block") || memberTypeName.ToLower().Contains("blocking")) return 19;
            if (memberTypeName.ToLower().Contains("king")) return 10;

            // Normalization before matching: "Window Sill" becomes "windowsill" (9) and
            // "Top-Plate" becomes "topplate" (3).
            switch (memberTypeName.Trim().Replace(" ", "").Replace("-", "").ToLower())
            {
                case "roughopening":
                    typeId = -1;
                    break;
                case "header":
                    typeId = 5;
                    break;
                case "stud":
                    typeId = 2;
                    break;
                case "flatstud":
                    typeId = 6;
                    break;
                case "sill":
                case "windowsill":
                    typeId = 9;
                    break;
                case "topcripple":
                case "headercripple":
                    typeId = 16;
                    break;
                case "bottomcripple":
                case "sillcripple":
                    typeId = 17;
                    break;
                case "bottomplate":
                    typeId = 1;
                    break;
                case "topplate":
                    typeId = 3;
                    break;
                case "verytopplate":
                    typeId = 4;
                    break;
                case "subassembly":
                    typeId = 32;
                    break;
                case "sheet":
                case "panel":
                case "clt":
                    typeId = 40;
                    break;
                case "criticalstud":
                    typeId = 47;
                    break;
                case "kingstud":
                    typeId = 10;
                    break;
                case "jack":
                case "trimmer":
                    typeId = 13;
                    break;
                case "blocking":
                case "block":
                case "nog":
                    typeId = 19;
                    break;
                // attachedwall and junction share id 70.
                case "attachedwall":
                    typeId = 70;
                    break;
                case "junction":
                    typeId = 70;
                    break;
            }
        }
        catch (Exception)
        {
        }

        return typeId;
    }

    /// <summary>
    /// Returns the "Material Grade" parameter of the material from
    /// GetStructuralOrFirstElementMaterial. It returns "none" for a null member or a blank value.
    /// </summary>
    public string GetGrade(FamilyInstance? member)
    {
        if (member is null) return "none";
        var grade = ParameterUtilsAc.GetParameterValueString(MaterialUtils.GetStructuralOrFirstElementMaterial(member), "Material Grade");
        if (string.IsNullOrWhiteSpace(grade)) grade = "none";
        return grade;
    }
}
