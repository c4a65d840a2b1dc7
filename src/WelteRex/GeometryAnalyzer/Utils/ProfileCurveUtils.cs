using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using WelteRex.Geometry.DataClasses;
using WelteRex.Geometry.Extensions;

namespace WelteRex.GeometryAnalyzer.Utils;

public static class ProfileCurveUtils
{
    /// <summary>
    /// The closed loop split into its sides, in the loop's order: a curve running more up than
    /// across is a left or right side by which half of the loop it lies in, any other a bottom or
    /// top side. With joinCollinear, the collinear pieces that follow one another on a side are
    /// joined. Null for an empty loop.
    /// </summary>
    public static ProfileCurveModel GetProfileCurveModel(List<Curve> loop, XYZ leftToRight, XYZ bottomToTop, bool joinCollinear)
    {
        if (loop == null || loop.Count == 0)
        {
            return null;
        }

        var points = loop.SelectMany(c => new[] { c.GetEndPoint(0), c.GetEndPoint(1) }).ToList();
        var centreU = (points.Min(p => p.DotProduct(leftToRight)) + points.Max(p => p.DotProduct(leftToRight))) / 2;
        var centreV = (points.Min(p => p.DotProduct(bottomToTop)) + points.Max(p => p.DotProduct(bottomToTop))) / 2;

        var model = new ProfileCurveModel { AllCurves = loop.ToList() };
        foreach (var curve in loop)
        {
            var chord = curve.GetEndPoint(1) - curve.GetEndPoint(0);
            var middle = (curve.GetEndPoint(0) + curve.GetEndPoint(1)) / 2;
            if (System.Math.Abs(chord.DotProduct(bottomToTop)) > System.Math.Abs(chord.DotProduct(leftToRight)))
            {
                (middle.DotProduct(leftToRight) < centreU ? model.LeftSideCurves : model.RightSideCurves).Add(curve);
            }
            else
            {
                (middle.DotProduct(bottomToTop) < centreV ? model.BottomCurves : model.TopCurves).Add(curve);
            }
        }

        if (joinCollinear)
        {
            model.LeftSideCurves = model.LeftSideCurves.ConnectConnectedParallelCurves();
            model.RightSideCurves = model.RightSideCurves.ConnectConnectedParallelCurves();
            model.BottomCurves = model.BottomCurves.ConnectConnectedParallelCurves();
            model.TopCurves = model.TopCurves.ConnectConnectedParallelCurves();
        }

        return model;
    }
}
