using System.IO;
using WelteRex.CommonControls.HelperClasses;
using WelteRex.CommonControls.UI.TreeConfiguration.Configuration;
using WelteRex.Repository.Common;

namespace WelteRex.CncWood.ExporterConfiguration
{
    /// <summary>
    /// The saved export configurations of the user: the configuration files directly in one
    /// folder (not below it) and the record of the one used by default.
    /// </summary>
    public class ExportConfigRepository
    {
        private readonly string _path;
        private List<string> _files;

        public ExportConfigRepository(string path)
        {
            _path = path;
            ReLoad();
        }

        /// <summary>The configurations as read by the constructor or the last ReLoad.</summary>
        public IEnumerable<ExportConfiguration> Configurations { get; private set; }

        public DefaultConfigInfo DefaultConfigInfo { get; private set; }

        public static string GetPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "WelteRex", "ExportConfigurations");
        }

        /// <summary>The configuration saved under the name, or null.</summary>
        public static ExportConfiguration Get(string name)
        {
            return Load(ConfigFiles.GetPath(GetPath(), name));
        }

        public void ReLoad()
        {
            _files = Directory.Exists(_path)
                ? Directory.GetFiles(_path, "*" + ConfigFiles.Extension, SearchOption.TopDirectoryOnly).OrderBy(f => f).ToList()
                : new List<string>();
            Configurations = GetConfigBaseInfo(false);
            DefaultConfigInfo = DefaultConfigInfo.Load(_path);
        }

        /// <summary>
        /// The configurations: the repository's own objects when shared, else new ones read from
        /// their files.
        /// </summary>
        public List<ExportConfiguration> GetConfigBaseInfo(bool shared)
        {
            return shared ? Configurations.ToList() : _files.Select(Load).Where(c => c != null).ToList();
        }

        /// <summary>The configuration the default record names, or null.</summary>
        public RepositoryItem<ExportConfiguration> GetDefaultConfig()
        {
            var config = string.IsNullOrEmpty(DefaultConfigInfo.ConfigurationName)
                ? null
                : Load(ConfigFiles.GetPath(_path, DefaultConfigInfo.ConfigurationName));
            return config == null ? null : new RepositoryItem<ExportConfiguration>(config);
        }

        private static ExportConfiguration Load(string file)
        {
            return File.Exists(file) ? JsonDeserializer<ExportConfiguration>.DeserializeJson(File.ReadAllText(file)) : null;
        }
    }
}
