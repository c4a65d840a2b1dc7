namespace WelteRex.Utilities.Extensions;

public static class DoubleExtensions
{
    private const double Tolerance = 1e-9;

    public static bool IsNotZero(this double value)
    {
        return Math.Abs(value) > Tolerance;
    }

    /// <summary>Less than the other value by more than the tolerance.</summary>
    public static bool IsLessAndNotEqual(this double value, double other)
    {
        return value < other - Tolerance;
    }
}
