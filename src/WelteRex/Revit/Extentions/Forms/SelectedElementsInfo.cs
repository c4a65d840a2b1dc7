/*
 * Holds a snapshot of one Revit element's placement as a mutable record with no validation or
 * behavior: its id, insertion point, host element, facing and hand orientation vectors, and
 * rotation.
 */
using Autodesk.Revit.DB;

namespace WelteRex.Revit.Extentions.Forms
{
    public class SelectedElementsInfo
    {
        private ElementId _id;
        private XYZ _insertionPoint;
        /// <summary>
        /// The host is kept as the Element object itself rather than its id, so it is whatever
        /// object the caller passed, including null.
        /// </summary>
        private Element _host;
        private XYZ _facingOrientation;
        private XYZ _handOrientation;
        private double _rotation;

        public XYZ HandOrientation
        {
            get { return _handOrientation; }
            set { _handOrientation = value; }
        }

        public XYZ FacingOrientation
        {
            get { return _facingOrientation; }
            set { _facingOrientation = value; }
        }

        public double Rotation
        {
            get { return _rotation; }
            set { _rotation = value; }
        }

        public Element Host
        {
            get { return _host; }
            set { _host = value; }
        }

        /// <summary>
        /// FacingOrientation and HandOrientation stay null and Rotation stays 0 until they are set
        /// through their properties.
        /// </summary>
        public SelectedElementsInfo(ElementId id, XYZ insertionPoint, Element host)
        {
            _id = id;
            _insertionPoint = insertionPoint;
            _host = host;
        }

        /// <summary>
        /// Fills every field at once, and stores rotation exactly as given, with no unit conversion
        /// or normalization.
        /// </summary>
        public SelectedElementsInfo(ElementId id, XYZ insertionPoint, Element host, XYZ facing, double rotation, XYZ handOrientation)
        {
            _id = id;
            _insertionPoint = insertionPoint;
            _host = host;
            _facingOrientation = facing;
            _rotation = rotation;
            _handOrientation = handOrientation;

        }

        public XYZ InsertionPoint
        {
            get { return _insertionPoint; }
            set { _insertionPoint = value; }
        }

        public ElementId Id
        {
            get { return _id; }
            set { _id = value; }
        }
    }
}
