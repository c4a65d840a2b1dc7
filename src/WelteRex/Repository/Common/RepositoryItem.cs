namespace WelteRex.Repository.Common;

/// <summary>
/// An item a repository found.
/// </summary>
public class RepositoryItem<T>
{
    public RepositoryItem(T item)
    {
        Item = item;
    }

    public T Item { get; }
}
