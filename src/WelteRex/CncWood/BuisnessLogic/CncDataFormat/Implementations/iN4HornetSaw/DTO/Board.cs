namespace WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.iN4HornetSaw.DTO;

/// <summary>
/// One framing member as the iN4 Hornet saw takes it: its outlines in elevation and from below,
/// in inches from the frame's left and bottom (or front).
/// </summary>
public class Board
{
    public List<Point> ElevationView { get; set; } = new List<Point>();

    public List<Point> BottomView { get; set; } = new List<Point>();

    public string BoardGuid { get; set; }

    public string Label { get; set; }

    public string FamilyMemberName { get; set; }

    public int FamilyMember { get; set; }

    public double StartAngle { get; set; }

    public double EndAngle { get; set; }

    public double StartBevel { get; set; }

    public double EndBevel { get; set; }

    public double BoardFeet { get; set; }

    public Material Material { get; set; }
}
