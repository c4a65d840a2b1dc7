using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using WelteRex.Geometry;
using WelteRex.Geometry.Extensions;
using WelteRex.GeometryAnalyzer.ValueObjects;

namespace WelteRex.Revit.FramingExtensions4D.Classes.Profile;

/// <summary>
/// The outline of a face on a plane, seen along the plane's axes (Vectors).
/// </summary>
public class ProfileByVectors
{
    public ProfileByVectors(List<Curve> contourLoop, FrameVectors vectors)
    {
        ContourLoop = contourLoop;
        Vectors = vectors;
    }

    public List<Curve> ContourLoop { get; set; }

    public FrameVectors Vectors { get; }
}

public static class ProfileByVectorsAnalyzer
{
    /// <summary>
    /// The outer loop the curves form (the one around the largest area), on the plane when
    /// projectOnPlane, without the excluded curves, running clockwise seen against the plane's
    /// normal (counterclockwise with counterclockwise), its collinear neighbours joined with
    /// joinParallel; null when the curves form no closed loop.
    /// </summary>
    public static ProfileByVectors GetProfileByVectors(List<Curve> curves, Plane plane, FrameVectors vectors, bool projectOnPlane, List<Curve> excluded, bool counterclockwise, double tolerance, bool joinParallel)
    {
        var rest = (projectOnPlane ? plane.Project(curves) : curves)
            .Where(c => excluded == null || !excluded.Contains(c))
            .ToList();
        // The same edge of two faces once.
        rest = rest.Where((c, i) => !rest.Take(i).Any(o => o.AreEqual(c, tolerance))).ToList();

        List<Curve> best = null;
        double bestArea = 0;
        while (rest.Count > 0)
        {
            var loop = rest.MakeCurvesGoClockwiseByLowestLeftPoint(vectors.LeftToRight, vectors.BottomToTop, tolerance, true, null);
            rest = rest.Where(c => !loop.Any(l => l.AreEqual(c, tolerance))).ToList();
            var area = Math.Abs(loop.SignedArea(vectors.LeftToRight.CrossProduct(vectors.BottomToTop)));
            if (loop.IsClosedLoop(tolerance) && area > bestArea)
            {
                best = loop;
                bestArea = area;
            }
        }

        if (best == null)
        {
            return null;
        }

        best = best.MakeCurvesGoClockwiseByLowestLeftPoint(vectors.LeftToRight, vectors.BottomToTop, tolerance, false, null);
        if (counterclockwise)
        {
            best = best.ReverseCurves(true);
        }

        return new ProfileByVectors(joinParallel ? best.ConnectConnectedParallelCurves() : best, vectors);
    }

    /// <summary>Orders the loop's curves end to start, from its lowest left point, keeping its sense.</summary>
    public static void MakeCurvesContiguous(ProfileByVectors profile)
    {
        var clockwise = profile.ContourLoop.SignedArea(profile.Vectors.LeftToRight.CrossProduct(profile.Vectors.BottomToTop)) <= 0;
        var loop = profile.ContourLoop.MakeCurvesGoClockwiseByLowestLeftPoint(profile.Vectors.LeftToRight, profile.Vectors.BottomToTop, VectorUtils.Tolerance, false, null);
        profile.ContourLoop = clockwise ? loop : loop.ReverseCurves(true);
    }
}
