// Stands in for the Revit API: what an add-in command implements and what Revit hands it.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI;

public interface IExternalCommand
{
    Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
}

public class ExternalCommandData
{
    public ExternalCommandData(UIApplication application)
    {
        Application = application;
    }

    public UIApplication Application { get; }
}

public class UIApplication
{
    public UIApplication(ApplicationServices.Application application)
    {
        Application = application;
    }

    public ApplicationServices.Application Application { get; }

    public UIDocument ActiveUIDocument { get; set; }
}

public class UIDocument
{
    public UIDocument(Document document)
    {
        Document = document;
    }

    public Document Document { get; }

    public Selection.Selection Selection { get; } = new Selection.Selection();
}
