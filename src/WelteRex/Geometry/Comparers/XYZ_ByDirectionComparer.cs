using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace WelteRex.Geometry.Comparers
{
    /// <summary>
    /// Orders points by how far they lie along a direction.
    /// </summary>
    public class XYZ_ByDirectionComparer : IComparer<XYZ>
    {
        private readonly XYZ _direction;
        private readonly bool _descending;

        public XYZ_ByDirectionComparer(XYZ direction, bool descending)
        {
            _direction = direction;
            _descending = descending;
        }

        public int Compare(XYZ first, XYZ second)
        {
            var order = first.DotProduct(_direction).CompareTo(second.DotProduct(_direction));
            return _descending ? -order : order;
        }
    }
}
