namespace WelteRex.CommonControls.LoadFamilies;

/// <summary>
/// Interaction logic for MultiSelectItemsControlListView.xaml
/// </summary>
public partial class MultiSelectItemsControlListView
{
    public MultiSelectItemsControlListView()
    {
        // Assigns lvProvidedLibraries from the XAML; it is null before this.
        InitializeComponent();
    }
}
