using System.Windows;

namespace WelteRex.Microsoft.Xaml.Behaviors;

/// <summary>
/// Holds the triggers attached to an element in XAML (i:Interaction.Triggers).
/// </summary>
public static class Interaction
{
    private static readonly DependencyProperty TriggersProperty = DependencyProperty.RegisterAttached(
        "ShadowTriggers", typeof(TriggerCollection), typeof(Interaction));

    public static TriggerCollection GetTriggers(DependencyObject obj)
    {
        var triggers = (TriggerCollection) obj.GetValue(TriggersProperty);
        if (triggers == null)
        {
            triggers = new TriggerCollection(obj);
            obj.SetValue(TriggersProperty, triggers);
        }

        return triggers;
    }
}
