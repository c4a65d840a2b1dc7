namespace WelteRex.Microsoft.Xaml.Behaviors;

/// <summary>
/// What a trigger does when it fires.
/// </summary>
public abstract class TriggerAction
{
    public abstract void Invoke(object parameter);
}
