namespace WelteRex.CommonControls.UI.ItemsSelection;

/// <summary>
/// An item offered for choice: the name shown and the value it stands for.
/// </summary>
public class SelectionItem<T>
{
    public SelectionItem(string name, T value)
    {
        Name = name;
        Value = value;
    }

    public string Name { get; }

    public T Value { get; }
}
