namespace WelteRex.CollectionExtensions;

public static class EnumerableExtensions
{
    /// <summary>True for null too.</summary>
    public static bool IsEmpty<T>(this IEnumerable<T> items)
    {
        return items == null || !items.Any();
    }

    public static bool IsNotEmpty<T>(this IEnumerable<T> items)
    {
        return !items.IsEmpty();
    }
}
