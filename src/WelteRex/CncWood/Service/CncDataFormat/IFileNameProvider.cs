using System.Collections.Generic;
using WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed;

namespace WelteRex.CncWood.Service.CncDataFormat
{
    /// <summary>
    /// Names the files frames are written to, each name once until the names are cleared.
    /// </summary>
    public interface IFileNameProvider
    {
        string GenerateFileName(IParsedHost frame);

        /// <summary>One name for a file holding all the frames.</summary>
        string GenerateFileName(List<IParsedHost> frames);

        void ClearNames();

        IFileNameProvider FileExtention(string extension);
    }
}
