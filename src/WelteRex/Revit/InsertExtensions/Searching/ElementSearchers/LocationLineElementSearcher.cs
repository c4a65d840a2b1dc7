using Autodesk.Revit.DB;
using WelteRex.Revit.FramingExtensions4D.Forms.SmartDetails.VM.Rules;
using WelteRex.Revit.InsertExtensions.Model.Base;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelteRex.Revit.InsertExtensions.Searching.ElementSearchers
{
    /// <summary>
    /// Finds the elements of the host's document whose location line comes within the rule's search
    /// distance of the host's location line.
    /// </summary>
    public class LocationLineElementSearcher : IElementSearcher
    {
        public IEnumerable<Tuple<Element, Transform>> FindElementsAround(ElementHost elementHost, SDRule rule)
        {
            if (GetLine(elementHost.Element) is not Line hostLine)
            {
                return Enumerable.Empty<Tuple<Element, Transform>>();
            }

            return new FilteredElementCollector(elementHost.Element.Document)
                .Where(e => e.Id != elementHost.Element.Id && GetLine(e) is Line line
                            && GetDistance(hostLine, line) <= rule.SearchDistance)
                .Select(e => Tuple.Create(e, Transform.Identity))
                .ToList();
        }

        private static Line GetLine(Element element)
        {
            return (element.Location as LocationCurve)?.Curve as Line;
        }

        /// <summary>
        /// The shortest distance between two bounded lines.
        /// </summary>
        private static double GetDistance(Line first, Line second)
        {
            XYZ p = first.GetEndPoint(0), d1 = first.GetEndPoint(1) - p;
            XYZ q = second.GetEndPoint(0), d2 = second.GetEndPoint(1) - q;
            XYZ r = p - q;
            double a = d1.DotProduct(d1), e = d2.DotProduct(d2), f = d2.DotProduct(r);
            double c = d1.DotProduct(r), b = d1.DotProduct(d2), denominator = a * e - b * b;

            // s and t run from 0 to 1 along each line; parallel lines take s = 0.
            var s = denominator > 1e-12 ? Clamp((b * f - c * e) / denominator) : 0;
            var t = (b * s + f) / e;
            if (t < 0 || t > 1)
            {
                t = Clamp(t);
                s = Clamp((b * t - c) / a);
            }

            return (p + d1 * s).DistanceTo(q + d2 * t);
        }

        private static double Clamp(double value)
        {
            return Math.Max(0, Math.Min(1, value));
        }
    }
}
