using System;

namespace WelteRex.Utilities;

/// <summary>
/// Comparisons of lengths and angles within a tolerance of 1e-9.
/// </summary>
public static class DoubleUtilities
{
    private const double Tolerance = 1e-9;

    public static bool IsDoublesEqual(this double first, double second)
    {
        return Math.Abs(first - second) < Tolerance;
    }

    public static bool IsMoreOrEqual(this double first, double second)
    {
        return first > second || first.IsDoublesEqual(second);
    }

    public static bool IsLessOrEqual(this double first, double second)
    {
        return first < second || first.IsDoublesEqual(second);
    }

    public static bool IsMoreAndNotEqual(this double first, double second)
    {
        return first > second && !first.IsDoublesEqual(second);
    }

    public static bool IsLessAndNotEqual(double first, double second)
    {
        return first < second && !first.IsDoublesEqual(second);
    }

    public static bool AreNotEqual(this double first, double second)
    {
        return !first.IsDoublesEqual(second);
    }
}
