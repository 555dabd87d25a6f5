using System.Windows;

namespace AutoMate.Triggers.Stock.UI.Dialogs
{
    /// <summary>
    /// A property panel that is shown on its own in a dialog window (see PresentationWindow).
    /// </summary>
    public class PresentationBase : Controls.PropertyBase
    {
        /// <summary>
        /// The window the panel sits in; the panel sets its DialogResult and closes it.
        /// </summary>
        public Window ParentWindow { get; set; }
    }
}
