using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using WelteRex.Geometry;
using WelteRex.Geometry.DataClasses;
using WelteRex.Geometry.Extensions;
using WelteRex.GeometryAnalyzer.Analyzers;
using WelteRex.GeometryAnalyzer.GeometryParsers.PartParsers;
using WelteRex.GeometryAnalyzer.ValueObjects;
using WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.PartAndFrame;

namespace WelteRex.CncWood.Service.Frame.LayeredFrame
{
    /// <summary>
    /// The outline of a layer made of sheets, from the faces of its parts that look along the
    /// frame's normal, on the layer's plane. Where two sheets touch, their edges cancel; what is
    /// left forms the outer contour and the openings between sheets. The holes of a single sheet
    /// are the layer's holes too.
    /// </summary>
    public static class LayerContourBuilder
    {
        private const double Tolerance = 1e-6;

        /// <summary>Null when no part has a face along the normal.</summary>
        public static LayerMainContour Build(List<Element> parts, FrameVectors fv, Plane layerPlane, Document doc)
        {
            var outerLoops = new List<List<Curve>>();
            var holes = new List<List<Curve>>();
            foreach (var face in parts.Select(p => PartsAnalysisInfoBuilder.FrontFace(SolidUtilities.GetVisibleNotEmptySolids(p, Transform.Identity), fv.Normal)).Where(f => f != null))
            {
                // The face lies parallel to the layer's plane: moving it along the normal lays it there.
                var onPlane = Transform.CreateTranslation(layerPlane.Normal * (layerPlane.Origin - face.Origin).DotProduct(layerPlane.Normal));
                var loops = face.GetEdgesAsCurveLoops().Select(l => l.Select(c => c.CreateTransformed(onPlane)).ToList()).ToList();
                outerLoops.Add(loops[0]);
                holes.AddRange(loops.Skip(1));
            }

            var loopsLeft = BorderLoops(outerLoops, fv, doc);
            if (loopsLeft.Count == 0)
            {
                return null;
            }

            var contour = new LayerMainContour { AllProfileCurves = loopsLeft[0] };
            SplitOuterLoop(contour, loopsLeft[0], fv);
            contour.OtherClosedLoops.AddRange(loopsLeft.Skip(1));
            foreach (var hole in holes)
            {
                var loop = CurvesAnalyzer.MakeCurvesGoClockwiseByLowestLeftPoint(hole.ConnectConnectedParallelCurves(), fv.LeftToRight, fv.BottomToTop, Tolerance, false, doc);
                if (loop.Count > 0)
                {
                    (loop.All(c => c is Arc) ? contour.RoundLoops : contour.OtherClosedLoops).Add(loop);
                }
            }

            return contour;
        }

        /// <summary>
        /// The pieces of the sheets' outer loops that no edge of another sheet covers, joined into
        /// loops: the largest, the panel's outer border, first; then the openings between sheets.
        /// </summary>
        public static List<List<Curve>> BorderLoops(List<List<Curve>> outerLoops, FrameVectors fv, Document doc)
        {
            var boundary = new List<Curve>();
            for (var i = 0; i < outerLoops.Count; i++)
            {
                var others = outerLoops.Where((_, j) => j != i).SelectMany(l => l).ToList();
                boundary.AddRange(outerLoops[i].SelectMany(edge => Uncovered(edge, others)));
            }

            // The sheets' loops all turn the same way, so what is left of them does too.
            var loops = new List<List<Curve>>();
            while (boundary.Count > 0)
            {
                var loop = CurveLoopExtensions.Chain(boundary, Tolerance);
                boundary = boundary.Where(c => !loop.Any(l => l.AreEqual(c, Tolerance))).ToList();
                loops.Add(CurvesAnalyzer.MakeCurvesGoClockwiseByLowestLeftPoint(loop.ConnectConnectedParallelCurves(), fv.LeftToRight, fv.BottomToTop, Tolerance, false, doc));
            }

            return loops.Where(l => l.Count > 0).OrderByDescending(l => Extent(l, fv)).ToList();
        }

        /// <summary>
        /// The pieces of the edge that no collinear edge of the other sheets covers.
        /// </summary>
        private static IEnumerable<Curve> Uncovered(Curve edge, List<Curve> others)
        {
            if (edge is not Line line)
            {
                return new[] { edge };
            }

            var start = line.GetEndPoint(0);
            var pieces = new List<(double from, double to)> { (0, line.Length) };
            foreach (var other in others.OfType<Line>().Where(o => OnLine(o, line)))
            {
                double a = (other.GetEndPoint(0) - start).DotProduct(line.Direction), b = (other.GetEndPoint(1) - start).DotProduct(line.Direction);
                double low = System.Math.Min(a, b), high = System.Math.Max(a, b);
                pieces = pieces.SelectMany(p => new[] { (p.from, System.Math.Min(p.to, low)), (System.Math.Max(p.from, high), p.to) })
                    .Where(p => p.Item2 - p.Item1 > Tolerance)
                    .ToList();
            }

            return pieces.Select(p => (Curve)Line.CreateBound(start + line.Direction * p.from, start + line.Direction * p.to));
        }

        private static bool OnLine(Line other, Line line)
        {
            return other.Direction.CrossProduct(line.Direction).GetLength() < Tolerance
                   && (other.GetEndPoint(0) - line.GetEndPoint(0)).CrossProduct(line.Direction).GetLength() < Tolerance;
        }

        private static double Extent(List<Curve> loop, FrameVectors fv)
        {
            var points = loop.Select(c => c.GetEndPoint(0)).ToList();
            return ParsedElement.Extent(points, fv.LeftToRight) * ParsedElement.Extent(points, fv.BottomToTop);
        }

        /// <summary>
        /// Lines on the lines of the contour's bounding box are its sides; each run of the other
        /// curves (an arc too, though it ends on a side), between two sides, is a cutout.
        /// </summary>
        private static void SplitOuterLoop(LayerMainContour contour, List<Curve> loop, FrameVectors fv)
        {
            var points = loop.SelectMany(c => new[] { c.GetEndPoint(0), c.GetEndPoint(1) }).ToList();
            double minU = points.Min(p => p.DotProduct(fv.LeftToRight)), maxU = points.Max(p => p.DotProduct(fv.LeftToRight));
            double minV = points.Min(p => p.DotProduct(fv.BottomToTop)), maxV = points.Max(p => p.DotProduct(fv.BottomToTop));
            bool On(Curve c, XYZ axis, double value) =>
                c is Line && System.Math.Abs(c.GetEndPoint(0).DotProduct(axis) - value) < Tolerance && System.Math.Abs(c.GetEndPoint(1).DotProduct(axis) - value) < Tolerance;
            List<Curve> SideOf(Curve c) =>
                On(c, fv.LeftToRight, minU) ? contour.LeftSideWithoutSidesCutouts
                : On(c, fv.LeftToRight, maxU) ? contour.RightSideWithoutSidesCutouts
                : On(c, fv.BottomToTop, minV) ? contour.BottomSideWithoutSidesCutouts
                : On(c, fv.BottomToTop, maxV) ? contour.TopSideWithoutSidesCutouts
                : null;

            var firstSide = loop.FindIndex(c => SideOf(c) != null);
            List<Curve> cutout = null;
            for (var k = 0; k < loop.Count; k++)
            {
                var curve = loop[(firstSide + k) % loop.Count];
                var side = SideOf(curve);
                if (side != null)
                {
                    side.Add(curve);
                    cutout = null;
                }
                else
                {
                    if (cutout == null)
                    {
                        cutout = new List<Curve>();
                        contour.SidesCutouts.Add(cutout);
                    }

                    cutout.Add(curve);
                }
            }
        }
    }
}
