namespace WelteRex.CncWood.ExporterConfiguration
{
    /// <summary>
    /// Where the exported files are written: beside the project file or in a folder of the user's.
    /// </summary>
    public class ExportPersistanceConfig
    {
        public bool UseProjectFileDirectory { get; set; } = true;

        [Newtonsoft.Json.JsonIgnore]
        public bool UseCustomDirectory
        {
            get => !UseProjectFileDirectory;
            set => UseProjectFileDirectory = !value;
        }

        public string CustomDirectory { get; set; } = "";
    }
}
