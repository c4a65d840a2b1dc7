using WelteRex.Geometry.Extensions;
using WelteRex.Revit.FramingExtensions4D.Forms.SmartDetails.VM.Rules;
using WelteRex.Revit.InsertExtensions.Searching.ElementSearchers;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelteRex.Revit.InsertExtensions.Model.Base
{
    /// <summary>
    /// Finds where the elements around a host cross the host's planes.
    /// </summary>
    public class IntersectionsFinder
    {
        private const double Tolerance = 1e-9;

        private readonly ElementHost _elementHost;
        private readonly SDRule _rule;
        private readonly IElementSearcher _elementSearcher;

        public IntersectionsFinder(ElementHost elementHost, SDRule rule, IElementSearcher elementSearcher)
        {
            _elementHost = elementHost;
            _rule = rule;
            _elementSearcher = elementSearcher;
        }

        /// <summary>
        /// For each element around the host whose location line runs along one of the search
        /// directions and crosses one of the planes: the element, its transform, its line in the
        /// host's model, the crossing point and the intersection line moved through that point.
        /// </summary>
        protected virtual IEnumerable<Tuple<Element, Transform, Line, XYZ, Line>> GetIntesectingElements(
            Line intersectionLine, List<Plane> elementPlanes, List<XYZ> intersectionSearchDirections)
        {
            foreach (var (element, transform) in GetIntersectingElementsLight())
            {
                if ((element.Location as LocationCurve)?.Curve is not Line curve)
                {
                    continue;
                }

                var line = (Line) curve.CreateTransformed(transform);
                if (!intersectionSearchDirections.Any(d => d.Normalize().CrossProduct(line.Direction).IsZeroLength()))
                {
                    continue;
                }

                foreach (var plane in elementPlanes)
                {
                    var point = Intersect(line, plane);
                    if (point != null)
                    {
                        yield return Tuple.Create(element, transform, line, point, intersectionLine.MoveTo(point));
                    }
                }
            }
        }

        /// <summary>
        /// The elements around the host, each with the transform into the host's model.
        /// </summary>
        protected virtual IEnumerable<Tuple<Element, Transform>> GetIntersectingElementsLight()
        {
            return _elementSearcher.FindElementsAround(_elementHost, _rule);
        }

        private static XYZ Intersect(Line line, Plane plane)
        {
            var start = line.GetEndPoint(0);
            var along = line.GetEndPoint(1) - start;
            var denominator = plane.Normal.DotProduct(along);
            if (Math.Abs(denominator) < Tolerance)
            {
                return null;
            }

            var t = plane.Normal.DotProduct(plane.Origin - start) / denominator;
            return t < -Tolerance || t > 1 + Tolerance ? null : start + along * t;
        }
    }
}
