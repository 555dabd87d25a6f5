using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace AutoMate.Triggers.Stock.UI.Controls.SNMP
{
    /// <summary>
    /// Text box for an IP address: typing and pasting accept only digits and dots.
    /// </summary>
    public class MaskedTextBox : TextBox
    {
        private ToolTip _error;

        public MaskedTextBox()
        {
            DataObject.AddPastingHandler(this, OnPasting);
        }

        /// <summary>
        /// Shows the message under the box and focuses it; the message goes when the text changes.
        /// </summary>
        public void FailValidation(string message)
        {
            ClearError();
            _error = new ToolTip
            {
                Content         = message,
                PlacementTarget = this,
                Placement       = PlacementMode.Bottom
            };
            ToolTip = _error;
            Focus();
            if (IsVisible)
                _error.IsOpen = true;
        }

        private static bool IsAllowed(string text)
        {
            foreach (char c in text)
            {
                if ((c < '0' || c > '9') && c != '.')
                    return false;
            }
            return true;
        }

        private void ClearError()
        {
            if (_error == null)
                return;
            _error.IsOpen = false;
            ClearValue(ToolTipProperty);
            _error = null;
        }

        private void OnPasting(object sender, DataObjectPastingEventArgs e)
        {
            var text = e.DataObject.GetData(DataFormats.UnicodeText) as string;
            if (text == null || !IsAllowed(text))
                e.CancelCommand();
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            if (!IsAllowed(e.Text))
                e.Handled = true;
            base.OnPreviewTextInput(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // The space key is handled by the editor before any text input event is raised.
            if (e.Key == Key.Space)
                e.Handled = true;
            base.OnPreviewKeyDown(e);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            ClearError();
            base.OnTextChanged(e);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // Only the popup closes here, so the message still shows on hover until the text changes.
            if (_error != null)
                _error.IsOpen = false;
            base.OnLostKeyboardFocus(e);
        }
    }
}
