using System.Collections.Generic;
using Autodesk.Revit.DB;
using WelteRex.GeometryAnalyzer.Enums;

namespace WelteRex.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes;

/// <summary>
/// A line of nails from StartP to EndP (Type NailingPads for pads, NailingLineCutE_Single for
/// single nails at NailingPoints) through NailedThickness, with the nailing tool ToolID.
/// </summary>
public class NailingLineCut : ICut
{
    public CutType Type { get; set; } = CutType.NailingLineCutE_Single;

    public XYZ StartP { get; set; }

    public XYZ EndP { get; set; }

    public List<XYZ> NailingPoints { get; set; } = new();

    public double NailedThickness { get; set; }

    public int ToolID { get; set; }

    public double DistanceFromStart1 { get; set; }
}
