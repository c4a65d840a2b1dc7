/*
 * User control whose constructor runs the Preloader before building its XAML content.
 */
using System.Windows.Controls;
using WelteRex.Wpf.Preload;

namespace WelteRex.BimTreeCore.UI.Grouping
{
    public partial class SimpleSelectItemsView : UserControl
    {
        public SimpleSelectItemsView()
        {
            Preloader.Load();
            InitializeComponent();
        }
    }
}
