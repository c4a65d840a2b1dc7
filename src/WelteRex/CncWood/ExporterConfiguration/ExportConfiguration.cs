using System.IO;
using Newtonsoft.Json;
using WelteRex.CncUtils.Model.FileNamimg;
using WelteRex.CncWood.ExporterConfiguration.AdvancedSettingsSelection;
using WelteRex.CncWood.ExporterConfiguration.ElementMarking;
using WelteRex.CncWood.ExporterConfiguration.FileNamings;
using WelteRex.CncWood.ExporterConfiguration.OrderFramesBy;
using WelteRex.CncWood.ViewModels.Configurations.CncConfiguration;
using WelteRex.CommonControls.HelperClasses;
using WelteRex.CommonControls.UI.ItemsSelection;
using WelteRex.CommonControls.UI.TreeConfiguration.Configuration;
using WelteRex.ElementExtentions;
using WelteRex.ElementExtentions.StorageClasses.CNC.DataClasses;
using WelteRex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig;
using WelteRex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.Config;

namespace WelteRex.CncWood.ExporterConfiguration
{
    /// <summary>
    /// A saved setup of the CNC export, stored as one file named after it in the folder
    /// ExportConfigRepository.GetPath() gives. The view models and the document are not stored.
    /// </summary>
    public class ExportConfiguration
    {
        [JsonIgnore]
        public DocumentContainer DocH { get; set; }

        public string ConfigurationName { get; set; }

        public string GUID { get; set; } = Guid.NewGuid().ToString();

        /// <summary>A configuration the add-in made; it cannot be deleted.</summary>
        public bool IsPredefinedConfig { get; set; }

        public ProjectInfoConfig ProjectInfo { get; set; } = new ProjectInfoConfig();

        public AssemblyStationConfig AssemblyStationConfig { get; set; } = new AssemblyStationConfig();

        public FrameElementsConfig FrameElementsConfig { get; set; } = new FrameElementsConfig();

        public DetailsExportSetup DetailsExportSetup { get; set; } = new DetailsExportSetup();

        public FileNamingConfig FileNamingConfig { get; set; } = new FileNamingConfig();

        public FileNamingConfigByParams FileNamingConfigByParams { get; set; } = new FileNamingConfigByParams();

        public FramesOrderBy FramesOrderingSetup { get; set; } = new FramesOrderBy();

        public FramesOrderBy MembersOrderingSetup { get; set; } = new FramesOrderBy();

        public ExportPersistanceConfig ExportPersistanceConfig { get; set; } = new ExportPersistanceConfig();

        public MarkingConfigVM MarkingConfig { get; set; } = new MarkingConfigVM();

        /// <summary>The advanced settings of the machines that have them (the WUP machines).</summary>
        public AdvancedConfig AdvancedConfig { get; set; } = new AdvancedConfig();

        /// <summary>The version of the machine's file format to write; null for the writer's own.</summary>
        public string ExportedCncFileVersion { get; set; }

        /// <summary>How the sheathing outside the frame is nailed, on machines that nail it.</summary>
        public CncNailingConfiguration ExteriorSheathingNailing { get; set; } = new CncNailingConfiguration();

        /// <summary>How the sheathing inside the frame is nailed, on machines that nail it.</summary>
        public CncNailingConfiguration InteriorSheathingNailing { get; set; } = new CncNailingConfiguration();

        [JsonIgnore]
        public bool FileNamingVmVisible { get; set; }

        [JsonIgnore]
        public FileNamingViewModel FileNamingVm { get; set; }

        [JsonIgnore]
        public ElementMarkingConfigSelectionViewModel ElementMarkingVM { get; set; }

        [JsonIgnore]
        public AdvancedConfigSelectionViewModel AdvancedConfigSelectionVM { get; set; }

        [JsonIgnore]
        public SelectionViewModel<string> FileVersionVm { get; set; }

        public void Persist()
        {
            Persist(ConfigurationName);
        }

        /// <summary>
        /// Saves the configuration as the one named, over any saved before; its own name stays.
        /// </summary>
        public void Persist(string name)
        {
            var folder = ExportConfigRepository.GetPath();
            Directory.CreateDirectory(folder);
            File.WriteAllText(ConfigFiles.GetPath(folder, name), JsonDeserializer<ExportConfiguration>.Serialize(this));
        }

        /// <summary>
        /// Sets what depends on the machine exported for: the files of these machines are named by
        /// parts the user picks.
        /// </summary>
        public static ExportConfiguration ManageConfigBySaw(ExportConfiguration config)
        {
            config.FileNamingVmVisible = Core.SawType == CncType.Sawtronic ||
                                         Core.SawType == CncType.Sawtronic5Axis ||
                                         Core.SawType == CncType.BTLxChReXml ||
                                         Core.SawType == CncType.HummerJetXml;
            return config;
        }
    }
}
