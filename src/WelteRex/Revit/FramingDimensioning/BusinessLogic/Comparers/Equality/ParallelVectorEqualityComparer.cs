using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace WelteRex.Revit.FramingDimensioning.BusinessLogic.Comparers.Equality;

/// <summary>
/// Vectors are equal when they are parallel, pointing the same way or opposite ways.
/// </summary>
public class ParallelVectorEqualityComparer : IEqualityComparer<XYZ>
{
    private const double Tolerance = 1e-6;

    public bool Equals(XYZ first, XYZ second)
    {
        return first.Normalize().CrossProduct(second.Normalize()).GetLength() < Tolerance;
    }

    /// <summary>
    /// Hashes the unit vector turned so that its first non-zero coordinate is positive, so that a
    /// vector and its opposite hash alike.
    /// </summary>
    public int GetHashCode(XYZ vector)
    {
        var unit = vector.Normalize();
        var firstNonZero = Math.Abs(unit.X) > Tolerance ? unit.X : Math.Abs(unit.Y) > Tolerance ? unit.Y : unit.Z;
        if (firstNonZero < 0)
        {
            unit = unit.Negate();
        }

        return Tuple.Create(Math.Round(unit.X, 4), Math.Round(unit.Y, 4), Math.Round(unit.Z, 4)).GetHashCode();
    }
}
