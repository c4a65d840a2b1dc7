using System.Windows;

// ReSharper disable once CheckNamespace
namespace WelteRex.CommonControls.Filtering.Implementations.RecursiveFilter.View;

/// <summary>
/// Interaction logic for FilterSetUserControlFixedSize.xaml
/// </summary>
public partial class FilterSetUserControlFixedSize
{
    /// <inheritdoc />
    public FilterSetUserControlFixedSize()
    {
        // Loads the XAML; its Grid is empty and exposes no named elements.
        InitializeComponent();
    }
}
