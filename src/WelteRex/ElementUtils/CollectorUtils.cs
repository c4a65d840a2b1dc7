using Autodesk.Revit.DB;

namespace WelteRex.ElementUtils;

public static class CollectorUtils
{
    /// <summary>
    /// The elements of the document that are of the given class or derive from it.
    /// </summary>
    public static List<Element> GetElementsOfCategoryClass(this Document doc, Type type)
    {
        return new FilteredElementCollector(doc).OfClass(type).ToElements().ToList();
    }

    public static Element GetElement(Document doc, ElementId id)
    {
        return doc.GetElement(id);
    }
}
