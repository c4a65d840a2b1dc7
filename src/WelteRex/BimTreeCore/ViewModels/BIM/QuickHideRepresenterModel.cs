#nullable enable

using WelteRex.Wpf.Extensions.Base;

namespace WelteRex.BimTreeCore.ViewModels.BIM;

/// <summary>
/// The model of the quick-hide pane.
/// </summary>
public class QuickHideRepresenterModel : ViewModelBaseWithUIValidation
{
    /// <summary>
    /// The view the pane is shown in, if any; without one the pane's view tells the model it is
    /// loaded as soon as the model is set.
    /// </summary>
    public object? ParentView { get; set; }
}
