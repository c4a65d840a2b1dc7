namespace WelteRex.Wpf.Extensions.Base;

/// <summary>
/// Base of the view models: told when its view is loaded, asked before the view closes, and able to
/// close its view with a dialog result.
/// </summary>
public class ViewModelBase
{
    /// <summary>Raised by CloseView; the view closes itself with the result given.</summary>
    public event Action<bool> Close;

    /// <summary>Called once by the view when it is loaded; derived view models load their data here.</summary>
    public virtual void ViewLoaded()
    {
    }

    /// <summary>Asked by the view before it closes; false keeps it open.</summary>
    public virtual bool CanClose(object parameter)
    {
        return true;
    }

    public void CloseView(bool result)
    {
        Close?.Invoke(result);
    }
}
