namespace WelteRex.TreeListViewControl.TreeListViewCustom;

/// <summary>
/// The behaviour of the tree list view's text boxes; Preloader.Load creates one so that its assembly
/// is loaded before XAML is parsed.
/// </summary>
public class TextChangedBehavior
{
}
