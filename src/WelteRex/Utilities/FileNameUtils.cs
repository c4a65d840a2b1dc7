using System.IO;

namespace WelteRex.Utilities;

public static class FileNameUtils
{
    /// <summary>
    /// The name with every character a file name can't hold replaced by "_".
    /// </summary>
    public static string FixFileNameValid(string fileName)
    {
        return Path.GetInvalidFileNameChars().Aggregate(fileName, (name, c) => name.Replace(c, '_'));
    }
}
