/*
 * Code-behind for a WPF user control; all of its behaviour beyond construction comes from its XAML
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace WelteRex.CommonControls.UI.ItemsSelection;

/// <summary>
/// Interaction logic for SimpleMultiSelectionUserControl.xaml
/// </summary>
public partial class SimpleMultiSelectionUserControl : UserControl
{
  public SimpleMultiSelectionUserControl()
  {
    // Loads the XAML and builds the control's element tree, so named elements exist only after
    // this call.
    InitializeComponent();
  }
}
