// Stands in for the Revit API: dockable panes and what their providers set up.
using System.Windows;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI;

public enum DockPosition
{
    Floating,
    Tabbed
}

public class DockablePaneId
{
    public DockablePaneId(Guid guid)
    {
        Guid = guid;
    }

    public Guid Guid { get; }

    public override bool Equals(object obj) => obj is DockablePaneId other && other.Guid == Guid;
    public override int GetHashCode() => Guid.GetHashCode();
}

public interface IDockablePaneProvider
{
    void SetupDockablePane(DockablePaneProviderData data);
}

public class DockablePaneProviderData
{
    public FrameworkElement FrameworkElement { get; set; }
    public DockablePaneState InitialState { get; set; } = new DockablePaneState();
    public bool VisibleByDefault { get; set; } = true;
}

public class DockablePaneState
{
    public DockPosition DockPosition { get; set; } = DockPosition.Tabbed;
    public Rectangle FloatingRectangle { get; private set; }

    public void SetFloatingRectangle(Rectangle rectangle) => FloatingRectangle = rectangle;
}
