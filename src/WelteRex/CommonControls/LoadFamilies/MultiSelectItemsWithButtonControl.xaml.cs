namespace WelteRex.CommonControls.LoadFamilies;

/// <summary>
/// Interaction logic for MultiSelectItemsWithButtonControl.xaml
/// </summary>
public partial class MultiSelectItemsWithButtonControl
{
    public MultiSelectItemsWithButtonControl()
    {
        // Assigns dgPersonalLibrary from the XAML; it is null before this.
        InitializeComponent();
    }
}
