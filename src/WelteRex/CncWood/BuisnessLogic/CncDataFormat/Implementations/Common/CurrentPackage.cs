using System.Reflection;

namespace WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.Common;

/// <summary>
/// The add-in package the exports are written by.
/// </summary>
public static class CurrentPackage
{
    public static PackageComponent Component { get; } = new PackageComponent(typeof(CurrentPackage).Assembly.GetName());

    public class PackageComponent(AssemblyName assembly)
    {
        public string DisplayName { get; } = assembly.Name;

        public string DisplayVersion { get; } = assembly.Version.ToString();
    }
}
