/*
 * Creates and discards one instance each of eight types, so their assemblies load and their
 * constructors run when Load is called.
 */
using Ac.WpfControls;
using WelteRex.TreeListViewControl.TreeListViewCustom;
using WelteRex.HelpWindow.ToolTipModlessWindow;
using WelteRex.Microsoft.Xaml.Behaviors.Media;

namespace WelteRex.Wpf.Preload;

public static class Preloader
{
    public static void Load()
    {
        // Assigning to the discard keeps no reference, so only the side effects of each
        // construction remain.
        _ = new WelteRex.Wpf.Extensions.WpfStylesPreload();
        _ = new WelteRex.Wpf.Styles.WpfStylesPreload();
        _ = new WelteRex.Wpf.Controls.Preload();
        _ = new WelteRex.Wpf.Common.Preload();
        _ = new IntegerUpDown();
        _ = new TextChangedBehavior();
        _ = new HelpItem();
        _ = new PlaySoundAction();
    }
}
