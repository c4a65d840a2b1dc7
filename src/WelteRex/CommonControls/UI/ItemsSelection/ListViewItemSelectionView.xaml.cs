/*
 * WPF user control code-behind whose constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace WelteRex.CommonControls.UI.ItemsSelection
{
    public partial class ListViewItemSelectionView : UserControl
    {
        public ListViewItemSelectionView()
        {
            // Named XAML elements stay unassigned until this call.
            InitializeComponent();
        }
    }
}
