using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using WelteRex.BimTreeCore.ViewModels.BIM;
using WelteRex.Wpf.Extensions.Base;
using WelteRex.Wpf.Preload;

namespace WelteRex.BimTreeCore.UI.QuickHide.Views
{
    public partial class QuickHideMainView : IDockablePaneProvider
    {
        public QuickHideMainView()
        {
            // Runs before InitializeComponent, so whatever it loads is in place before the XAML is
            // parsed.
            Preloader.Load();
            Loaded += MainView_Loaded;
            InitializeComponent();
        }

        public void SetModel(QuickHideRepresenterModel bimModel)
        {
            DataContext = bimModel;

            // With no parent view, ViewLoaded is signalled as soon as the model is set rather than
            // waiting for Loaded.
            if (bimModel.ParentView == null)
            {
                ((ViewModelBase) DataContext).ViewLoaded();
            }
        }

        private void MainView_Loaded(object sender, RoutedEventArgs e)
        {
            // A model without a parent view was told already by SetModel.
            if (DataContext is QuickHideRepresenterModel { ParentView: not null })
            {
                ((ViewModelBase) DataContext).ViewLoaded();

                // Loaded can fire again when the pane is re-shown; unhooking once a model has been
                // told keeps this a one-time call, and a pane loaded before its model tells the
                // model at its next Loaded.
                Loaded -= MainView_Loaded;
            }
        }

        private void ViewClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var dataContext = (ViewModelBaseWithUIValidation) DataContext;

            // A view model that refuses to close cancels the close and keeps the view open.
            if (!dataContext.CanClose(null))
            {
                e.Cancel = true;
            }
            else
            {
                dataContext.Close -= CloseView;
                dataContext.CloseView(true);
            }
        }

        private void CloseView(bool result)
        {
            ((QuickHideRepresenterModel) DataContext!).Close -= CloseView;
        }

        public void SetupDockablePane(DockablePaneProviderData data)
        {
            data.FrameworkElement = this;

            data.FrameworkElement.Height = 500;
            data.FrameworkElement.Width = 500;

            data.InitialState.DockPosition = DockPosition.Floating;

            // Revit Rectangle takes left, top, right, bottom, so the floating pane is 600 wide by
            // 420 high.
            data.InitialState.SetFloatingRectangle(new Rectangle(100, 100, 700, 520));

            data.VisibleByDefault = false;
        }
    }
}
