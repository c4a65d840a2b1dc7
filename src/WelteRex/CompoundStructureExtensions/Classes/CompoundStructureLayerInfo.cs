using System.Collections.Generic;
using Autodesk.Revit.DB;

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

    /// <summary>The layer's exterior face, its normal the host's exterior: the plane the layer's curves are read on.</summary>
    public Plane CurvesParsingPlane { get; set; }

    /// <summary>For a sheathing layer, its place among the sheathing layers on its side of the core, 1 next to the core.</summary>
    public int SheathinIndexFromCore { get; set; }
}
