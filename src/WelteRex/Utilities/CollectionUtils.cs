namespace WelteRex.Utilities;

public static class CollectionUtils
{
    public static bool IsNullOrEmptyIList<T>(this IList<T> list)
    {
        return list == null || list.Count == 0;
    }

    public static bool IsNotNullOrEmptyIList<T>(this IList<T> list)
    {
        return !list.IsNullOrEmptyIList();
    }
}
