/*
 * Carries starting data for one wall and its frames: the frame, its host settings with layer info,
 * and the layer list, each fixed at construction.
 */
using WelteRex.CncWood.ExporterConfiguration;
using WelteRex.CompoundStructureExtensions.Classes;
using WelteRex.Revit.FramingExtensions4D.Classes.Selection;
using Ac.Revit.Framing4D.UI.ViewModels.FrameHostTypes;
using System.Collections.Generic;

namespace WelteRex.CncWood.Service.Frame.LayeredFrame
{
    public class WallAndFramesInitialData
    {

        public WallAndFrames Frame { get; private set; }

        public HostObjectAttrbutesAndLayerInfo FrameHostConfig {  get; private set; }

        public List<CompoundStructureLayerInfo> Layers {  get; private set; }
        /// <summary>
        /// Stores the arguments unchecked, so nulls pass through and Layers is the caller's own
        /// list, not a copy.
        /// </summary>
        public WallAndFramesInitialData(WallAndFrames frame, HostObjectAttrbutesAndLayerInfo frameHostConfig, List<CompoundStructureLayerInfo> layers)
        {
            Frame = frame;
            FrameHostConfig = frameHostConfig;
            Layers = layers;
        }

    }

}
