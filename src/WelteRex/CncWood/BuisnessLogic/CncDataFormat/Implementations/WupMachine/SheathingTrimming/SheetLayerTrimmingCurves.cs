/*
 * Holds the trim curves of one sheathing layer, keyed by trimming position. Each position maps to
 * a list of curve loops. The constructor seeds all eight positions that the named properties read.
 * The four sides and the inner contour start as one empty loop, and their accessors read and write
 * loop [0]. Cutouts, opening edges and round loops start with no loops and are exposed as whole
 * lists. Depth comes from the paneling layer's thickness, and per-position settings come from
 * LayerConfiguration.
 */
using WelteRex.CollectionExtensions;
using WelteRex.CncWood.Service.CncDataFormat;
using WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed;
using WelteRex.ElementUtils;
using WelteRex.GeometryAnalyzer.GeometryParsers.PartParsers;
using WelteRex.Utilities;
using WelteRex.Utilities.Extensions;
using Autodesk.Revit.DB;
using WelteRex.CncWood.ExporterConfiguration;
using WelteRex.Geometry.DataClasses;
using WelteRex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;
using System.Collections.Generic;
using System.Linq;
using System;

namespace WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.WupMachine.SheathingTrimming;
public class SheetLayerTrimmingCurves
{
    /// <summary>
    /// Generated once per instance; the private setter keeps it fixed for the object's lifetime.
    /// </summary>
    public string GUID { get; private set; } = System.Guid.NewGuid().ToString();

    /// <summary>
    /// The setter is public, so replacing the dictionary with one that lacks a key, or has an empty
    /// list for a single-loop position, makes the matching accessor below throw.
    /// </summary>
    public Dictionary<SheetingTrimmingPosition, List<List<TrimCurve>>> ContourCurves { get; set; } = [];

    public LayerType LayerType { get; set; }

    public Plane LayerPlane { get; set; }

    public ParsedLayerPaneling PanelingLayer { get; set; }

    public HostLayer Layer { get; set; }

    /// <summary>
    /// Bottom maps to SidePos1 and top to SidePos0; left and right below map to SidePos3 and
    /// SidePos2.
    /// </summary>
    public List<TrimCurve> BottomSideCurves { get => ContourCurves[SheetingTrimmingPosition.SidePos1][0]; set => ContourCurves[SheetingTrimmingPosition.SidePos1][0] = value; }

    public List<TrimCurve> TopSideCurves { get => ContourCurves[SheetingTrimmingPosition.SidePos0][0]; set => ContourCurves[SheetingTrimmingPosition.SidePos0][0] = value; }

    public List<TrimCurve> LeftSidesCurves { get => ContourCurves[SheetingTrimmingPosition.SidePos3][0]; set => ContourCurves[SheetingTrimmingPosition.SidePos3][0] = value; }

    public List<TrimCurve> RightSidesCurves { get => ContourCurves[SheetingTrimmingPosition.SidePos2][0]; set => ContourCurves[SheetingTrimmingPosition.SidePos2][0] = value; }

    /// <summary>
    /// Multi-loop positions return the whole list of loops rather than a single loop.
    /// </summary>
    public List<List<TrimCurve>> SideCutouts { get => ContourCurves[SheetingTrimmingPosition.Cutout]; set => ContourCurves[SheetingTrimmingPosition.Cutout] = value; }

    public List<ProfileCurveModel> Openings { get; set; } = [];

    public List<List<TrimCurve>> OpeningEdges { get => ContourCurves[SheetingTrimmingPosition.OpeningEdges]; set => ContourCurves[SheetingTrimmingPosition.OpeningEdges] = value; }

    public List<List<TrimCurve>> RoundLoopsCurves { get => ContourCurves[SheetingTrimmingPosition.CutoutType2]; set => ContourCurves[SheetingTrimmingPosition.CutoutType2] = value; }

    public List<TrimCurve> InsideEdges { get => ContourCurves[SheetingTrimmingPosition.InnerContour][0]; set => ContourCurves[SheetingTrimmingPosition.InnerContour][0] = value; }

    /// <summary>
    /// Falls back to 0 when no paneling layer is assigned.
    /// </summary>
    public double Depth => PanelingLayer?.GetThickness() ?? 0;

    /// <summary>
    /// True when every position is null or empty, or holds only null or empty loops; a freshly
    /// constructed instance is empty because its one seeded loop is empty.
    /// </summary>
    public bool IsEmpty => ContourCurves.All(x => CollectionUtils.IsNullOrEmptyIList(x.Value) || x.Value.All(curves => CollectionUtils.IsNullOrEmptyIList(curves)));

    public SheetLayerTrimmingCurves()
    {
        // The single-loop positions need one inner list, because their accessors index [0].
        ContourCurves.Add(SheetingTrimmingPosition.SidePos3, [[]]);
        ContourCurves.Add(SheetingTrimmingPosition.SidePos2, [[]]);
        ContourCurves.Add(SheetingTrimmingPosition.SidePos1, [[]]);
        ContourCurves.Add(SheetingTrimmingPosition.SidePos0, [[]]);
        ContourCurves.Add(SheetingTrimmingPosition.Cutout, []);
        ContourCurves.Add(SheetingTrimmingPosition.OpeningEdges, []);
        ContourCurves.Add(SheetingTrimmingPosition.CutoutType2, []);
        ContourCurves.Add(SheetingTrimmingPosition.InnerContour, [[]]);
    }

    /// <summary>
    /// Returns a new list, so callers can modify it without touching the layer's sheets. It is
    /// empty when the layer or its sheets are missing, or when reading them throws.
    /// </summary>
    public List<IParsedSheat> GetAllSheets()
    {
        List<IParsedSheat> allSheets = [];
        try
        {
            if (PanelingLayer?.Sheets?.IsNotEmpty() == true)
                allSheets.AddRange(PanelingLayer.Sheets);
        }
        catch (Exception)
        {
        }

        return allSheets;
    }

    public FrameAnalyzerConfiguration Configuration { get; set; }

    public SheetingTrimmingConfig LayerConfiguration { get; set; }

    /// <summary>
    /// Requires LayerConfiguration to be set before the call.
    /// </summary>
    public SheetingTrimmingConfigItem GetConfigItem(SheetingTrimmingPosition trimmingPosition)
    {
        return this.LayerConfiguration.GetConfigItem(trimmingPosition);
    }
}
