/*
 * Extension helpers that convert between Revit curves and TrimCurve lists, reverse trim chains in
 * place, and compare two chains on a plane. A null single curve converts to null, and an empty
 * list converts to a new empty list.
 */
using WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed;
using WelteRex.CollectionExtensions;
using WelteRex.Geometry.Extensions;
using WelteRex.Utilities;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.WupMachine.SheathingTrimming;

public static class TrimCurveExtensions
{
    public static TrimCurve ToTrimCurve(this Curve curve, double depth)
    {
        if (curve == null)
            return null;

        return TrimCurve.Create(curve, depth);
    }

    public static TrimCurve ToTrimCurve(this Curve curve, IParsedLayer layer)
    {
        if (curve == null)
            return null;

        return TrimCurve.Create(curve, layer);
    }

    public static List<TrimCurve> ToTrimCurves(this List<Curve> curves, double depth)
    {
        if (curves.IsEmpty())
            return [];

        return curves.Select(c => TrimCurve.Create(c, depth)).ToList();
    }

    public static List<TrimCurve> ToTrimCurves(this List<Curve> curves, IParsedLayer layer)
    {
        if (curves.IsEmpty())
            return [];

        return curves.Select(c => TrimCurve.Create(c, layer)).ToList();
    }

    public static List<Curve> ToCurves(this List<TrimCurve> curves)
    {
        if (curves.IsEmpty())
            return [];

        return curves.Select(c => c.C).ToList();
    }

    /// <summary>
    /// A null trim curve gives a null point; i is Revit's end index, 0 for the start and 1 for the
    /// end.
    /// </summary>
    public static XYZ EndPoint(this TrimCurve trimCurve, int i) => trimCurve?.C.GetEndPoint(i);

    /// <summary>
    /// Mutates the passed TrimCurve objects and the list itself, then returns the same list. An
    /// exception stops the loop partway, leaving the earlier curves reversed.
    /// </summary>
    public static List<TrimCurve> ReverseCurves(this List<TrimCurve> curves, bool reverseOrder = false)
    {
        if (curves.IsEmpty())
            return curves;

        try
        {
            foreach (var t in curves)
            {
                // Reversing each curve alone turns A→B, B→C into B→A, C→B. Adding reverseOrder
                // gives C→B, B→A, a continuous path run backwards.
                t.C = t.C.CreateReversed();
            }
            if (reverseOrder)
                curves.Reverse();
        }
        catch { }

        return curves;
    }

    public static bool IsEqual(this List<TrimCurve> curves, List<TrimCurve> other, Plane plane)
    {
        if (curves.IsEmpty() && other.IsEmpty())
            return true;

        if (curves.IsEmpty() || other.IsEmpty())
            return false;

        // A quick reject before projecting: the total approximate lengths must match, so 1+1+2
        // against a single curve of 4 passes this step.
        if (curves.Sum(c => c.C.ApproximateLength).AreNotEqual(other.Sum(c => c.C.ApproximateLength)))
            return false;

        // Each projected curve of other must intersect some projected curve of this list. The
        // check runs one way only, so extra curves on this side are limited only by the length
        // test.
        var onPlane = curves.Select(c => plane.Project(c.C)).ToList();
        return other.Select(c => plane.Project(c.C)).ToList().All(otherC =>
            onPlane.Any(c => otherC.IsOnCurveByIntersection(c)));
    }
}
