using System.Windows.Controls;

namespace WelteRex.CncWood.ExporterConfiguration.OrderFramesBy;

/// <summary>
/// Interaction logic for OrderFramesByView.xaml
/// </summary>
public partial class OrderFramesByView : UserControl
{
    public OrderFramesByView()
    {
        // Builds both OrderByView instances; OrderByControl and OrderMembersByControl stay null
        // until this call.
        InitializeComponent();
    }
}
