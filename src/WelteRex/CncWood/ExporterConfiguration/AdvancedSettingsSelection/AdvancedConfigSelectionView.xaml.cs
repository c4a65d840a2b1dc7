/*
 * WPF code-behind for a user control whose constructor only loads the layout defined in its paired
 * XAML markup.
 */
using System.Windows.Controls;

namespace WelteRex.CncWood.ExporterConfiguration.AdvancedSettingsSelection
{
    /// <summary>
    /// Interaction logic for AdvancedConfigSelectionView.xaml
    /// </summary>
    public partial class AdvancedConfigSelectionView : UserControl
    {
        public AdvancedConfigSelectionView()
        {
            // Builds the child elements from the XAML, so it must run before any named element is
            // used.
            InitializeComponent();
        }
    }
}
