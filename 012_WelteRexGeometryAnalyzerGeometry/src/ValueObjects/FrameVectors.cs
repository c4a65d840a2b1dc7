using Autodesk.Revit.DB;

namespace WelteRex.GeometryAnalyzer.ValueObjects;

/// <summary>
/// The axes of a frame as seen from its front: left to right, bottom to top, and the normal
/// towards the viewer (LeftToRight × BottomToTop).
/// </summary>
public class FrameVectors
{
    public FrameVectors(XYZ leftToRight, XYZ bottomToTop)
    {
        LeftToRight = leftToRight.Normalize();
        BottomToTop = bottomToTop.Normalize();
        Normal = LeftToRight.CrossProduct(BottomToTop).Normalize();
    }

    public XYZ LeftToRight { get; }
    public XYZ BottomToTop { get; }
    public XYZ Normal { get; }
}
