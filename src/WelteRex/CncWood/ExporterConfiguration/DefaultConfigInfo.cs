using System.IO;
using WelteRex.CommonControls.HelperClasses;

namespace WelteRex.CncWood.ExporterConfiguration
{
    /// <summary>
    /// The record of the export configuration used by default, kept in its own file beside the
    /// configurations.
    /// </summary>
    public class DefaultConfigInfo
    {
        private const string FileName = "DefaultConfig.info";

        private string _file;

        public string ConfigurationName { get; set; }

        public void Persist()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            File.WriteAllText(_file, JsonDeserializer<DefaultConfigInfo>.Serialize(this));
        }

        internal static DefaultConfigInfo Load(string folder)
        {
            var file = Path.Combine(folder, FileName);
            var info = (File.Exists(file) ? JsonDeserializer<DefaultConfigInfo>.DeserializeJson(File.ReadAllText(file)) : null) ?? new DefaultConfigInfo();
            info._file = file;
            return info;
        }
    }
}
