using System.Collections.ObjectModel;
using System.Windows;

namespace WelteRex.Microsoft.Xaml.Behaviors;

/// <summary>
/// The triggers of one element; each trigger added is attached to that element.
/// </summary>
public class TriggerCollection : Collection<EventTrigger>
{
    private readonly DependencyObject _associatedObject;

    public TriggerCollection(DependencyObject associatedObject)
    {
        _associatedObject = associatedObject;
    }

    protected override void InsertItem(int index, EventTrigger item)
    {
        base.InsertItem(index, item);
        item.Attach(_associatedObject);
    }
}
