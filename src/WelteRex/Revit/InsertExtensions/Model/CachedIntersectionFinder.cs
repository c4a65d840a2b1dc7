/*
 * Memoizes the element searches inherited from IntersectionsFinder, so that within one instance
 * each search runs against the base class at most once and later calls get the stored list back.
 */
using WelteRex.Revit.FramingExtensions4D.Forms.SmartDetails.VM.Rules;
using WelteRex.Revit.InsertExtensions.Model.Base;
using WelteRex.Revit.InsertExtensions.Searching.ElementSearchers;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelteRex.Revit.InsertExtensions.Model
{
    public class CachedIntersectionFinder : IntersectionsFinder
    {
        private List<Tuple<Element, Transform, Line, XYZ, Line>>
        _cachedAroundElements;
        private List<Tuple<Element, Transform>>
        _cachedAroundElementsLight;
        public CachedIntersectionFinder(ElementHost elementHost, SDRule rule,
            IElementSearcher elementSearcher) :
            base(elementHost, rule, elementSearcher) { }
        protected override IEnumerable<Tuple<Element, Transform, Line, XYZ, Line>>
            GetIntesectingElements(Line intersectionLine, List<Plane> elementPlanes,
            List<XYZ> intersectionSearchDirections)
        {
            // The cache ignores the arguments, so whatever line, planes and directions the first
            // call passes decide the result for every later call on this instance.
            if (_cachedAroundElements == null)
            {
                // ToList runs the base query once, so later callers don't re-run a deferred
                // search. An empty result is still cached because it is an empty list, not null.
                _cachedAroundElements = base.GetIntesectingElements(
                    intersectionLine, elementPlanes, intersectionSearchDirections).ToList();
            }
            return _cachedAroundElements;
        }
        protected override IEnumerable<Tuple<Element, Transform>>
            GetIntersectingElementsLight()
        {
            // Cached apart from the full results; the base search reads the elements through this
            // method, so filling the full results fills this list too.
            if (_cachedAroundElementsLight == null)
            {
                _cachedAroundElementsLight = base.GetIntersectingElementsLight().ToList();
            }
            return _cachedAroundElementsLight;
        }
    }
}
