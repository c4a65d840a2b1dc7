namespace WelteRex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;

/// <summary>
/// Where a sheathing cut lies. A layer's curves are kept under the eight seeded positions
/// (SidePos0-3, Cutout, CutoutType2, OpeningEdges, InnerContour); the names the collector, the
/// trimmer and the settings use for the same group share its value. The opening sides and the
/// blocked-area groups have values of their own.
/// </summary>
public enum SheetingTrimmingPosition
{
    SidePos0 = 0,
    Top = SidePos0,
    TopCS = SidePos0,

    SidePos1 = 1,
    Bottom = SidePos1,
    BottomCS = SidePos1,

    SidePos2 = 2,
    Right = SidePos2,
    RightCS = SidePos2,

    SidePos3 = 3,
    Left = SidePos3,
    LeftCS = SidePos3,

    Cutout = 4,
    RectangularCutOut = Cutout,
    SideCutouts = Cutout,

    CutoutType2 = 5,
    RoundOut = CutoutType2,
    LoopsRoundHoles = CutoutType2,

    OpeningEdges = 6,
    Openings = OpeningEdges,

    InnerContour = 7,
    Undefined = InnerContour,
    FrameDimensionsLines = InnerContour,

    OpeningLeft = 8,
    OpeningLeftEdges = OpeningLeft,
    OpeningRight = 9,
    OpeningRightEdges = OpeningRight,
    OpeningBottom = 10,
    OpeningBottomEdges = OpeningBottom,
    OpeningTop = 11,
    OpeningTopEdges = OpeningTop,

    OuterLoopCurves = 12,
    InnerLoopCurves = 13,
    RightSides = 14,
    TopSideCurves = 15,
    InsideEdges = 16
}
