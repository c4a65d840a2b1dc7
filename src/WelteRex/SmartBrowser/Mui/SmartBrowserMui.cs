/*
 * Forwards localized-string and control-text requests to the Ac.Mui Localization class and
 * supplies which assembly's resources each lookup uses.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Ac.Mui;

namespace WelteRex.SmartBrowser.Mui;

public static class SmartBrowserMui
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetString(string mlCode, string defaultValue = "")
    {
        // This overload always uses this assembly. NoInlining keeps the assembly lookup tied to
        // this method's own frame instead of a caller it could be inlined into.
        return Localization.GetString(Assembly.GetExecutingAssembly(), mlCode, defaultValue);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetString(string name, object[] arguments)
    {
        // This overload passes the caller's assembly instead, so the lookup follows whichever
        // assembly called it.
        return Localization.GetString(Assembly.GetCallingAssembly(), name, arguments);
    }

    public static void SetControlsText(System.Windows.Forms.Control container)
    {
        Localization.SetControlsText(container);
    }
}
