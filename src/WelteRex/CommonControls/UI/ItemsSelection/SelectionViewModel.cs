namespace WelteRex.CommonControls.UI.ItemsSelection;

/// <summary>
/// Items to choose from, with the one chosen (single choice) or those chosen in order.
/// </summary>
public class SelectionViewModel<T>
{
    public SelectionViewModel(List<SelectionItem<T>> items)
    {
        Items = items;
    }

    public List<SelectionItem<T>> Items { get; }

    public SelectionItem<T> SelectedItem { get; set; }

    public List<SelectionItem<T>> SelectedItems { get; } = new List<SelectionItem<T>>();
}
