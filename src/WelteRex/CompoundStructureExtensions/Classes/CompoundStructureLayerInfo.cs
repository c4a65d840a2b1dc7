using System.Collections.Generic;
using Autodesk.Revit.DB;
using WelteRex.ElementExtentions;
using WelteRex.Revit.FramingExtensions4D.Frame.Enums;

namespace WelteRex.CompoundStructureExtensions.Classes;

/// <summary>
/// One layer of a host's compound structure, with the structural connections placed in it.
/// </summary>
public class CompoundStructureLayerInfo
{
    public CompoundStructureLayerInfo(int layerIndex, CompoundStructureLayer layer)
    {
        LayerIndex = layerIndex;
        Layer = layer;
    }

    /// <summary>Counted from the exterior face.</summary>
    public int LayerIndex { get; }

    public CompoundStructureLayer Layer { get; }

    public List<Element> LayerStrucutralConnectionElements { get; } = new List<Element>();

    public Material Material { get; set; }

    /// <summary>The layer lies on the exterior side of the structure's core.</summary>
    public bool IsExteriorFromCore { get; set; }

    /// <summary>How many layers with a body lie between the layer and the core.</summary>
    public int IndexFromCore { get; set; }

    /// <summary>The plane of the layer's exterior face, facing the exterior.</summary>
    public Plane PI { get; set; }

    public FrameLayerType LayerTypeFromConfig { get; set; } = FrameLayerType.SubLayer;

    /// <summary>A pad: a member whose description names it so.</summary>
    public bool MemberIsPad(Element member) => member.DescriptionContains("Pad");

    public bool MemberIsBottomPad(Element member) => MemberIsPad(member) && member.DescriptionContains("Bottom");

    public bool MemberIsTopPad(Element member) => MemberIsPad(member) && member.DescriptionContains("Top");

    /// <summary>The plane the layer's curves are read on: its exterior face.</summary>
    public Plane CurvesParsingPlane => PI;

    /// <summary>For a sheathing layer, its place among the sheathing layers on its side of the core, 1 next to the core.</summary>
    public int SheathinIndexFromCore { get; set; }
}
