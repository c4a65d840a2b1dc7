using Autodesk.Revit.UI;
using WelteRex.BimTreeCore.UI.QuickHide.Views;
using WelteRex.BimTreeCore.ViewModels.BIM;

namespace WelteRex.AddIn;

/// <summary>
/// What Revit starts when it loads the add-in.
/// </summary>
public class WelteRexApplication : IExternalApplication
{
    public static readonly DockablePaneId QuickHidePaneId = new DockablePaneId(new Guid("0f6d3c8e-54a1-4c2b-9a7e-2b1f4e8d6a30"));

    public Result OnStartup(UIControlledApplication application)
    {
        ElementExtentions.Core.SawType = AddInSettings.Load().SawType;
        application.RegisterDockablePane(QuickHidePaneId, "Quick Hide", new QuickHidePaneProvider());
        return Result.Succeeded;
    }

    public Result OnShutdown(UIControlledApplication application)
    {
        return Result.Succeeded;
    }

    /// <summary>
    /// Creates the quick-hide view, with its model, when Revit sets the pane up.
    /// </summary>
    private class QuickHidePaneProvider : IDockablePaneProvider
    {
        public void SetupDockablePane(DockablePaneProviderData data)
        {
            var view = new QuickHideMainView();
            view.SetModel(new QuickHideRepresenterModel());
            view.SetupDockablePane(data);
        }
    }
}
