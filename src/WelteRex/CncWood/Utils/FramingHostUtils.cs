/*
 * Collects the Part elements that belong to one compound-structure layer of a HostObject,
 * optionally dropping parts whose DPART_EXCLUDED parameter is set. It returns an empty list rather
 * than null when nothing is found.
 */
using System.Collections.Generic;
using WelteRex.CompoundStructureExtensions.Classes;
using WelteRex.ElementUtils;
using WelteRex.Revit.FramingExtensions4D.Classes.Assembly.CreateUpdate.Parts;
using WelteRex.Revit.FramingExtensions4D.Classes.Framing.FramingServices;
using WelteRex.Utilities;
using Autodesk.Revit.DB;

namespace WelteRex.CncWood.Utils
{
    /// <summary>
    /// Утилиты для получения частей слоёв HostObject.
    /// </summary>
    public static class FramingHostUtils
    {
        internal static List<Part> GetLayerParts(HostObject host, CompoundStructureLayerInfo compoundStructureLayerInfo, bool includeExcluded)
        {
            FramingHost framingHost = new FramingHost(host);
            // Fv is checked before use because the layer lookup reads its BottomToTop value. When
            // Fv is null, no parts are gathered.
            if (framingHost != null && framingHost.Fv != null)
            {
                List<Part> allParts = AssemblyPartsByConfigUtilities.GetAllParts(host);
                // The single layer is wrapped in a one-element list for the lookup, and all of the
                // host's parts are passed as the pool it selects from.
                List<Part> layerParts = AssemblyPartsByConfigUtilities.GetLayerParts(
                    framingHost, new List<CompoundStructureLayerInfo> { compoundStructureLayerInfo }, allParts,
                    framingHost.Fv.BottomToTop);
                if (!CollectionUtils.IsNullOrEmptyIList(layerParts))
                {
                    // RemoveAll changes the list returned by the lookup in place, dropping each
                    // part whose DPART_EXCLUDED reads true. For example, three layer parts with
                    // one of them excluded yield two.
                    if (!includeExcluded)
                        layerParts.RemoveAll(x => ParameterUtilsAc.GetParameterValueAsBooleanNotNullable(x, BuiltInParameter.DPART_EXCLUDED));
                    return layerParts;
                }
            }
            // Every path that finds nothing returns a new empty list, so callers never get null.
            return new List<Part>();
        }
    }
}
