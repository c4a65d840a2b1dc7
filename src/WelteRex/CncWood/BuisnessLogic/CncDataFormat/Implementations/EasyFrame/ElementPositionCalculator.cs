/*
 * Turns a Revit element into EasyFrame plot outlines for a part. Calculate builds bounding planes
 * from the host's frame vectors, or from the element's bounding box if that fails. It then passes
 * the planes and their solid's faces to one elevation helper and one plan-view helper. Each helper
 * asks CalculateContourPoints for the start points of a contour loop on the face matching its
 * analysis plane. It then measures each point from two host bounding planes, converting to inches
 * kept to two decimals. The global Core.SawType decides whether the plan view is taken from the
 * bottom or the top.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using WelteRex.CncWood.BuisnessLogic.CncDataFormat.Interfaces;
using WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed;
using WelteRex.CncWood.Utils;
using WelteRex.CollectionExtensions;
using WelteRex.CompoundStructureExtensions;
using WelteRex.ElementExtentions;
using WelteRex.ElementExtentions.StorageClasses.CNC.DataClasses;
using WelteRex.ElementUtils;
using WelteRex.Geometry;
using WelteRex.Geometry.Extensions;
using WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using WelteRex.Revit.Extentions;
using WelteRex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig;
using WelteRex.Revit.UnitUtilities;
using WelteRex.Wpf.Preload;
using WelteRex.Wpf.Styles;
using Autodesk.Revit.DB;
using EasyFrameEzf;

#endregion

namespace WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.EasyFrame;

internal class ElementPositionCalculator
{
    /// <summary>
    /// Set once by Create; supplies CurrentProjectDocument for unit conversion and Doc for the
    /// contour-loop search.
    /// </summary>
    private DocumentContainer _docH;

    private ElementPositionCalculator(DocumentContainer docH)
    {
        _docH = docH;
    }

    /// <summary>
    /// Only way to build an instance, since the constructor is private.
    /// </summary>
    public static ElementPositionCalculator Create(DocumentContainer docH)
    {
        return new ElementPositionCalculator(docH);
    }

    /// <summary>
    /// Fills ElevationPoints and PlanviewPoints on the given part and returns that same instance,
    /// or null when neither bounding planes nor a bounding-box solid can be obtained.
    /// </summary>
    public EasyFrameEzf.EasyFrameEzf.Part Calculate(EasyFrameEzf.EasyFrameEzf.Part part, IParsedHost parsedHost, Element element)
    {
        var planes = WelteRex.GeometryAnalyzer.Utils.BoundingPlanesUtils.CreateBoundingPlanes(element, parsedHost.FrameVectors, false, null);
        if (planes == null)
        {
            // Fallback when the element yields no planes: they are rebuilt from the points of its
            // bounding box turned into a solid.
            var bb = element.GetBoundingBox();
            var bbSolid = bb?.GetBoundingBoxAsSolid();
            if (bbSolid == null) return null;
            planes = WelteRex.GeometryAnalyzer.Utils.BoundingPlanesUtils.CreateBoundingPlanes(
                bbSolid.GetPoints().ToList(), parsedHost.FrameVectors, null);
        }
        // Faces of the planes' solid, shared by every view helper so each can pick the face
        // matching its own plane.
        var faces = planes.GetSolid().GetFaces();

        part.ElevationPoints = CalculateElevationViewPointsForPart(parsedHost, planes, faces);
        // ESAB26 takes the plan view from the Bottom plane with Y measured from Front; any other
        // saw type uses the Top plane with Y measured from Back.
        if (Core.SawType == CncType.ESAB26)
            part.PlanviewPoints =
                CalculateBottomViewPointsForPart(parsedHost, planes, faces);
        else
            part.PlanviewPoints =
                CalculateTopViewPointsForPart(parsedHost, planes, faces);
        return part;
    }

    private List<EasyFrameEzf.EasyFrameEzf.PlotPoint> CalculateElevationViewPointsForPart(IParsedHost parsedHost,
        WelteRex.GeometryAnalyzer.ValueObjects.BoundingPlanes boundary, List<Face> faces)
    {
        // Elevation view: contour on the Back plane, X measured from Left and Y from Bottom.
        var contourPoints = CalculateContourPoints(parsedHost.BP.Back, boundary, faces);
        var points = new List<EasyFrameEzf.EasyFrameEzf.PlotPoint>();

        foreach (var p in contourPoints)
        {
            var pPlot = new EasyFrameEzf.EasyFrameEzf.PlotPoint();

            pPlot.X = p.DistanceTo(parsedHost.BP.Left, true, 1, -1);
            // The converter is passed 3 and Math.Round then keeps two decimals, so a converted
            // 3.142 is stored as 3.14.
            pPlot.X = Math.Round(MyUnit.ConvertToDecimalInchesFromApiWithRoundingSpecified(pPlot.X, _docH.CurrentProjectDocument, 3), 2);
            pPlot.Y = p.DistanceTo(parsedHost.BP.Bottom, true, 1, -1);
            pPlot.Y = Math.Round(MyUnit.ConvertToDecimalInchesFromApiWithRoundingSpecified(pPlot.Y, _docH.CurrentProjectDocument, 3), 2);

            points.Add(pPlot);
        }

        return points;
    }

    private List<EasyFrameEzf.EasyFrameEzf.PlotPoint> CalculateBottomViewPointsForPart(IParsedHost parsedHost,
        WelteRex.GeometryAnalyzer.ValueObjects.BoundingPlanes boundary, List<Face> faces)
    {
        var contourPoints = CalculateContourPoints(parsedHost.BP.Bottom, boundary, faces);
        var points = new List<EasyFrameEzf.EasyFrameEzf.PlotPoint>();

        foreach (var p in contourPoints)
        {
            var pPlot = new EasyFrameEzf.EasyFrameEzf.PlotPoint();

            pPlot.X = p.DistanceTo(parsedHost.BP.Left, true, 1, -1);
            pPlot.X = Math.Round(MyUnit.ConvertToDecimalInchesFromApiWithRoundingSpecified(pPlot.X, _docH.CurrentProjectDocument, 3), 2);
            // Front is measured with the last two arguments swapped relative to Left and Bottom.
            pPlot.Y = p.DistanceTo(parsedHost.BP.Front, true, -1, 1);
            pPlot.Y = Math.Round(MyUnit.ConvertToDecimalInchesFromApiWithRoundingSpecified(pPlot.Y, _docH.CurrentProjectDocument, 3), 2);
            points.Add(pPlot);
        }

        return points;
    }

    private List<EasyFrameEzf.EasyFrameEzf.PlotPoint> CalculateTopViewPointsForPart(IParsedHost parsedHost,
        WelteRex.GeometryAnalyzer.ValueObjects.BoundingPlanes boundary, List<Face> faces)
    {
        var contourPoints = CalculateContourPoints(parsedHost.BP.Top, boundary, faces);
        var points = new List<EasyFrameEzf.EasyFrameEzf.PlotPoint>();

        foreach (var p in contourPoints)
        {
            var pPlot = new EasyFrameEzf.EasyFrameEzf.PlotPoint();

            pPlot.X = p.DistanceTo(parsedHost.BP.Left, true, 1, -1);
            pPlot.X = Math.Round(MyUnit.ConvertToDecimalInchesFromApiWithRoundingSpecified(pPlot.X, _docH.CurrentProjectDocument, 3), 2);

            // Back gets the same swapped argument order that Front gets in the bottom view.
            pPlot.Y = p.DistanceTo(parsedHost.BP.Back, true, -1, 1);
            pPlot.Y = Math.Round(MyUnit.ConvertToDecimalInchesFromApiWithRoundingSpecified(pPlot.Y, _docH.CurrentProjectDocument, 3), 2);
            points.Add(pPlot);
        }

        return points;
    }

    private List<XYZ> CalculateContourPoints(Plane analysisPlane, WelteRex.GeometryAnalyzer.ValueObjects.BoundingPlanes boundary, List<Face> faces)
    {
        // First planar face whose normal equals the analysis plane's normal, i.e. the face of the
        // bounding solid lying on that side.
        Face nFace = faces.Find(face =>
            face is PlanarFace pFace && pFace.GetNormal().AreEqual(analysisPlane.Normal));
        var curves = new List<Curve>();
        var presentLines = nFace.GetEdgesAsCurves()?.ToList();
        if (presentLines.IsNotEmpty())
            curves.AddRange(presentLines);
        // If the face has no edges, curves stays empty when it reaches this join.
        curves = curves.ConnectAndRemoveRedundantLines();

        // The outer boundary curve, projected onto the same plane, starts the contour search;
        // 0.001 is the tolerance passed to it.
        var projectedBoundary = analysisPlane.Project(boundary.FindOuterCurveByPriority(curves));
        curves = analysisPlane.Project(curves).ToList();
        var groupedCurves =
            WelteRex.GeometryAnalyzer.Analyzers.CurvesAnalyzer.FindContourLoop(projectedBoundary, curves,
                    analysisPlane.Normal, true, 0.001, _docH.Doc)
                .ConnectConnectedParallelCurves();

        var points = new List<XYZ>();

        // Each curve contributes only its start point (GetEndPoint(0)), so a loop of four lines
        // yields four corner points in loop order.
        foreach (var curve in groupedCurves) points.Add(curve.GetEndPoint(0));

        return points;
    }
}
