using Autodesk.Revit.DB.Structure;
using WelteRex.ElementExtentions.StorageClasses.CNC.DataClasses;

namespace WelteRex.ElementExtentions
{
  /// <summary>
  /// What the add-in was started for: the machine the user exports for and the material framed.
  /// </summary>
  public static class Core
  {
    public static CncType SawType { get; set; }

    public static StructuralMaterialType Material { get; set; } = StructuralMaterialType.Wood;
  }
}
