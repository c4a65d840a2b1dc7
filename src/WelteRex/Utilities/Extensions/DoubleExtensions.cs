namespace WelteRex.Utilities.Extensions;

public static class DoubleExtensions
{
    public static bool IsZero(this double value)
    {
        return value.IsDoublesEqual(0);
    }

    public static bool IsNotZero(this double value)
    {
        return !value.IsZero();
    }

    public static bool AreNotEqual(this double first, double second)
    {
        return !first.IsDoublesEqual(second);
    }
}
