/*
 * Wraps a per-type element lookup as a value provider, so callers pass only the Revit document.
 */
using Autodesk.Revit.DB;
using WelteRex.Common.ValueProviders.Interfaces;
using WelteRex.ElementUtils;

namespace WelteRex.BimCore.Services.ElementProviders;

public class ElementsProviderOfType : IValueProvider<Document, List<Element>>
{

    private Type _type;

    public ElementsProviderOfType(Type type)
    {
        _type = type;
    }

    public List<Element> Provide(Document doc)
    {

        // Each call repeats the lookup with the type fixed at construction; nothing is cached
        // here.
        return doc.GetElementsOfCategoryClass(_type);
        
    }
}
