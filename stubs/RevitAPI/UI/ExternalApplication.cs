// Stands in for the Revit API: what an add-in implements and what Revit hands it at start-up.
namespace Autodesk.Revit.UI;

public enum Result
{
    Succeeded,
    Failed,
    Cancelled
}

public interface IExternalApplication
{
    Result OnStartup(UIControlledApplication application);

    Result OnShutdown(UIControlledApplication application);
}

public class UIControlledApplication
{
    public Dictionary<DockablePaneId, IDockablePaneProvider> DockablePanes { get; } =
        new Dictionary<DockablePaneId, IDockablePaneProvider>();

    public void RegisterDockablePane(DockablePaneId id, string title, IDockablePaneProvider provider)
    {
        DockablePanes.Add(id, provider);
    }
}
