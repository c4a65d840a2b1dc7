using Autodesk.Revit.DB;
using WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.CncNailing;

namespace WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.PartAndFrame;

/// <summary>
/// A line of nails on a part; the nail spacing is the setup's value of NailingSpacingType, or
/// the line's own Spacing when it comes from a nailing-line family.
/// </summary>
public class NailingCurve
{
    public NailingCurve(Curve c, PartNailingSource nailingSource, NailingLineOffsetType nailingSpacingType)
    {
        C = c;
        NailingSource = nailingSource;
        NailingSpacingType = nailingSpacingType;
    }

    public Curve C { get; }

    public PartNailingSource NailingSource { get; }

    public NailingLineOffsetType NailingSpacingType { get; }

    public bool IsNailingLineByNailingLineFamily { get; set; }

    public bool AddNailOnEnd { get; set; }

    /// <summary>In feet.</summary>
    public double Spacing { get; set; }

    public int ToolIndex { get; set; }
}
