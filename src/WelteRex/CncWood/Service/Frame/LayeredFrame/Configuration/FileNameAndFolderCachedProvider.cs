using System.Collections.Generic;
using System.IO;
using WelteRex.CncUtils.Model.FileNamimg.Providers;
using WelteRex.CncWood.ExporterConfiguration;
using WelteRex.CncWood.Service.CncDataFormat;
using WelteRex.ElementExtentions;
using WelteRex.Utilities;

namespace WelteRex.CncWood.Service.Frame.LayeredFrame.Configuration
{
    /// <summary>
    /// The file naming and the export folder of each frame configuration, made once per
    /// configuration so that names given to one frame are not given again.
    /// </summary>
    public class FileNameAndFolderCachedProvider
    {
        private readonly DocumentContainer _docH;
        private readonly Dictionary<FrameAnalyzerConfiguration, FileNameAndFolder> _cache = new Dictionary<FrameAnalyzerConfiguration, FileNameAndFolder>();

        public FileNameAndFolderCachedProvider(DocumentContainer docH)
        {
            _docH = docH;
        }

        public FileNameAndFolder Provide(FrameAnalyzerConfiguration config)
        {
            if (!_cache.TryGetValue(config, out var result))
            {
                var naming = config.ExportConfig.FileNamingConfigByParams;
                result = new FileNameAndFolder(FileNameProviderEasyFrame.Create(_docH, naming.FileNamingByParams),
                    new FolderCreator(_docH, config.ExportConfig));
                _cache[config] = result;
            }

            return result;
        }
    }

    public class FileNameAndFolder
    {
        public FileNameAndFolder(IFileNameProvider fileNameProvider, FolderCreator folderCreator)
        {
            FileNameProvider = fileNameProvider;
            FolderCreator = folderCreator;
        }

        public IFileNameProvider FileNameProvider { get; }

        public FolderCreator FolderCreator { get; }
    }

    /// <summary>
    /// The folder a configuration exports to: the project file's folder or the custom one, with a
    /// subfolder named by the folder naming rule from the project information when it gives a name.
    /// </summary>
    public class FolderCreator
    {
        private readonly DocumentContainer _docH;
        private readonly ExportConfiguration _config;

        public FolderCreator(DocumentContainer docH, ExportConfiguration config)
        {
            _docH = docH;
            _config = config;
        }

        /// <summary>
        /// The folder's path, created below an existing base folder; "" when no base folder is set.
        /// </summary>
        public string Create()
        {
            var destination = _config.ExportPersistanceConfig;
            var baseFolder = destination.UseProjectFileDirectory
                ? Path.GetDirectoryName(_docH.Doc.PathName)
                : destination.CustomDirectory;
            if (string.IsNullOrWhiteSpace(baseFolder))
            {
                return "";
            }

            var subfolder = _config.FileNamingConfigByParams.FolderNamingByParams?.GetName(_docH.Doc.ProjectInformation);
            if (string.IsNullOrWhiteSpace(subfolder))
            {
                return baseFolder;
            }

            var folder = Path.Combine(baseFolder, FileNameUtils.FixFileNameValid(subfolder));
            if (Directory.Exists(baseFolder))
            {
                Directory.CreateDirectory(folder);
            }

            return folder;
        }
    }
}
