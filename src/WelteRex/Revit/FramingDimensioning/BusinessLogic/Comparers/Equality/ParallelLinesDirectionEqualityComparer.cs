/*
 * Compares Revit lines only by their Direction vectors, handing both equality and hashing to one
 * vector comparer, so position and length are ignored.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace WelteRex.Revit.FramingDimensioning.BusinessLogic.Comparers.Equality;

public class ParallelLinesDirectionEqualityComparer : IEqualityComparer<Line>
{
    private IEqualityComparer<XYZ> _parallelVectorEqualityComparer;

    public ParallelLinesDirectionEqualityComparer()
    {
        Initialize();
    }

    /// <summary>
    /// Called by the constructor, so the field is set before Equals or GetHashCode run.
    /// </summary>
    public void Initialize()
    {
        _parallelVectorEqualityComparer = new ParallelVectorEqualityComparer();
    }

    public bool Equals(Line line1, Line line2)
    {
        return _parallelVectorEqualityComparer
              .Equals(line1.Direction, line2.Direction);
    }

    /// <summary>
    /// Uses the same comparer as Equals, so lines it treats as equal get matching hash codes.
    /// </summary>
    public int GetHashCode(Line line)
    {
        return _parallelVectorEqualityComparer
              .GetHashCode(line.Direction);
    }
}
