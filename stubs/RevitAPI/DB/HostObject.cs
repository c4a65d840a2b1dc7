// Stands in for the Revit API: walls and other hosts with their compound structure of layers.
namespace Autodesk.Revit.DB;

public enum MaterialFunctionAssignment
{
    None,
    Structure,
    Substrate,
    Insulation,
    Finish1,
    Finish2,
    Membrane
}

public class CompoundStructureLayer
{
    public CompoundStructureLayer(double width, MaterialFunctionAssignment function, ElementId materialId)
    {
        Width = width;
        Function = function;
        MaterialId = materialId;
    }

    public double Width { get; }
    public MaterialFunctionAssignment Function { get; }
    public ElementId MaterialId { get; }
}

public class CompoundStructure
{
    private readonly List<CompoundStructureLayer> _layers;

    /// <summary>Layers run from the exterior face to the interior one.</summary>
    public static CompoundStructure CreateSimpleCompoundStructure(IList<CompoundStructureLayer> layers) =>
        new CompoundStructure(layers);

    private CompoundStructure(IList<CompoundStructureLayer> layers)
    {
        _layers = layers.ToList();
    }

    public IList<CompoundStructureLayer> GetLayers() => _layers.ToList();

    public double GetWidth() => _layers.Sum(l => l.Width);
}

public class HostObjAttributes : ElementType
{
    private CompoundStructure _structure;

    public HostObjAttributes(Document document) : base(document)
    {
    }

    public CompoundStructure GetCompoundStructure() => _structure;

    public void SetCompoundStructure(CompoundStructure structure) => _structure = structure;
}

public class WallType : HostObjAttributes
{
    public WallType(Document document) : base(document)
    {
    }
}

public class HostObject : Element
{
    public HostObject(Document document) : base(document)
    {
    }
}

/// <summary>
/// A straight wall: its location line runs along the middle of its width at its base.
/// </summary>
public class Wall : HostObject
{
    public Wall(Document document) : base(document)
    {
    }

    public WallType WallType => Document.GetElement(GetTypeId()) as WallType;

    public double Width => WallType?.GetCompoundStructure()?.GetWidth() ?? 0;

    public bool Flipped { get; set; }

    /// <summary>Towards the exterior face: to the left of the location line (+Y for a wall drawn along +X), unless flipped.</summary>
    public XYZ Orientation
    {
        get
        {
            var line = (Line) ((LocationCurve) Location).Curve;
            var left = XYZ.BasisZ.CrossProduct(line.Direction).Normalize();
            return Flipped ? left.Negate() : left;
        }
    }
}
