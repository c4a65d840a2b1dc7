using System.Windows.Controls;

namespace WelteRex.CommonControls.UI.Ordering;

/// <summary>
/// Interaction logic for OrderByView.xaml
/// </summary>
public partial class OrderByView : UserControl
{
    public OrderByView()
    {
        InitializeComponent();
    }
}
