namespace WelteRex.CommonControls.Filtering.Implementations.RecursiveFilter.View;

/// <summary>
/// Interaction logic for FilterRuleUserControl.xaml
/// </summary>
public partial class FilterRuleUserControl 
{
    /// <inheritdoc />
    public FilterRuleUserControl()
    {
        // Creates cbSearchBy, cbFilterCriterias and tbSearch; use them only afterwards.
        InitializeComponent();
    }
}
