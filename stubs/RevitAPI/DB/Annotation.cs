// Stands in for the Revit API: references, dimensions and tags.
namespace Autodesk.Revit.DB;

public class Reference
{
}

public class ReferenceArray
{
}

public class Dimension : Element
{
    public Dimension(Document document) : base(document)
    {
    }
}

public class IndependentTag : Element
{
    public IndependentTag(Document document) : base(document)
    {
    }
}
