using System.Windows;

// ReSharper disable once CheckNamespace
namespace WelteRex.CommonControls.Filtering.Implementations.RecursiveFilter.View;

/// <summary>
/// Interaction logic for FilterSetUserControl.xaml
/// </summary>
public partial class FilterSetUserControl
{
    /// <summary>
    /// Default constructor.
    /// </summary>
    public FilterSetUserControl()
    {
        // Loads the XAML layout, an empty Grid with no named fields.
        InitializeComponent();
    }
}
