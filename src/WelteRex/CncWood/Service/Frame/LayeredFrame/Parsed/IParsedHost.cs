using System.Collections.Generic;
using WelteRex.GeometryAnalyzer.ValueObjects;

namespace WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed
{
    /// <summary>
    /// A frame parsed from its host: the host's axes and bounding planes, and one parsed layer per
    /// layer of its compound structure, exterior first.
    /// </summary>
    public interface IParsedHost
    {
        ICncFrame Frame { get; }

        IEnumerable<IParsedLayer> ParsedLayers { get; }

        FrameVectors FrameVectors { get; }

        BoundingPlanes BP { get; }

        /// <summary>The digits the frame's lengths and angles are rounded to in the machine's data.</summary>
        int GetRoundingPrecision();

        /// <summary>The frame is written flipped, its interior face up.</summary>
        bool ExportFlipped { get; }
    }
}
