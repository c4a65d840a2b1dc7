using System.Windows;
using System.Windows.Controls;

namespace WelteRex.CommonControls.Notification
{
    /// <summary>
    /// Interaktionslogik für NotificationWindow.xaml
    /// </summary>
    public partial class NotificationWindow : Window
    {
        public NotificationWindow()
        {
            // Loads the XAML layout; named elements stay null until it runs.
            InitializeComponent();
        }
    }
}
