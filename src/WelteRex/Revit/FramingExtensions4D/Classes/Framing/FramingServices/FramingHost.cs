using Autodesk.Revit.DB;
using WelteRex.GeometryAnalyzer.ValueObjects;

namespace WelteRex.Revit.FramingExtensions4D.Classes.Framing.FramingServices;

/// <summary>
/// A host seen as a frame: a wall is framed as seen from its exterior side, left to right along
/// its base, bottom to top upwards.
/// </summary>
public class FramingHost
{
    public FramingHost(HostObject host)
    {
        if (host is Wall wall)
        {
            Fv = new FrameVectors(XYZ.BasisZ.CrossProduct(wall.Orientation), XYZ.BasisZ);
        }
    }

    /// <summary>Null for a host that is not framed.</summary>
    public FrameVectors Fv { get; }
}
