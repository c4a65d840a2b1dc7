using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using WelteRex.Geometry.Extensions;
using WelteRex.Revit.FramingExtensions4D.Classes.Profile;

namespace WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.PartAndFrame;

/// <summary>
/// A part seen along the analysis normal: its front face (the face facing that way), the face's
/// outer loop and holes, and its thickness behind the front face.
/// </summary>
public class PartAnalysisInfo
{
    private readonly List<PartProfileModel> _innerModels;

    public PartAnalysisInfo(Element part, PlanarFace partFrontFace, double thickness, PartProfileModel profileModel, List<PartProfileModel> innerModels)
    {
        Part = part;
        PartFrontFace = partFrontFace;
        Thickness = thickness;
        ProfileModel = profileModel;
        _innerModels = innerModels;
    }

    public Element Part { get; }

    public PlanarFace PartFrontFace { get; }

    public double Thickness { get; }

    /// <summary>The outer loop of the front face.</summary>
    public PartProfileModel ProfileModel { get; }

    public IEnumerable<PartProfileModel> GetOutterAndInnerModels()
    {
        return new[] { ProfileModel }.Concat(_innerModels);
    }

    /// <summary>
    /// The part's front face profile (holes included) through its thickness, grown by the
    /// distance before and behind along the direction.
    /// </summary>
    public Solid GetInflatedSolid(XYZ direction, double distance)
    {
        var along = direction.Normalize();
        var start = Transform.CreateTranslation(along * -(Thickness + distance));
        var loops = GetOutterAndInnerModels()
            .Select(m => CurveLoop.Create(m.Loop.Select(c => c.CreateTransformed(start)).ToList()))
            .ToList();
        return GeometryCreationUtilities.CreateExtrusionGeometry(loops, along, Thickness + 2 * distance);
    }
}
