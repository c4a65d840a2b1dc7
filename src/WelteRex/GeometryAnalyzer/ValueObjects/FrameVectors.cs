using Autodesk.Revit.DB;

namespace WelteRex.GeometryAnalyzer.ValueObjects;

/// <summary>
/// The axes of a frame as seen from its front: left to right, bottom to top, and the normal
/// towards the viewer (LeftToRight × BottomToTop).
/// </summary>
public class FrameVectors : FrameVectorBase
{
    public FrameVectors(XYZ leftToRight, XYZ bottomToTop)
    {
        LeftToRight = leftToRight.Normalize();
        BottomToTop = bottomToTop.Normalize();
        Normal = LeftToRight.CrossProduct(BottomToTop).Normalize();
    }

    public XYZ LeftToRight { get; }
    public XYZ BottomToTop { get; }

    /// <summary>
    /// The axes on a plane with the normal: left to right along the frame's left to right (its
    /// bottom to top when the plane lies across that), bottom to top completing them.
    /// </summary>
    public FrameVectors GetPV(XYZ normal)
    {
        var n = normal.Normalize();
        var along = Math.Abs(LeftToRight.DotProduct(n)) > 1 - 1e-9 ? BottomToTop : LeftToRight;
        var x = (along - n * along.DotProduct(n)).Normalize();
        return new FrameVectors(x, n.CrossProduct(x));
    }
}

public abstract class FrameVectorBase
{
    public XYZ Normal { get; protected set; }
}
