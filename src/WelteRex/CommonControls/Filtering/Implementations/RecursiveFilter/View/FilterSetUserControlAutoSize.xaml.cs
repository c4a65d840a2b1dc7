using System.Windows;

// ReSharper disable once CheckNamespace
namespace WelteRex.CommonControls.Filtering.Implementations.RecursiveFilter.View;

/// <summary>
/// Interaction logic for FilterSetUserControlAutoSize.xaml
/// </summary>
public partial class FilterSetUserControlAutoSize
{
    /// <inheritdoc />
    public FilterSetUserControlAutoSize()
    {
        // Loads the XAML, which holds only an empty Grid, nothing named.
        InitializeComponent();
    }
}
