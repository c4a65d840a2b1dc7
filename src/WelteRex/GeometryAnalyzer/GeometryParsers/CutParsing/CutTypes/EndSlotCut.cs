using Autodesk.Revit.DB;
using WelteRex.GeometryAnalyzer.Enums;

namespace WelteRex.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes;

/// <summary>
/// A slot sawn into a member's end EndCutPosition (Top: the start, else the far end), between
/// the side planes; WidthCurve spans its width, SlotBoundig holds the planes bounding it.
/// </summary>
public class EndSlotCut : ICut
{
    public CutType Type { get; set; } = CutType.SlotCutoutOnEnd;

    public CutPosition EndCutPosition { get; set; }

    public SlotBoundigInfo SlotBoundig { get; set; } = new();

    public Plane LeftSidePlane { get; set; }

    public Plane RightSidePlane { get; set; }

    public Curve WidthCurve { get; set; }

    public double DistanceFromStart1 { get; set; }

    public double CutWidth { get; set; }

    public double Bevel { get; set; }

    public double Angle { get; set; }

    public double Rotation { get; set; }

    public class SlotBoundigInfo
    {
        /// <summary>The slot's side plane its passes start from.</summary>
        public Plane LeftPlane { get; set; }

        public SlotMainInfo SlotBoundigMainInfo { get; set; } = new();

        public FacesPlanesIntersectionsInfo FacesPlanesInterectiosnInfo { get; set; } = new();
    }

    public class SlotMainInfo
    {
        /// <summary>The plane of the slot's bottom, its depth into the end.</summary>
        public Plane ESP { get; set; }
    }

    public class FacesPlanesIntersectionsInfo
    {
        /// <summary>The line where the slot's left face meets the member's face, towards the end.</summary>
        public Line LfcplToEnd { get; set; }
    }
}
