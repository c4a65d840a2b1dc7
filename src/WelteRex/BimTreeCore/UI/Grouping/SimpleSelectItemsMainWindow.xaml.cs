/*
 * Window code-behind that defers to its ViewModelBase data context: the model is told once when
 * the window loads, may veto closing, and CloseView sets the dialog result.
 */
using System.ComponentModel;
using System.Windows;
using WelteRex.Wpf.Extensions.Base;
using WelteRex.Wpf.Preload;

namespace WelteRex.BimTreeCore.UI.Grouping
{
    public partial class SimpleSelectItemsMainWindow
    {
        public SimpleSelectItemsMainWindow()
        {
            // Runs before InitializeComponent, so the preload is done before the XAML is parsed.
            Preloader.Load();
            Closing += ViewClosing;
            Loaded += MainView_Loaded;
            InitializeComponent();
        }

        private void MainView_Loaded(object sender, RoutedEventArgs e)
        {
            ((ViewModelBase) DataContext).ViewLoaded();
            // Unhooking keeps this a one-time call if Loaded fires again.
            Loaded -= MainView_Loaded;
        }

        private void ViewClosing(object sender, CancelEventArgs e)
        {
            var dataContext = (ViewModelBase) DataContext;

            if (!dataContext.CanClose(null))
            {
                e.Cancel = true;
            }
            else
            {
                // Unhooked first so the model's Close event no longer reaches CloseView, which
                // calls Close again.
                dataContext.Close -= CloseView;
                dataContext.CloseView(true);
            }
        }

        public void CloseView(bool result)
        {
            DialogResult = result;

            ((ViewModelBase) DataContext).Close -= CloseView;

            Close();
        }
    }
}
