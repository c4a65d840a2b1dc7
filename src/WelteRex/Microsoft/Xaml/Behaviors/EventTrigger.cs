using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;

namespace WelteRex.Microsoft.Xaml.Behaviors;

/// <summary>
/// Runs its actions each time the named event of the element it is attached to is raised.
/// </summary>
[ContentProperty(nameof(Actions))]
public class EventTrigger
{
    public string EventName { get; set; }

    public Collection<TriggerAction> Actions { get; } = new Collection<TriggerAction>();

    internal void Attach(DependencyObject associatedObject)
    {
        var eventInfo = associatedObject.GetType().GetEvent(EventName);
        if (eventInfo == null)
        {
            throw new ArgumentException($"{associatedObject.GetType().Name} has no event {EventName}.");
        }

        var invoke = GetType().GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance);
        eventInfo.AddEventHandler(associatedObject, Delegate.CreateDelegate(eventInfo.EventHandlerType, this, invoke));
    }

    private void OnEvent(object sender, EventArgs e)
    {
        foreach (var action in Actions)
        {
            action.Invoke(e);
        }
    }
}
