using System.Collections;

namespace WelteRex.Utilities;

public static class CollectionUtils
{
    public static bool IsNullOrEmptyIList(this IList list)
    {
        return list == null || list.Count == 0;
    }

    public static bool IsNotNullOrEmptyIList(this IList list)
    {
        return !list.IsNullOrEmptyIList();
    }
}
