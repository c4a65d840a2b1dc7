using WelteRex.Utilities;

namespace WelteRex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;

/// <summary>
/// How the cuts of one position of a sheathing layer are made. Lengths in feet, the tilt in
/// radians.
/// </summary>
public class SheetingTrimmingConfigItem
{
    public SheetingTrimmingPosition Position { get; set; }

    public bool Perform { get; set; } = true;

    public TrimmingDirection Direction { get; set; }

    /// <summary>Moves the cut sideways, away from the layer's normal.</summary>
    public double CutLineSideOffset { get; set; }

    /// <summary>Lengthens (or, negative, shortens) each cut at its start.</summary>
    public double CutLineStartOffset { get; set; }

    public double CutLineEndOffset { get; set; }

    /// <summary>Added to the layer's thickness to give the cut's depth.</summary>
    public double CutLineDepthOffset { get; set; }

    public TrimmingOperationType CommandCode { get; set; }

    public int ControlCode { get; set; }

    public double TiltAngle { get; set; }

    /// <summary>An equal round hole in the next layers is cut once, through all of them.</summary>
    public bool CombineTrimmingBetweenLayers { get; set; }

    public bool AllOffsetsAreZero()
    {
        return CutLinePositionOffsetsAreZero() && CutLineDepthOffset.IsDoublesEqual(0);
    }

    public bool CutLinePositionOffsetsAreZero()
    {
        return CutLineSideOffset.IsDoublesEqual(0) && CutLineStartOffset.IsDoublesEqual(0) && CutLineEndOffset.IsDoublesEqual(0);
    }

    public bool IsOpening()
    {
        return Position == SheetingTrimmingPosition.OpeningLeft || Position == SheetingTrimmingPosition.OpeningRight
            || Position == SheetingTrimmingPosition.OpeningBottom || Position == SheetingTrimmingPosition.OpeningTop;
    }

    /// <summary>The same cut settings, whatever the position.</summary>
    public bool AreConfigItemEqual(SheetingTrimmingConfigItem other)
    {
        return other != null && Perform == other.Perform && Direction == other.Direction
            && CutLineSideOffset.IsDoublesEqual(other.CutLineSideOffset) && CutLineStartOffset.IsDoublesEqual(other.CutLineStartOffset)
            && CutLineEndOffset.IsDoublesEqual(other.CutLineEndOffset) && CutLineDepthOffset.IsDoublesEqual(other.CutLineDepthOffset)
            && CommandCode == other.CommandCode && ControlCode == other.ControlCode && TiltAngle.IsDoublesEqual(other.TiltAngle)
            && CombineTrimmingBetweenLayers == other.CombineTrimmingBetweenLayers;
    }
}
