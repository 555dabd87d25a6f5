using System.Windows;

using AutoMate.Triggers.UI;

using IBinder = AutoMate.Triggers.IBinder;

namespace AutoMate.Triggers.Stock.UI.Dialogs
{
    /// <summary>
    /// Dialog window that hosts a PresentationBase panel and binds it to a binder.
    /// </summary>
    public class PresentationWindow : Window
    {
        /// <summary>
        /// The panel's initializer properties must already be set, because the panel is bound here.
        /// </summary>
        public PresentationWindow(PresentationBase content, IBinder binder)
        {
            SizeToContent         = SizeToContent.WidthAndHeight;
            ResizeMode            = ResizeMode.NoResize;
            ShowInTaskbar         = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            Content               = content;
            content.ParentWindow  = this;
            content.UIError      += Content_UIError;
            content.BindData(binder);
        }

        private void Content_UIError(object sender, TriggerUIErrorEventArgs e)
        {
            MessageBox.Show(this, e.Error.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
