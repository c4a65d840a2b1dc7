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
}
