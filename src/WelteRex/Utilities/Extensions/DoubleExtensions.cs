namespace WelteRex.Utilities.Extensions;

/// <summary>
/// The comparisons of DoubleUtilities that are called on a value.
/// </summary>
public static class DoubleExtensions
{
    public static bool IsZero(this double value)
    {
        return DoubleUtilities.IsDoublesEqual(value, 0);
    }

    public static bool IsNotZero(this double value)
    {
        return !DoubleUtilities.IsDoublesEqual(value, 0);
    }

    public static bool IsLessAndNotEqual(this double value, double other)
    {
        return DoubleUtilities.IsLessAndNotEqual(value, other);
    }

    public static bool IsDoubleEqual(this double value, double other)
    {
        return DoubleUtilities.IsDoublesEqual(value, other);
    }
}
