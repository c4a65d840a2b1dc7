using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace WelteRex.CommonControls.HelperClasses;

public class JsonDeserializer<T>
{
    public static T DeserializeJsonFromUrl(string url)
    {
        using (var wc = new WebClient())
        {
            // Download errors throw; only parse failures below return default.
            var jsonData = wc.DownloadData(url);
            // Decoded as UTF-8 regardless of the charset the server reports.
            var stringData = Encoding.UTF8.GetString(jsonData);

            try
            {
                return JsonConvert.DeserializeObject<T>(stringData);

            }
            catch (Exception)
            {
                return default;
            }
        }
    }
    /// <summary>
    /// File and parse errors propagate here, unlike DeserializeJson.
    /// </summary>
    public static List<T> DeserializeJsonFromPathList(string path)
    {
        return JsonConvert.DeserializeObject<List<T>>(File.ReadAllText(path));
    }
    public static T DeserializeJsonFromPath(string path)
    {
        return JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
    }

    /// <summary>
    /// Bad JSON returns default, indistinguishable from parsed null or zero.
    /// </summary>
    public static T DeserializeJson(string json)
    {
        try
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
         catch
        {
            return default;
        }
    }

    /// <summary>
    /// A null result means serialization threw.
    /// </summary>
    public static string Serialize(object value)
    {
        try
        {
            return JsonConvert.SerializeObject(value);
        }
        catch
        {
            return null;
        }
    }
}
