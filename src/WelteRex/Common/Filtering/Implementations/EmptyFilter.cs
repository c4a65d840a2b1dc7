namespace WelteRex.Common.Filtering.Implementations;

/// <summary>
/// The filter with no rule: it picks nothing.
/// </summary>
public class EmptyFilter<T> : IFilter<T>
{
    public bool Belongs(T item)
    {
        return false;
    }
}
