namespace WelteRex.Common.Filtering;

/// <summary>
/// A rule that picks items.
/// </summary>
public interface IFilter<in T>
{
    bool Belongs(T item);
}
