using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace WelteRex.Utilities;

public static class Serializer
{
    /// <summary>
    /// Writes the object to the file as XML in UTF-8, replacing the file.
    /// </summary>
    public static void SerializeXml<T>(T item, string path)
    {
        using var writer = new StreamWriter(path, false, new UTF8Encoding(false));
        new XmlSerializer(typeof(T)).Serialize(writer, item);
    }
}
