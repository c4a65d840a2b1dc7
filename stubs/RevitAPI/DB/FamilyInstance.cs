// Stands in for the Revit API: placed family instances and the parts a host is divided into.
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB;

public class FamilyInstance : Element
{
    public FamilyInstance(Document document) : base(document)
    {
    }

    public FamilySymbol Symbol => Document.GetElement(GetTypeId()) as FamilySymbol;

    public Element Host { get; set; }

    public StructuralType StructuralType { get; set; }
}

public class LinkElementId
{
    public LinkElementId(ElementId hostElementId)
    {
        HostElementId = hostElementId;
    }

    public ElementId HostElementId { get; }
}

/// <summary>
/// A piece of one layer of a host; its "Layer Index" parameter names the layer.
/// </summary>
public class Part : Element
{
    private readonly List<LinkElementId> _sources = new List<LinkElementId>();

    public Part(Document document, ElementId sourceElementId) : base(document)
    {
        _sources.Add(new LinkElementId(sourceElementId));
    }

    public ICollection<LinkElementId> GetSourceElementIds() => _sources.ToList();
}

public static class PartUtils
{
    public static ICollection<ElementId> GetAssociatedParts(Document document, ElementId elementId,
        bool includePartsWithAssociatedParts, bool includeAllChildren) =>
        new FilteredElementCollector(document).OfClass(typeof(Part)).Cast<Part>()
            .Where(p => p.GetSourceElementIds().Any(s => s.HostElementId == elementId))
            .Select(p => p.Id).ToList();
}
