/*
 * Plain user control; the constructor only loads the content its XAML declares.
 */
using System.Windows.Controls;

namespace WelteRex.BimTreeCore.UI.ParametersSelection
{
    public partial class OrderItemsControlView : UserControl
    {
        public OrderItemsControlView()
        {
            InitializeComponent();
        }
    }
}
