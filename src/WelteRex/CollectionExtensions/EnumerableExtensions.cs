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

    /// <summary>
    /// The value for a layer counted from the core (1 the layer next to it): a layer beyond the
    /// last takes the last, none before the first; the default when there are no values.
    /// </summary>
    public static T ForLayerFromCore<T>(this List<T> values, int layerFromCore)
    {
        return values.Count == 0 ? default : values[Math.Min(Math.Max(layerFromCore, 1), values.Count) - 1];
    }
}
