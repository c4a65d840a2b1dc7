using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.PartAndFrame;

/// <summary>
/// Where nailing lines of a part come from: an edge or centre line of the part, or an element
/// placed on it, with the lines made from it.
/// </summary>
public class PartNailingSource
{
    private PartNailingSource(PartAnalysisInfo partInfo, Element element)
    {
        PartInfo = partInfo;
        Element = element;
    }

    public PartAnalysisInfo PartInfo { get; }

    /// <summary>The element the lines come from; null for lines from the part's own geometry.</summary>
    public Element Element { get; }

    /// <summary>The element's location line (moved onto the part's front face when asked).</summary>
    public Curve ElementLcCurve { get; private set; }

    public PartEdgeInfo EdgeInfo { get; set; }

    public List<Curve> NailingCurves { get; set; }

    public List<Curve> NailingCurvesOriginal { get; set; }

    /// <summary>The lines given (nulls left out) for the part.</summary>
    public static PartNailingSource Create(List<Curve> nailingCurves, PartAnalysisInfo partInfo, Element element)
    {
        return new PartNailingSource(partInfo, element) { NailingCurves = nailingCurves.Where(c => c != null).ToList() };
    }

    /// <summary>
    /// A source from an element with a location line. With moveOntoFrontFace the line is moved
    /// along the nailing direction onto the plane of the part's front face. Null for an element
    /// without a location line, or a direction along the face.
    /// </summary>
    public static PartNailingSource Create(Element element, XYZ nailingDirection, PartAnalysisInfo partInfo, bool moveOntoFrontFace)
    {
        if (element?.Location is not LocationCurve { Curve: { } curve })
        {
            return null;
        }

        if (moveOntoFrontFace)
        {
            var face = partInfo.PartFrontFace;
            var across = nailingDirection.DotProduct(face.FaceNormal);
            if (Math.Abs(across) < 1e-9)
            {
                return null;
            }

            XYZ Move(XYZ p) => p + nailingDirection * ((face.Origin - p).DotProduct(face.FaceNormal) / across);
            curve = Line.CreateBound(Move(curve.GetEndPoint(0)), Move(curve.GetEndPoint(1)));
        }

        return new PartNailingSource(partInfo, element) { ElementLcCurve = curve };
    }
}
