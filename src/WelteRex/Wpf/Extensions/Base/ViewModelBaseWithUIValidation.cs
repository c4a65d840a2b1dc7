namespace WelteRex.Wpf.Extensions.Base;

/// <summary>
/// Base of the view models whose views validate their input.
/// </summary>
public class ViewModelBaseWithUIValidation : ViewModelBase
{
}
