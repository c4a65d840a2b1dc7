namespace WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.CncNailing;

/// <summary>
/// The values of a sheathing nailing setup: offsets (lengths), spacings (lengths) and the nailing
/// tool.
/// </summary>
public enum NailingLineOffsetType
{
    /// <summary>The shortest line kept: shorter pieces are thin strips that are not nailed.</summary>
    DetailToBack,
    /// <summary>Offset of the centre line along the sheet's length; its position may put it at the centre.</summary>
    CenterLength,
    /// <summary>Offset of the centre line across the sheet's width; its position may put it at the centre.</summary>
    CenterWidth,
    /// <summary>How far a line stops short of its ends.</summary>
    EndOffset,
    /// <summary>How far a line along the frame's height stops short of its ends.</summary>
    EndHorizontalOffset,
    /// <summary>Offset from an edge of the sheet on the border of the sheathing.</summary>
    SheatEnd,
    /// <summary>Offset from a sheet's left end inside the sheathing.</summary>
    DetailEnd,
    /// <summary>Offset from a sheet's right end inside the sheathing.</summary>
    DetailStart,
    /// <summary>Offset from a sheet's top or bottom side inside the sheathing.</summary>
    SideOffsetFromBorder,
    /// <summary>Offset from a sheet's side inside the sheathing on its left.</summary>
    SideOffsetFromBorderOpposite,
    /// <summary>The nailing tool.</summary>
    NailNumber,
    /// <summary>Nail spacing along lines at the sheets' edges.</summary>
    EdgeNailingSpacing,
    /// <summary>Nail spacing along centre lines.</summary>
    FieldNailingSpacing
}

public enum NailingLinePosition
{
    ByOffset,
    Center
}

/// <summary>How nails are spread along a line.</summary>
public enum SheatNailingLayoutType
{
    /// <summary>At the spacing from the start, with a nail added at the end when the last gap is short.</summary>
    Fixed,
    /// <summary>Evenly over the line, at no more than the spacing.</summary>
    Layout
}

/// <summary>How an even spacing is rounded to whole millimetres.</summary>
public enum RoundingType
{
    None,
    Floor,
    Ceiling
}
