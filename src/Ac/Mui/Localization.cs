using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Ac.Mui;

/// <summary>
/// Looks texts up by key in the English strings an assembly ships (its embedded Strings.txt,
/// one "key=text" per line) and falls back to the default given.
/// </summary>
public static class Localization
{
    private const string StringsResource = "Strings.txt";

    private static readonly Dictionary<Assembly, Dictionary<string, string>> Tables =
        new Dictionary<Assembly, Dictionary<string, string>>();

    public static string Language { get; set; } = "en";

    public static string GetString(string key, string defaultValue = null)
    {
        return GetString(typeof(Localization).Assembly, key, defaultValue);
    }

    public static string GetString(Assembly assembly, string key, string defaultValue)
    {
        return key != null && GetTable(assembly).TryGetValue(key, out var text) ? text : defaultValue;
    }

    public static string GetString(Assembly assembly, string name, object[] arguments)
    {
        return string.Format(GetString(assembly, name, name), arguments);
    }

    /// <summary>
    /// Sets the text of the container and of every control below it whose name is a key.
    /// </summary>
    public static void SetControlsText(Control container)
    {
        if (GetTable(typeof(Localization).Assembly).TryGetValue(container.Name, out var text))
        {
            container.Text = text;
        }

        foreach (Control control in container.Controls)
        {
            SetControlsText(control);
        }
    }

    private static Dictionary<string, string> GetTable(Assembly assembly)
    {
        lock (Tables)
        {
            if (!Tables.TryGetValue(assembly, out var table))
            {
                table = new Dictionary<string, string>();
                var resource = assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith(StringsResource));
                if (resource != null)
                {
                    using var reader = new StreamReader(assembly.GetManifestResourceStream(resource));
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        var separator = line.IndexOf('=');
                        if (separator > 0)
                        {
                            table[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                        }
                    }
                }

                Tables[assembly] = table;
            }

            return table;
        }
    }
}
