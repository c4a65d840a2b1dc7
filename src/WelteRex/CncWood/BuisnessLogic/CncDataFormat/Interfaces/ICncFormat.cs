using System.Collections.Generic;
using WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed;

namespace WelteRex.CncWood.BuisnessLogic.CncDataFormat.Interfaces;

/// <summary>
/// A machine's file format: the parsed frames are formatted first, then written.
/// </summary>
public interface ICncFormat
{
    bool FormatDataForPersistance(List<IParsedHost> parsedFrames);

    bool PersistData();
}
