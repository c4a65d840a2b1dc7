namespace WelteRex.GeometryAnalyzer.Enums;

/// <summary>
/// Where on a member a cut lies. The four sides carry the machine's reference side numbers
/// (written as such for a birds mouth): Top 1, Right 2, Bottom 3, Left 4. END1 is the member's
/// start end, END2 its far end; ANGLE_4 and ANGLE_8 are the faces of an angled member that lie
/// along neither of its sides.
/// </summary>
public enum CutPosition
{
    NONE = 0,
    None = NONE,
    Top = 1,
    Right = 2,
    Bottom = 3,
    Left = 4,
    END1,
    END2,
    ANGLE_4,
    ANGLE_8
}
