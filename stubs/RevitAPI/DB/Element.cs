// Stands in for the Revit API: elements and their ids. Elements are held in memory by their document.
namespace Autodesk.Revit.DB;

public class ElementId
{
    public static readonly ElementId InvalidElementId = new ElementId(-1);

    public ElementId(long id)
    {
        Value = id;
    }

    public long Value { get; }

    public override bool Equals(object obj) => obj is ElementId other && other.Value == Value;
    public override int GetHashCode() => Value.GetHashCode();
    public override string ToString() => Value.ToString();

    public static bool operator ==(ElementId left, ElementId right) => Equals(left, right);
    public static bool operator !=(ElementId left, ElementId right) => !Equals(left, right);
}

public class Element
{
    /// <summary>Adds the new element to the document, which gives it its id and unique id.</summary>
    public Element(Document document)
    {
        Document = document;
        document?.Add(this);
    }

    public Document Document { get; }
    public ElementId Id { get; internal set; }
    public string UniqueId => $"{Document.EpisodeId}-{Id.Value:x8}";
    public virtual string Name { get; set; } = "";
    public Location Location { get; set; }
    public List<Parameter> Parameters { get; } = new List<Parameter>();

    private ElementId _typeId = ElementId.InvalidElementId;

    public ElementId GetTypeId() => _typeId;

    public void ChangeTypeId(ElementId typeId) => _typeId = typeId;

    public Parameter LookupParameter(string name) => Parameters.FirstOrDefault(p => p.Definition.Name == name);

    public Parameter get_Parameter(BuiltInParameter parameterId) =>
        Parameter.BuiltInNames.TryGetValue(parameterId, out var name) ? LookupParameter(name) : null;

    public Parameter get_Parameter(Guid guid) => Parameters.FirstOrDefault(p => p.GUID == guid);

    /// <summary>The materials the element's and its type's parameters name, in their order.</summary>
    public ICollection<ElementId> GetMaterialIds(bool returnPaintMaterials) =>
        Parameters.Concat(Document.GetElement(_typeId)?.Parameters ?? new List<Parameter>())
            .Where(p => p.StorageType == StorageType.ElementId && Document.GetElement(p.AsElementId()) is Material)
            .Select(p => p.AsElementId()).Distinct().ToList();

    /// <summary>The element's solids, in model coordinates.</summary>
    internal List<GeometryObject> Geometry { get; } = new List<GeometryObject>();

    public GeometryElement get_Geometry(Options options) => Geometry.Count == 0 ? null : new GeometryElement(Geometry);

    public BoundingBoxXYZ get_BoundingBox(View view)
    {
        var boxes = Geometry.OfType<Solid>().Select(s => s.GetBoundingBox()).ToList();
        return boxes.Count == 0 ? null : new BoundingBoxXYZ
        {
            Min = new XYZ(boxes.Min(b => b.Min.X), boxes.Min(b => b.Min.Y), boxes.Min(b => b.Min.Z)),
            Max = new XYZ(boxes.Max(b => b.Max.X), boxes.Max(b => b.Max.Y), boxes.Max(b => b.Max.Z))
        };
    }
}

public class ElementType : Element
{
    public ElementType(Document document) : base(document)
    {
    }
}

public class FamilySymbol : ElementType
{
    public FamilySymbol(Document document) : base(document)
    {
    }
}

public class View : Element
{
    public View(Document document) : base(document)
    {
    }
}

public class Material : Element
{
    public Material(Document document) : base(document)
    {
    }
}

public class ProjectInfo : Element
{
    public ProjectInfo(Document document) : base(document)
    {
    }
}

public class Location
{
}

public class LocationCurve : Location
{
    public LocationCurve(Curve curve)
    {
        Curve = curve;
    }

    public Curve Curve { get; set; }
}
