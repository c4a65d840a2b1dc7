namespace Ac.WpfControls;

/// <summary>
/// The controls library's up-down box for whole numbers. Preloader.Load creates one so that the
/// library is loaded before XAML is parsed; no view here shows it.
/// </summary>
public class IntegerUpDown
{
}
