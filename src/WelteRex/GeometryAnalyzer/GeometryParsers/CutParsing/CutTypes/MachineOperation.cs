using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using WelteRex.GeometryAnalyzer.Enums;
using WelteRex.GeometryAnalyzer.Models;
using WelteRex.Utilities;

namespace WelteRex.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes;

/// <summary>
/// A plane saw cut: an end cut (Position END1/END2, Type MachineOperation), a stud cut, a cut
/// along a side or a birds mouth. Angle is the cut face's angle to the member's axis in the
/// frame plane, Bevel its angle to the axis across the frame plane; π/2 for both is a square end.
/// </summary>
public class MachineOperation : ICut
{
    public CutType Type { get; set; } = CutType.MachineOperation;

    public CutPosition Position { get; set; }

    public double Angle { get; set; }

    public double Bevel { get; set; }

    public Plane MainFacePlane { get; set; }

    public List<FaceInfo> CutFaces { get; set; } = new();

    public XYZ InsertionPoint { get; set; }

    public double DistanceFromStart1 { get; set; }

    /// <summary>The distance from the start measured along the opposite side of the member.</summary>
    public double DistanceFromStartOnOposideSide { get; set; }

    public double DistanceFromEnd1 { get; set; }

    public double CutDepth { get; set; }

    public double CutWidth { get; set; }

    public double CutWidthByOppositeSide { get; set; }

    public double CrossMeas2 { get; set; }

    /// <summary>The depth of a birds mouth or side cut into the member.</summary>
    public double DepthV { get; set; }

    public int Order { get; set; }

    /// <summary>The cuts grouped by equal bevel, keyed by the first bevel of each group.</summary>
    public static Dictionary<double, List<MachineOperation>> GroupEndCutsByBevel(List<MachineOperation> cuts)
    {
        return Group(cuts, c => c.Bevel);
    }

    /// <summary>The cuts grouped by equal angle, keyed by the first angle of each group.</summary>
    public static Dictionary<double, List<MachineOperation>> GroupEndCutsByAngle(List<MachineOperation> cuts)
    {
        return Group(cuts, c => c.Angle);
    }

    private static Dictionary<double, List<MachineOperation>> Group(List<MachineOperation> cuts, System.Func<MachineOperation, double> value)
    {
        var groups = new Dictionary<double, List<MachineOperation>>();
        foreach (var cut in cuts)
        {
            double key = groups.Keys.Where(k => DoubleUtilities.IsDoublesEqual(k, value(cut))).DefaultIfEmpty(value(cut)).First();
            if (!groups.TryGetValue(key, out var list))
            {
                groups[key] = list = new List<MachineOperation>();
            }

            list.Add(cut);
        }

        return groups;
    }
}
