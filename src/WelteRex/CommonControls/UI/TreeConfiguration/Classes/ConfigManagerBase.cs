using System.Windows.Controls;
using Autodesk.Revit.DB;
using WelteRex.CommonControls.UI.TreeConfiguration.Configuration;

namespace WelteRex.CommonControls.UI.TreeConfiguration.Classes;

/// <summary>
/// What every manager of saved configurations shares: its window, the combo box listing the
/// configurations and the folder they are saved in.
/// </summary>
public class ConfigManagerBase
{
    public ConfigManagerBase(Document doc, TreeConfigMainWindow window)
    {
        Window = window;
    }

    public TreeConfigMainWindow Window { get; }

    public ComboBox CbConfigs { get; set; }

    public string PathToConfigs { get; set; }

    public string DefaultConfigName { get; set; }

    public void DeleteFile(string name)
    {
        ConfigFiles.Delete(PathToConfigs, name);
    }
}
