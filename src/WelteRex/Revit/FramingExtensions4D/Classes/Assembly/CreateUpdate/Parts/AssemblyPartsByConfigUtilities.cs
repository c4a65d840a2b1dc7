using Autodesk.Revit.DB;
using WelteRex.CompoundStructureExtensions.Classes;
using WelteRex.Geometry.Extensions;
using WelteRex.Revit.FramingExtensions4D.Classes.Framing.FramingServices;

namespace WelteRex.Revit.FramingExtensions4D.Classes.Assembly.CreateUpdate.Parts;

/// <summary>
/// The parts a host is divided into, and those of some of its layers.
/// </summary>
public static class AssemblyPartsByConfigUtilities
{
    public static List<Part> GetAllParts(HostObject host)
    {
        var doc = host.Document;
        return PartUtils.GetAssociatedParts(doc, host.Id, false, true).Select(doc.GetElement).OfType<Part>().ToList();
    }

    /// <summary>
    /// The parts whose "Layer Index" names one of the layers, ordered along the direction given
    /// (by the lowest point of each).
    /// </summary>
    public static List<Part> GetLayerParts(FramingHost framingHost, List<CompoundStructureLayerInfo> layers, List<Part> parts, XYZ order)
    {
        var indexes = new HashSet<int>(layers.Select(l => l.LayerIndex));
        return parts
            .Where(p => p.get_Parameter(BuiltInParameter.DPART_LAYER_INDEX) is Parameter index && indexes.Contains(index.AsInteger()))
            .OrderBy(p => p.GetBoundingBox() is BoundingBoxXYZ box ? Math.Min(box.Min.DotProduct(order), box.Max.DotProduct(order)) : 0)
            .ToList();
    }
}
