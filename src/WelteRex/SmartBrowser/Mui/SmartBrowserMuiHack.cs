/*
 * Declares an empty public class with no members in this namespace.
 */
namespace WelteRex.SmartBrowser.Mui;

public class SmartBrowserMuiHack { }
